/*
 * Lets code without a MonoBehaviour start coroutines on a shared manager object, found by the
 * "Manager" tag or created from the Resources prefab "Manager".
 */
using UnityEngine;
using System.Collections;

public class CoroutineHandler : MonoBehaviour {
	
	private static CoroutineHandler instance;

	public static CoroutineHandler Instance {
		get {
			if(instance == null){
				//タグ"Manager"を探し、無ければCreateする　多重生成避け
				GameObject manager = GameObject.FindWithTag ("Manager");
				if(manager == null){
					GameObject prefab = Resources.Load<GameObject> ("Manager");
					manager = Instantiate(prefab);
				}

				// Stays null if that object has no CoroutineHandler.
				instance = manager.GetComponent<CoroutineHandler>();
			}
			return instance;
		}
	}

	//staticで使えるCoroutineStart
	public static Coroutine StartStaticCoroutine(IEnumerator coroutine){
		return Instance.StartCoroutine(coroutine);
	}
}
