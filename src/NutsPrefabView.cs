/*
 * Animates one nut. Show waits a delay, then ShowNutsObject slides the nut to local y 0 and fades
 * it to white. Summarize then waits 0.1 s before MoveObject spins the nut, moves its Child toward
 * MovePosObj while fading, and destroys it. Child is animated apart from the root, and its
 * rotation is reset whenever the root rotates.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;


public class NutsPrefabView : MonoBehaviour
{
    public GameObject Child;
    public SpriteRenderer Renderer;
    private int nutsnum = 0;
    public GameObject MovePosObj;
    // Start is called before the first frame update
    void Start()
    {
        // ObserveEveryValueChanged checks the rotation every frame and, on a change, sets Child's
        // z from the negated z component of the rotation quaternion.
        this.gameObject.ObserveEveryValueChanged(_ => transform.rotation)
            .Subscribe(x => Child.transform.rotation = Quaternion.Euler(0, 0, -transform.rotation.z))
            .AddTo(this.gameObject);
    }

    public void SetSprite(Sprite sprite)
    {
        Renderer.sprite = sprite;
    }

    public void ShowNutsObject(System.Action ended = null)
    {
        // easeInOutBack overshoots past y 0 before settling; ended runs only after the slide
        // completes.
        iTween.MoveTo(this.gameObject,
            iTween.Hash("y", 0,
            "islocal", true,
            "time", 0.35,
            "easetype", iTween.EaseType.easeInOutBack,
            "oncomplete", (System.Action<object>)((newVal) =>
            {
                Summarize(0.1f);
                if (ended != null) ended();
            }),
            "oncompletetarget", this.gameObject
            )
        );
        iTween.ValueTo(this.gameObject,
            iTween.Hash("from", Renderer.color,
            "to", Color.white,
            "time", 0.225,
            "delay", 0.125,
            "onupdate", "ColorChange"
            )
        );
    }

    public void MoveObject()
    {
        iTween.RotateTo(this.gameObject,
            iTween.Hash("z", gameObject.transform.localEulerAngles.z - 150.0f,
            "islocal", true,
            "time", 0.4,
            "easetype", iTween.EaseType.linear
        ));

        iTween.MoveTo(Child,
            iTween.Hash("position", MovePosObj.transform.position,
            "islocal", true,
            "time", 0.4,
            "easetype", iTween.EaseType.linear,
            "oncomplete", (System.Action<object>)((newVal) =>
            {
                // The nut destroys itself here, so lists elsewhere that still reference it hold
                // destroyed objects.
                Destroy(this.gameObject);
            }),
            "oncompletetarget", this.gameObject
            )
        );
        iTween.ValueTo(this.gameObject,
            iTween.Hash("from", Renderer.color,
            "to", new Color(1f, 1f, 1f, 0f),
            "time", 0.3,
            "onupdate", "ColorChange"
            )
        );
    }

    public void ColorChange(Color value)
    {
        Renderer.color = value;
    }

    public void Show(float value, System.Action ended=null)
    {
        float effecttime = value;
        // A value of 0 still waits one frame, because the first accumulated time is already above
        // 0.
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 =>
            {
                
            }, () =>
            {
                ShowNutsObject(ended);
            })
            .AddTo(this.gameObject);
    }

    public void Summarize(float value)
    {
        float effecttime = value;
        // The delay before MoveObject works the same way as in Show, so Summarize(0.1f) moves the
        // nut off about 0.1 s after it lands.
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 =>
            {
                
            }, () =>
            {
                MoveObject();
            })
            .AddTo(this.gameObject);
    }
}
