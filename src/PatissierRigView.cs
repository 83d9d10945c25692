/*
 * Drives one character rig's face sprite, face effects, animator bools, shadow fade and render
 * layer. Start polls shared singletons with ObserveEveryValueChanged and reacts to each change,
 * and every watcher ends with the GameObject through AddTo. The HP-based face is held back during
 * adventure mode and while PatissierManager.NowLevelUp is set. CookingLvUp sets that flag, and the
 * joy effect clears it when its animation finishes. The nowEffect flag stops face effects from
 * stacking, and the disposable field keeps at most one pending layer switch.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;

// パティシエリグ用View（キャラクターのアニメーションを表示する）
public class PatissierRigView : MonoBehaviour {
    /// <summary>
    /// Chooses the "_Front" sprite variants in ChangeFace.
    /// </summary>
    [SerializeField]
    private bool isFront;
    [SerializeField]
    private SpriteRenderer headRender;
    /// <summary>
    /// Parent that effect prefabs are loaded under; DeleteEffect empties it.
    /// </summary>
    [SerializeField]
    private Transform effect;
    /// <summary>
    /// Set when CreateEffect starts a load and cleared in the load's completion callback; while
    /// set, further CreateEffect calls are ignored.
    /// </summary>
    private bool nowEffect;
    [SerializeField]
    private SpriteRenderer shadowSprite;

    // 処理中断用disposable
    private SingleAssignmentDisposable disposable = new SingleAssignmentDisposable();

    /// <summary>
    /// ObserveEveryValueChanged also emits the current value on subscription, so each handler below
    /// runs once at startup with the initial state.
    /// </summary>
    void Start() {
        // The level-up effect only plays for levels above 1, so the first value seen at level 1
        // does nothing, and not while a save is applied, so a loaded level above 1 does nothing
        // either. Any later change that leaves the level above 1 replays it.
        this.gameObject.ObserveEveryValueChanged(x => SingletonMonoBehaviour<TestGameController>.Instance.Data.CookingLv)
            .Where(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.CookingLv > 1 && !SingletonMonoBehaviour<TestGameController>.Instance.IsLoading)
            .Subscribe(x => CookingLvUp())
            .AddTo(this.gameObject);

        // Each HP change re-evaluates the face, so crossing a fatigue threshold both swaps the
        // sprite and spawns its effect.
        this.gameObject.ObserveEveryValueChanged(x => SingletonMonoBehaviour<TestGameController>.Instance.Data.Hp)
            .Subscribe(x => {
                // レベル上昇中ではなければ表情を変える
                if(!SingletonMonoBehaviour<PatissierManager>.Instance.NowLevelUp) ChangeFace();
            })
            .AddTo(this.gameObject);

        // パティシエリグのリアクション表示を監視
        this.gameObject.ObserveEveryValueChanged(x => SingletonMonoBehaviour<PatissierManager>.Instance.AdvReaction)
            .Subscribe(x => CheckAdventureReaction(x))
            .AddTo(this.gameObject);

        // パティシエリグの歩いているかどうかを監視
        this.gameObject.ObserveEveryValueChanged(x => SingletonMonoBehaviour<PatissierManager>.Instance.Agent.hasPath)
            .Subscribe(x => ChangeWalkAnim(x))
            .AddTo(this.gameObject);

        // パティシエリグのアニメーション状態を監視
        this.gameObject.ObserveEveryValueChanged(x => SingletonMonoBehaviour<PatissierManager>.Instance.Anim)
            .Subscribe(x => ChangeAnim(x))
            .AddTo(this.gameObject);

        // アドベンチャーパートに行くかどうかを監視
        this.gameObject.ObserveEveryValueChanged(x => SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure)
            .Subscribe(x => CheckAdventureTiming(x))
            .AddTo(this.gameObject);

        // フェードの状態を監視
        this.gameObject.ObserveEveryValueChanged(x => SingletonMonoBehaviour<FadeManager>.Instance.Mode)
            .Subscribe(x => CheckFade(x))
            .AddTo(this.gameObject);

        // 部屋を監視
        this.gameObject.ObserveEveryValueChanged(x => SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom)
            .Subscribe(x => {if(x == RoomType.Garden || x == RoomType.None) ChangeFace(true);})
            .AddTo(this.gameObject);
    }

    void Update () {
    }

    // 状態に合わせて画像とアニメーションを変更する
    private void ChangeFace(bool isNoEffect = false) {
        // In adventure mode CheckAdventureTiming keeps the normal face, so the HP face is not
        // applied until adventure ends.
        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure || headRender == null) return;

        int hp = SingletonMonoBehaviour<TestGameController>.Instance.Data.Hp;
        string faceName = string.Empty;

        // 現在の体力によって表情を切り替える
        int effectIndex = -1;
        // HP above FATIGUE_NORMAL gives the normal face with no effect; above FATIGUE_MIDDLE up to
        // FATIGUE_NORMAL gives exhaustion with sweat (0); FATIGUE_MIDDLE or below gives fatigue
        // with dullness (1).
        if(hp > TestGameData.FATIGUE_NORMAL) faceName = "FaceNormal";
        else if(hp <= TestGameData.FATIGUE_NORMAL && hp > TestGameData.FATIGUE_MIDDLE) {faceName = "FaceExhaustion"; effectIndex = 0;}
        else if(hp <= TestGameData.FATIGUE_MIDDLE) {faceName = "FaceFatigue"; effectIndex = 1;}

        // 向きに合わせる
        faceName = (isFront)? faceName + "_Front" : faceName;

        // 設定
        this.headRender.sprite = AddMasterData.GetFaceSprite(faceName);

        // エフェクト
        if(!isNoEffect && effectIndex != -1) CreateEffect(effectIndex);
    }

    /// <summary>
    /// Re-applies the HP face, and possibly its effect, only when the object is enabled while
    /// PauseManager reports a pause.
    /// </summary>
    private void OnEnable() {
        if(SingletonMonoBehaviour<PauseManager>.Instance.IsPause) ChangeFace();
    }

    // 状態に合わせてエフェクトを出す
    public void CreateEffect(int pattern) {
        // 対象が非表示、またはエフェクト中なら終了
        if(!this.transform.GetChild(0).gameObject.activeSelf || (nowEffect || SingletonMonoBehaviour<PatissierManager>.Instance.NowLevelUp)) return;

        // Patterns 0, 1 and 2 map to sweat, dullness and joy; any other pattern leaves the name
        // empty, so nothing loads and nowEffect stays unchanged.
        string effectName = string.Empty;
        switch(pattern) {
            case 0:
                effectName = "sweat";
                break;
            case 1:
                effectName = "dullness";
                break;
            case 2:
                effectName = "joy";
                break;
        }
        if(effectName != string.Empty) {
            // Runs with the loaded effect object: it arranges for the object to destroy itself
            // when its animation finishes, and clears nowEffect at load time, not at animation
            // end.
            Action<GameObject> completeEvent = (effectObject) => {
                effectObject.GetComponent<AnimationChecker>().FinishedAction = () => {Destroy(effectObject);};
                nowEffect = false;
            };

            // Set before the load starts so that calls arriving while it is in progress are
            // ignored.
            nowEffect = true;

            // プレハブ呼び出し
            PrefabLoader.Instance.LoadPrefab(effect, "_game/prefab/faceeffect/", effectName, null, completeEvent);
        }
    }

    // 出ているエフェクトを削除する
    public void DeleteEffect() {
        // Destroys every child under the effect parent, including effects still animating;
        // nowEffect is not touched.
        if(this.effect != null) {
            foreach(Transform trans in this.effect) {
                Destroy(trans.gameObject);
            }
        }
    }

    // パティシエリグのリアクション表示を監視
    private void CheckAdventureReaction(CharacterReaction reaction) {
        if(this.headRender == null) return;

        string animationName = string.Empty;
        // Surprise and Question only pick an animation. None, Joy, BitterSmile, Bitter, Fear,
        // Sleep and Sweat only set a sprite and return below, because the name stays empty. "Face"
        // + reaction gives names such as "FaceJoy". FallDown sets the sleep face and an animation.
        switch(reaction) {
            case CharacterReaction.Surprise:
                animationName = "OnSurprise";
                break;
            case CharacterReaction.Question:
                animationName = "OnQuestion";
                break;
            case CharacterReaction.None:
                this.headRender.sprite = AddMasterData.GetFaceSprite("FaceNormal");
                break;
            case CharacterReaction.Joy:
            case CharacterReaction.BitterSmile:
            case CharacterReaction.Bitter:
            case CharacterReaction.Fear:
            case CharacterReaction.Sleep:
                this.headRender.sprite = AddMasterData.GetFaceSprite("Face" + reaction);
                break;
            case CharacterReaction.Sweat:
                this.headRender.sprite = AddMasterData.GetFaceSprite("FaceBitterSmile");
                CreateEffect(0);
                break;
            case CharacterReaction.FallDown:
                this.headRender.sprite = AddMasterData.GetFaceSprite("FaceSleep");
                animationName = "OnFallDown";
                break;
            case CharacterReaction.GetUp:
                animationName = "OnGetUp";
                break;
        }
        if(animationName == string.Empty) return;

        // Surprise and Question reset to the normal face; FallDown keeps the sleep face set above
        // and GetUp keeps the current face.
        if(reaction != CharacterReaction.FallDown && reaction != CharacterReaction.GetUp)
            this.headRender.sprite = AddMasterData.GetFaceSprite("FaceNormal");

        // アニメーションを実行する
        Animator anim = this.GetComponent<Animator>();
        // All bool parameters are cleared first so that only the requested reaction animation stays on.
        foreach(AnimatorControllerParameter param in anim.parameters) {
            if(param.type == AnimatorControllerParameterType.Bool) anim.SetBool(param.name, false);
        }
        anim.SetBool(animationName, true);

        // Replaces any earlier finish handler. When the animation ends, the bool is cleared and
        // AdvReaction goes back to None, which the watcher turns into the normal face. FallDown
        // leaves AdvReaction set, so the rig stays down until GetUp is requested.
        this.GetComponent<AnimationChecker>().FinishedAction = () => {
            // アニメーションパラメータを戻す
            anim.SetBool(animationName, false);

            // リアクションを戻す
            if(reaction != CharacterReaction.FallDown) SingletonMonoBehaviour<PatissierManager>.Instance.AdvReaction = CharacterReaction.None;
        };
    }

    // 歩いているかどう、の歩きアニメーションの有無
    private void ChangeWalkAnim(bool hasPath) {
        // The walk bool follows whether the PatissierManager agent currently has a path.
        Animator anim = this.GetComponent<Animator>();
        anim.SetBool("OnWalk", hasPath);
    }

    // 状態に合わせてアニメーションを変更
    private void ChangeAnim(PatissierAnim anim) {
        Animator animator = this.GetComponent<Animator>();

        // None clears every bool and fades the shadow in; Bed sets OnBed and fades the shadow out;
        // the other states add their bool without clearing the others.
        switch(anim) {
            case PatissierAnim.None:
                foreach(AnimatorControllerParameter param in animator.parameters) {
                    if(param.type == AnimatorControllerParameterType.Bool) animator.SetBool(param.name, false);
                }
                this.ChangeShadowState(true);
                break;
            case PatissierAnim.Bed:
                animator.SetBool("OnBed", true);
                this.ChangeShadowState(false);
                break;
            case PatissierAnim.Search:
                animator.SetBool("OnSearch", true);
                break;
            case PatissierAnim.Die:
                animator.SetBool("OnDie", true);
                break;
            case PatissierAnim.Walk:
                animator.SetBool("OnWalk" , true);
                break;
        }
    }

    // 影の表示状態を変更する
    private void ChangeShadowState(bool isShow) {
        if(this.shadowSprite == null) return;

        // Fading in is skipped when the shadow is already opaque black.
        if(isShow && this.shadowSprite.color == new Color(0, 0, 0, 1)) return;

        // 溜め時間
        float effecttime = 0.3f;
        // 溜めタイマー
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 => {
                // The accumulated time drives alpha over 0.3 s: at t2 = 0.15 both fade in and fade
                // out give 0.5, and at t2 = 0.06 fading in gives 0.2. TakeWhile stops at the first
                // sum above 0.3, and completion snaps alpha to exactly 1 or 0.
                this.shadowSprite.color = new Color(0, 0, 0, (isShow)? t2 / effecttime : 1 - t2 / effecttime);
            }, () => {
                this.shadowSprite.color = new Color(0, 0, 0, (isShow)? 1 : 0);
            })
            .AddTo(this.gameObject);
    }

    // クッキングレベルが上がったら
    private void CookingLvUp() {
        // Does nothing while the first child is hidden, in adventure mode, or without a head
        // renderer.
        if(!this.transform.GetChild(0).gameObject.activeSelf) return;

        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;

        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure || headRender == null) return;

        // While set, HP-driven face changes and CreateEffect are suppressed until the joy effect
        // finishes.
        SingletonMonoBehaviour<PatissierManager>.Instance.NowLevelUp = true;

        // 喜び画像にする
        this.headRender.sprite = AddMasterData.GetFaceSprite("FaceJoy");

        // エフェクト画像を流す
        Action<GameObject> completeEvent = (effectObject) => {
            // The flag is cleared before ChangeFace, so the restored HP face may also spawn its
            // sweat or dullness effect.
            effectObject.GetComponent<AnimationChecker>().FinishedAction = () => {
                SingletonMonoBehaviour<PatissierManager>.Instance.NowLevelUp = false;
                ChangeFace();
                Destroy(effectObject);
            };
        };
        // Loads the joy effect directly, bypassing CreateEffect and its nowEffect gate.
        PrefabLoader.Instance.LoadPrefab(effect, "_game/prefab/faceeffect/", "joy", null, completeEvent);
    }

    // アドベンチャーパートの場合、表情がきにならないので、通常顔にしておく
    private void CheckAdventureTiming(bool isAdventure) {
        if(this.headRender == null) return;

        // Entering adventure mode forces the normal face; leaving it restores the HP face and the
        // Default layer.
        if(isAdventure) {
            this.headRender.sprite = AddMasterData.GetFaceSprite("FaceNormal");
        } else {
            ChangeFace();
            // フェード中のレイヤー変更
            ChangeLayer(false);
        }
    }

    // フェードの状態に合わせてレイヤーを変える
    private void CheckFade(FadeMode mode) {
        // None applies the layer that matches adventure mode, fade-ins force Default, and both
        // fade-outs leave the layer unchanged.
        switch(mode) {
            case FadeMode.None:
                ChangeLayer(SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure);
                break;
            case FadeMode.FadeIn:
            case FadeMode.FadeInHalf:
                ChangeLayer(false);
                break;
            case FadeMode.FadeOutHalf:
                break;
            case FadeMode.FadeOut:
                break;
        }
    }

    // 部屋のレイヤーを変える
    public void ChangeLayer(bool isAdventure) {
        // Disposing the previous subscription cancels any pending switch, so only the latest
        // request takes effect.
        disposable.Dispose();
        disposable = new SingleAssignmentDisposable();

        // エフェクト時間
        float effecttime = (isAdventure)? 0.2f : 0f;

        // The layer switch waits for the accumulated frame time to pass effecttime: about 0.2 s
        // for adventure, and the next Update for Default, since any positive deltaTime already
        // exceeds 0.
        disposable.Disposable = this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 => {}, () => {
                    // Both the shadow's hierarchy and this object's hierarchy are relabelled to
                    // AdventureCharacter or Default.
                    if(this.shadowSprite != null) SetLayerAllChild(this.shadowSprite.gameObject, (isAdventure)? "AdventureCharacter" : "Default");
                    SetLayerAllChild(this.gameObject, (isAdventure)? "AdventureCharacter" : "Default");
                    disposable.Dispose();
                })
            .AddTo(this.gameObject);
    }

    // そのオブジェクトと子のレイヤーをすべて変更する
    private void SetLayerAllChild(GameObject self, string layerName) {
        // Recurses depth-first, so every descendant gets the same layer.
        self.layer = LayerMask.NameToLayer(layerName);

        foreach(Transform trans in self.transform) {
            SetLayerAllChild(trans.gameObject, layerName);
        }
    }

    // 情報共有用関数 animation内で表情を変える場合はこちらを使う
    public void AnimationChangeFace(CharacterReaction reaction) {
        // Intended for animation events: it writes the shared reaction, and the AdvReaction
        // watcher in Start then runs CheckAdventureReaction on its next poll.
        SingletonMonoBehaviour<PatissierManager>.Instance.AdvReaction = reaction;
    }
}
