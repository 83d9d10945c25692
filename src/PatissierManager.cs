/*
 * Controls the player character in the room scene. Each frame it reads mouse, controller and A/D
 * key input, moves a NavMeshAgent, turns the model to match its motion, runs door, guest, robot
 * and furniture actions, highlights one nearby interactable, and checks whether an event should
 * start an adventure. Longer actions such as death recovery, sleeping in bed and door transitions
 * are chained through SingleTask steps, and the isLimitOperation flag locks normal movement while
 * they run. Public methods place, turn and walk the character for adventure scenes, saving the
 * prior pose so ReturnPreAdventurePosition can restore it. HP, time, bag, event list and current
 * room live in the shared TestGameController data, and the room type Moving blocks input during a
 * door transition.
 */
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.AI;

public class PatissierManager : SingletonMonoBehaviour<PatissierManager>
{
    /// <summary>
    /// Chooses which rig in rigList is shown: LeftRight uses index 0, Front index 1 and Back index
    /// 2. Only LeftRight lets DirectionCheck mirror the model by the sign of its x motion.
    /// </summary>
    public enum Direction
    {
        LeftRight = 0,
        Front,
        Back
    };

    /// <summary>
    /// Start watches this field every frame, so assigning it anywhere swaps the visible rig without
    /// a direct ChangeRig call.
    /// </summary>
    public Direction direction = Direction.LeftRight;
    /// <summary>
    /// Position at the last DirectionCheck or MoveStop. DirectionCheck measures per-frame motion
    /// from it, and SetXPosition and SetRotation treat "equal to it" as having come to rest.
    /// </summary>
    Vector3 prePosition;
    /// <summary>
    /// Local pose saved by both SetAdventurePosition and AdventureMove. Each save overwrites the
    /// last one, so only the most recent pose can be restored.
    /// </summary>
    Vector3 preAdventurePosition;
    Quaternion preRotation;

    public CharacterReaction AdvReaction = CharacterReaction.None;
    /// <summary>
    /// Set here to Die, Bed, Walk or None. CheckDie uses the Die value as its guard against
    /// starting a second time.
    /// </summary>
    public PatissierAnim Anim = PatissierAnim.None;

	public bool NowLevelUp;

    /// <summary>
    /// Lock held while a multi-step sequence runs. While it is set, Update replaces walking with
    /// MoveStop, DirectionCheck stops turning, and DoorOpen and FurnitureEffect refuse to start.
    /// Each sequence clears it only in its final step.
    /// </summary>
    bool isLimitOperation = false;
    bool isMoveRoom = false;

    const float guestRange = 1f;
    /// <summary>
    /// Reach for the robot. TargetNearRobot highlights it at distances up to and including 1.7, and
    /// RobotEffect acts only when the distance is below 1.7.
    /// </summary>
    const float robotRange = 1.7f;

    /// <summary>
    /// Needs at least three entries, each with a child at index 0. ChangeRig toggles those
    /// children, not the rig objects themselves.
    /// </summary>
    [SerializeField] List<GameObject> rigList = null;
    public NavMeshAgent Agent { get; private set; }

    /// <summary>
    /// Seeding prePosition with the spawn point means the first DirectionCheck sees zero motion and
    /// does not turn the model.
    /// </summary>
    private void Awake()
    {
        prePosition = transform.position;
        Agent = GetComponent<NavMeshAgent>();
    }

    /// <summary>
    /// True while UIManager reports a foremost UI object. Outside adventures, Update then stops the
    /// character and ignores input.
    /// </summary>
    bool isOpenDialog { get { return SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj() != null; } }

    /// <summary>
    /// Sets up per-frame watchers with UniRx ObserveEveryValueChanged. All of them are disposed
    /// together with this GameObject.
    /// </summary>
    void Start()
    {
        // UniRx also reports the starting value, so the rig for the initial direction is applied
        // once at start.
        gameObject.ObserveEveryValueChanged( _ => direction).Subscribe( x =>
        {
            ChangeRig();
        }).AddTo(gameObject);

        // Each HP change captures its new value and defers CheckDie until the first frame in which
        // the cooking manager is not waiting on death. Several changes during that wait each queue
        // their own check with their own value. CheckDie's Anim guard keeps a second death
        // sequence from starting while one runs.
        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.Hp).Subscribe( x => 
        {
            this.UpdateAsObservable().Where( _ => !SingletonMonoBehaviour<Wrap_CookingManager>.Instance.IsWaitDie ).First().Subscribe( _ =>
            {
                CheckDie(x);
            }).AddTo(gameObject);
        }).AddTo(gameObject);
        
        gameObject.ObserveEveryValueChanged(_ => transform.position).Subscribe( x =>
        {
            SingletonMonoBehaviour<TestGameController>.Instance.Data.Position = x;
        }).AddTo(gameObject);

