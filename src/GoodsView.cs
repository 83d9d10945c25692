/*
 * Shows the sweets sprite for one goods slot, chosen by this object's sibling index, and refreshes
 * it whenever that slot's ID changes.
 */
using UnityEngine;
using UniRx;

public class GoodsView : MonoBehaviour {

	[SerializeField] private SpriteRenderer itemSprite;
	int index = 0;

	void Start () {
		index = this.transform.GetSiblingIndex ();

		if (SingletonMonoBehaviour<TestGameController>.Instance != null)
		{
			gameObject.ObserveEveryValueChanged (_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.GoodsList [index].ID)
			.Subscribe (x => {
				// An ID of -1 marks an empty slot and clears the sprite.
				itemSprite.sprite = (x == -1) ? null : TestMasterData.GetSweetsSprite (x);
			}).AddTo (this.gameObject);
		}
	}
}
