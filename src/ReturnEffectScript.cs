/*
 * Plays a staged overlay animation and reports back through callbacks. Show passes four steps to
 * SingleTask, each with an ended callback, and hands onEnded to Play. Each step times itself with
 * the same UniRx pattern: per-frame deltaTime is summed, the stream completes on the first frame
 * the sum passes the duration, and the completion handler sets the exact end value.
 * FlashEffectPlay fades the stage panel out, plays and grows the particles, stops them, then shows
 * the bomb and spawns the item objects. The ended callback of that step waits for the bomb
 * checker's FinishAction, then 2.5 seconds, then the mask fade-out.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;

public class ReturnEffectScript : MonoBehaviour
{
    [SerializeField]
    private TimeAndWeatherScript gardenEffect;

    //エフェクトセット　木の実とかエネルギーとか
    [SerializeField]
    private List<ParticleSystem> particleList;

    [SerializeField]
    private ParticleSystem bombParticle;
    [SerializeField]
    private SpriteRenderer mask;

    //表示するアイテムのプレハブ
    [SerializeField]
    private GameObject getItemPrefab;
    //アイテムを入れるリスト
    private List<int> itemIdList = new List<int>();

    [SerializeField]
    private SpriteRenderer effectStagePanel;
    
    // Use this for initialization
    void Start()
    {
        // The mask starts as fully transparent dark gray, and all particles start stopped.
        mask.color = new Color(0.1f, 0.1f, 0.1f, 0f);
        foreach (var effect in particleList)
        {
            effect.Stop();
        }
    }

    void Update()
    {
    }

    public void Show(int time, Action onEnded)
    {
        var task = new SingleTask();

        // Each step must call its ended argument when it is done.
        task.Add(ended =>
        {
            MaskFadeIn(ended);
        });

        task.Add(ended =>
        {
            StartEffect(time, ended);
        });
        task.Add(ended =>
        {
            ended();
        });
        task.Add(ended =>
        {
            FlashEffectPlay(ended);
        });
        task.Play(() =>
        {
            onEnded();
        });
    }

    public void MaskFadeIn(Action ended)
    {
        //画面を暗くする
        mask.gameObject.SetActive(true);
        float effecttime = 1f;
        // The last in-range frame may stop short of the duration (at 0.016 s per frame the sum
        // reaches 0.992), so the completion handler sets alpha 1 exactly. AddTo(this) disposes the
        // stream if this object is destroyed.
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 => {
                // Alpha is the elapsed share of the duration; with effecttime 1 it equals the
                // elapsed seconds.
                float newAlpha = t2 * (1 / effecttime) * 1;
                mask.color = new Color(0.1f, 0.1f, 0.1f, newAlpha);
            },
            () => {
                mask.color = new Color(0.1f, 0.1f, 0.1f, 1);
                ended();
            }
        ).AddTo(this);
    }
    public void StartEffect(int time, Action ended)
    {
        // Completion is reported before the fade starts, so the panel fade-in runs alongside
        // whatever follows.
        ended();

        float effecttime = 1f;
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a,b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 => {
                // Uses the elapsed time directly as alpha, which matches the 1-second duration.
                effectStagePanel.color = new Color(1, 1, 1, t2);
             },
             () => {
                 effectStagePanel.color = new Color(1, 1, 1, 1);
             }
        ).AddTo(this);
    }
    public void PauseStart()
    {
    }
    public void FlashEffectPlay(Action ended)
    {

        //ここからバックの背景を消す　木とか石とかが映る
        //一瞬だけ真っ白に
        float fadetime = 1f;
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= fadetime)
            .Subscribe(t2 => {
                // Alpha counts down from 1 over the same 1 second.
                float newAlpha = 1 - t2;
                effectStagePanel.color = new Color(1, 1, 1, newAlpha);
            },
            () => {
                effectStagePanel.color = new Color(1, 1, 1, 0);
            }
        ).AddTo(this);

        // Starts in the same frame as the panel fade-out.
        EffectPlay();
        //パーティクルが全部エフェクトを発射したら戻る
        bombParticle.GetComponent<ParticleChecker>().FinishAction = () =>
        {
            //爆発
            float effecttime = 2.5f;
            // Runs only when the checker invokes FinishAction. The empty per-frame handler turns
            // this into a 2.5-second wait, after which the mask fades out and the bomb is hidden.
            this.UpdateAsObservable()
                .Select(_ => Time.deltaTime)
                .Scan((a, b) => a + b)
                .TakeWhile(t => t <= effecttime)
                .Subscribe(t2 => {
                },
                () => {
                    MaskFadeOut(ended);
                    bombParticle.gameObject.SetActive(false);
                }
            ).AddTo(this);
        };
    }
    public void MaskFadeOut(Action ended)
    {
        //画面を明るくする
        float effecttime = 1f;
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 => {
                // Inverse of the fade-in: alpha falls from 1 to 0 over effecttime.
                float newAlpha = 1 - (t2 * (1 / effecttime) * 1);
                mask.color = new Color(0.1f, 0.1f, 0.1f, newAlpha);
            },
            () => {
                mask.color = new Color(0.1f, 0.1f, 0.1f, 0);
                // Deactivated only after it is fully transparent; ended is the last call.
                mask.gameObject.SetActive(false);
                ended();
            }
        ).AddTo(this);
    }

    //4.5のサイズにする
    public void EffectPlay()
    {
        foreach (var effect in particleList)
        {
            effect.Play();
        }
        // The bomb is kept stopped while the other particles play; Bomb later activates its
        // object.
        bombParticle.Stop();

        // Only the first list entry is resized, so particleList must not be empty.
        float startsize = particleList[0].main.startSize.constant;

        float effecttime = 0.5f;
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 => {
                // Grows linearly by 4.5 over 0.5 seconds. Starting from 1.5, the size at 0.25 s is
                // 1.5 + 4.5 * 0.5 = 3.75 and reaches 6 at the end.
                float newsize = startsize + 4.5f * (t2 * (1 / effecttime));
                var main = particleList[0].main;
                main.startSize = newsize;
            },
            () => {
                var main = particleList[0].main;
                // Resets to a fixed 1.5, not to the start size read above.
                main.startSize = 1.5f;
                Stop();
            }
        ).AddTo(this);
    }
    //一旦全部止める
    public void Stop()
    {
        // Makes the particles stop only on the first frame; the rest of the 0.75 seconds is a
        // wait.
        bool check = false;
        float effecttime = 0.75f;
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 => {
                if (!check)
                {
                    foreach (var effect in particleList)
                    {
                        //どうやらパーティクルを一旦動作を切らないとうまいこといかないらしい
                        effect.Stop();
                    }
                    check = true;
                }
            },
            () => {
                // After the wait, the bomb is shown and one item object is spawned per entry in
                // itemIdList.
                Bomb();
                //アイテム登場
                for (int i = 0; i < itemIdList.Count; ++i)
                {
                    ItemObjShow(i);
                }

            }
        ).AddTo(this);
    }
    //爆発エフェクトを見せる
    public void Bomb()
    {
        bombParticle.gameObject.SetActive(true);
    }
    //アイテムのオブジェクトを表示する
    public void ItemObjShow(int num)
    {
        //プレハブ生成
        GameObject obj = Instantiate(getItemPrefab);
        //　親をメインキャンバスに移す　でたあと画面が動かないようにする　キャンバス以下ならOK
        GameObject maincanvas = GameObject.FindGameObjectWithTag("MainCanvas");
        // Passing false keeps the prefab's local values relative to the canvas. An object tagged
        // MainCanvas must exist.
        obj.transform.SetParent(maincanvas.transform, false);
    }
    //スポットの場所に応じて背景絵を変える
    public void PanelSet(SearchMasterData.Param spot)
    {
        // Loads the sprite from Resources at "Search/search_" plus the spot ID.
        effectStagePanel.sprite = Resources.Load<Sprite>("Search/search_" + spot.ID);

        itemIdList.Clear();
    }
}
