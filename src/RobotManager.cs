/*
 * Singleton that places a robot for each room, turns clicks on it into the sub-mission or item UI,
 * and moves it for adventure scenes. A room watcher calls ChangePosition and then ChangeState. The
 * resulting state decides what RobotEffect opens. The public Anim field carries the robot's
 * animation state. When Anim returns to None, the one-shot EndAction runs, which is how GoShopping
 * completes a purchase. The adventure methods save the current transform in prePosition and
 * preRotation, and ReturnPreAdventurePosition restores it.
 */
using UnityEngine;
using UniRx;
using System;
using System.Collections.Generic;

public class RobotManager : SingletonMonoBehaviour<RobotManager> {
    // 今どの位置にあるか
    private RobotState state = RobotState.None;

    // 相手も見つけるスプライト
    [SerializeField]
    private SpriteRenderer targetSprite;

    // アドベンチャーに送る情報
    public CharacterReaction AdvReaction = CharacterReaction.None;

    // アドベンチャーに送るaniamtion情報
    public RobotAnim Anim = RobotAnim.None;

    // アニメーション終了時アクション
    public Action EndAction;

    // ボタン文章
    [SerializeField]
    private ButtonContentView buttonContent;

    // 行動中か
    private bool isTouching = false;

    // 買い物に行く時のアイテム画像
    [SerializeField]
    private SpriteRenderer itemSprite;

    // 位置調整用リスト
    [SerializeField]
    private List<Vector3> positionList = new List<Vector3>();

    // 移動前の座標
    private Vector3 prePosition;

    // 移動前の回転
    private Quaternion preRotation;

    void Start () {
        // 部屋の表示切り替えを監視
        this.gameObject.ObserveEveryValueChanged(x => SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom)
            .Subscribe(x => {
                // Position is applied before state for each new room.
                this.ChangePosition(x);
                this.ChangeState(x);
            })
            .AddTo(this.gameObject);

        // ロボットのアニメーション状態を監視
        this.gameObject.ObserveEveryValueChanged(x => Anim)
            .Subscribe(x => {
                // アニメーションが終了した時だけ終了アクションを実行する
                if(x == RobotAnim.None && this.EndAction != null) {
                    // EndAction is cleared after the call, so a later return to None does not
                    // repeat it.
                    this.EndAction();
                    this.EndAction = null;
                }
            })
            .AddTo(this.gameObject);
    }

    // 部屋の切り替えに合わせてロボの位置、回転を調整する
    private void ChangePosition(RoomType roomType) {
        // ロボット表示が消えないように、表示順を前に持ってくる
        var sortingGroup = this.GetComponent<UnityEngine.Rendering.SortingGroup>();
        // Reset to 130 on every room change; only ShopFront lowers it to 90.
        sortingGroup.sortingOrder = 130;

        // Unlisted rooms snap to home immediately; Moving leaves the transform as it is.
        switch(roomType) {
            default:
                this.transform.localPosition = positionList[0];
                break;
            case RoomType.Shop:
                // Only the warp animation starts here; the position follows in
                // DelayChangePosition.
                Anim = RobotAnim.Warp;
                this.transform.localRotation = Quaternion.Euler(0, 0, 0);
                DelayChangePosition(1);
                break;
            case RoomType.ShopFront:
                Anim = RobotAnim.Warp;
                this.transform.localRotation = Quaternion.Euler(0, 180, 0);
                DelayChangePosition(2);
                sortingGroup.sortingOrder = 90;
                break;
            case RoomType.Moving:
                break;
        }
    }

    // 先にアニメーションを施し、そのあと位置移動を後出しする
    private void DelayChangePosition(int positionNum) {
        // The move is applied when the child AnimationChecker fires MiddleAction partway through
        // the warp, and each call replaces the previous handler.
        AnimationChecker checker = this.GetComponentInChildren<AnimationChecker>();
            checker.MiddleAction = () =>
                this.transform.localPosition = positionList[positionNum];
    }

