/*
 * Opens the exit window by firing its animator's Active trigger when Escape or the controller
 * select button is pressed.
 */
using UnityEngine;

public class GameExitManager : SingletonMonoBehaviour<GameExitManager> {

	[SerializeField]
	private GameExitUI gameExitUI = default;

	Animator animator;

	void Start() {
		animator = gameExitUI.GetComponent<Animator>();
	}

	void Show() {
		animator.SetTrigger("Active");
	}

	void Update() {

		// A normalizedTime below 1 means the current state on layer 0 is still playing, so input
		// is ignored until it completes; a foremost UI object or the Moving room also blocks
		// input.
		if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
			return;
		}

		if (SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj() != null) {
			return;
		}
		if (SingletonMonoBehaviour<TestGameController>.Instance != null && SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom == RoomType.Moving) {
			return;
		}

		KeyMouseAction();

		//controller

		ControllerAction();

	}

	void KeyMouseAction() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Show();
		}
	}

	void ControllerAction() {
		if (InputManager.SelectButton()) {
			Show();
		}
	}

}
