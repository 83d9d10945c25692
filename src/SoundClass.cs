/*
 * Maps BGMList and SEList values to names by integer value, so each enum's order must match its
 * array; out-of-range values throw IndexOutOfRangeException.
 */
using System.Collections.Concurrent;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
static class SoundClass {
	public static string BGMName(BGMList bgm) {
		string[] BGMName = {
			"Title",
			"Main",
			"MainEvent",
			"SubEvent",
			"Ending1",
			"Ending2",
			"Influence"
		};
		return BGMName[(int)bgm];
	}

	public static string SEName(SEList se) {
		string[] SEName = {
			"CookingStart",
			"HarvestStart",
			"Sleep",
			"Success",
			"Failure",
			"Result"
		};
		return SEName[(int)se];
	}
}
