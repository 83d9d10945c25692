/*
 * Runs the cooking cut-scene. StartCookingEffect queues steps on a SingleTask that dim the screen
 * with a mask and spawn cookware, nut and (on success) sweets objects from the recipe's master
 * data. Later steps animate those objects in, flash the particles and play a success or failure
 * animation, then wait for a click or button before calling onEnded. LastCookingEffect is the
 * closing half and reads isSuccess and sweetsPrefabList left by StartCookingEffect, so it must run
 * after it. Timing comes from iTween tweens and from UniRx per-frame timers that add up
 * Time.deltaTime until a duration passes.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;


public class CookingEffectManager : SingletonMonoBehaviour<CookingEffectManager>
{
    [SerializeField] SpriteRenderer Mask;
    [SerializeField] GameObject SuccessParticle;
    [SerializeField] GameObject FailureParticle;
    [SerializeField] Animator FinishAnim;

    public bool testSuccessflag;
    /// <summary>
    /// Outcome of the last StartCookingEffect call; LastCookingEffect reads it to choose how
    /// finishAction is reached.
    /// </summary>
    private bool isSuccess = false;

    /// <summary>
    /// Flash grows the start size of the first entry only, so the list must hold at least one
    /// particle system.
    /// </summary>
    [SerializeField] List<ParticleSystem> particles;

    [SerializeField] GameObject WarePrefab;
    [SerializeField] GameObject WareParent;
    /// <summary>
    /// Rebuilt by SetKitchenWare on each run and emptied in LastCookingEffect;
    /// KitchenWarePrefabView destroys the objects themselves.
    /// </summary>
    [SerializeField] List<GameObject> WarePrefabList;
    [SerializeField] GameObject nutsPrefab;
    [SerializeField] GameObject nutsParent;
    private int useNutNum = 0;
    [SerializeField] List<GameObject> NutsPrefabList;
    /// <summary>
    /// Sweets are sent toward this object's world position in MoveSweetsPrefab.
    /// </summary>
    [SerializeField] GameObject Movepoint;
    [SerializeField] GameObject sweetsPrefab;
    [SerializeField] GameObject sweetsParent;
    private int getsweetscount = 0;
    [SerializeField] List<GameObject> sweetsPrefabList;

    // Start is called before the first frame update
    void Start()
    {
        Mask.gameObject.SetActive(false);
    }

    /// <summary>
    /// Debug entry that plays the recipe with this ID using three sweets and testSuccessflag as the
    /// outcome.
    /// </summary>
    public void testcook(int id)
    {
        CookingMasterData.Param param = TestMasterData.CookingMasterDataList.Find(x => x.ID == id);
        SweetsData sweetsdata = new SweetsData();
        StartCookingEffect(param, 3, testSuccessflag, () => { });
    }

    /*
     *  パラメータとクッキングデータをもとに演出開始
     */
    public void StartCookingEffect(CookingMasterData.Param param, int count, bool isSuccess, System.Action onEnded)
    {
        this.isSuccess = isSuccess;

        // The recipe is looked up again by ID in TestMasterData, so param only needs a valid ID;
        // the cookware and nut lists used below come from this lookup.
        CookingMasterData.Param data = TestMasterData.CookingMasterDataList.Find(x => x.ID == param.ID);

        // Steps are queued in order, and each receives a callback it must invoke to report that it
        // is done; the cookware, nut and sweets setup steps call it at once.
        var task = new SingleTask();
        task.Add(ended => ShowMask(ended));
        task.Add(ended => { SetKitchenWare(data.UseCookwareList); ended(); });
        task.Add(ended => { SetNuts(data.UseNutList); ended(); });
        // Sweets are created only on success, which matches Stop calling ShowSweetsPrefab only on
        // the success path.
        task.Add(ended => { if (isSuccess) SetSweets(data, count); ended(); });
        // ShowNuts passes ended to the first nut only, so the next step starts when that nut
        // finishes moving in, while later nuts are still arriving.
        task.Add(ended => { ShowKitchenWare(); ShowNuts(ended); });
        // The cookware fades out while the 1-second particle flash runs; only the flash reports
        // completion.
        task.Add(ended => { AudioManager.Instance.PlaySE("Prize Wheel Count (1)"); HideKitchenWare(); FlashEffectPlay(ended); });
        task.Add(ended => Stop(isSuccess, ended));
        task.Play(() =>
        {
            // First() ends the subscription after the first mouse press or button, so onEnded runs
            // once.
            this.UpdateAsObservable().Where(_ => (Input.GetMouseButtonDown(0) || InputManager.AnyButton())).First().Subscribe(_ => { onEnded(); });
        });
    }

    /*
     *  演出終了
     */
    public void LastCookingEffect(System.Action onEnded, System.Action finishAction)
    {
        // The single queued step starts the finish animation and the mask fade-out together, then
        // picks how finishAction is reached. On success it goes through the last sweet's move;
        // during a level-up it runs at once. Otherwise it waits for the finish animation to end
        // and then for NowLevelUp to become false.
        var task = new SingleTask();
        task.Add(ended =>
        {
            FinishAnim.SetTrigger("Finish");
            // HideMask deactivates the mask only when it is given a non-null callback.
            HideMask(onEnded);
            if(isSuccess)
            {
                MoveSweetsPrefab(finishAction);
            }
            else if (PatissierManager.Instance.NowLevelUp)
            {
                finishAction();
            }
            else
            {
                FinishAnim.GetComponent<AnimationChecker>().FinishedAction = () =>
                    this.UpdateAsObservable().Where(__ => !PatissierManager.Instance.NowLevelUp).First().Subscribe(__ => { finishAction(); }).AddTo(gameObject);
            }
        });
        // The lists are only emptied here, not their objects destroyed; nuts destroy themselves in
        // NutsPrefabView and ware objects are destroyed by KitchenWarePrefabView.ListReset.
        task.Play(() => { NutsPrefabList.Clear(); WarePrefabList.Clear(); if (onEnded != null) onEnded(); if(finishAction != null) finishAction(); });
    }

    private void ShowMask(System.Action ended)
    {
        Mask.gameObject.SetActive(true);
        // Tweens the mask alpha from 0 to 0.5 over 0.2 s; iTween calls ColorChange by name on each
        // update with the current value, and calls ended once the tween finishes.
        iTween.ValueTo(this.gameObject,
            iTween.Hash("from", 0f,
            "to", 0.5f,
            "time", 0.2f,
            "onupdate", "ColorChange",
            "oncomplete", (System.Action<object>)((newVal) =>
            {
                if (ended != null) ended();
            }),
            "oncompletetarget", this.gameObject
            )
        );
    }

    private void HideMask(System.Action ended)
    {
        iTween.ValueTo(this.gameObject,
            iTween.Hash("from", 0.5f,
            "to", 0f,
            "time", 0.2f,
            "onupdate", "ColorChange",
            "oncomplete", (System.Action<object>)((newVal) =>
            {
                // Without a callback the mask stays active at alpha 0.
                if (ended != null) { Mask.gameObject.SetActive(false); ended(); }
            }),
            "oncompletetarget", this.gameObject
            )
        );
    }

    /// <summary>
    /// Receives iTween's onupdate value as the mask alpha and keeps the RGB; the method name must
    /// match the "ColorChange" strings in ShowMask and HideMask.
    /// </summary>
    public void ColorChange(float value)
    {
        Color c = Mask.color;
        Mask.color = new Color(c.r, c.g, c.b, value);
    }

    private void FlashEffectPlay(System.Action ended)
    {
        Flash(ended);
    }

    private void Flash(System.Action ended)
    {
        foreach (var parti in particles)
        {
            parti.gameObject.SetActive(true);
            parti.Play();
        }

        // The first system's start size is the base that the flash grows from.
        float startsize = particles[0].main.startSize.constant;

        //パーティクル再生時間
        float effecttime = 1.0f;

        // Scan sums deltaTime into elapsed seconds. TakeWhile completes the stream on the first
        // frame past effecttime, which runs the completion handler, and AddTo disposes the
        // subscription if this object is destroyed first.
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a,b) => a+b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 =>
            {
                // Grows linearly by 2.5 over the flash: with a base of 1 and 0.5 s elapsed, the
                // size is 1 + 2.5 * 0.5 = 2.25.
                float val = startsize + 2.5f*(t2 / effecttime);
                var main = particles[0].main;
                main.startSize = val;
            }, ()=> 
            {
                var main = particles[0].main;
                // At the end the size drops to 0 rather than back to the base.
                main.startSize = 0f;
                ended();
            })
            .AddTo(this.gameObject);
    }

    private void Stop( bool issuccess, System.Action ended)
    {
        foreach (var parti in particles)
        {
            parti.Stop();
        }

        //パーティクル再生時間
        float effecttime = 0.5f;
        // Waits 0.5 s after stopping the particles before the result plays; the per-frame handler
        // does nothing.
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 =>
            {

            }, () => 
            {
                if(issuccess)
                {
                    AudioManager.Instance.PlaySE("You Win (3)");
                    FinishAnim.SetTrigger("Success");
                    SuccessParticle.SetActive(true);
                    ShowSweetsPrefab();
                    // ended is passed on only through the AnimationChecker's FinishedAction, once
                    // the Success animation reports its end.
                    FinishAnim.GetComponent<AnimationChecker>().FinishedAction = () => { SuccessParticle.SetActive(false); ended(); };
                }
                else
                {
                    AudioManager.Instance.PlaySE("Sci-Fi Click Back");
                    FinishAnim.SetTrigger("Failure");
                    FailureParticle.SetActive(true);
                    FinishAnim.GetComponent<AnimationChecker>().FinishedAction = () => { FailureParticle.SetActive(false); ended(); };
                }
            })
            .AddTo(this.gameObject);
    }

    /*
     * 使用調理機器設定（厨房道具のプレハブ作成
     */
    private void SetKitchenWare(List<int> CookWareList)
    {
        // A fresh list is built on each run; ware objects from earlier runs are not touched here.
        WarePrefabList = new List<GameObject>();

        // Each index is a cookware type, and a value of 1 marks that type as used: [1,0,1] creates
        // types 0 and 2.
        for (int i = 0; i < CookWareList.Count; i++)
        {
            if (CookWareList[i] == 1)
                CreateKitchenWarePrefab(i);
        }

        // The view on WareParent needs this list to tint the objects and later destroy them.
        LinkKitchenWare();
    }
    private void CreateKitchenWarePrefab(int cookwareType)
    {
        GameObject obj = Instantiate(WarePrefab);
        obj.transform.SetParent(WareParent.transform, false);

        obj.GetComponent<SpriteRenderer>().sprite = AddMasterData.GetCookwareSprite(cookwareType);

        WarePrefabList.Add(obj);
        obj.SetActive(true);
    }

    private void LinkKitchenWare()
    {
        var wareview = WareParent.GetComponent<KitchenWarePrefabView>();
        wareview.SetPrefab(WarePrefabList);
    }

    private void ShowKitchenWare()
    {
        var wareview = WareParent.GetComponent<KitchenWarePrefabView>();
        wareview.MoveObject();
    }

    private void HideKitchenWare()
    {
        var wareview = WareParent.GetComponent<KitchenWarePrefabView>();
        wareview.FadeOutObject();
    }

    private void SetNuts(List<float> NutsList)
    {
        NutsPrefabList = new List<GameObject>();
        int num = 0;

        // NutsList holds a count for each nut type, the type being the index. The inner loop runs
        // while ii is below the float, so 2.5 yields three nuts, and [2,1] gives types 0, 0, 1
        // with num 3.
        for(int i=0; i<NutsList.Count; i++)
        {
            for(int ii=0; ii<NutsList[i]; ii++)
            {
                CreateNutsPrefab(i);
                num++;
            }
        }

        // With 7 nuts the angle is 360/7, about 51.4 degrees, so the ring closes evenly.
        float NutsAngle = 360f / num;
        for(int i=0; i<NutsPrefabList.Count; i++)
        {
            // Each nut is turned by its index times NutsAngle, and the -360 offset is a full turn,
            // so with 3 nuts the angles are in effect 0, 120 and 240 degrees.
            NutsPrefabList[i].transform.rotation = Quaternion.Euler(0, 0, -360 + NutsAngle * i);
        }
    }

    private void CreateNutsPrefab(int nutType)
    {
        GameObject obj = Instantiate(nutsPrefab);
        obj.transform.SetParent(nutsParent.transform, false);

        obj.GetComponent<NutsPrefabView>().SetSprite(AddMasterData.GetNutSprite(nutType));

        NutsPrefabList.Add(obj);
        obj.SetActive(true);
    }

    public void SummarizeNuts()
    {
        // Spreads the start delays over 0.5 s: 5 nuts get 0, 0.1, 0.2, 0.3 and 0.4 s.
        float time = 0.5f / NutsPrefabList.Count;
        int count = 0;

        for(int i=0; i < NutsPrefabList.Count; i++)
        {
            NutsPrefabList[i].GetComponent<NutsPrefabView>().Summarize(i * time);
            count++;
        }
    }

    public void ShowNuts(System.Action ended)
    {
        float time = 0.5f / NutsPrefabList.Count;

        for (int i = 0; i < NutsPrefabList.Count; i++)
        {
            // Only the nut with delay 0 carries ended; the others finish on their own.
            if(i == 0)
                NutsPrefabList[i].GetComponent<NutsPrefabView>().Show(i * time, ended);
            else
                NutsPrefabList[i].GetComponent<NutsPrefabView>().Show(i * time, null);
        }
    }

    /// <summary>
    /// Debug variant that spreads the delays over 1 s with no completion callback.
    /// </summary>
    public void testShowNuts()
    {
        float time = 1.0f / NutsPrefabList.Count;
        
        for (int i = 0; i < NutsPrefabList.Count; i++)
        {
            NutsPrefabList[i].GetComponent<NutsPrefabView>().Show(i * time);
        }
    }

    /// <summary>
    /// Creates count copies of the recipe's sweets sprite; the list is replaced, not appended to.
    /// </summary>
    private void SetSweets(CookingMasterData.Param data, int count)
    {
        sweetsPrefabList = new List<GameObject>();

        for(int i=0; i<count; i++)
        {
            CreateSweetsPrefab(data.ID);
        }
    }

    public void CreateSweetsPrefab(int id)
    {
        Sprite sp = TestMasterData.GetSweetsSprite(id);
        GameObject obj = Instantiate(sweetsPrefab);
        obj.transform.SetParent(sweetsParent.transform, false);

        obj.GetComponent<Cooking_SweetsPrefabView>().Renderer.sprite = sp;

        sweetsPrefabList.Add(obj);
        obj.SetActive(true);
    }

    public void ShowSweetsPrefab()
    {
        foreach (var sweetsPre in sweetsPrefabList)
        {
            sweetsPre.GetComponent<Cooking_SweetsPrefabView>().ShowSweetsObject();
        }
    }

    public void MoveSweetsPrefab(System.Action finishAction)
    {
        int count = 0;
        // Start delays are spread over 0.4 s: with 3 sweets they are 0, about 0.133 and about
        // 0.267 s.
        float average = 0.4f / sweetsPrefabList.Count;

        //パーティクル再生時間
        float effecttime = 0.3f;
        // Waits 0.3 s before any sweet starts to move.
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 =>
            {

            }, () =>
            {
                for (int i = 0; i < sweetsPrefabList.Count; i++)
                {
                    // Only the last sweet receives finishAction, so it is handed on exactly once.
                    sweetsPrefabList[i].GetComponent<Cooking_SweetsPrefabView>().MoveObject(Movepoint.transform.position, count * average,
                       i == sweetsPrefabList.Count - 1 ? finishAction : null);
                    count++;
                }
                sweetsPrefabList.Clear();
            })
            .AddTo(this.gameObject);
    }
}
