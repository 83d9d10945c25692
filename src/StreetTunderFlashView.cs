using UnityEngine;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// Holds a flash flag that Update checks each frame; the Flash sprite is set in the inspector.
/// </summary>
public class StreetTunderFlashView : MonoBehaviour {
	bool FlashFlag; // フラッシュフラグ
	[SerializeField]
	SpriteRenderer Flash;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(FlashFlag){
			
		}
	}

	// Flashフラグのチェンジ
	public void FlashFlagChange(bool flag){
		FlashFlag = flag;
	}


}
