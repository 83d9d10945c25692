/*
 * Door that pairs with another door carrying the same MoveLinkNumber, drives the "OnOpen" animator
 * bool on both doors, and moves objects to MovePoint. Start finds the partner and caches both
 * animators. Open and PatissierDoorOpen record each passer in moveObject. Close removes passers,
 * and Update drops destroyed ones; once the list is empty, both doors are set closed.
 * PatissierDoorOpen chains the opening, an optional fade, a room camera switch and the fade back.
 * Creatures are simply placed at the destination. Hovering the mouse highlights the door through
 * its material parameters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Cinemachine;

/// <summary>ドアのビューのスクリプト</summary>
public class DoorView : MonoBehaviour
{
    //移動ポイント
    public GameObject MovePoint;

    //連動するオブジェクト
    public GameObject LinkObject;

    //リンク先のドア
    [SerializeField]
    private DoorView LinkDoor;
    //次のドアに指定する数値
    public int MoveLinkNumber;
    //ドアのタイプ
    public DoorType DoorType;
    //部屋の種類
    public RoomType RoomType;

    //ドアのアニメーター
    private Animator animator;
    //ドアのアニメーター
    private Animator linkAnimator;

    //進入禁止かどうか
    public bool IsNoEntry;

    //リンク先の番号
    public int NextRoomNumber;

    private bool openflag;

    //ドアを通った後に戻るためのリストを作成
    [SerializeField]
    private List<GameObject> moveObject = new List<GameObject>();

    /// <summary>
    /// Optional prompt that ChangeTargetState shows or hides. It is left alone when unassigned.
    /// </summary>
    [SerializeField]
    private ButtonContentView buttonContent;

    private void Start()
    {
        //ゲーム中だったら以下を実行
        if (SingletonMonoBehaviour<TestGameController>.Instance != null)
        {
            // Outside a running game, no link is searched and neither animator is fetched.
            animator = GetComponent<Animator>();
            SearchLinkDoor();
            // Runs after SearchLinkDoor, so this is the matched door. If nothing matched, it is
            // the serialized LinkDoor.
            linkAnimator = LinkDoor.GetComponent<Animator>();
        }
    }

    /// <summary>
    /// Per-frame fallback that closes both doors once every recorded passer has been destroyed.
    /// Close covers the normal exit.
    /// </summary>
    private void Update()
    {
        //ドアを使って移動したキャラクターがいた場合は、
        if (moveObject.Count >= 1)
        {
            //ドア移動中に崩れたりしてもエラーが出ないように破壊されたオブジェクトを削除
            moveObject.RemoveAll(x => x == null);

            //中のキャラクターが出たかどうかチェック
            if (moveObject.Count <= 0)
            {
                //後ろドアは開いて閉じるドアではないので、アニメーションが無いならアニメーションを切られるとエラーになるので切らないように
                if (DoorType != DoorType.Back)
                {
                    animator.SetBool("OnOpen", false);
                }

                //移動先アニメーションが排他制御に入っていたら以下を切る
                if (linkAnimator != null)
                {
                    linkAnimator.SetBool("OnOpen", false);
                }
            }
        }
    }

    /// <summary>繋がっているドアを探す処理</summary>
    public void SearchLinkDoor()
    {
        //全てのドアを取得
        var doors = FindObjectsOfType<DoorView>();

        //取得した数だけループ
        foreach (var candidate in doors)
        {
            //ドアが自身以外の場合処理
            if (candidate.gameObject != gameObject)
            {
                //コンポーネントを取得
                var door = candidate.GetComponent<DoorView>();
                // candidate is already a DoorView, so this lookup reads the component on that same
                // object.
                if (door != null)
                {
                    //結び付ける数字が指定した数と同じ場合処理
                    if (door.MoveLinkNumber == MoveLinkNumber)
                    {
                        //自分からリンクしているドアを指定したドアにする
                        LinkDoor = candidate;
                        //ポイントも指定したドアの場所にする
                        MovePoint.transform.position = door.LinkObject.transform.position;
                        // The first match wins. If several doors share the number, the choice
                        // follows FindObjectsOfType's order. With no match, LinkDoor and MovePoint
                        // keep their serialized values.
                        return;
                    }
                }
            }
        }
    }

    /// <summary>指定したオブジェクトを移動させる</summary>
    /// <param name="target">移動させるオブジェクト</param>
    /// <param name="ended">終了処理</param>
    private void RoomMovement_Patissier(GameObject target, Action ended)
    {
        // Order: the object is placed first, then the camera is switched to the next room, then
        // the code waits for the camera blend.
        target.transform.position = MovePoint.transform.position;
        SingletonMonoBehaviour<RoomManager>.Instance.CameraChange(NextRoomNumber, false);

        var brain = Camera.main.GetComponent<CinemachineBrain>();
        // Summed frame times end the stream on the first frame that passes the brain's default
        // blend time, and completion calls ended. AddTo disposes the wait if this GameObject is
        // destroyed.
        this.UpdateAsObservable()
        .Select(_ => Time.deltaTime)
        .Scan((a, b) => a + b)
        .TakeWhile(t => t <= brain.m_DefaultBlend.m_Time)
        .Subscribe(t2 => { }, () =>
        {
            ended();
        }).AddTo(gameObject);
    }

    /// <summary>指定したオブジェクトを移動させる(モンスター用)</summary>
    public void RoomMovement_Creature(GameObject target, Action ended)
    {
        Vector3 pos = MovePoint.transform.position;
        // Only a restaurant-to-shop move shifts the landing x. pos is a Vector3 copy, so MovePoint
        // itself does not move.
        if (RoomType == RoomType.Restaurant && LinkDoor.RoomType == RoomType.Shop)
        {
            pos.x += 1.5766f;
        }

        target.transform.position = pos;
        // Creatures get no animation or wait, and ended runs in the same call.
        ended();
    }


    /// <summary>指定したオブジェクトがドアを開けた時の処理</summary>
    /// <param name="ended">終了処理</param>
    /// <param name="target">対象オブジェクト</param>
    public void Open(GameObject target, Action ended = null)
    {
        //ドアの処理
        if (DoorType != DoorType.Back)  //出入り口の場合
        {
            // If others are still passing, the door is already open, so ended runs immediately.
            if (moveObject.Count <= 0)  //誰もドアを通っていない場合
            {
                if (!animator.GetBool("OnOpen"))  //ドアが開いていない
                {
                    //もし現在の部屋だったら
                    TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
                    // The open sound plays only when the player is in this door's room or the
                    // linked room.
                    if (data.NowRoom == RoomType || data.NowRoom == LinkRoomType())
                    {
                        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_maoudamashii_se_door04");
                    }

                    animator.SetBool("OnOpen", true);  //ドアを開く
                    // ended is attached both to a 1.0 s timer and to the AnimationChecker finish
                    // callback.
                    WaitSeconds(1.0f, ended);
                    GetComponent<AnimationChecker>().FinishedAction = () => { ended?.Invoke(); };
                }
                else
                {
                    // The door is already open, so only a shorter 0.5 s wait is used.
                    WaitSeconds(0.5f, ended);
                }
            }
            else
            {
                ended?.Invoke();
            }
        }
        else
        {
            // Back doors have no opening animation, so only a 0.5 s wait runs.
            WaitSeconds(0.5f, ended);
        }

        //ドアが閉じる処理が終わっていない可能性があるので後ろに倒してある
        if (linkAnimator != null)
        {
            linkAnimator.SetBool("OnOpen", true);
        }

        // The target is added after the count check above, so that check sees only earlier
        // passers. Each Open needs a matching Close(target), or the target's destruction, before
        // the doors shut.
        moveObject.Add(target);
    }

    /// <summary>指定した時間待機する</summary>
    /// <param name="time">指定する時間</param>
    /// <param name="onEnded">終了時処理</param>
    void WaitSeconds(float time, Action onEnded)
    {
        // Accumulates deltaTime and completes on the first frame whose total exceeds time. With
        // 0.25 s frames and time 0.5, the totals are 0.25, 0.5 and 0.75, so it finishes on the
        // third frame.
        float effecttime = time;
        this.UpdateAsObservable()
        .Select(_ => Time.deltaTime)
        .Scan((a, b) => a + b)
        .TakeWhile(t => t <= effecttime)
        .Subscribe(t2 => { }, () =>
        {
            onEnded?.Invoke();
        }).AddTo(gameObject);
    }

    /// <summary>アニメーションだけ再生させる</summary>
    /// <param name="ended">終了処理</param>
    public void OpenAnimationOnly(Action ended)
    {
        // Only the animation runs here. Nothing is added to moveObject and the linked door is
        // untouched.
        animator.SetBool("OnOpen", true);  //ドアを開く
        GetComponent<AnimationChecker>().FinishedAction = () => { ended?.Invoke(); };
    }

    /// <summary>指定したオブジェクトがドアを閉じた時の処理</summary>
    /// <param name="target">対象オブジェクト</param>
    public void Close(GameObject target)
    {
        // Remove deletes one occurrence, so a target added twice must be closed twice.
        moveObject.Remove(target);
        if(moveObject.Count <= 0)
        {
            if (DoorType != DoorType.Back)
            {
                animator.SetBool("OnOpen", false);
            }

            //移動先アニメーションが排他制御に入っていたら以下を切る
            if (linkAnimator != null)
            {
                linkAnimator.SetBool("OnOpen", false);
            }

            // Unlike the open sound, the closing sound plays only when the player is in this
            // door's own room.
            if (SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom == RoomType)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("closing-wooden-door-1");
            }
        }
    }

    /// <summary>パティシエのドアでドアの処理</summary>
    /// <param name="patissierObj"></param>
    /// <param name="onEnded"></param>
    public void PatissierDoorOpen(GameObject patissierObj, Action onEnded = null)
    {
        // Steps are added in this order: open, optional fade-in, move, optional fade-out. Each
        // step receives a completion callback it must call, and Play gets the closing action.
        SingleTask task = new SingleTask();

        task.Add(ended =>
        {
            //ドアが閉まっている場合
            if (animator != null)
            {
                // The sound plays only if this door is still closed. With no animator, only Back
                // doors play it.
                if (!animator.GetBool("OnOpen"))
                {
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_maoudamashii_se_door04");
                }
            }
            else
            {
                if (DoorType == DoorType.Back)
                {
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_maoudamashii_se_door04");
                }
            }

            Open(patissierObj, ended);
        });

        // Only Back and Front doors hide the move behind a fade.
        if (DoorType == DoorType.Back || DoorType == DoorType.Front)
        {
            task.Add(ended =>
            {
                //移動ポイントに配置
                patissierObj.transform.position = MovePoint.transform.position;

                //フェードをかける
                SingleTask fade = new SingleTask();
                fade.Add(tEnded =>
                {
                    // 0.25 s fade-in, which activates the fade cover in FadeManager.
                    SingletonMonoBehaviour<FadeManager>.Instance.Fade(true, false, tEnded, 0.25f);
                });
                fade.Play(ended);
            });
        }
        
        //オブジェクトを移動
        task.Add(ended => RoomMovement_Patissier(patissierObj, ended));

        if (DoorType == DoorType.Back || DoorType == DoorType.Front)
        {
            //フェードを外す
            task.Add(ended =>
            {
                SingleTask fade = new SingleTask();
                fade.Add(tEnded =>
                {
                    SingletonMonoBehaviour<FadeManager>.Instance.Fade(false, false, tEnded, 0.25f);
                });
                fade.Play(ended);
            });
        }

        task.Play(() =>
        {
            // The patissier is removed from the passer list before the closing sound and the
            // caller's callback.
            Close(patissierObj);

            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("closing-wooden-door-1");

            onEnded?.Invoke();
        });
    }

    public RoomType LinkRoomType()
    {
        // Dereferences LinkDoor, so a link must have been found or assigned.
        return LinkDoor.RoomType;
    }

    /// <summary>
    /// 繋がっているドアを取得する処理
    /// </summary>
    /// <returns>繋がっているドア</returns>
    public DoorView ReferenceLinkDoor()
    {
        return LinkDoor;
    }

    /// <summary>移動対象のドアの状態になるかどうか</summary>
    /// <param name="isTarget"></param>
    public void ChangeTargetState(bool isTarget)
    {
        var spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        if (spriteRenderers.Length >= 1)
        {
            var material = spriteRenderers[0].material;
            // Target state gives a reddish tint and a red, half-transparent outline. The normal
            // state gives neutral grey with no outline.
            material.SetColor("_Color", isTarget ? new Color(0.6f, 0.4f, 0.4f) : new Color(0.5f, 0.5f, 0.5f));
            material.SetColor("_OutLineColor", isTarget ? new Color(1f, 0f, 0f, 0.5f) : new Color(0f, 0f, 0f, 0f));
            material.SetFloat("_OutLineSpread", isTarget ? 0.01f : 0);
            // Alpha becomes 0.5 unless the first renderer's colour alpha is exactly 1.
            material.SetFloat("_Alpha", spriteRenderers[0].color.a == 1f ? 1f : 0.5f);
        }

        if (spriteRenderers.Length >= 2)
        {
            var material = spriteRenderers[1].material;
            material.SetColor("_Color", isTarget ? new Color(0.6f, 0.4f, 0.4f) : new Color(0.5f, 0.5f, 0.5f));
            // The second renderer's alpha is also taken from the first renderer.
            material.SetFloat("_Alpha", spriteRenderers[0].color.a == 1f ? 1f : 0.5f);
        }

        if (buttonContent != null)
        {
            buttonContent.ShowHide(isTarget);
        }
    }

    private void OnMouseOver()
    {
        //ポーズ中の場合表示しない
        if (SingletonMonoBehaviour<PauseManager>.Instance.IsPause)
        {
            ChangeTargetState(false);
            return;
        }
        // The highlight shows only when no UI object is foremost.
        ChangeTargetState(SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj() == null);
    }

    private void OnMouseExit()
    {
        ChangeTargetState(false);
    }
}
