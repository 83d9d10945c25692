/*
 * Relays an animation event to whatever Action a caller assigned to EventAction, and does nothing
 * when none is set.
 */
using System;
using UnityEngine;

public class PlantAnimationEvent : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		
	}

    public Action EventAction;
	
    public void Event()
    {
        if(EventAction != null)
        {
            EventAction();
        }
    }
}
