using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds nut text references; it has no behaviour of its own.
/// </summary>
public class BagWindow : MonoBehaviour
{
    [SerializeField]
    private List<Text> nutList = new List<Text>();

	// Use this for initialization
	void Start ()
    {
	}
	
    // Update is called once per frame
	void Update ()
    {
		
	}
}
