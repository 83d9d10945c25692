/*
 * Animates one sweets sprite in and out. ShowSweetsObject moves it along an inspector-set local
 * path while fading it in. MoveObject later waits, slides it to a target, destroys it and reports
 * back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UniRx;
using UniRx.Triggers;
using System.Linq;

/// <summary>
/// お菓子表示用オブジェクト
/// </summary>
public class Cooking_SweetsPrefabView : MonoBehaviour
{

    /// <summary>
    /// お菓子解放に使うSprite
    /// </summary>
    public SpriteRenderer Renderer;
    /// <summary>
    /// パラメータ
    /// </summary>
    private CookingMasterData.Param param;

    /// <summary>
    /// Local-space waypoints, in order, for the entrance path used by ShowSweetsObject.
    /// </summary>
    [SerializeField]
    private List<Vector3> movePosList1 = new List<Vector3>();

    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowSweetsObject()
    {
        Vector3[] movepath = movePosList1.ToArray();
        // Because islocal is true, the waypoints are read relative to the parent. The move lasts
        // 0.65 s and eases out.
        iTween.MoveTo(this.gameObject, iTween.Hash("path", movepath, "time", 0.65, "islocal", true, "easetype", iTween.EaseType.easeOutQuad) );
        // The fade starts 0.1 s in and ends at 0.5 s, before the move finishes. iTween passes each
        // step to ColorChange, which it finds on this object by that method name.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", new Color(1f,1f,1f,0f), "to", Color.white, "time", 0.4, "delay",0.1, "onupdate", "ColorChange"));
    }

    /// <summary>
    /// スプライトの表示処理
    /// </summary>
    /// <param name="color"></param>
    public void ColorChange(Color color)
    {
        // Writes the tweened colour straight onto the sprite, so its alpha rises from 0 to 1
        // during the fade.
        Renderer.color = color;
    }

    /// <summary>
    /// お菓子を隠すために下に隠れる
    /// </summary>
    /// <param name="vec"></param>
    public void MoveObject(Vector3 vec, float value, Action finishAction)
    {


        //エフェクト表示時間

        float effecttime = value;
        //タイマーを回してエフェクトの終了処理
        this.UpdateAsObservable()
          .Select(_ => Time.deltaTime)
          .Scan((a, b) => a + b)//指定時間になるまで加算
          .TakeWhile(t => t <= effecttime)//指定時間ストッパー
          .Subscribe(t2 => { },() =>
          {

              //演出AnimationのmoveXを調整
              iTween.MoveTo(this.gameObject, iTween.Hash(
                  "x", vec.x, "y", vec.y, "time", 0.4, "islocal", true, "easetype", iTween.EaseType.linear,
                  "oncomplete", new Action<object>((object newVal) =>
                   {
                //お菓子を削除して終了
                Destroy(this.gameObject);

                       // Destroy takes effect at the end of the frame, so this callback still
                       // runs. For value 1.5, the timer completes on the first frame whose summed
                       // deltaTime passes 1.5. The 0.4 s slide to vec's x and y then runs, and z
                       // stays unchanged.
                       if (finishAction != null) { finishAction(); }

                   }), "oncompletetarget", (this.gameObject)));

          }).AddTo(this.gameObject);
    }
}
