/*
 * Keeps a bag slot index from 0 to 9 that the right stick's horizontal axis moves while no UI
 * panel is in front, or while the front panel is listed in exceptionViewList. During a tutorial
 * the index is overwritten every frame by AdventureManager after input is handled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wrap_BagManager : SingletonMonoBehaviour<Wrap_BagManager>
{
    [SerializeField]
    private BagManager bagManager;

    Coroutine pressCorutine;
    bool isAxisInUse = false;

    [SerializeField]
    private List<GameObject> exceptionViewList = new List<GameObject>();

    public int Index { get; private set; }

    private void ChangeIndex(int addNumber)
    {
        Index = Mathf.Clamp(Index + addNumber, 0, 9);
    }

    // Update is called once per frame
    void Update()
    {
        GameObject currentFrontUI = UIManager.Instance.GetForemostObj();

        if (currentFrontUI == null || exceptionViewList.Contains(UIManager.Instance.GetForemostObj()))
        {
            ControllerAction();
        }

        CheckTutorialBagIndex();
    }

    //---------

    private void ControllerAction()
    {
        float v = InputManager.RightHorizontalRaw();

        if (v != 0)
        {
            if (pressCorutine == null)
            {
                pressCorutine = StartCoroutine(LongPushCoroutine());
            }

            if (!isAxisInUse)
            {
                // The cast truncates toward zero, so a reading of 0.5 moves nothing, while 1 or -1
                // moves one slot, clamped to 0–9.
                ChangeIndex((int)v);

                if (pressCorutine != null)
                {
                    isAxisInUse = true;
                }
            }
        }

        if (v == 0)
        {
            isAxisInUse = false;

            if (pressCorutine != null)
            {
                StopCoroutine(pressCorutine);
                pressCorutine = null;
            }
        }
    }

    private void CheckTutorialBagIndex()
    {
        if (!SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
        {
            return;
        }

        Index = SingletonMonoBehaviour<AdventureManager>.Instance.GetTutorialBagIndex();
    }

    /// <summary>
    /// Auto-repeat: the first push moves once and sets isAxisInUse; after 0.3 s this loop clears it
    /// every 0.14 s, so a stick held for 0.6 s moves about four times. Releasing the stick stops
    /// the coroutine.
    /// </summary>
    IEnumerator LongPushCoroutine()
    {
        yield return new WaitForSeconds(0.3f);

        while (true)
        {
            isAxisInUse = false;
            yield return new WaitForSeconds(0.14f);
        }
    }

    //------

    public SweetsObject CreateSweetsItem()
    {
        return bagManager.CreateSweetsItem();
    }
}
