using UnityEngine;
using UnityEngine.UI;

public class RepairBoardView : MonoBehaviour {
	public int ListNumber;
	/// <summary>
	/// Hiding deactivates the whole object, stopping its Update calls and its children.
	/// </summary>
	public void Show(bool flag) {
		gameObject.SetActive (flag);
	}
	// Start is called before the first frame update
	void Start() {

	}
	// Update is called once per frame
	void Update() {

	}
}
