/*
 * Unity component that exposes a public TestPlayerData reference for other code to read.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
	public TestPlayerData PlayerData;
	
	void Start ()
	{
		
	}

	void Update()
	{
		
	}
}
