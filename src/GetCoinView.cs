/*
 * Shows a "+price" coin label that animates in on start and mirrors horizontally with a parent
 * object; PlaySe plays a coin sound then runs the stored action once, and Finish runs EndAct once
 * and destroys the label.
 */
using System;
using UniRx;
using UnityEngine;

public class GetCoinView : MonoBehaviour
{
    public GameObject GetCoinText;
    public GameObject ParentObject;

    public System.Action action;
    
    public TextMesh Text;

    public System.Action EndAct;
    void Start()
    {
        Show();
    }

    void Update()
    {
        
    }

    void CheckScale()
    {
        if (ParentObject.transform.localScale.x < 0)
        {
            // Setting exactly ±1 also discards any other scale on this label.
            this.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            this.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    public void SetParent(GameObject obj)
    {
        ParentObject = obj;

        // Checks the parent's scale every frame and re-runs the flip check on change; AddTo ends
        // the subscription when this object is destroyed.
        gameObject.ObserveEveryValueChanged(_ => ParentObject.transform.localScale).Subscribe(x =>
        {
            CheckScale();
        }).AddTo(gameObject);
    }

    public void SetText(int price)
    {
        Text.text = "+" + price;
    }

    public void Show()
    {
        gameObject.GetComponent<Animator>().SetTrigger("Show");
    }

    public void SetAction(System.Action act)
    {
        action = act;
    }
    public void PlaySe()
    {
        // Without an AudioManager the action is skipped too, not just the sound.
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySE("Coins (2)", 0, 1);
            
            if (action != null)
            {
                action();
                action = null;
            }
        }
    }

    public void Finish()
    {
        if (EndAct != null)
        {
            EndAct();
            EndAct = null;
        }
        Destroy(this.gameObject);
    }
    
}
