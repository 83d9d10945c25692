/*
 * Runs scripted adventure and tutorial sequences for a singleton scene object. StartAdventure and
 * StartTutorial fetch a command list from AddMasterData and wrap each command in a SingleTask step
 * that hands the command a completion callback. Handler methods take a command and an onEnded
 * callback and report completion through it, either at once or after a per-frame
 * UpdateAsObservable wait. These waits are tied to this GameObject with AddTo. IsAdventure,
 * IsTutorial, tutorialNumber, the mask image and viewTop are the shared state. They are set at
 * start and cleared by the adventure completion action or by EndTutorial.
 */
using InControl;
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class AdventureManager : SingletonMonoBehaviour<AdventureManager> {
    [SerializeField]
    private Image maskImage;
    [SerializeField]
    private GameObject viewTop;
    [SerializeField]
    private UI_AdventureText UI_AdventureText;
    [SerializeField]
    private Transform tutorialPanelParent;
    [SerializeField]
    private UI_AdventureImage UI_AdventureImage;
    [SerializeField]
    private List<Image> clickBlockImageList = new List<Image>();
    /// <summary>
    /// Holds -1 until a tutorial starts, so IsThreeTimesEat is false before then. NextTutorial adds
    /// one to it, so calling it first would start tutorial 0.
    /// </summary>
    private int tutorialNumber = -1;

    /// <summary>
    /// マスクオン・オフ
    /// </summary>
    public void MaskOnOff(bool isOn) {
        maskImage.gameObject.SetActive(isOn);
    }

    /// <summary>
    /// クリック不可オブジェクトオン・オフ
    /// </summary>
    public void ClickBlockOnOff(bool isOn) {
        foreach (var img in this.clickBlockImageList) {
            img.gameObject.SetActive(isOn);
        }
    }

    /// <summary>
    /// 冒険中かどうか
    /// </summary>
    public bool IsAdventure { get; private set; }

    /// <summary>
    /// チュートリアル中かどうか
    /// </summary>
    public bool IsTutorial { get; private set; }

    //=======================================
    // LifeCycle
    //=======================================

    void Start() {
        this.ClickBlockOnOff(false);
        this.IsAdventure = false;
        this.IsTutorial = false;

        // ObserveEveryValueChanged polls FadeManager.Mode once per frame and fires when the value
        // changes. Because of the early return, this subscriber never hides an active mask. It
        // only shows it during an adventure when the mode is None or FadeOut. Hiding is left to
        // MaskOnOff(false) in the adventure completion action, EndTutorial and other callers.
        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<FadeManager>.Instance.Mode).Subscribe(x => {
            if (this.maskImage.gameObject.activeSelf) { return; }

            switch (x) {
                case FadeMode.None:
                    MaskOnOff(this.IsAdventure);
                    break;
                case FadeMode.FadeIn:
                    MaskOnOff(false);
                    break;
                case FadeMode.FadeOut:
                    MaskOnOff(this.IsAdventure);
                    break;
            }
        }).AddTo(this.gameObject);
    }

    /// <summary>
    /// True only when viewTop is active and UIManager reports it as the foremost object. An
    /// inactive view is never foremost, even if UIManager would return it.
    /// </summary>
    public bool IsForemost { get { return (this.viewTop.activeSelf && SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj() == this.viewTop); } }

    public void StartAdventure(int adventureId) {
        SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideBag(false);
        SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideSubMission(false);

        this.IsAdventure = true;
        this.viewTop.SetActive(true);
        // The command list is fetched after IsAdventure and viewTop are set, so commands run
        // against the adventure state already being on.
        var commandList = AddMasterData.GetAdventureData(adventureId);

        var task = new SingleTask();
        // The foreach variable is a fresh variable on each iteration, so each step's lambda calls
        // its own command and not the last one in the list.
        foreach (var command in commandList) {
            task.Add(onEnded => {
                command.DoCommand(onEnded);
            });
        }

        // Teardown for an adventure runs here, once the task's steps finish. It clears the mask,
        // click blocks and flags and hides viewTop. BGM_PLAY resumes only when GameClearManager's
        // IsGameCrear is false.
        task.Play(() => {
            this.MaskOnOff(false);
            this.ClickBlockOnOff(false);
            this.IsAdventure = false;
            this.viewTop.SetActive(false);
            if (!SingletonMonoBehaviour<GameClearManager>.Instance.IsGameCrear) {
                SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AudioManager.BGM_PLAY);
            }
        });
    }

    /// <summary>
    /// Compares against tutorial number 15 only. The value stays set after the tutorial ends,
    /// because EndTutorial does not reset tutorialNumber.
    /// </summary>
    public bool IsThreeTimesEat { get { return (this.tutorialNumber == 15); } }

    /// <summary>
    /// The flags and viewTop are set here but not the mask or click blocks; commands in the list
    /// handle those. The empty Play action means a tutorial is closed by an EndTutorial command,
    /// not by the task finishing.
    /// </summary>
    public void StartTutorial(int tutorialNumber = 1) {
        this.tutorialNumber = tutorialNumber;
        this.IsAdventure = true;
        this.IsTutorial = true;
        this.viewTop.SetActive(true);
        var commandList = AddMasterData.GetTutorialData(tutorialNumber);

        var task = new SingleTask();
        foreach (var command in commandList) {
            task.Add(onEnded => {
                command.DoCommand(onEnded);
            });
        }

        task.Play(() => {
        });
    }

    /// <summary>
    /// Chains tutorials by number: after tutorial 3, this starts tutorial 4, with IsTutorial still
    /// true.
    /// </summary>
    public void NextTutorial() {
        StartTutorial(this.tutorialNumber + 1);
    }

    public void SetFade(CommandFade command, Action onEnded) {
        SingletonMonoBehaviour<FadeManager>.Instance.Fade(command, onEnded);
    }

    public void SetCharacter(CommandCharacter command, Action onEnded) {
        // A CameraNumber of -1 means "the room the player is in now". For example, if NowRoom
        // casts to 2, the character is placed for camera 2. Any other value is used as given.
        var cameraNumber = (command.CameraNumber == -1) ? (int)SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom : command.CameraNumber;

        switch (command.Character) {
            case AdventureCharacter.Patissier:
                // ①パティシエをシーン上に発生
                SingletonMonoBehaviour<PatissierManager>.Instance.SetAdventurePosition(command.Position, cameraNumber, onEnded);
                break;
            case AdventureCharacter.Robot:
                // ②ロボットをシーン上に発生
                if (command.Reaction == CharacterReaction.None) {
                    SingletonMonoBehaviour<RobotManager>.Instance.SetAdventurePosition(command.Position, cameraNumber, onEnded);
                }
                else {
                    // Positioning and the reaction are two steps. onEnded is called from the
                    // task's Play action after both steps report, so the script waits for the
                    // reaction as well.
                    var task = new SingleTask();
                    task.Add(ended => {
                        SingletonMonoBehaviour<RobotManager>.Instance.SetAdventurePosition(command.Position, cameraNumber, ended);
                    });
                    task.Add(ended => {
                        SetCharacterReaction(new CommandReaction(command.Character, command.Reaction, -1, false, true), ended);
                    });
                    task.Play(() => {
                        onEnded();
                    });
                }
                break;
            case AdventureCharacter.Creature:
                // ③クリーチャーをシーン上に発生
                SingletonMonoBehaviour<Wrap_GuestManager>.Instance.MakeAdventureCreature(command.CreatureId, command.Position, cameraNumber, onEnded);
                break;
            case AdventureCharacter.Salaryman:
                // ④サラリーマンをシーン上に発生
                var task2 = new SingleTask();
                // When no SalarymanManager instance exists, a step first creates the salaryman
                // through CharacterManager. When one already exists, task2 has no steps and
                // positioning runs from task2's Play action.
                if (SingletonMonoBehaviour<SalarymanManager>.Instance == null) {
                    task2.Add(ended => {
                        SingletonMonoBehaviour<CharacterManager>.Instance.MakeSalaryman(ended);
                    });
                }
                task2.Play(() => {
                    SingletonMonoBehaviour<SalarymanManager>.Instance.SetAdventurePosition(command.Position, cameraNumber, onEnded);
                });
                break;
            default:
                break;
        }

    }

    public void CharacterReturn(CommandCharacterReturn command, Action onEnded) {
        switch (command.Character) {
            case AdventureCharacter.Patissier:
                // ①パティシエを元の位置に戻す
                SingletonMonoBehaviour<PatissierManager>.Instance.ReturnPreAdventurePosition();
                break;
            case AdventureCharacter.Robot:
                // ②ロボットを元の位置に戻す
                SingletonMonoBehaviour<RobotManager>.Instance.ReturnPreAdventurePosition();
                break;
            case AdventureCharacter.RobotReturnHome:
                // ②ロボットを家に戻す
                SingletonMonoBehaviour<RobotManager>.Instance.ReturnHomePosition();
                break;
            case AdventureCharacter.Creature:
                // ③クリーチャーを消去
                SingletonMonoBehaviour<Wrap_GuestManager>.Instance.DeleteAdventureCreature();
                break;
            case AdventureCharacter.CreatureReturnHome:
                // ③クリーチャーを、家に帰す
                SingletonMonoBehaviour<Wrap_GuestManager>.Instance.ReturnHomeAdventureCreature();
                break;
            case AdventureCharacter.Salaryman:
                // ④サラリーマンを元の位置に戻す
                SingletonMonoBehaviour<SalarymanManager>.Instance.Return();
                break;
            default:
                break;
        }
        onEnded();

    }

    public void SetText(CommandText command, Action onEnded) {
        var task = new SingleTask();
        // The reaction step is added before the text step. The line appears after the character's
        // reaction has reported completion, and onEnded waits for UI_AdventureText to report as
        // well.
        task.Add(ended => {
            // セリフ表示前にリアクションを行う
            SetCharacterReaction(new CommandReaction(command.Character, command.Reaction, -1, command.NoReactionVoice, false), ended);
        });
        task.Add(ended => {
            // セリフを表示
            this.UI_AdventureText.SetText(command, ended);
        });
        task.Play(() => {
            onEnded();
        });

    }

    public void SetRotation(CommandRotation command, Action onEnded) {
        switch (command.Character) {
            case AdventureCharacter.Patissier:
                // ①パティシエの向きを変える
                var preRotation = SingletonMonoBehaviour<PatissierManager>.Instance.transform.localRotation;

                var rot = SingletonMonoBehaviour<PatissierManager>.Instance.transform.localRotation;
                switch (command.RotationAxis) {
                    case Axis.X:
                        // Value is written into a raw Quaternion component, not an Euler angle in
                        // degrees. The other three components are kept as they were.
                        rot.x = command.Value;
                        break;
                    case Axis.Y:
                        rot.y = command.Value;
                        break;
                    case Axis.Z:
                        rot.z = command.Value;
                        break;
                }
                SingletonMonoBehaviour<PatissierManager>.Instance.transform.localRotation = rot;

                // With WaitTime 1.5 at 60 fps, Scan sums about 0.0167 per frame. TakeWhile
                // completes on the first frame whose total passes 1.5, about frame 91. The
                // rotation is then restored and onEnded runs. A negative WaitTime keeps the new
                // rotation and continues at once.
                if (command.WaitTime >= 0) {
                    var effecttime = command.WaitTime;
                    this.UpdateAsObservable()
                        .Select(_ => Time.deltaTime)
                        .Scan((a, b) => a + b)
                        .TakeWhile(t => t <= effecttime)
                        .Subscribe(t2 => {
                        }, () => {
                            SingletonMonoBehaviour<PatissierManager>.Instance.transform.localRotation = preRotation;
                            onEnded();
                        })
                        .AddTo(this.gameObject);
                }
                else {
                    onEnded();
                }

                break;
            case AdventureCharacter.Robot:
                break;
            case AdventureCharacter.Creature:
                break;
            default:
                break;
        }
    }

    public void GetItem(CommandGetItem command, Action onEnded) {
        var data = SingletonMonoBehaviour<TestGameController>.Instance.Data;

        // Entries are paired by position in IndexList and NumberList. An entry is skipped when its
        // index is negative, when NumberList has no matching element, or when its count is zero or
        // less.
        for (int i = 0; i < command.IndexList.Count; ++i) {
            if (command.IndexList[i] >= 0 && command.NumberList.Count > i && command.NumberList[i] > 0) {
                switch (command.GetItemType) {
                    case GetItemType.Sweets:
                        var param = TestMasterData.CookingMasterDataList[command.IndexList[i]];
                        if (param != null) {
                            // Sweets are added one at a time. Index 4 with count 3 makes three
                            // AddBag calls, each with a SweetsData of quantity 1.
                            for (int j = 0; j < command.NumberList[i]; ++j) {
                                data.AddBag(new SweetsData(param, 1));
                            }
                        }
                        break;
                    case GetItemType.Nut:
                        // Nut counts are added to an existing NutList slot. An index at or beyond
                        // the list's length is ignored.
                        if (data.NutList.Count > command.IndexList[i]) {
                            data.NutList[command.IndexList[i]] += command.NumberList[i];
                        }
                        break;
                }
            }
        }

        // When the reward is shown, onEnded is delayed until EventRewardManager reports IsShow
        // false. First() ends the subscription after that frame.
        if (command.IsRewardShow) {
            SingletonMonoBehaviour<EventRewardManager>.Instance.SetData(command.GetItemType, command.IndexList, command.NumberList);
            SingletonMonoBehaviour<EventRewardManager>.Instance.ShowHide(true);

            this.UpdateAsObservable()
            .Where(_ => !SingletonMonoBehaviour<EventRewardManager>.Instance.IsShow).First()
            .Subscribe(_ => {
                onEnded();
            }
            ).AddTo(this.gameObject);

        }
        else {
            onEnded();
        }
    }

    /// <summary>
    /// Sets the character manager's AdvReaction. With IsFinishWait, it polls each frame until that
    /// manager sets AdvReaction back to None. If the requested reaction is None, the wait resolves
    /// on the first frame.
    /// </summary>
    public void SetCharacterReaction(CommandReaction command, Action onEnded) {
        switch (command.Character) {
            case AdventureCharacter.Patissier:
                SingletonMonoBehaviour<PatissierManager>.Instance.AdvReaction = command.Reaction;
                // The emotion sound plays only when neither the global NoVoice setting nor the
                // command's NoVoice flag is set. Only the Patissier case plays it here.
                if (!SingletonMonoBehaviour<TestGameController>.Instance.NoVoice && !command.NoVoice) {
                    SingletonMonoBehaviour<PatissierManager>.Instance.PlayEmotionSe(command.Reaction);
                }
                if (command.IsFinishWait) {
                    this.UpdateAsObservable()
                        .Where(_ => SingletonMonoBehaviour<PatissierManager>.Instance.AdvReaction == CharacterReaction.None).First()
                        .Subscribe(_ => {
                            onEnded();
                        }
                        ).AddTo(this.gameObject);
                }
                else {
                    onEnded();
                }
                break;
            case AdventureCharacter.Robot:
                SingletonMonoBehaviour<RobotManager>.Instance.AdvReaction = command.Reaction;
                if (command.IsFinishWait) {
                    this.UpdateAsObservable()
                        .Where(_ => SingletonMonoBehaviour<RobotManager>.Instance.AdvReaction == CharacterReaction.None).First()
                        .Subscribe(_ => {
                            onEnded();
                        }
                        ).AddTo(this.gameObject);
                }
                else {
                    onEnded();
                }
                break;
            case AdventureCharacter.Creature:
                var creature = SingletonMonoBehaviour<Wrap_GuestManager>.Instance.GetAdventureCreature(command.CreatureId);
                if (creature != null) {
                    // For creatures the wait and the callback are passed on to the creature's
                    // AdventureAnimation, so completion timing is decided there.
                    creature.AdventureAnimation(command.Reaction, command.IsFinishWait, onEnded);
                }
                break;
            case AdventureCharacter.Salaryman:
                SingletonMonoBehaviour<SalarymanManager>.Instance.AdvReaction = command.Reaction;
                if (command.IsFinishWait) {
                    this.UpdateAsObservable()
                        .Where(_ => SingletonMonoBehaviour<SalarymanManager>.Instance.AdvReaction == CharacterReaction.None).First()
                        .Subscribe(_ => {
                            onEnded();
                        }
                        ).AddTo(this.gameObject);
                }
                else {
                    onEnded();
                }
                break;
            default:
                // Characters with no case here continue the script at once.
                onEnded();
                break;
        }
    }

    public void SetMakePanel(CommandMakePanel command, Action onEnded) {
        // Runs with the loaded panel object. With IsWait, onEnded is stored in the panel's
        // DestroyAction and not called here, so the script resumes only when the panel calls that
        // action. Otherwise the script continues as soon as the prefab has loaded.
        Action<GameObject> produceAction = (obj) => {
            if (command.IsWait) {
                var view = obj.GetComponent<TutorialPanelView>();
                view.DestroyAction = onEnded;
            }
            else {
                if (onEnded != null) {
                    onEnded();
                }
            }
        };
        // The prefab name is built from the panel number. Number 3 loads "tutorialpanel_3" from
        // "_game/prefab/tutorial/" as a child of tutorialPanelParent.
        PrefabLoader.Instance.LoadPrefab(this.tutorialPanelParent, "_game/prefab/tutorial/", "tutorialpanel_" + command.TutorialPanelNumber, null, produceAction);
    }

    public void DeleteTutorialPanel() {
        foreach (Transform t in this.tutorialPanelParent) {
            // Object.Destroy takes effect at the end of the frame. Until then,
            // GetComponentInChildren lookups under tutorialPanelParent can still find the old
            // panel.
            GameObject.Destroy(t.gameObject);
        }
    }

    public void WaitMakeTutorialPanel(Action onEnded) {
        // Outside a tutorial, this wait, and WaitTutorialPanelPlayAnimation, return at once so
        // adventure scripts are not held.
        if (!this.IsTutorial) {
            onEnded();
            return;
        }

        this.UpdateAsObservable()
           .Where(_ => this.tutorialPanelParent.GetComponentInChildren<TutorialPanelView>() != null).First()
           .Subscribe(_ => {
               onEnded();
           }
           ).AddTo(this.gameObject);
    }

    public FurnitureType GetTutorialFurnitureType() {
        var view = this.tutorialPanelParent.GetComponentInChildren<TutorialPanelView>();
        // FurnitureType.None is returned when no panel is present, so callers cannot tell "no
        // panel" from a panel targeting None.
        if (view == null) { return FurnitureType.None; }

        return view.TargetFurniture;
    }

    public void WaitTutorialPanelPlayAnimation(Action onEnded) {
        if (!this.IsTutorial) {
            onEnded();
            return;
        }

        // This is a two-stage wait. First it waits for a panel to exist. Then a second
        // subscription waits until that panel's animation is no longer playing, and calls onEnded.
        this.UpdateAsObservable()
        .Where(_ => this.tutorialPanelParent.GetComponentInChildren<TutorialPanelView>() != null).First()
        .Subscribe(_ => {
            this.UpdateAsObservable()
            .Where(x => !IsTutorialPanelPlayAnimation()).First()
            .Subscribe(x => { onEnded(); }
            ).AddTo(this);
        }
        ).AddTo(this.gameObject);
    }

    public bool IsTutorialPanelPlayAnimation() {
        var tutorialView = this.tutorialPanelParent.GetComponentInChildren<TutorialPanelView>();
        if (tutorialView == null) { return false; }

        var animator = tutorialView.GetComponentInChildren<Animator>();

        if (animator != null) {
            // Checks layer 0 only. normalizedTime counts completed loops in its integer part, so
            // 0.4 means playing and 1.0 means finished. A looping state passes 1 after its first
            // loop.
            return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f;
        }

        // A panel without an Animator is treated as not animating, so waiters continue at once.
        return false;
    }

    public int GetTutorialBagIndex() {
        var view = this.tutorialPanelParent.GetComponentInChildren<TutorialPanelView>();
        // Returns 0 when no panel is present, the same as a panel that targets bag slot 0.
        if (view == null) { return 0; }

        return view.TargetBagIndex;
    }

    public void SetSound(CommandSound command, Action onEnded) {
        // BGM and SE are checked independently, so one command can change music, play an effect,
        // do both, or do neither. Empty names are skipped.
        if (command.BgmFile != String.Empty) {
            SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(command.BgmFile);
        }
        if (command.SeFile != String.Empty) {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(command.SeFile, command.DelayTime);
        }
        // onEnded runs as soon as playback is requested; the script does not wait for the sound to
        // finish.
        onEnded();
    }

    public void SetRequest(CommandRequest command, Action onEnded) {
        // The mission is looked up by ID, added to the player's MissionList, and then shown.
        // onEnded waits for Wrap_MissionManager_Sub to report that AdventureShow has finished.
        var param = TestMasterData.MissionMasterDataList.Find((x) => x.ID == command.MissionId);
        var data = new MissionData(param);
        SingletonMonoBehaviour<TestGameController>.Instance.Data.MissionList.Add(data);
        var task = new SingleTask();
        task.Add(ended => {
            SingletonMonoBehaviour<Wrap_MissionManager_Sub>.Instance.AdventureShow(ended);
        });
        task.Play(() => {
            onEnded();
        });
    }

    public void ShowHideGoal(CommandGoal command, Action onEnded) {
        SingletonMonoBehaviour<Wrap_MissionManager_Main>.Instance.ShowHide(command.IsShow);
        onEnded();
    }

    public void ShowCreature(CommandShowCreature command, Action onEnded) {
        SingletonMonoBehaviour<Wrap_GuestManager>.Instance.ShowCreature(command.CreatureId);
        onEnded();
    }

    public void HideCreature(CommandHideCreature command, Action onEnded) {
        SingletonMonoBehaviour<Wrap_GuestManager>.Instance.HideCreature(command.CreatureId);
        onEnded();
    }

    public void SetWaitClick(CommandWaitClick command, Action onEnded) {
        // クリック待ち
        this.UpdateAsObservable()
        .Where(_ => Input.GetMouseButtonDown(0)).First()
        .Subscribe(_ => { onEnded(); }
        ).AddTo(this.gameObject);
    }

    public void SetWaitSeconds(CommandWaitSeconds command, Action onEnded) {
        // 一定秒待ち
        var effecttime = command.WaitSeconds;
        // Completes on the first frame whose summed deltaTime passes WaitSeconds. With WaitSeconds
        // 2 at 60 fps, that is about frame 121. The per-frame handler is empty; only completion
        // matters.
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 => {
            }, () => {
                onEnded();
            })
            .AddTo(this.gameObject);
    }

    public void StopBGM(CommandStopBGM command, Action onEnded) {
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
        onEnded();
    }

    public void StopSE(CommandStopSE command, Action onEnded) {
        SingletonMonoBehaviour<AudioManager>.Instance.StopSE();
        onEnded();
    }

    public void SetImage(CommandSetImage command, Action onEnded) {
        this.UI_AdventureImage.SetImage(command, onEnded);
    }

    public void EnterRoom(CommandEnterRoom command, Action onEnded) {

        // The door is looked up by camera and door type before the switch, so the robot and
        // creature cases walk in from the same door.
        DoorView targetDoor = SingletonMonoBehaviour<RoomManager>.Instance.GetDoor(command.CameraNumber, command.DoorType);

        switch (command.Character) {
            case AdventureCharacter.Patissier:
                break;
            case AdventureCharacter.Robot:
                // ②ロボットが入ってくる
                SingletonMonoBehaviour<RobotManager>.Instance.AdventureMove(targetDoor, command.Position, command.CameraNumber, onEnded);
                break;
            case AdventureCharacter.Creature:
                // ③クリーチャーが入ってくる
                var task = new SingleTask();
                task.Add(ended => {
                    // The creature is first created at AdventurePosition.OverScreen. The next step
                    // then walks it through the door to its final position.
                    SingletonMonoBehaviour<Wrap_GuestManager>.Instance.MakeAdventureCreature(command.CreatureId, AdventurePosition.OverScreen, command.CameraNumber, ended);
                });
                task.Add(ended => {
                    var creature = SingletonMonoBehaviour<Wrap_GuestManager>.Instance.GetAdventureCreature(command.CreatureId);
                    if (creature != null) {
                        creature.AdventureMove(targetDoor, command.Position, command.CameraNumber, ended);
                    }
                });
                task.Play(() => {
                    onEnded();
                });
                break;
            default:
                break;
        }
    }

    public void OutRoom(CommandOutRoom command, Action onEnded) {
        DoorView targetDoor = SingletonMonoBehaviour<RoomManager>.Instance.GetDoor(command.CameraNumber, command.DoorType);

        switch (command.Character) {
            case AdventureCharacter.Patissier:
                // Only the Patissier case walks out through the door; the robot and creature cases
                // start no movement.
                SingletonMonoBehaviour<PatissierManager>.Instance.AdventureMove(targetDoor, command.Position, command.CameraNumber, onEnded);
                break;
            case AdventureCharacter.Robot:
                // ②ロボットが出て行かない
                break;
            case AdventureCharacter.Creature:
                // ③クリーチャーが出ていかない
                break;
            default:
                break;
        }
    }

    public void NextTutorial(CommandNextTutorial command, Action onEnded) {
        // StartTutorial is called before onEnded, so the next tutorial's task is built and played
        // before this step reports completion.
        this.NextTutorial();
        onEnded();
    }

    /// <summary>
    /// Does the same teardown as the adventure completion action and also clears IsTutorial.
    /// BGM_PLAY is restarted here without checking for game clear.
    /// </summary>
    public void EndTutorial(CommandEndTutorial command, Action onEnded) {
        this.MaskOnOff(false);
        this.ClickBlockOnOff(false);
        this.IsAdventure = false;
        this.IsTutorial = false;
        this.viewTop.SetActive(false);
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AudioManager.BGM_PLAY);
        onEnded();
    }

    public void OpenDoor(CommandOpenDoor comamnd, Action onEnded) {
        // Always opens the door through PatissierManager; the command's fields are not read.
        SingletonMonoBehaviour<PatissierManager>.Instance.AdventureDoorOpen(onEnded);
    }

    public void FurnitureHighlight(CommandFurnitureHighlight command, Action onEnded) {
        // Searches FurnitureView components under RoomManager. Find returns the first one whose
        // Type matches, so only that one is changed when several share a type.
        var list = new List<FurnitureView>( SingletonMonoBehaviour<RoomManager>.Instance.GetComponentsInChildren<FurnitureView>()); 
        var targetFurniture = list.Find(data => data.Type == command.TargetFurniture);

        if (targetFurniture != null) {
            // Moving the furniture and all its children onto the "AdventureCharacter" layer
            // highlights it. Setting "Default" removes the highlight.
            SetLayerAllChild(targetFurniture.gameObject , command.IsHighlight ? "AdventureCharacter" : "Default");
        }
        onEnded();
    }

    /// <summary>
    /// Depth-first recursion sets the layer on this object and every descendant, because a
    /// GameObject's layer is not inherited by its children.
    /// </summary>
    private void SetLayerAllChild(GameObject self , string layerName) {
        self.layer = LayerMask.NameToLayer(layerName);
        foreach(Transform n in self.transform) {
            SetLayerAllChild(n.gameObject , layerName);
        }
    }

    public void FurnitureAnimation(CommandFurnitureAnimation command, Action onEnded) {
        var list = new List<FurnitureView>(SingletonMonoBehaviour<RoomManager>.Instance.GetComponentsInChildren<FurnitureView>());
        var targetFurniture = list.Find(data => data.Type == command.TargetFurniture);

        if (targetFurniture != null) {
            var animator = targetFurniture.GetComponent<Animator>();
            if (animator != null) {
                // AnimationKey names a bool parameter on the furniture's own Animator. It is
                // skipped when the furniture or the Animator is missing.
                animator.SetBool(command.AnimationKey, command.IsStart);
            }
        }

        onEnded();
    }

    public void ChangeMaskColor(CommandMaskColor command, Action onEnded) {
        var preColor = this.maskImage.color;
        var effecttime = command.ChangeTime;
        this.UpdateAsObservable()
           .Select(_ => Time.deltaTime)
           .Scan((a, b) => a + b)
           .TakeWhile(t => t <= effecttime)
           .Subscribe(t2 => {
               // Each channel is interpolated linearly by elapsed/ChangeTime. For example, alpha 0
               // to target 0.8 over 2 seconds gives 0 + 0.8 * (1 / 2) = 0.4 at one second.
               var r = preColor.r + (command.MaskColor.r - preColor.r) * (t2 / effecttime);
               var g = preColor.g + (command.MaskColor.g - preColor.g) * (t2 / effecttime);
               var b = preColor.b + (command.MaskColor.b - preColor.b) * (t2 / effecttime);
               var a = preColor.a + (command.MaskColor.a - preColor.a) * (t2 / effecttime);

               this.maskImage.color = new Color(r,g,b,a);
           }, () => {
               // The last frame inside the time window stops short of the target, so the target
               // color is set exactly on completion. With ChangeTime 0, the first frame's sum
               // passes it and no interpolation frame runs.
               this.maskImage.color = command.MaskColor;
               onEnded();
           })
           .AddTo(this.gameObject);

    }

    public void ChangeWindowSprite(CommandChangeWindow command, Action onEnded) {
        // Updates the window texture for the given room number with the named image, then
        // continues at once.
        SingletonMonoBehaviour<RoomManager>.Instance.ChangeWindowTexture(command.RoomNumber , command.ImageName);
        onEnded();
    }


    public void GameClear(CommandGameClear command, Action onEnded) {
        SingletonMonoBehaviour<GameClearManager>.Instance.Show();
        onEnded();
    }

    public void ChangeUI(CommandChangeUI command, Action onEnded) {
        // Hides the robot message object and the money UI and switches the time UI. It then sets
        // the in-game clock to 7:00 before continuing.
        SingletonMonoBehaviour<RobotMessageManager>.Instance.gameObject.SetActive(false);
        SingletonMonoBehaviour<MainUIManager>.Instance.HideMoneyUI();
        SingletonMonoBehaviour<MainUIManager>.Instance.ChangeTimeUI();
        var data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
        data.GameTime.Hour = 7;
        data.GameTime.Minute = 0;
        onEnded();

    }

}
