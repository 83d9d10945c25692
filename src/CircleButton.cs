/*
 * Accepts UI raycasts only inside a circle around the pivot.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircleButton : MonoBehaviour, ICanvasRaycastFilter {

	RectTransform rectTransform;

	// 円の半径
	[SerializeField] float radius;

	// 初期化
	void Start(){
		rectTransform = (RectTransform)this.transform;
	}

	// このメソッドより判定を行う
	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera){
		//スクリーン座標→ローカル座標に変換
		Vector2 lp;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, sp, eventCamera, out lp);

		// 距離が radius より近ければtrue、それ以外はfalse
		return Vector2.Distance(lp, Vector2.zero) < radius;
	}

}
