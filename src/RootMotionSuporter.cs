/*
 * Every physics step places the object at its starting local position plus the public Position
 * offset.
 */
using UnityEngine;

public class RootMotionSuporter : MonoBehaviour {

  public Vector3 Position;
  private Vector3 BasePosition;
  private Vector3 OldPosition;
  public float Rate = 1f;

	// Use this for initialization
	void Start () {
    BasePosition = this.transform.localPosition;
  }

  void FixedUpdate() {
    this.transform.localPosition = BasePosition + Position;
  }
	
}
