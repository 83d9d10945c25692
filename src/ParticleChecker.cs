/*
 * Calls FinishAction, if it is set, when Unity reports that this object's particle system has
 * stopped.
 */
using System;
using UniRx;
using UnityEngine;

public class ParticleChecker : MonoBehaviour
{
	public Action FinishAction;

	void Start ()
	{
	}

	void Update ()
	{
	}

	public void OnParticleSystemStopped()
	{
		if (this.FinishAction != null)
		{ 
			this.FinishAction();
		}
	}
}
