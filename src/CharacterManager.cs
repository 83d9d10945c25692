/*
 * Loads character prefabs under this transform through PrefabLoader and calls onEnded after
 * loading reports back. LoadCharacter queues patissier and robot as two SingleTask steps;
 * MakeSalaryman loads one prefab. Loaded objects are not kept.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class CharacterManager : SingletonMonoBehaviour<CharacterManager> {
	public void LoadCharacter(Action onEnded)
	{
		SingleTask task = new SingleTask();
		{
			Action<Action> runner = (ended) => {
				Action<GameObject> cb = (obj)=> {
					ended();
				};
				PrefabLoader.Instance.LoadPrefab(transform, 
					"_game/prefab/character/", "patissier", null, cb);
			};
			task.Add(runner);
		}
		{
			Action<Action> runner = (ended) => {
				Action<GameObject> cb = (obj)=> {
					ended();
				};
				PrefabLoader.Instance.LoadPrefab(transform, 
					"_game/prefab/character/", "robot", null, cb);
			};
			task.Add(runner);
		}

		task.Play(() => {
			onEnded();
		});
	}

	public void MakeSalaryman(Action onEnded){
		Action<GameObject> cb = (obj)=> {
			onEnded();
		};
		PrefabLoader.Instance.LoadPrefab(transform, 
				"_game/character/salaryman/", "salaryman", null, cb);
	}
}
