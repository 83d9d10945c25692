/*
 * Carries a button click event that can be wired up in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class MethodActor : MonoBehaviour {

    public Button.ButtonClickedEvent Event;

}