        // Update stops calling ChangeTarget during adventures. Clearing here stops the last
        // highlight from staying lit for the whole adventure.
        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure).Subscribe( x =>
        {
            if(x){
                TargetCancelAll();
            }
        }).AddTo(gameObject);

		// Any change of operation mode clears all highlights. ChangeTarget then skips Admin mode,
		// so nothing is highlighted in that mode.
		gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<OperationManager>.Instance.Operation).Subscribe( x =>
        {
            TargetCancelAll();
        }).AddTo(gameObject);
    }

    void Update()
    {
        // Runs before any input handling and also during adventures, so the facing follows the
        // motion of the previous frame in every mode.
        DirectionCheck();

        // During an adventure only the tap and OK-button actions run. There is no walking, no
        // event check and no targeting.
        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure == true)
        {
            TouchAction();
            ControllerAction();
        } else {
            if (!isOpenDialog) {
                //キャラが部屋移動中操作させない
                if(SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom != RoomType.Moving){
                    // TouchAction runs before TouchMovement on the same click. A furniture click
                    // is handled by whichever of the two matches the furniture's IsApproache flag.
                    TouchAction();
                    ControllerAction();

                    //通常操作
                    if (isLimitOperation == false && SingletonMonoBehaviour<HelpManager>.Instance.IsHelp == false) {
                        TouchMovement();
                        ControllerMovement();
                        KeyMovement();
                    } else {
                        MoveStop();
                    }
                }
            } else {
                MoveStop();
            }

            // Event start and highlighting run in every non-adventure frame, even while a dialog
            // is open or the room is Moving.
            CheckStartEvent();
            ChangeTarget();
        }
    }

    /// <summary>
    /// Hides the child of every rig first, so that only the rig chosen by the switch stays visible
    /// afterwards.
    /// </summary>
    void ChangeRig() 
    {
        foreach (var rig in rigList)
        {
            rig.transform.GetChild(0).gameObject.SetActive(false);
        }
        switch (direction)
        {
            case Direction.LeftRight:
                rigList[0].transform.GetChild(0).gameObject.SetActive(true);
                break;
            case Direction.Front:
                rigList[1].transform.GetChild(0).gameObject.SetActive(true);
                break;
            case Direction.Back:
                rigList[2].transform.GetChild(0).gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Runs the recovery sequence once HP is zero or below. The Anim check stops a second queued
    /// check from restarting it while Anim is Die.
    /// </summary>
    void CheckDie(int hp)
    {
        if(hp <= 0 && Anim != PatissierAnim.Die)
        {
            MoveStop();

            isLimitOperation = true;
            Anim = PatissierAnim.Die;

            // The steps are chained. Each step either calls onEnded itself or hands it to a fade,
            // wait or bed-cover call that finishes later.
            SingleTask task = new SingleTask();
            task.Add(onEnded => { WaitTime(2.0f, onEnded); }); 
            task.Add(onEnded => { SingletonMonoBehaviour<FadeManager>.Instance.Fade(true, false, onEnded, 0.5f); });
            task.Add(onEnded => {

                // Room index 2 is the same one whose camera is switched to below and whose room
                // type is set to MyRoom, so the character reappears in that room.
                Vector3 bedpos = SingletonMonoBehaviour<RoomManager>.Instance.GetRoomPosition(2);

                SetPosition(bedpos);
                onEnded();
            });
            
            // An x of 20 with rotation 180 (SetRotation false) is the same bed pose that BedEffect
            // uses.
            task.Add(onEnded => { SetXPosition(20f, onEnded); });
            task.Add(onEnded => { SetRotation(false, onEnded); });

            task.Add(onEnded => { 
                SingletonMonoBehaviour<RoomManager>.Instance.CameraChange(2,true);
                SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom = RoomType.MyRoom;
                Anim = PatissierAnim.Bed;
                onEnded();
            });

            task.Add(onEnded => { SingletonMonoBehaviour<BedManager>.Instance.ToBedCoverIn(onEnded, 0f); });
            task.Add(onEnded => { SingletonMonoBehaviour<AudioManager>.Instance.PauseBGM(); SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("CGM3_New_Day_01_2", 0, 1); onEnded(); });
            task.Add(onEnded => { WaitTime(2.0f, onEnded); });
            task.Add(onEnded => { 
                // Adds 1440 to the game time here, where the normal bed adds 360. This step also
                // resumes the BGM paused two steps earlier.
                SingletonMonoBehaviour<TestGameController>.Instance.Data.AddTime(1440); 
                SingletonMonoBehaviour<AudioManager>.Instance.UnPauseBGM();
                onEnded(); 
            });
            task.Add(onEnded => { SingletonMonoBehaviour<FadeManager>.Instance.Fade(false, false, onEnded, 0.5f); });
            task.Add(onEnded => { SingletonMonoBehaviour<BedManager>.Instance.ToBedCoverOut(onEnded); });
            task.Add(onEnded => {
                Anim = PatissierAnim.None;
                AdvReaction = CharacterReaction.None;
                // AddHp changes HP, which the Start watcher turns into another CheckDie. Anim is
                // None by then, so that check restarts the sequence only if HP is still zero or
                // below.
                SingletonMonoBehaviour<TestGameController>.Instance.Data.AddHp(1000);
                isLimitOperation = false;

                onEnded();
            });

			task.Play ();
        }
    }

    void WaitTime(float time, System.Action onEnded)
    {
        float effecttime = 2.0f;
        // Sums each frame's deltaTime with Scan. TakeWhile completes the stream on the first frame
        // whose running total passes the limit, and the completion handler then calls onEnded.
        this.UpdateAsObservable().Select(_ => Time.deltaTime).Scan((a, b) => a + b).TakeWhile(t => t <= effecttime).Subscribe(
            t2 =>
            {}, () => {onEnded(); } ).AddTo(gameObject);
    }

    /// <summary>
    /// Handles a left click whose ray hits a collider within 15 units while the game is not paused.
    /// </summary>
    void TouchMovement()
    {
        if (Input.GetMouseButtonDown(0)) 
		{
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 15.0f) && !SingletonMonoBehaviour<PauseManager>.Instance.IsPause) 
			{
                // Cancels any approach still pending from an earlier click or key press, so only
                // the newest target can trigger its action.
                ResetWaitDisposable();

                switch (hit.collider.gameObject.tag)
                {
                    case "CenterWall":
                        //パティシエ移動
                        SetDirectionLeftRight();
                        // A click on the back wall walks the character to the clicked point.
                        TouchCenterWall(hit);

                        break;
                    case "Door":
                        //部屋移動
                        SetDirectionLeftRight();

                        // Walks to a spot beside the door. On arrival DoorOpen looks for a door
                        // within 1.4 and uses the first one it finds.
                        WaitForApproach(hit, DoorOpen);
                        break;

                    case "Furniture":
                        //家具に近づく
                        FurnitureView furnitureView = hit.collider.GetComponentInParent<FurnitureView>();
                        // Only furniture flagged IsApproache is walked to here. The other kind is
                        // used in place by TouchAction on the same click.
                        if(furnitureView != null && furnitureView.IsApproache == true)
                        {
                            WaitForApproach(hit, FurnitureEffect);
                        }
                        
                        break;

                    case "Store":

                        //ストア
                        MoveStop();
                        break;
                }
                    
			}
		}
    }

    /// <summary>
    /// Unlike TouchMovement, this also runs during adventures, so in-place furniture can be used
    /// without walking. It casts its own ray.
    /// </summary>
    void TouchAction()
    {
        if (Input.GetMouseButtonDown(0))
		{
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 15.0f) && !SingletonMonoBehaviour<PauseManager>.Instance.IsPause)
			{
				switch (hit.collider.gameObject.tag)
				{
                    case "Furniture":
						FurnitureView furnitureView = hit.collider.GetComponentInParent<FurnitureView>();
                        if(furnitureView != null && furnitureView.IsApproache == false)
                        {
                            MoveStop();
                            furnitureView.Effect();
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Tutorials and adventures keep their own facing, so clicks do not reset it there.
    /// </summary>
    void SetDirectionLeftRight()
    {
        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure == false &&
            SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial == false)
        {
            direction = Direction.LeftRight;
        }
    }

    void TouchCenterWall(RaycastHit hit)
    {
        Vector3 pos = Input.mousePosition;
        // ScreenToWorldPoint reads z as the distance from the camera, so the target lies 14 units
        // along the click ray. The raycast hit point itself is not used.
        pos.z = 14f;

        Vector3 clickTarget = Camera.main.ScreenToWorldPoint(pos);

        //移動
        GetComponent<NavMeshAgent>().SetDestination(clickTarget);
    }

    /// <summary>
    /// Sends the agent toward an approach point taken from the clicked object. It then calls func
    /// once, when the character's x is within 0.1 of that point. Only x is compared, so a different
    /// y or z does not block the call.
    /// </summary>
    void WaitForApproach(RaycastHit hit, System.Func<bool> func)
    {
        Vector3 newPoint = Vector3.zero;

        // For objects other than doors, the parent's collider is preferred over the clicked one.
        // The point uses the bounds centre for x and y, and the transform for z.
        DoorView hitView = hit.collider.GetComponentInParent<DoorView>();
        if(hitView == null) {
            Collider hitCollider = hit.collider.transform.parent.GetComponent<Collider>();
            if(hitCollider != null) {
                newPoint = new Vector3(hitCollider.bounds.center.x, hitCollider.bounds.center.y, hitCollider.transform.position.z);
            }
            else {
                newPoint = new Vector3(hit.collider.bounds.center.x, hit.collider.bounds.center.y, hit.collider.transform.position.z);
            }
        }
        else
        {
            // Left doors shift the target +0.8 on x and Right doors shift it -0.8. Example: a Left
            // door with collider centre x 3.0 gives a target of 3.8, and func fires once x is
            // between 3.7 and 3.9. Front and Back doors use the centre.
            Collider hitCollider = hit.collider.transform.parent.GetComponent<Collider>();
            switch(hitView.DoorType)
            {
                case DoorType.Left:
                    newPoint = new Vector3(hitCollider.bounds.center.x + 0.8f, hitCollider.bounds.center.y, hitCollider.transform.position.z);
                    break;
                case DoorType.Right:
                    newPoint = new Vector3(hitCollider.bounds.center.x - 0.8f, hitCollider.bounds.center.y, hitCollider.transform.position.z);
                    break;
                case DoorType.Front:
                case DoorType.Back:
                    newPoint = new Vector3(hitCollider.bounds.center.x, hitCollider.bounds.center.y, hitCollider.transform.position.z);
                    break;
            }
        }

        //移動
        NavMeshAgent agent = GetComponent<NavMeshAgent>();
        agent.SetDestination(newPoint);

        // Stored in waitDisposable so that ResetWaitDisposable can cancel it before arrival. If
        // that x is never reached, the watcher waits until reset or until this object is
        // destroyed. The bool that func returns is ignored.
        waitDisposable.Disposable = this.UpdateAsObservable()
                            .Where(_ => Mathf.Abs(newPoint.x - transform.position.x) <= 0.1f)
                            .Take(1)
                            .Subscribe(_ =>
                            {
                                func();
                            }).AddTo(gameObject);
    }

    /// <summary>
    /// Holds the pending approach watcher. A SingleAssignmentDisposable accepts only one
    /// assignment, so it must be reset before each WaitForApproach, as TouchMovement does.
    /// </summary>
    private SingleAssignmentDisposable waitDisposable = new SingleAssignmentDisposable();
    void ResetWaitDisposable()
    {
        // A disposed container would dispose any later assignment at once, so a fresh one replaces
        // it.
        waitDisposable.Dispose();
        waitDisposable = new SingleAssignmentDisposable();
    }

    void ControllerMovement()
    {
        float horizontal = InputManager.Horizontal();
        // Any nonzero axis value, analogue or full, moves the destination by that amount.
        if(horizontal != 0f)
        {
            MovementModule(horizontal);
        }
    }

    /// <summary>
    /// If both keys are held, each call sets a destination from the current position. The D call
    /// comes second, so its destination is the one kept.
    /// </summary>
    void KeyMovement()
    {
        if (Input.GetKey (KeyCode.A)) 
        {
			MovementModule(-1f);
        }
        if (Input.GetKey (KeyCode.D)) 
        {
            MovementModule(1f);
        }
    }

    /// <summary>
    /// Cancels any click approach, forces the side rig, and sets a destination value units along x
    /// from the current spot. This repeats every frame while input is held, so the agent keeps
    /// walking.
    /// </summary>
    void MovementModule(float value)
    {
        ResetWaitDisposable();

        direction = Direction.LeftRight;

        if(SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom != RoomType.Moving) {
            Vector3 position = this.transform.position;
            Vector3 roomPosition = SingletonMonoBehaviour<RoomManager>.Instance.GetRoomPosition();
            // The target stays within 5.6 on either side of the current room's position. Example:
            // room at x 10, character at 15.2 and value 1 give 16.2, which is clamped to 15.6.
            position.x = Mathf.Clamp(position.x + value, roomPosition.x - 5.6f, roomPosition.x + 5.6f);
            GetComponent<NavMeshAgent>().SetDestination(position);
        }
    }

    void DirectionCheck()
    {
        // prePosition is updated before the early returns below, so the measured motion always
        // spans exactly one frame.
        Vector3 diff = transform.position - prePosition;
        prePosition = transform.position;

        // Non-tutorial adventures keep the side rig and leave rotation to the adventure methods.
        if(SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure == true &&
           SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial == false)
        {
            direction = Direction.LeftRight;
            return;
        }
        
        // The IsAdventure term here only catches tutorial adventures. Those adventures, the lock
        // and SetRotation's isNoDirection all keep the current rotation.
        if (isLimitOperation || isNoDirection || SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure)
        {
            return;
        }

        // Motion of 0.0001 or less leaves rotation unchanged. With the side rig, +x motion gives
        // 180 and -x gives 0, which matches SetRotation where left is 0. The Front and Back rigs
        // are always set to 180.
        if(diff.magnitude > 0.0001f)
        {
            if(direction == Direction.LeftRight)
            {
                transform.localRotation = Quaternion.Euler(0f, diff.x > 0f ? 180 : 0, 0f);
            } else {
                transform.localRotation = Quaternion.Euler(0f, 180, 0f);
            }
        }
    }

    public void SetPosition(Vector3 position)
    {
        // MoveStop records prePosition before the jump. The next DirectionCheck therefore sees the
        // whole jump as motion and turns the model unless turning is locked.
        MoveStop();
        transform.localPosition = position;
    }

    public void SetXPosition(float xPos, System.Action onEnded)
    {
        MoveStop();

        Vector3 pos = transform.localPosition;
        pos.x = xPos;
        transform.localPosition = pos;

        // Calls onEnded on the first frame in which the position exactly equals prePosition, that
        // is, after DirectionCheck has caught up with the jump and nothing has moved since. Any
        // further drift keeps it waiting.
        this.UpdateAsObservable().Where(_ => 
            (transform.position - prePosition).magnitude == 0.0f
        ).First().Subscribe(_ =>
        {
            onEnded();
        }).AddTo(gameObject);
    }

    bool isNoDirection;
    /// <summary>
    /// Sets a fixed facing, 0 for left and 180 for right. It blocks DirectionCheck from overriding
    /// that facing until the first frame without motion. onEnded is called at once, not after that
    /// frame.
    /// </summary>
    public void SetRotation(bool isLeft, System.Action onEnded)
    {
        MoveStop();

        isNoDirection = true;
        direction = Direction.LeftRight;
        transform.localRotation = Quaternion.Euler(0f, isLeft == true ? 0 : 180, 0f);

        this.UpdateAsObservable().Where(_ =>
            (transform.position - prePosition).magnitude == 0.0f
        ).First().Subscribe(_ =>
        {
            isNoDirection = false;
        }).AddTo(gameObject);

        onEnded();
    }

    /// <summary>
    /// Clears velocity and path so the agent halts. It also resets prePosition so DirectionCheck
    /// sees no motion from the stop.
    /// </summary>
    public void MoveStop()
    {
        NavMeshAgent agent = GetComponent<NavMeshAgent>();

        agent.velocity = Vector3.zero;
        agent.isStopped = true;
        agent.ResetPath();
        prePosition = transform.position;
    }

    void ControllerAction()
    {
        // Tries actions in priority order and stops at the first one that reports success: door,
        // guest, robot, then furniture. Outside adventures, DoorOpen stops the agent even when it
        // returns false, so pressing OK always halts walking there.
        if(InputManager.OkButton())
        {
            if(!DoorOpen() && !GuestEffect() && !RobotEffect())
            {
                FurnitureEffect();
            }
        }

        // Checked every frame, not only when OK is pressed.
        CreatureEatFood();
    }

    /// <summary>
    /// Latch so that one d-pad press counts only once. It is set on the first nonzero frame and
    /// cleared when the axis returns to 0.
    /// </summary>
    bool isAxisInUse = false;
    void CreatureEatFood()
    {
        int value = Mathf.RoundToInt (InputManager.CrossVerticalRaw ());

        if (value != 0 && isAxisInUse == false) 
        {
            // Only a value of 1 feeds a guest. A value of -1 just sets the latch.
            if (value == 1) 
            {
                GuestEatFood();
            }

            isAxisInUse = true;
        }

        if (value == 0) 
        {
            isAxisInUse = false;
        }
    }

    /// <summary>
    /// Waits for the tutorial panel step. It then gives the bag item at the bag manager's current
    /// index to the first guest in list order within reach, which is not necessarily the nearest.
    /// </summary>
    void GuestEatFood()
    {
        SingleTask task = new SingleTask();

        task.Add(onEnded =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.WaitMakeTutorialPanel(onEnded);
        });

        task.Play(() => 
        {
            if(SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorialPanelPlayAnimation())
            {
                return;
            }

            List<CreatureView> guestViews = SingletonMonoBehaviour<Wrap_GuestManager>.Instance.GetAllGuest();
            if(guestViews == null) {return;}
            
            //範囲内のゲストを探す
            int distance = SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial==true? 10 : 1;
            if(SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial == true){
                SingletonMonoBehaviour<AdventureManager>.Instance.DeleteTutorialPanel();
            }

            CreatureView view = guestViews.Find (data => Vector3.Distance (data.transform.position, this.transform.position) <= distance);
            if (view == null) {return;}

			SweetsData GuestsSweetsData = SingletonMonoBehaviour<TestGameController>.Instance.Data.BagList[SingletonMonoBehaviour<Wrap_BagManager>.Instance.Index];
			// IDs of 0 or below and the dust ID are not edible. A guest that is eating, going home
			// or reacting is skipped, and no other guest is tried.
			if (GuestsSweetsData.ID > 0 && GuestsSweetsData.ID != TestGameData.DUST_ID) 
			{
				if (view.State == CreatureState.Eat || view.State == CreatureState.ReturnHome || view.State == CreatureState.Reaction) {
				return;
				}
				view.EatFood (GuestsSweetsData);
                // The bag slot is removed only after EatFood, and only when a guest took the item.
                SingletonMonoBehaviour<TestGameController>.Instance.Data.DeleteBag(SingletonMonoBehaviour<Wrap_BagManager>.Instance.Index);

			} 
        });
    }

    bool GuestEffect()
    {
        List<CreatureView> guestViews = SingletonMonoBehaviour<Wrap_GuestManager>.Instance.GetAllGuest();
        if(guestViews == null) {return false;}

        const int GET_DISTANCE = 1;
        // Touches the first guest in list order within 1 unit, and returns true so
        // ControllerAction stops there.
        CreatureView view = guestViews.Find (data => Vector3.Distance (data.transform.position, this.transform.position) <= GET_DISTANCE);
        if (view == null) {return false;}

        view.CreatureTouch();

        return true;
    }

    /// <summary>
    /// Starts a room transition through the first door within 1.4. It returns true as soon as the
    /// transition starts. Room type Moving blocks input in Update until the door callback sets the
    /// linked room and unlocks.
    /// </summary>
    bool DoorOpen()
    {
        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure)
        {
            return false;
        }

        MoveStop();

        List<DoorView> doorViews = new List<DoorView>(SingletonMonoBehaviour<RoomManager>.Instance.GetComponentsInChildren<DoorView>());
        const float RANGE = 1.4f;
        DoorView nearDoor = doorViews.Find (data => Vector3.Distance (data.transform.position, this.transform.position) <= RANGE);
        if (nearDoor == null) {return false;}

        //ドアの効果を実行

        //ロック
        if (isLimitOperation) return false;

        isLimitOperation = true;
        SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom = RoomType.Moving;

        // A Front door shows the Back rig and a Back door shows the Front rig. Side doors keep the
        // side rig.
        switch (nearDoor.DoorType) {
            case DoorType.Left:
            case DoorType.Right:
                direction = Direction.LeftRight;
                break;
            case DoorType.Front:
                direction = Direction.Back;
                break;
            case DoorType.Back:
                direction = Direction.Front;
                break;
        }

        SingleTask task = new SingleTask();
        task.Add(onEnded => 
        {
            nearDoor.PatissierDoorOpen(this.gameObject, onEnded);
        }); 
        task.Play(() => 
        {
            SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom = nearDoor.LinkRoomType();
            isLimitOperation = false;
        });

        return true;
    }

    /// <summary>
    /// Public form of the transition. It has a wider range of 1.7, skips the adventure and lock
    /// checks, and always shows the Front rig whatever the door type.
    /// </summary>
    public bool ForceBackDoorOpen()
	{
        MoveStop();

        List<DoorView> doorViews = new List<DoorView>(SingletonMonoBehaviour<RoomManager>.Instance.GetComponentsInChildren<DoorView>());
        const float RANGE = 1.7f;
        DoorView nearDoor = doorViews.Find (data => Vector3.Distance (data.transform.position, this.transform.position) <= RANGE);
        if (nearDoor == null) {return false;}
		
		{
			isLimitOperation = true;
			SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom = RoomType.Moving;

			direction = Direction.Front;

			SingleTask task = new SingleTask();
			task.Add(onEnded => 
				{
					nearDoor.PatissierDoorOpen(this.gameObject, onEnded);
				}); 
			task.Play(() => 
			{
				SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom = nearDoor.LinkRoomType();
				isLimitOperation = false;
			});
        }

        return true;
	}

    bool RobotEffect()
    {
        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure)
        {
            return false;
        }

        // Stops the agent even when the robot turns out to be out of reach.
        MoveStop();

        //ロボットの効果を実行
        if(Vector3.Distance(SingletonMonoBehaviour<RobotManager>.Instance.transform.position, transform.position) >= robotRange) {
            return false;
        }

        SingletonMonoBehaviour<RobotManager>.Instance.RobotEffect();
        return true;
    }

    /// <summary>
    /// In a tutorial the furniture is chosen by the tutorial's furniture type, regardless of
    /// distance. Otherwise it is the first piece within its own Range.
    /// </summary>
    bool FurnitureEffect()
    {
        if(SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorialPanelPlayAnimation())
        {
            return false;
        }

        //家具の効果
        List<FurnitureView> furnitureViews = new List<FurnitureView>(SingletonMonoBehaviour<RoomManager>.Instance.GetComponentsInChildren<FurnitureView>());
        FurnitureView nearFurniture;
        if(SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial == true)
        {
            FurnitureType targetFurniture = SingletonMonoBehaviour<AdventureManager>.Instance.GetTutorialFurnitureType();
            nearFurniture = furnitureViews.Find(data => data.Type == targetFurniture);
        }
        else
        {
            nearFurniture = furnitureViews.Find(data => Vector3.Distance(data.transform.position, transform.position) <= data.Range);
        }

        if(nearFurniture == null) {
            return false;
        }

        //ロック
        if (isLimitOperation) return false;

        // Effect runs before the bed check. In an adventure the bed's Effect still runs, but the
        // sleep sequence does not and false is returned.
        nearFurniture.Effect();

        if(nearFurniture.Type == FurnitureType.Bed)
        {
            if (SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure)
            {
                return false;
            }

            BedEffect();
        }

        return true;
    }

    /// <summary>
    /// Sleep sequence. It calls Change_TargetFunction(true) first and false in the last step, and
    /// holds the lock throughout. Unlike CheckDie, it places the character at x 20 facing 180 and
    /// covers it before the fade, with no teleport or camera change.
    /// </summary>
    void BedEffect()
    {
        SingletonMonoBehaviour<Wrap_GuestManager>.Instance.Change_TargetFunction(true);

        isLimitOperation = true;
        Anim = PatissierAnim.Bed;

        SingleTask task = new SingleTask();
        task.Add(onEnded => { SetXPosition(20f, onEnded); });
        task.Add(onEnded => { SetRotation(false, onEnded); });

        task.Add(onEnded => { SingletonMonoBehaviour<BedManager>.Instance.ToBedCoverIn(onEnded, 0.5f); });

        task.Add(onEnded => { SingletonMonoBehaviour<FadeManager>.Instance.Fade(true, false, onEnded, 0.5f); });

        task.Add(onEnded =>
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PauseBGM(); SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("CGM3_New_Day_01_2",0,1);
            int addTime = 360;
            float effecttime = 2.0f;
            // The same accumulated deltaTime wait as WaitTime, written inline so that AddTime(360)
            // and the BGM resume happen on its completion.
            this.UpdateAsObservable().Select(_ => Time.deltaTime).Scan((a, b) => a + b).TakeWhile(t => t <= effecttime).Subscribe(
                t2 => { }, () =>
                {
                    SingletonMonoBehaviour<TestGameController>.Instance.Data.AddTime(addTime);
                    SingletonMonoBehaviour<AudioManager>.Instance.UnPauseBGM();
                    onEnded();
                }).AddTo(gameObject);
        });
        task.Add(onEnded => { SingletonMonoBehaviour<FadeManager>.Instance.Fade(false, false, onEnded, 0.5f); });
        task.Add(onEnded => { SingletonMonoBehaviour<BedManager>.Instance.ToBedCoverOut(onEnded); });

        task.Add(onEnded => { 
            // Resets the pose state, adds 1000 HP and releases the lock, so input returns only
            // here.
            Anim = PatissierAnim.None; 
            AdvReaction = CharacterReaction.None; 
            SingletonMonoBehaviour<TestGameController>.Instance.Data.AddHp(1000);
            isLimitOperation = false; 
            SingletonMonoBehaviour<Wrap_GuestManager>.Instance.Change_TargetFunction(false);
            onEnded();
        });

		task.Play ();
    }
    #region 冒険用処理

    //パティシエ固定位置から
    //冒険マスター定数（AdventurePosition）の場所に移動
    public void SetAdventurePosition(AdventurePosition pos, int cameraNum, System.Action onEnded)
    {
        // Places the character at once, with no walking, at a slot offset from the position of
        // room cameraNum, then calls onEnded synchronously. Left0 to Left3 are -0.6, -2.1, -3.6
        // and -5.1, 1.5 apart, and the Right slots mirror them. ShopRight is 3.2 and any other
        // value gives 0.
        MoveStop();

        // The spot before the scene is saved so ReturnPreAdventurePosition can put the hero back.
        preAdventurePosition = transform.localPosition;
        preRotation = transform.localRotation;

        float posX = 0.0f;
        switch(pos) {
            case AdventurePosition.Left0:
                posX = -0.6f;
                break;
            case AdventurePosition.Left1:
                posX = -2.1f;
                break;
            case AdventurePosition.Left2:
                posX = -3.6f;
                break;
            case AdventurePosition.Left3:
                posX = -5.1f;
                break;
            case AdventurePosition.Right0:
                posX = 0.6f;
                break;
            case AdventurePosition.Right1:
                posX = 2.1f;
                break;
            case AdventurePosition.Right2:
                posX = 3.6f;
                break;
            case AdventurePosition.Right3:
                posX = 5.1f;
                break;
            case AdventurePosition.ShopRight:
                posX = 3.2f;
                break;
        }

        Vector3 position = SingletonMonoBehaviour<RoomManager>.Instance.GetRoomPosition(cameraNum);
        // Example: Left1 with room x 10 gives x 7.9. Negative offsets face 180, toward +x; all
        // others face 0.
        position.x += posX;
        transform.localPosition = position;

        transform.localRotation = Quaternion.Euler(0f, posX < 0 ? 180 : 0, 0f);

        onEnded();
    }

    public void ReturnPreAdventurePosition()
    {
        // Restores whatever the last SetAdventurePosition or AdventureMove saved, without touching
        // the agent.
        transform.localPosition = preAdventurePosition;
        transform.localRotation = preRotation;
    }

    //パティシエの近くにあるドアを開ける
    public void AdventureDoorOpen(System.Action onEnded)
    {
        // Opens the first door within 1.2 without passing through it. If no door is in range,
        // onEnded is called at once.
        MoveStop();

        List<DoorView> doorViews = new List<DoorView>(SingletonMonoBehaviour<RoomManager>.Instance.GetComponentsInChildren<DoorView>());
        const float RANGE = 1.2f;
        DoorView nearDoor = doorViews.Find (data => Vector3.Distance (data.transform.position, this.transform.position) <= RANGE);
        if (nearDoor == null) {
            onEnded();
            return;
        }

        // This local hides the field of the same name. It holds the local position at opening time
        // for the close check below, and DirectionCheck is unaffected.
        Vector3 prePosition = transform.localPosition;

        switch (nearDoor.DoorType) {
            case DoorType.Left:
            case DoorType.Right:
                direction = Direction.LeftRight;
                break;
            case DoorType.Front:
                direction = Direction.Back;
                break;
            case DoorType.Back:
                direction = Direction.Front;
                break;
        }

        //開くだけ.
        SingleTask task = new SingleTask();
        task.Add(ended => 
        {
            nearDoor.OpenAnimationOnly(ended);
        }); 
        // onEnded is called before the close watcher is set up. The door closes, and the side rig
        // returns, on the first frame the character is 0.1 or more from the captured spot.
        task.Play(() => 
            {
                onEnded();

                //冒険終了時にドアを閉める
                this.UpdateAsObservable().Where( _ => Vector3.Distance(transform.localPosition, prePosition) >= 0.10f).First().Subscribe( _ =>
                {
                    nearDoor.Close(this.gameObject);
                    direction = Direction.LeftRight;
                }).AddTo(this.gameObject);
            }
        );
    }

    /// <summary>
    /// Called every non-adventure frame. Goes through the event master data in order and starts the
    /// adventure of the first unfinished event whose prerequisites are finished and whose condition
    /// holds. At most one event starts per call.
    /// </summary>
    void CheckStartEvent()
    {
        foreach (EventMasterData.Param param in AddMasterData.EventMasterDataList)
        {
            if(SingletonMonoBehaviour<TestGameController>.Instance.Data.EventList == null)
            {
                // Created lazily so that the Find and Add calls below never see a null list.
                SingletonMonoBehaviour<TestGameController>.Instance.Data.EventList = new List<EventFinishData>();
            }

            EventFinishData finishData = SingletonMonoBehaviour<TestGameController>.Instance.Data.EventList.Find(x => x.ID == param.ID);
            if(finishData != null && finishData.IsFinish == true)
            {
                continue;
            }

            //前提イベントがあるかチェック
            List<EventFinishData> relatedList = new List<EventFinishData>();
            bool isRelatedEventFinish = true;

            // Entries of -1 are ignored, and every other ID must be present in the list and
            // finished. Example: {3, -1} requires event 3 to be finished.
            foreach(int relatedId in param.RelatedEventId)
            {
                if(relatedId != -1)
                {
                    EventFinishData relatedFinishData = SingletonMonoBehaviour<TestGameController>.Instance.Data.EventList.Find(x => x.ID == relatedId);
                    if(relatedFinishData == null || relatedFinishData.IsFinish == false) {
                        isRelatedEventFinish = false;
                    }

                    if(relatedFinishData != null)
                    {
                        relatedList.Add(relatedFinishData);
                    }
                }
            }

            if(isRelatedEventFinish == false)
            {
                continue;
            }

            bool isFinish = false;
            // Only the BuyItem case can set isFinish, so events with any other condition are never
            // started by this method.
            switch(param.Condition)
            {
                case EventCondition.None:
                    break;
                case EventCondition.First:
                    break;
                case EventCondition.RacePopularity:
                    break;
                case EventCondition.AllPopularity:
                    break;
                case EventCondition.ElapsedDay:
                    break;
                case EventCondition.RequestFailed:
                    break;
                case EventCondition.RaceInfluence:
                    break;
                case EventCondition.TimeMachineLevel:
                    break;
                case EventCondition.Other:
                    break;
                case EventCondition.BuyItem:
                    isFinish = CheckBuyItem(param);
                    break;
            }

            if(isFinish == false)
            {
                continue;
            }

            EventFinishData eventFinishData = new EventFinishData(param.ID);

            eventFinishData.IsFinish = true;

            // The event is recorded as finished before its adventure starts, so it is skipped on
            // later calls. Value keeps the total game time as text.
            eventFinishData.Value =  SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.Total.ToString();

            SingletonMonoBehaviour<TestGameController>.Instance.Data.EventList.Add(eventFinishData);

            SingletonMonoBehaviour<AdventureManager>.Instance.StartAdventure(param.AdventureId);

            break;
        }
    }

    /// <summary>
    /// Clears all highlights, then lights one target by priority: door, trash box, guest,
    /// furniture, robot. Running every frame keeps the highlight on whatever is currently nearby.
    /// </summary>
    void ChangeTarget()
    {
        if(SingletonMonoBehaviour<OperationManager>.Instance.Operation == Operation.Admin)
        {
            return;
        }

        TargetCancelAll();
        bool isTarget = false;

        isTarget = TargetNearDoor();

        if(isTarget == false)
        {
            isTarget = TargetNearTrashBox();
        }

        if(isTarget == true)
        {
            return;
        }

        isTarget = TargetNearGuest();

        if(isTarget == true)
        {
            return;
        }

        isTarget = TargetNearFurniture();

        if(isTarget == true)
        {
            return;
        }

        isTarget = TargetNearRobot(); 
        if(isTarget == true)
        {
            return;
        }
    }

    bool TargetNearGuest()
    {
        List<CreatureView> guestViews = SingletonMonoBehaviour<Wrap_GuestManager>.Instance.GetAllGuest();
        if(guestViews == null) {return false;}

        const float GET_DISTANCE = 1f;
        // First guest in list order within 1 unit. It is lit only when no UI object is foremost.
        CreatureView view = guestViews.Find (data => Vector3.Distance (data.transform.position, this.transform.position) <= GET_DISTANCE);
        if (view != null && SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj() == null)
        {
            view.ChangeTargetState(true);
            return true;
        }

        return false;
    }

    void TargetCancelGuest()
    {
        List<CreatureView> guestViews = SingletonMonoBehaviour<Wrap_GuestManager>.Instance.GetAllGuest();
        if(guestViews == null) {return;}

        foreach(CreatureView view in guestViews)
        {
            view.ChangeTargetState(false);
        }
    }

    const float doorRange = 1.4f;
    bool TargetNearDoor()
    {
        List<DoorView> doorViews = new List<DoorView>(SingletonMonoBehaviour<RoomManager>.Instance.GetComponentsInChildren<DoorView>());
        DoorView nearDoor = doorViews.Find (data => Vector3.Distance (data.transform.position, this.transform.position) <= doorRange);
        if (nearDoor != null)
        {
            nearDoor.ChangeTargetState(true);
            return true;
        }

        return false;
    }

    void TargetCancelDoor()
    {
        List<DoorView> doorViews = new List<DoorView>(SingletonMonoBehaviour<RoomManager>.Instance.GetComponentsInChildren<DoorView>());
        foreach(DoorView view in doorViews)
        {
            view.ChangeTargetState(false);
        }
    }

    const float trashBoxRange = 0.65f;
    /// <summary>
    /// Highlights with (true, false) and hooks a one-shot watcher to the trash box itself. The
    /// watcher calls (false, true) once the character is 0.65 or more away. It lives as long as the
    /// trash box object.
    /// </summary>
    bool TargetNearTrashBox()
    {
        List<TrashBoxView> trashBoxViews = new List<TrashBoxView>(SingletonMonoBehaviour<RoomManager>.Instance.GetComponentsInChildren<TrashBoxView>());
        TrashBoxView nearTrashBox = trashBoxViews.Find(data => Vector3.Distance(data.transform.position, transform.position) <= trashBoxRange);
        if(nearTrashBox != null)
        {
            nearTrashBox.ChangeTargetState(true, false);

            nearTrashBox.UpdateAsObservable()
                .Where(_ => Vector3.Distance(nearTrashBox.transform.position, transform.position) >= trashBoxRange)
                .First()
                .Subscribe(_ =>
                {
                    nearTrashBox.ChangeTargetState(false, true);
                })
                .AddTo(nearTrashBox.gameObject);

            return true;
        }

        return false;
    }


    void TargetCancelTrashBox()
    {
        List<TrashBoxView> trashBoxViews = new List<TrashBoxView>(SingletonMonoBehaviour<RoomManager>.Instance.GetComponentsInChildren<TrashBoxView>());
        foreach(TrashBoxView view in trashBoxViews)
        {
            // Uses (false, false) for the per-frame clear, unlike the (false, true) sent on
            // leaving range.
            view.ChangeTargetState(false, false);
        }
    }

    bool TargetNearFurniture()
    {
        List<FurnitureView> furnitureViews = new List<FurnitureView>(SingletonMonoBehaviour<RoomManager>.Instance.GetComponentsInChildren<FurnitureView>());
        // Each piece of furniture uses its own Range. A piece is lit only when no UI object is
        // foremost.
        FurnitureView nearFurniture = furnitureViews.Find (data => Vector3.Distance (data.transform.position, this.transform.position) <= data.Range);
        if (nearFurniture != null && SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj() == null)
        {
            nearFurniture.ChangeTargetState(true);
            return true;
        }

        return false;
    }

    void TargetCancelFurniture()
    {
        List<FurnitureView> furnitureViews = new List<FurnitureView>(SingletonMonoBehaviour<RoomManager>.Instance.GetComponentsInChildren<FurnitureView>());
        foreach(FurnitureView view in furnitureViews)
        {
            view.ChangeTargetState(false);
        }
    }

    bool TargetNearRobot()
    {
        //ロボットの効果を実行
        if(Vector3.Distance(SingletonMonoBehaviour<RobotManager>.Instance.transform.position, transform.position) <= robotRange) {
            SingletonMonoBehaviour<RobotManager>.Instance.ChangeTargetState(true);
            return true;
        }

        return false;
    }

    void TargetCancelRobot()
    {
        SingletonMonoBehaviour<RobotManager>.Instance.ChangeTargetState(false);
    }

    /// <summary>
    /// Clears all five kinds. It runs at the start of every ChangeTarget and when an adventure
    /// begins or the operation mode changes.
    /// </summary>
    void TargetCancelAll()
    {
        TargetCancelGuest();
        TargetCancelDoor();
        TargetCancelTrashBox();
        TargetCancelFurniture();
        TargetCancelRobot();
    }

    bool CheckBuyItem(EventMasterData.Param param)
    {
        // True when the item list holds at least one item whose ID equals the event's Value1.
        List<ItemData> boughtItems = SingletonMonoBehaviour<TestGameController>.Instance.Data.ItemList.FindAll(x=> x.ID == param.Value1);
        if(boughtItems.Count > 0)
        {
            return true;
        }else{
            return false;
        }
    }

    /// <summary>
    /// Saves the pose, then runs three steps: turn, walk with iTween to the x of the target door's
    /// linked object, and open the door. After that it closes the door and calls onEnded.
    /// </summary>
    public void AdventureMove(DoorView targetDoor, AdventurePosition pos, int cameraNum, System.Action onEnded)
    {
        preAdventurePosition = transform.localPosition;
        preRotation = transform.localRotation;

        float moveXPos = targetDoor.LinkObject.transform.position.x;

        SingleTask task = new SingleTask();

        //向き変更
        task.Add(ended => {
            // Faces 180 unless the character is at least 1 unit right of the target. At x 2 with
            // target 5, 2 - 5 = -3 < 1 gives 180; at x 8 the result is 3, giving 0.
            transform.localRotation = Quaternion.Euler(0f, transform.position.x - moveXPos < 1f ? 180 : 0, 0f);
            ended();
        });

        task.Add(ended => 
        {
            Anim = PatissierAnim.Walk;
            // Walk time grows linearly with distance: 3 units take 3 × 0.333 + 0.428 = 1.427
            // seconds.
            float distance = Mathf.Abs(transform.localPosition.x - moveXPos);
            iTween.MoveTo(
                gameObject, 
                iTween.Hash(new object[]{
                    "x", moveXPos, 
                    "time", distance * 0.333f + 0.428f, 
                    "easetype", iTween.EaseType.linear,
                    "oncompletetarget", gameObject,
                    "oncomplete",(System.Action<object>)((object newVal) => 
                    {
                        // The walk animation ends, and the door step starts, only in iTween's
                        // completion callback.
                        Anim = PatissierAnim.None;
                        ended();
                    })
                })
            );
        });
        task.Add(ended => 
        {
            //ドアを開ける
            targetDoor.Open(this.gameObject, ended);
        }); 
        task.Play(() => 
        {
            //パティシエを通したからドアを閉める
            targetDoor.Close(this.gameObject);
            onEnded();
        });
    }

    float GetAdventurePos(AdventurePosition pos)
    {
        // Same offsets as SetAdventurePosition except ShopRight, which has no case here and gives
        // 0 like any other unlisted value.
        float posX = 0.0f;
        switch(pos) {
            case AdventurePosition.Left0:
                posX = -0.6f;
                break;
            case AdventurePosition.Left1:
                posX = -2.1f;
                break;
            case AdventurePosition.Left2:
                posX = -3.6f;
                break;
            case AdventurePosition.Left3:
                posX = -5.1f;
                break;
            case AdventurePosition.Right0:
                posX = 0.6f;
                break;
            case AdventurePosition.Right1:
                posX = 2.1f;
                break;
            case AdventurePosition.Right2:
                posX = 3.6f;
                break;
            case AdventurePosition.Right3:
                posX = 5.1f;
                break;
        }

        return posX;
    }

    public void PlayEmotionSe(CharacterReaction reaction)
    {
        // Unity's integer Random.Range excludes the max, so (1, 4) picks 1 to 3 and (1, 3) picks 1
        // or 2. Example: Surprise may give patissier_surprise_2. Sweat and BitterSmile share one
        // set, and reactions without a case play nothing.
        string seName = "patissier_";

        switch(reaction)
        {
            default:
                seName = string.Empty;
                break;
            case CharacterReaction.Surprise:
                seName = seName + "surprise_" + Random.Range(1, 4);
                break;
            case CharacterReaction.Question:
                seName = seName + "question_" + Random.Range(1, 4);
                break;
            case CharacterReaction.Sweat:
            case CharacterReaction.BitterSmile:
                seName = seName + "bittersmile_" + Random.Range(1, 3);
                break;
            case CharacterReaction.Bitter:
                seName = seName + "bitter_" + Random.Range(1, 4);
                break;
            case CharacterReaction.Joy:
                seName = seName + "joy_" + Random.Range(1, 3);
                break;
            case CharacterReaction.Fear:
                seName = seName + "fear_" + Random.Range(1, 3);
                break;
        }

        if(seName != string.Empty)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(seName, 0f, 1f);
        }
	}

    public void TestAdventure(int adventureId)
    {
        // Starts the given adventure directly. It skips CheckStartEvent's conditions and does not
        // add an entry to the event list.
        SingletonMonoBehaviour<AdventureManager>.Instance.StartAdventure(adventureId);
    }

    #endregion
}
