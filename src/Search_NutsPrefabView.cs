/*
 * A short-lived flying sprite. On Start it pops to a random local offset in 0.3 seconds with an
 * easeOutCirc curve, and that tween's completion calls MoveObject. MoveObject waits 0.2 seconds,
 * then moves the object to GoalPoint over 1 second, runs EndAct and destroys the object.
 * SetGoalPoint must be called before MoveObject runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class Search_NutsPrefabView : MonoBehaviour
{

    float vector_x;
    float vector_y;

    [SerializeField]
    private SpriteRenderer spriteRenderer;

    [SerializeField]
    Vector3 GoalPoint;

    System.Action EndAct;

    // Use this for initialization
    void Start()
    {
        // Float Range includes both ends: x falls in 1.5 to 2.1 and y in -1 to 2, in local units.
        vector_x = Random.Range(1.5f, 2.1f);
        vector_y = Random.Range(-1f, 2f);

        iTween.MoveTo(gameObject, iTween.Hash("x", vector_x, "y", vector_y, "time", 0.3f,
                                "easetype", iTween.EaseType.easeOutCirc,
                                "islocal", true,
                                "oncomplete", "MoveObject",
                                "oncompletetarget", this.gameObject));
    }

    void Update()
    {
    }

    /// <summary>
    /// Passing null keeps any action already set.
    /// </summary>
    public void SetAction(System.Action act = null)
    {
        if (act != null)
        {
            EndAct = act;
        }
    }

    public void SetSprite(Sprite sprite)
    {
        // If the inspector field is empty, uses the SpriteRenderer on this object.
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
        spriteRenderer.sprite = sprite;
    }

    public void SetGoalPoint(Vector3 position)
    {
        GoalPoint = position;
    }

    public void MoveObject()
    {
        //iTweenに移動をさせる前に現在動いているitweenを停止
        iTween.Stop(this.gameObject);

        float effecttime = 0.2f;
        // The per-frame handler is empty; this stream only gives a 0.2-second delay.
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 => {
            },
            () =>
            {
                // Moves in local coordinates, like the first pop.
                iTween.MoveTo(this.gameObject, iTween.Hash(
                    "x", GoalPoint.x,
                    "y", GoalPoint.y,
                    "time", 1f,
                    "islocal", true,
                    "oncomplete", new System.Action<object>((object newVal) => 
                    {
                        // EndAct runs before the object is destroyed.
                        if(EndAct != null)
                        {
                            EndAct();
                        }
                        //消えていいかわからないリアクションが返ってくる前に消したい
                        Destroy(gameObject);
                    })
                ));
            }
        ).AddTo(this);
    }
}