    // 部屋の状態の切り替えに合わせて、ロボの状態を調整する
    private enum RobotState {
        None,
        SubMission,
        Shopping
    }
    /// <summary>
    /// The button label and rotation follow the robot's facing; other rooms set None and leave the
    /// button unchanged.
    /// </summary>
    private void ChangeState(RoomType roomType) {
        switch(roomType) {
            default:
                state = RobotState.None;
                break;
            case RoomType.Shop:
                state = RobotState.SubMission;
                buttonContent.SetText("BUTTON_MISSION");
                buttonContent.transform.localRotation = Quaternion.Euler(0, 0, 0);
                break;
            case RoomType.ShopFront:
                state = RobotState.Shopping;
                buttonContent.SetText("BUTTON_SHOPPING");
                buttonContent.transform.localRotation = Quaternion.Euler(0, 180, 0);
                break;
        }
    }

    void Update () {
        this.Touch();
    }

    // タッチ検知
    private void Touch() {
        // A left click is ignored while UI is foremost; otherwise it casts from the main camera up
        // to 15 units and reacts to colliders whose tag contains "Robot".
        if (Input.GetMouseButtonDown(0)) {
            // UIが前面に居たら反応しない
            if(SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj() != null) return;

            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 15.0f)) {
                // タグがロボットだったら
                if(hit.collider.gameObject.tag.Contains("Robot")) {
                    RobotEffect();
                }
            }
        }
    }

    // スプライトに当たり判定のあるボタンによるイベント
    public void RobotEffect() {
        // アドベンチャー中は動かさない
        if(SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure) return;

        // タッチ中なら反応しない
        if(isTouching) return;
        isTouching = true;

        // In state None no step is added, and Play is still called with the callback that clears
        // isTouching.
        SingleTask task = new SingleTask();

        // 現在の状態に応じてボタンの挙動を変える
        switch(state) {
            case RobotState.SubMission:
                task.Add(onEnded => {
                    SingletonMonoBehaviour<Wrap_MissionManager_Sub>.Instance.Show(onEnded);
                });
                break;
            case RobotState.Shopping:
                task.Add(onEnded => {
                    SingletonMonoBehaviour<Wrap_ItemManager>.Instance.Show(true, onEnded);
                });
                break;
        }
        task.Play(() => isTouching = false);
    }

    // アイテムを買いに行く
    public void GoShopping(int index, Action onEnded) {
        // SE
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("flee1", 0, 1);
        // アイテム画像の表示
        itemSprite.sprite = TestMasterData.GetItemSprite(index);

        // アニメーション
        Anim = RobotAnim.Shopping;
        // アニメーション終了時に実行
        EndAction = () => {
            // SE
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("You Win (3)", 0, 1);
            // 購入
            SingletonMonoBehaviour<Wrap_ItemManager>.Instance.BuyItem(index);
            // Called only after the shopping animation ends and the item has been bought.
            onEnded();
        };
    }

    // アドベンチャー中のロボットの位置を調整する
    public void SetAdventurePosition(AdventurePosition pos, int cameraNum, Action onEnded) {
        // 移動前の座標と回転を確保
        prePosition = this.transform.localPosition;
        preRotation = this.transform.localRotation;

        // アドベンチャー中の位置
        float addValue = GetAdventurePos(pos);
        // Right1 adds 2.1 to the room's x; y is -0.87 for ShopLeft and -1.28 otherwise.
        Vector3 advPosition = SingletonMonoBehaviour<RoomManager>.Instance.GetRoomPosition(cameraNum);
        advPosition.x += addValue;
        advPosition.y = (pos == AdventurePosition.ShopLeft)? -0.87f : -1.28f;
        this.transform.localPosition = advPosition;
        // Facing is 180 when the offset is below 1: all Left positions, ShopLeft, Right0 (0.6) and
        // unlisted positions (0). Right1 to Right3 face 0.
        this.transform.localRotation = Quaternion.Euler(0, (addValue < 1)? 180 : 0, 0);

        onEnded();
    }

    /// <summary>
    /// Positions not listed return 0.
    /// </summary>
    private float GetAdventurePos(AdventurePosition pos) {
        float addValue = 0;

        switch(pos) {
            case AdventurePosition.Left0:
                addValue = -0.6f;
                break;
            case AdventurePosition.Left1:
                addValue = -2.1f;
                break;
            case AdventurePosition.Left2:
                addValue = -3.6f;
                break;
            case AdventurePosition.Left3:
                addValue = -5.1f;
                break;
            case AdventurePosition.Right0:
                addValue = 0.6f;
                break;
            case AdventurePosition.Right1:
                addValue = 2.1f;
                break;
            case AdventurePosition.Right2:
                addValue = 3.6f;
                break;
            case AdventurePosition.Right3:
                addValue = 5.1f;
                break;
            case AdventurePosition.ShopLeft:
                addValue = -2.6f;
                break;
        }
        return addValue;
    }
    // アドベンチャー中のロボットの位置から元の位置に戻す
    public void ReturnPreAdventurePosition() {
        // Restores whatever the latest SetAdventurePosition or AdventureMove saved; a second call
        // before restoring overwrites the first save.
        this.transform.localPosition = prePosition;
        this.transform.localRotation = preRotation;
    }

    // 移動前の位置に戻す
    public void ReturnHomePosition() {
        // Resets position only; rotation keeps its current value.
        this.transform.localPosition = positionList[0];
    }

    // 扉を通って部屋に移動
    public void AdventureMove(DoorView targetDoor, AdventurePosition pos, int cameraNum, Action onEnded) {
        // 移動前の座標と回転を確保
        prePosition = this.transform.localPosition;
        preRotation = this.transform.localRotation;

        // アドベンチャー中の位置
        float addValue = GetAdventurePos(pos);
        float moveXPos = SingletonMonoBehaviour<RoomManager>.Instance.GetRoomPosition(cameraNum).x;
        moveXPos += addValue;

        // The steps run in order, each starting after the previous one calls ended.
        SingleTask task = new SingleTask();

        // 扉を開く
        task.Add(ended => {
            targetDoor.Open(this.gameObject, ended);
        });
        // 移動開始位置にワープ
        task.Add(ended => {
            // Starts at the linked door object's position with y fixed at -1.28.
            Vector3 warpPos = targetDoor.LinkObject.transform.position;
                warpPos.y = -1.28f;
            this.transform.localPosition = warpPos;
            this.transform.localRotation = Quaternion.Euler(0, (addValue < 1)? 180 : 0, 0);
            Anim = RobotAnim.Walk;
            ended();
        });
        // 移動開始
        task.Add(ended => {
            float len = Mathf.Abs(this.transform.localPosition.x - moveXPos);
            // The duration grows with distance: a 3-unit walk takes 3 × 0.333 + 0.428 = 1.427 s.
            float moveTime = len * 0.333f + 0.428f;

            iTween.MoveTo(this.gameObject, iTween.Hash(
                    "x", moveXPos,
                    "time", moveTime,
                    "easetype", iTween.EaseType.linear,
                    "oncompletetarget", this.gameObject,
                    "oncomplete", (Action<object>)(newVal => {
                        // Returning Anim to None also fires any pending EndAction through the
                        // watcher.
                        Anim = RobotAnim.None;
                        ended();
                    })
                ));

        });

        // 後処理
        task.Play(() => {
            targetDoor.Close(this.gameObject);
            onEnded();
        });
    }

    // 触れた時に探しているロボット、部屋の表示強調
    public void ChangeTargetState(bool isTarget) {
        // Highlighted renderers get a reddish tint and a half-transparent red outline with spread
        // 0.005; otherwise they turn grey with no outline.
        SpriteRenderer[] renders = targetSprite.GetComponentsInChildren<SpriteRenderer>();
        foreach(SpriteRenderer render in renders) {
            var mat = render.material;
            mat.SetColor("_Color", (isTarget)? new Color(0.6f, 0.4f, 0.4f) : new Color(0.5f, 0.5f, 0.5f));
            mat.SetColor("_OutLineColor", (isTarget)? new Color(1f, 0, 0, 0.5f) : new Color(0, 0, 0, 0));
            mat.SetFloat("_OutLineSpread", (isTarget)? 0.005f : 0f);
        }
        if(buttonContent != null) buttonContent.ShowHide(isTarget);
    }

    /// <summary>
    /// Runs every frame while the pointer is over the collider: pause and adventure mode clear the
    /// highlight, and otherwise it shows only when no UI is foremost.
    /// </summary>
    private void OnMouseOver() {
        // ポーズ中は反応しない
        if(SingletonMonoBehaviour<PauseManager>.Instance.IsPause) { ChangeTargetState(false); return;}

        // アドベンチャー中は反応しない
        if(SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure) ChangeTargetState(false);
        // UIが触れていたら反応しない
        else ChangeTargetState(SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj() == null);
    }

    private void OnMouseExit() {
        ChangeTargetState(false);
    }
}
