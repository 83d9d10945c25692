/*
 * Gathers every UI_Bag found under ViewTop into ItemList once, in Awake. CreateSweetsItem hands
 * out a fresh copy of the SweetsObject prefab on each call. Start and Update are empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BagManager : SingletonMonoBehaviour<BagManager>
{
    public GameObject ViewTop;
    public SweetsObject SweetsObject;

    public List<UI_Bag> ItemList = new List<UI_Bag>();

    private void Awake()
    {
        UI_Bag[] bags = ViewTop.GetComponentsInChildren<UI_Bag>();
        for (int i = 0; i < bags.Length; i++)
        {
            ItemList.Add(bags[i]);
        }
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public SweetsObject CreateSweetsItem()
    {
        return Instantiate<SweetsObject>(this.SweetsObject);
    }
}
