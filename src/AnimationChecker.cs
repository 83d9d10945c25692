/*
 * Holds callbacks run by Middle and Finished; each is cleared after it runs, so it fires once per
 * assignment and must be set again for the next call.
 */
using UnityEngine;

public class AnimationChecker : MonoBehaviour
{
    public System.Action FinishedAction;
    public System.Action MiddleAction;
    public Animator Animator { get; private set; }

    // Use this for initialization
    void Start()
    {
        Animator = GetComponent<Animator>();
    }

    public void Middle()
    {
        if(MiddleAction != null)
        {
            MiddleAction();
            MiddleAction = null;
        }
    }

    public void Finished()
    {
        if(FinishedAction != null)
        {
            FinishedAction();
            FinishedAction = null;
        }
    }
}
