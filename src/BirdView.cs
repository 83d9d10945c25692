using UnityEngine;
using UniRx;
using UniRx.Triggers;


/// <summary>
/// Drives the bird Animator through its Flapping and Stop triggers.
/// </summary>
public class BirdView : MonoBehaviour
{
    Animator flyingAnim;
	// Use this for initialization
	void Start ()
    {
        flyingAnim = this.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// Needs Start to have run first, since the Animator is only fetched there.
    /// </summary>
    public void FlappingStart()
    {
        flyingAnim.SetTrigger("Flapping");
    }
    public void FlappingStop()
    {
        flyingAnim.SetTrigger("Stop");
    }
}
