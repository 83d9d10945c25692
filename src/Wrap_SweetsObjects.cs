/*
 * Runs the base SweetsObject setup in Awake, then checks the sweets data and damage once at Start.
 */
using UnityEngine;

// ショットとかで作るスイーツデータ作成クラス

public class Wrap_SweetsObjects : SweetsObject
{
	private void Awake()
	{
		base.Awake();
	}

	private void Start()
	{
		CheckSweetsData();
		CheckDamage();
	}
}
