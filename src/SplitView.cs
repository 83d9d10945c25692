/*
 * Finds a "CreatureFoot"-tagged object near this one at start so Hide and Show can toggle its
 * sprite, and forwards MoveFinished to an optional callback.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

public class SplitView : MonoBehaviour
{
    public float MoveSpeed;
    
    [SerializeField]
    GameObject HideObject;

    public System.Action MoveFinishAct;

    void Start()
    {
        var parent = this.gameObject.transform.parent.gameObject;
        var parentParent = parent.gameObject.transform.parent.gameObject;
        // Scans every child of the grandparent, checking its children before the child itself, and
        // stops at the first tagged match; if none is found the serialized HideObject is kept.
        foreach (Transform level2 in parentParent.transform)
        {
            foreach (Transform level3 in level2)
            {
                if (level3.tag == "CreatureFoot")
                {
                    this.HideObject = level3.gameObject;
                    return;
                }
            }
            if (level2.tag == "CreatureFoot")
            {
                this.HideObject = level2.gameObject;
                return;
            }
        }
    }

    void Update()
    {
    }

    public void Hide()
    {
        // Fails if HideObject is still unset.
        this.HideObject.GetComponent<SpriteRenderer>().enabled = false;
    }

    public void Show()
    {
        this.HideObject.GetComponent<SpriteRenderer>().enabled = true;
    }

    public void MoveFinished()
    {
        if (MoveFinishAct != null)
        {
            MoveFinishAct();
        }
    }
}
