/*
 * Spins a fan propeller each frame by moveSpeed degrees and toggles it on a click. A mouse release
 * raycasts from the main camera, and a hit on this object's collider starts a one-second ramp of
 * moveSpeed either up to moveValue or down to 0.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class KitchenFanView : MonoBehaviour
{
    [SerializeField] SpriteRenderer propeller;
    [SerializeField] float moveSpeed;
    [SerializeField] float moveValue;

    private bool moveFlag = false;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (moveSpeed > 0)
        {
            // The rotation is applied per frame and not scaled by deltaTime, so the spin rate
            // follows the frame rate.
            propeller.transform.Rotate(new Vector3(0, 0, -1 * moveSpeed));
        }
        Touch();
    }

    private void Touch()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // Uses 3D physics, so this object needs a 3D Collider to be hit.
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            var raycastHit = default(RaycastHit);

            if (Physics.Raycast(ray, out raycastHit))
            {
                var go = raycastHit.collider.gameObject;
                if (go == this.gameObject)
                {
                    Switch();
                }
            }
        }
    }

    public void Switch()
    {
        float effecttime = 1.0f;

        // moveFlag starts false, so the first click runs the else branch and ramps the fan down,
        // and the next click ramps it back up.
        if (moveFlag){
            moveFlag = false;
            this.UpdateAsObservable()
                .Select(_ => Time.deltaTime)
                .Scan((a, b) => a + b)
                .TakeWhile(t => t <= effecttime)
                .Subscribe(t2 =>
                {
                    float val = t2 / effecttime;
                    // Linear ramp up: with moveValue 10, 0.25 s in gives a speed of 2.5.
                    moveSpeed = moveValue * val;
                }, () =>
                {
                    moveSpeed = moveValue;
                })
                .AddTo(this.gameObject);
        }
        else{
            moveFlag = true;
            this.UpdateAsObservable()
                .Select(_ => Time.deltaTime)
                .Scan((a, b) => a + b)
                .TakeWhile(t => t <= effecttime)
                .Subscribe(t2 =>
                {
                    // Linear ramp down: with moveValue 10, 0.25 s in gives a speed of 7.5.
                    float val = 1f - t2 / effecttime;
                    moveSpeed = moveValue * val;
                }, () =>
                {
                    moveSpeed = 0f;
                })
                .AddTo(this.gameObject);
        }
    }
}
