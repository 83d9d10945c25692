/*
 * Drives one creature in the shop scene. It wanders left and right, waits, walks to a door to
 * change rooms, reacts to touches and to sweets dropped on it, and fades out when it leaves.
 * Update runs a small state machine over State. Input callbacks (OnDrop, the trigger callbacks,
 * the mouse callbacks and the raycast in CheckTouch) switch State and start timed sequences built
 * from SingleTask steps and UniRx per-frame timers. Many steps pass their continuation to an
 * AnimationChecker's FinishedAction, which each assignment replaces. Two views take turns: the
 * main view with mainAnimator, and the split view with splitAnimator for walking and emotions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;
using UnityEngine.AI;

public class CreatureView : MonoBehaviour,IDropHandler
{
	/// <summary>
	/// Current behaviour. StateAction reads it every frame, and most guards in this class compare
	/// against it to decide whether an input may interrupt.
	/// </summary>
	public CreatureState State = CreatureState.Move;
	[SerializeField]
	private GameObject mainView;
	[SerializeField]
	private GameObject splitViewParent;
	[SerializeField]
	private Animator mainAnimator;
	[SerializeField]
	private Animator splitAnimator;
	[SerializeField]
	private GameObject emotionParent;
	[SerializeField]
	private SpriteRenderer shadowSprite;
	[SerializeField]
	private bool isFloat;

	public CreatureData CreatureData;
	[SerializeField]
	private GameObject targetDoor;
	private SplitView splitView;
	private GameObject emotion;

	[SerializeField]
	private bool isdebug;

	private bool isTitle;
	/// <summary>
	/// time accumulates while waiting until it passes Actiontime, a random 3 to 5 seconds, and then
	/// a new state is rolled.
	/// </summary>
	private float time;
	private float Actiontime;
	/// <summary>
	/// Facing and movement are tied: direction right goes with a negative x scale (-0.7), and
	/// direction left goes with +0.7.
	/// </summary>
	private Vector3 direction = Vector3.right;
	private float MoveSpeed = 1.0f;
	[SerializeField]
	private bool isMove;

	/// <summary>
	/// Counts sweets eaten during a tutorial that requires three meals.
	/// </summary>
	int tutorialEatCount;

	/// <summary>
	/// Guards TouchReactionEffect so a second touch is ignored until the current reaction and its
	/// 0.1 second tail have finished.
	/// </summary>
	private bool isTouchReaction;
	private GameObject predoorobj;
	/// <summary>
	/// Set when the creature reaches its target door, so the enter and stay triggers start MoveRoom
	/// only once per trip. MoveRoom clears it at the end.
	/// </summary>
	private bool isHit;

	/// <summary>
	/// True while the pointer hovers over the creature and no UI or pause blocks it. It gates touch
	/// handling and event marks.
	/// </summary>
	private bool isTarget;
	[SerializeField]
	private List<ButtonContentView> buttonContentList;
	[SerializeField]
	private List<SpriteRenderer> eventMarkList = new List<SpriteRenderer>();

	private void Awake()
    {
        // The fade watcher is only set up if a FadeManager exists when this component wakes. It is
        // disposed with the GameObject.
        if(SingletonMonoBehaviour<FadeManager>.Instance != null)
        {
            this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<FadeManager>.Instance.Mode)
                                    .Subscribe(x => { CheckFade(x); })
                                    .AddTo(this.gameObject);
        }
    }

	private void Start()
	{
		// ChangeView disables one view's GameObject, and these settings keep each animator's
		// current state across that toggle instead of resetting it.
		mainAnimator.keepAnimatorControllerStateOnDisable = true;
		splitAnimator.keepAnimatorControllerStateOnDisable = true;

		this.GetComponent<NavMeshAgent>().enabled = true;

		// When SetData has already run, splitView is set and only the speed is copied. Otherwise
		// the creature was placed in the scene directly, so it finds its split view and faces
		// right.
		if (splitView != null)
		{
			MoveSpeed = splitView.MoveSpeed;
		}
		else
		{
			splitView = this.GetComponentInChildren<SplitView>();
			this.transform.localScale = new Vector3(-0.7f, 0.7f, 1f);
			direction = this.transform.localScale.x < 0 ? Vector3.right : Vector3.left;
		}

		// Keeps CreatureData.Position equal to the transform's position, checked once per frame.
		this.gameObject.ObserveEveryValueChanged(_ => this.transform.position)
			.Subscribe(x => { this.CreatureData.Position = x; })
			.AddTo(this.gameObject);

	}

    private void CheckFade(FadeMode mode)
    {
		// Layer changes driven by fades only apply to creatures taking part in an adventure scene.
		if (State != CreatureState.Adventure)
		{
			return;
		}

        switch (mode)
        {
			case FadeMode.None:
				ChangeLayer(SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure);
				break;
			case FadeMode.FadeIn:
            case FadeMode.FadeInHalf:
            case FadeMode.FadeInWhite:
				// A fade-in puts the creature back on the Default layer. Fade-outs leave the layer
				// unchanged until the fade ends and mode returns to None.
				ChangeLayer(false);
                break;
            case FadeMode.FadeOut:
            case FadeMode.FadeOutHalf:
            case FadeMode.FadeOutWhite:
                break;
        }
    }

	private void ChangeLayer(bool isAdventure)
	{
		// The layer switch is delayed by summing frame times until they pass effecttime. With 0.3
		// seconds and 60 fps, about 18 frames pass before completion. With 0, the first frame's
		// delta already exceeds the limit, so the switch happens on the next frame.
		float effecttime = isAdventure ? 0.3f : 0f;
		this.UpdateAsObservable()
			.Select(_ => Time.deltaTime)
			.Scan((a, b) => a + b)
			.TakeWhile(t => t <= effecttime)
			.Subscribe(t2 =>
			{

			}
		, () =>
		{
			SetLayerAllChild(this.gameObject, isAdventure ? "AdventureCharacter" : "Default");
		})
		.AddTo(this.gameObject);
	}

	/// <summary>
	/// Recursively assigns the named layer to this object and every descendant.
	/// </summary>
	private void SetLayerAllChild(GameObject self, string layerName)
	{
		self.layer = LayerMask.NameToLayer(layerName);

		foreach (Transform item in self.transform)
		{
			SetLayerAllChild(item.gameObject, layerName);
		}
	}

	private void Update()
	{
		// Order matters here: the leave check may switch State to ReturnHome before StateAction
		// moves the creature this frame.
		CheckEventMark();
		CheckLimit();
		StateAction();

		if (isTarget)
		{
			// When the guest manager reports its target function, this creature drops its
			// highlight and skips touch handling for the frame.
			if (SingletonMonoBehaviour<Wrap_GuestManager>.Instance.Check_TargetFunction())
			{
				ChangeTargetState(false);
				return;
			}
			CheckTouch();
		}
	}

	public void SetData(CreatureData creatureData, CreatureState state,bool isTitle=false)
	{
		this.CreatureData = creatureData;
		splitView = this.GetComponentInChildren<SplitView>();

		// A negative x scale faces right, matching the initial direction.
		this.transform.localScale = new Vector3(-0.7f, 0.7f, 1f);

		if (splitView != null)
		{
			MoveSpeed = splitView.MoveSpeed;
		}

		State = state;

		// Creatures created for a request or an adventure stand still on the main view.
		if(state == CreatureState.Request||state==CreatureState.Adventure)
		{
			ChangeView(true);
			MoveSpeed = 0;
		}

		this.isTitle = isTitle;
	}

	private void CheckEventMark()
	{
		foreach (var item in eventMarkList)
		{
			// A mark shows only for a creature carrying an event (EventID > 0) while it is
			// highlighted.
			item.gameObject.SetActive(this.CreatureData.EventID>0&&isTarget);
			var scale = item.transform.localScale;
			var scaleX = Mathf.Abs(item.transform.localScale.x);
			// The mark's x scale is mirrored to follow the creature's facing. For example, with
			// the creature at -0.7 and a mark at 1.2, the mark becomes -1.2.
			scale.x = this.transform.localScale.x < 0 ? (scaleX * -1):scaleX;
			item.transform.localScale = scale;
		}
	}

	private void CheckLimit()
	{
		if (isTitle)
		{
			return;
		}
		// A wandering creature no longer in the guest list leaves, except in states already tied
		// to a request, scene or departure, or during the tutorial; one crossing a door leaves once
		// it is through.
		if (State != CreatureState.Request &&
			State != CreatureState.RequestEnd &&
            State != CreatureState.Adventure &&
			State != CreatureState.ReturnHome &&
			State != CreatureState.OpenDoor &&
			(!SingletonMonoBehaviour<TestGameController>.Instance.Data.GuestList.Contains(this.CreatureData)) &&
			(!SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial))
		{
			ReturnHome();
		}
	}

	private void CheckTouch()
	{
		// Touches are ignored while an adventure is running or before the AdventureManager exists.
		if (SingletonMonoBehaviour<AdventureManager>.Instance == null
			|| SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure)
		{
			return;
		}

		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// Only the first collider within 15 units is tested, and it must belong to this
			// creature's own transform with a head or foot tag.
			if (Physics.Raycast(ray, out hit, 15f))
			{
				if (hit.transform == this.transform)
				{
					switch (hit.collider.gameObject.tag)
					{
						case "CreatureHead":
						case "CreatureFoot":
							CreatureTouch();
							break;
						default:
							break;
					}
				}
			}
		}
	}
    public void CreatureTouch()
    {
		// Touch works only on a highlighted creature and never while the player is moving between
		// rooms.
		if (!isTarget)
		{
			return;
		}

		if (SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom == RoomType.Moving)
        {
            return;
        }

        var targetEventID = CreatureData.EventID;
        // A creature carrying an event starts that event's adventure instead of a reaction.
        if (targetEventID != -1)
        {
            SingleTask singleTask = new SingleTask();
            singleTask.Add(onEnded => {
                // Every guest sharing the same event ID has it cleared to -1, so the event is
                // triggered only once even if several guests hold it.
                foreach (var item in SingletonMonoBehaviour<TestGameController>.Instance.Data.GuestList)
                {
                    if (item.EventID == targetEventID)
                    {
                        item.EventID = -1;
                    }
                }

                onEnded();
            });
            singleTask.Add(onEnded => {
                SingletonMonoBehaviour<TestGameController>.Instance.Data.EventDataList.Add(new GameEventData(targetEventID));
                SingletonMonoBehaviour<AdventureManager>.Instance.StartAdventure(CreatureData.ID);

                onEnded();
            });
            singleTask.Play();
        }
		else
		{
			// A plain touch is ignored while the creature is eating, leaving, at a door or already
			// reacting.
			if (State != CreatureState.Eat &&
			State != CreatureState.ReturnHome &&
			State != CreatureState.OpenDoor &&
			State != CreatureState.Reaction)
			{
				TouchReactionEffect();
			}
		}
    }

	private void StateAction()
	{
		switch (State)
		{
			case CreatureState.Move:
				Move();
				break;
			case CreatureState.Wait:
				Wait();
				break;
			case CreatureState.ReturnHome:
				Move();
				break;
			case CreatureState.MoveRoom:
				// The target door is chosen lazily on the first MoveRoom frame. DecisionTargetDoor
				// may instead fall back to Move when no door qualifies.
				if (targetDoor == null)
				{
					DecisionTargetDoor();
				}
				Move();
				break;
			case CreatureState.Reaction:
				break;
			default:
				break;
		}
	}

	private void StateCheck()
	{
		//移動をするか
		int num = isTitle ? 2 : 3;
		State = (CreatureState)Random.Range(0, num);
	}

	void Wait()
	{
		// Waiting has effect only once the walk has actually stopped, and floating creatures may
		// still be finishing their stop-walk animation.
		if (!isMove)
		{
			if (!mainView.activeSelf)
			{
				ChangeView(true);
			}

			if (State == CreatureState.Wait)
			{
				time += Time.deltaTime;
				if (time > Actiontime)
				{
					time = 0;
					Actiontime = Random.Range(3f, 5f);
					StateCheck();
				}
			}
		}
	}

	private void Move()
	{
		// Speed is re-read from the split view each frame, so a MoveSpeed of 0 set elsewhere does
		// not stop a creature that keeps calling Move.
		if (splitView != null)
		{
			MoveSpeed = splitView.MoveSpeed;
		}

		ChangeView(false);

		if (State == CreatureState.Move)
		{
			if (!isMove)
			{
                splitAnimator.SetTrigger("Walk");
                isMove = true;
			}

			// The decision callback is installed once and stays until something clears it. On each
			// call, a roll of 0 to 4 changes behaviour only on 3 or 4, a 2-in-5 chance.
			if (splitView.MoveFinishAct == null)
			{
				splitView.MoveFinishAct = () =>
				{
					int num = Random.Range(0, 5);
					if (num == 3 || num == 4)
					{
						time = 0;
						Actiontime = Random.Range(3f, 5f);

						if (!isdebug)
						{
							// In debug mode no new state is rolled and the creature keeps its
							// heading.
							StateCheck();
						}

						if (State == CreatureState.Move)
						{
							if (!isdebug)
							{
								ChangeOrientation();
							}
						}
						else if (State == CreatureState.Wait)
						{
							if (isFloat)
							{
								splitAnimator.SetTrigger("StopWalk");
								// A floating creature keeps moving until the split view's next
								// finish callback, which marks it stopped and removes itself. A
								// new decision callback is then installed by a later Move.
								splitView.MoveFinishAct = () =>
								{
									isMove = false;
									splitView.MoveFinishAct = null;
								};
							}
							else
							{
								splitAnimator.SetTrigger("StopWalk");
								isMove = false;
							}
						}
					}
					};
			}
		}
		else if (State == CreatureState.ReturnHome)
		{
			// Leaving always walks left at +0.7 scale, and the wandering callback is removed so it
			// cannot turn the creature around.
			splitAnimator.SetTrigger("Walk");
			isMove = true;
			splitView.MoveFinishAct = null;
			direction = Vector3.left;
			this.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
		}
		else if (State == CreatureState.MoveRoom)
		{
			if (!isHit)
			{
				// Until the door is reached, the heading is recomputed each frame from the x
				// offset. For example, a door at x = 4 with the creature at x = 1 gives an offset
				// of 3, so it goes right with scale -0.7.
				splitView.MoveFinishAct = null;
				if (!isMove)
				{
					splitAnimator.SetTrigger("Walk");
					isMove = true;
				}
				var doorOffsetX = (targetDoor.transform.position.x - this.gameObject.transform.position.x);

				direction = doorOffsetX > 0 ? Vector3.right : Vector3.left;
				this.transform.localScale = doorOffsetX > 0 ? new Vector3(-0.7f, 0.7f, 1f) : new Vector3(0.7f, 0.7f, 1f);
			}
		}

		// Moves in world space along the x axis by speed times frame time.
		this.transform.position += direction * Time.deltaTime * MoveSpeed;
	}

	private void ChangeOrientation()
	{
		direction = -direction;
		this.transform.localScale = direction == Vector3.right ? new Vector3(-0.7f, 0.7f, 1f) : new Vector3(0.7f, 0.7f, 1f);
	}

	public void RequestEnd(int value)
    {
        // The reaction starts on the first frame with no fade or with a fade in progress, and the
        // subscription then ends after that single run.
        this.UpdateAsObservable()
           .Where(_ => SingletonMonoBehaviour<FadeManager>.Instance.Mode == FadeMode.None 
		   || SingletonMonoBehaviour<FadeManager>.Instance.Mode==FadeMode.NowFade)
           .First()
           .Subscribe(_ =>
           {
			   if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
			   {
                   ChangeLayer(true);
			   }
			   ReactionEffect(value, true);
           })
		   .AddTo(this.gameObject);
	}

	public void EatFood(SweetsData sweets)
	{
		if (State == CreatureState.Request)
		{
			return;
		}

		// The creature's favourite value for this sweet decides the reaction: positive for Like,
		// negative for Dislike, zero for Normal.
		CreatureMasterData.Param creatureparam = TestMasterData.GetCreatureMasterDataParam(CreatureData.ID);
		int value = creatureparam.GetFavoriteValue(sweets.ID);

		ReactionEffect(value, false, sweets);
	}

	public void ReactionEffect(int value, bool IsRequest,SweetsData sweets=null)
	{
		// MoveSpeed is zeroed so the creature stops drifting during the reaction sequence.
		MoveSpeed = 0;

        SingleTask singleTask = new SingleTask();
		if (isFloat)
		{
			// A floating creature that is walking waits for the split view's finish callback
			// before the next step runs. A floating creature that is not walking adds no stop
			// step.
			if (State == CreatureState.Move ||
			State == CreatureState.MoveRoom)
			{
                singleTask.Add(ended =>
				{
					splitAnimator.SetTrigger("StopWalk");

					splitView.MoveFinishAct = () => {
						isMove = false;
						ended();
						splitView.MoveFinishAct = null;
					};

				});
			}
		}
		else
		{
			// A grounded creature stops immediately, and any pending walk decision is dropped.
			splitAnimator.SetTrigger("StopWalk");
			isMove = false;
			splitView.MoveFinishAct = null;
		}

		// State is set before the queued steps run, so OnDrop and the touch guards reject new
		// input for the whole sequence.
		State = IsRequest ? CreatureState.RequestEnd : CreatureState.Reaction;

		if (!IsRequest)
        {
			// Request completions skip the eating animation. Sweets go eat, then emotion, then
			// payment.
			singleTask.Add(ended => Eat(ended));
		}

		singleTask.Add(ended => SetEmotion(value, ended));

		singleTask.Add(ended => {//評価

			if (IsRequest)
			{
                Evaluation(value, ended, IsRequest);
            }
			else
			{
                Evaluation(value, ended, IsRequest, sweets);
            }
        });
        singleTask.Play(() =>
		{
			// Outside the tutorial, every finished reaction sends the guest home and removes it
			// from the guest list.
			if (!SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
			{
				ReturnHome();
                SingletonMonoBehaviour<TestGameController>.Instance.Data.GuestList.Remove(CreatureData);
            }
			else
			{
				if (State == CreatureState.RequestEnd)
				{
					ReturnHome();
					SingletonMonoBehaviour<TestGameController>.Instance.Data.GuestList.Remove(CreatureData);
				}
				else
				{
					// A tutorial creature that ate becomes an Adventure creature so it is not sent
					// home. In the three-meal tutorial, the tutorial advances only from the third
					// meal on.
					if (SingletonMonoBehaviour<AdventureManager>.Instance.IsThreeTimesEat)
					{
						State = CreatureState.Adventure;
						if (tutorialEatCount >= 3)
	                    {
	                        SingletonMonoBehaviour<AdventureManager>.Instance.NextTutorial();
						}
	                }
					else
					{
						State = CreatureState.Adventure;
						SingletonMonoBehaviour<AdventureManager>.Instance.NextTutorial();
					}
				}
			}

		});
	}

	public void TouchReactionEffect()
	{
		// A creature at a door never reacts to touch, and the guard flag is reset.
		if (State == CreatureState.OpenDoor)
		{
            isTouchReaction = false;
			return;

		}
		if (isTouchReaction)
		{
			return;
		}
		isTouchReaction = true;

		MoveSpeed = 0;

		SingleTask singleTask = new SingleTask();

		if (isFloat)
		{
			if (isMove)
			{
				singleTask.Add(ended =>
				{
					splitAnimator.SetTrigger("StopWalk");

					splitView.MoveFinishAct = () => {
						isMove = false;
						splitView.MoveFinishAct = null;
						ended();
					};

				});
			}
		}
		else
		{
			if (isMove)
			{
				splitAnimator.SetTrigger("StopWalk");
				splitView.MoveFinishAct = null;
				isMove = false;
			}
		}

		State = CreatureState.Reaction;
		// UnityEngine.Random.value is in 0 to 1, so about 20% of touches give Surprise and the
		// rest give Confusion.
		var emotion = (UnityEngine.Random.value <= 0.2) ? CharacterReaction.Surprise : CharacterReaction.Confusion;

		singleTask.Add(onEnded => TestEmo(emotion, onEnded));

		singleTask.Play(() => {

			float effecttime = 0.1f;
			this.UpdateAsObservable()
				.Select(_ => Time.deltaTime)
				.Scan((a, b) => a + b)
				.TakeWhile(t => t <= effecttime)
				.Subscribe(t2 =>
				{
				}
			, () => {
				isTouchReaction = false;
			})
			.AddTo(this.gameObject);

            // State returns to Move as soon as the emotion ends, while touches stay blocked for
            // about 0.1 seconds more.
            State = CreatureState.Move;
		});
	}

	public void TestEmo(CharacterReaction reaction,System.Action onEnded)
	{
		ChangeView(false);
		// Only Dislike and Normal play their own trigger. Every other reaction, including Surprise
		// and Confusion from touches, plays Normal.
		switch (reaction)
		{
			case CharacterReaction.Dislike:
			case CharacterReaction.Normal:
				splitAnimator.SetTrigger(reaction.ToString());
				break;
			default:
				splitAnimator.SetTrigger("Normal");
				break;
		}

		// The continuation fires when the split view's AnimationChecker finishes. Assigning it
		// replaces any earlier pending continuation.
		var anim = splitView.GetComponent<AnimationChecker>();
        anim.FinishedAction = () =>
        {
			onEnded();
        };
	}

	public void Eat(System.Action ended)
	{
		isMove = false;

		ChangeView(true);

		mainAnimator.SetTrigger("Eat");

		// One of two bite sounds is chosen with equal chance.
		if (Random.Range(0, 2) == 0)
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Crunch Bite Item (5)_3");
		}
		else
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Crunch Bite Item (1)_3");
		}

		// Eating plays on the main view, so the checker on this GameObject signals the end.
		var anim = this.gameObject.GetComponent<AnimationChecker>();
		anim.FinishedAction = () =>
		{
			ended();
		};
	}

	public void SetEmotion(int value,System.Action ended)
	{
		ChangeView(false);

		string animname = string.Empty;
		string effname = string.Empty;
		string soundname = string.Empty;

		// The sign of the favourite value selects the matching animation, particle prefab and
		// sound together.
		if (value > 0)
		{
			animname = "Like";
			effname = "starparticle";
			soundname = "Special & Powerup (25)";
		}
		else if (value < 0)
		{
			animname = "Dislike";
			effname = "dullnessparticle";
			soundname = "CGM3_Funny_Negative_Feedback_02_1";
		}
		else
		{
			animname = "Normal";
			effname = "noteparticle";
			soundname = "Special & Powerup (19)";
		}
		splitAnimator.SetTrigger(animname);


		var anim = splitView.gameObject.GetComponent<AnimationChecker>();
		anim.FinishedAction = () =>
		{
			ended();
		};

		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(soundname);

		// The particle is spawned under emotionParent from the particle prefab folder.
		PrefabLoader.Instance.LoadPrefab(emotionParent.transform, "_game/prefab/particle/", effname);
	}

	public void Evaluation(int value, System.Action ended, bool IsRequest,SweetsData sweets=null)
	{
		ChangeView(true);

		System.Action act = null;
		int price = 0;
		// Non-negative values pay out, while negative values only lower the shop value after a
		// pause.
		if (value >= 0)
		{
			//リクエスト終了以外
			if (!IsRequest)
			{
				if (value > 0)
				{
					//実際の値段だけお金入手
					price = sweets.Price;
				}
				else if (value == 0)
				{
					//半額入手
					price = sweets.Price/2;
				}

				act = () =>
				{
					var data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
					if (value > 0)
					{
						// Only a liked sweet raises the shop value, by 1.
						data.AddShopValue(this.CreatureData, 1);
					}

                    data.AddCoin(price);
				};
			}
			else
			{
				// For a request, the value passed in is itself the coin amount.
				price = value;
				act = () =>
				{
					var data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
                    data.AddCoin(price);
				};
			}

			// Coins and shop value change only through act, which is handed to the coin view. When
			// price is 0, act is not run, and the sequence just waits 0.8 seconds.
			if (price > 0)
            {
				System.Action<GameObject> action = obj =>
				{
					// The coin effect appears at the creature and receives both the payout action
					// and the sequence continuation.
					obj.transform.position = transform.position;
					var getview = obj.GetComponent<GetCoinView>();
					getview.SetParent(this.gameObject);
					getview.action = act;
					getview.EndAct = ended;
					getview.SetText(price);
				};
				PrefabLoader.Instance.LoadPrefab(transform, "_game/prefab/particle/", "getcoineffect", onLoadEnded: action);
            }
			else
			{
				float effecttime = 0.8f;
				this.UpdateAsObservable()
					.Select(_ => Time.deltaTime)
					.Scan((a, b) => a + b)
					.TakeWhile(t => t <= effecttime)
					.Subscribe(t2 =>
					{
					}
				, () =>
				{
					ended();
				})
				.AddTo(this.gameObject);
			}
		}
		//クソ
		else
		{
			float effecttime = 0.8f;
			this.UpdateAsObservable()
				.Select(_ => Time.deltaTime)
				.Scan((a, b) => a + b)
				.TakeWhile(t => t <= effecttime)
				.Subscribe(t2 =>
				{
				}
			, () =>
			{
				var data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
                data.AddShopValue(this.CreatureData, -1);

				ended();
			})
			.AddTo(this.gameObject);
		}
	}

	public void ReturnHome()
	{
		// Captured before State changes, so a creature leaving after a completed request does not
		// show the leaving message.
		var isRequest = State == CreatureState.RequestEnd;

		if (State == CreatureState.OpenDoor)
		{
            // A creature inside a door transition leaves on the first frame its state is no longer
            // OpenDoor, which happens when MoveRoom finishes.
            this.UpdateAsObservable()
            .Where(_ => State != CreatureState.OpenDoor)
            .First()
            .Subscribe(_ =>
            {
                State = CreatureState.ReturnHome;
                ReturnEffect();
                if (!isRequest)
                {
                    SingletonMonoBehaviour<RobotMessageManager>.Instance.ShowMessage("LEAVING", CreatureData.Name, false);
                }
            });
        }
		else
		{
            State = CreatureState.ReturnHome;
            ReturnEffect();
            if (!isRequest)
            {
                SingletonMonoBehaviour<RobotMessageManager>.Instance.ShowMessage("LEAVING", CreatureData.Name, false);
            }
        }
	}

	void ReturnEffect()
	{
		float effecttime = 2f;
		// Over 2 seconds, all sprites and sprite meshes of the split view and the emotion fade
		// linearly. At 0.5 seconds, alpha is (2 - 0.5) / 2 = 0.75.
		var shadowAlpha = shadowSprite.color.a;
		this.UpdateAsObservable()
			.Select(_ => Time.deltaTime)
			.Scan((a, b) => a + b)
			.TakeWhile(t => t <= effecttime)
			.Subscribe(t2 =>
			{
				if (emotion != null)
				{
					var emotionRenderer = emotion.GetComponent<SpriteRenderer>();
					emotionRenderer.color = new Color(1, 1, 1, (effecttime - t2) / effecttime);
				}

				SpriteRenderer[] renderers = splitView.GetComponentsInChildren<SpriteRenderer>();
				foreach (var renderer in renderers)
				{
					renderer.color = new Color(1, 1, 1, (effecttime - t2) / effecttime);
				}

				Anima2D.SpriteMeshInstance[] spritemeshes = splitView.GetComponentsInChildren<Anima2D.SpriteMeshInstance>();
				foreach (var mesh in spritemeshes)
				{
					mesh.color = new Color(1, 1, 1, (effecttime - t2) / effecttime);
				}

				// The shadow loses frame time multiplied by elapsed time on each frame, so it
				// fades faster as the effect goes on.
				shadowAlpha -= Time.deltaTime * t2;
				shadowSprite.color = new Color(0, 0, 0, shadowAlpha);
			}
		 , () =>
		 {
			 // The GameObject is destroyed when the fade completes. During the tutorial, the
			 // tutorial then advances.
			 Object.Destroy(this.gameObject);
			 if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
			 {
				 SingletonMonoBehaviour<AdventureManager>.Instance.NextTutorial();
			 }
		 })
			.AddTo(this.gameObject);
	}


	public void DecisionTargetDoor()
	{
		var doors = FindObjectsOfType<DoorView>();
		List<DoorView> Possibles = new List<DoorView>();

		foreach (var door in doors)
		{
			// Candidates are doors in the creature's current room that are not marked no-entry.
			// One is picked uniformly at random.
			if (door.GetComponent<DoorView>().RoomType == CreatureData.NowRoom && !door.GetComponent<DoorView>().IsNoEntry)
			{
				Possibles.Add(door);
			}
		}
		// With no matching open door the creature keeps wandering instead of moving rooms.
		if (Possibles.Count > 0)
		{
			var doorIndex = Random.Range(0, Possibles.Count);
			targetDoor = Possibles[doorIndex].gameObject;
			Possibles.Clear();
		}
		else
		{
			State = CreatureState.Move;
		}

	}

	public void MoveRoom(GameObject door)
	{
		// OpenDoor blocks leave checks, touches and Destroy until the sequence ends.
		State = CreatureState.OpenDoor;
		MoveSpeed = 0;
		DoorView doorview = targetDoor.GetComponent<DoorView>();

        SingleTask singleTask = new SingleTask();
		if (isFloat)
		{
            singleTask.Add(ended =>
			{
				splitAnimator.SetTrigger("StopWalk");

				splitView.MoveFinishAct = () => {
					isMove = false;
					ended();
					splitView.MoveFinishAct = null;
				};

			});
		}
		else
		{
			splitAnimator.SetTrigger("StopWalk");
			isMove = false;
		}
		// The creature plays its door-opening animation, then opens this door and its linked door.
		// Only this door's open is awaited.
		singleTask.Add(ended => OpenDoorAnim(ended));
		singleTask.Add(ended =>
		{
			doorview.Open(this.gameObject, ended);
			doorview.ReferenceLinkDoor().Open(this.gameObject);
		});
		singleTask.Add(ended =>
		{
			// The NavMeshAgent is off while the door moves the creature between rooms and is
			// turned back on afterwards.
			GetComponent<NavMeshAgent>().enabled = false;
			doorview.RoomMovement_Creature(this.gameObject, ended);
		});
        singleTask.Add(ended =>
		{
			GetComponent<NavMeshAgent>().enabled = true;
            float effecttime = 0.5f;
            // Both doors close 0.5 seconds later, but the sequence continues without waiting for
            // that.
            this.UpdateAsObservable()
                .Select(_ => Time.deltaTime)
                .Scan((a, b) => a + b)
                .TakeWhile(t => t <= effecttime)
                .Subscribe(t2 =>
                {
                }
            , () => {
				doorview.Close(this.gameObject);
				doorview.ReferenceLinkDoor().Close(this.gameObject);
            })
            .AddTo(this.gameObject);
			ended();
		});
        singleTask.Play(() =>
		{
			// The creature now belongs to the linked room. Clearing targetDoor and isHit lets a
			// later MoveRoom pick a fresh door.
			CreatureData.NowRoom = doorview.LinkRoomType();
			targetDoor = null;
            isHit = false;
            State = CreatureState.Move;
        });
	}

	public void OpenDoorAnim(System.Action ended)
	{
		ChangeView(true);
		mainAnimator.SetTrigger("OpenDoor");

		// Door opening plays on the main view, so the checker on this GameObject signals the end.
		var anim = this.gameObject.GetComponent<AnimationChecker>();
		anim.FinishedAction = () =>
		{
			ended();
		};
	}

	public void AdventureAnimation(CharacterReaction reaction, bool isFinishWait,System.Action ended)
	{
		if (reaction == CharacterReaction.Eat)
		{
			mainAnimator.SetTrigger("Eat");

			// With isFinishWait false, the caller continues at once while the animation plays.
			if (isFinishWait)
			{
				var anim = GetComponent<AnimationChecker>();
                anim.FinishedAction = () =>
                {
                    ended();
                };
            }
            else
            {
                ended();
            }
        }
		else if (reaction == CharacterReaction.WaitAction)
		{
			// Every split animator parameter is set to false, which clears looping reactions set
			// by AdventureSplitAnimation, before showing the main view.
			foreach (var item in splitAnimator.parameters)
			{
				splitAnimator.SetBool(item.name, false);
			}
			ChangeView(true);
			ended();
		}
		else
		{
			AdventureSplitAnimation(reaction,isFinishWait, ended);
        }
	}

	private void AdventureSplitAnimation(CharacterReaction reaction, bool isFinishWait, System.Action onEnded)
	{
		ChangeView(false);
		switch (reaction)
		{
			// Like, Dislike and Normal are fired as triggers. Any other reaction is turned on as a
			// bool of the same name and stays on until WaitAction clears it.
			case CharacterReaction.Like:
			case CharacterReaction.Dislike:
			case CharacterReaction.Normal:
				splitAnimator.SetTrigger(reaction.ToString());
                break;
			default:
				splitAnimator.SetBool(reaction.ToString(),true);
				break;
		}

		if (isFinishWait)
		{
			var anim = splitView.GetComponent<AnimationChecker>();
			anim.FinishedAction = () =>
			{
				ChangeView(true);
				onEnded();
			};
		}
		else
		{
            // Without waiting, the caller continues immediately, and the main view returns once
            // the split animation finishes.
            var anim = splitView.GetComponent<AnimationChecker>();
            anim.FinishedAction = () =>
            {
                ChangeView(true);
            };
			onEnded();
		}
	}

	/// <summary>
	/// Exactly one of the two views is active at a time.
	/// </summary>
	public void ChangeView(bool isMain)
	{
		mainView.SetActive(isMain);
		splitViewParent.SetActive(!isMain);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Wall")
		{
			// Walls reverse only a wandering creature, flipping both its direction and its x
			// scale.
			if (State == CreatureState.Move)
			{
				direction = -direction;
				Vector3 localscale = this.transform.localScale;
				this.transform.localScale = new Vector3(-localscale.x, localscale.y, localscale.z);
			}
		}
		else if (other.transform.parent.parent.gameObject == targetDoor &&
			State == CreatureState.MoveRoom)
		{
			if (!isHit)
			{
				predoorobj = other.gameObject;
				isHit = true;
				splitView.MoveFinishAct = null;
				MoveRoom(predoorobj);
				predoorobj = null;
			}
		}
	}

	private void OnTriggerStay(Collider other)
	{
		// Repeats the enter check for a creature that is already inside the door's trigger when it
		// starts heading there.
		if (other.transform.parent.parent.gameObject == targetDoor &&
			State == CreatureState.MoveRoom)
		{
			if (!isHit)
			{
				predoorobj = other.gameObject;
				isHit = true;
				splitView.MoveFinishAct = null;
				MoveRoom(predoorobj);
				predoorobj = null;
			}
		}
	}

	public void OnDrop(PointerEventData data)
	{
		var sweetsobj = data.pointerDrag.GetComponentInChildren<Wrap_SweetsObjects>();

		// Only sweets still in the bag can be fed, and dust items are refused.
		if (sweetsobj.State != SweetsObject.SweetsObjectState.BAG)
		{
			return;
		}

        if(sweetsobj.SweetsData.ID == TestGameData.DUST_ID)
            return;


		// Busy creatures refuse the drop, and the sweet stays in the bag.
		if (State == CreatureState.Eat || State == CreatureState.ReturnHome ||State==CreatureState.Reaction || State == CreatureState.Request)
		{
			return;
		}

		EatFood(sweetsobj.SweetsData);
		// The sweet is removed from the bag by its index after feeding starts.
		SingletonMonoBehaviour<TestGameController>.Instance.Data.DeleteBag(sweetsobj.Index);

		if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
		{
			if (SingletonMonoBehaviour<AdventureManager>.Instance.IsThreeTimesEat)
			{
				// In the three-meal tutorial, the panel is removed at the third meal. In the
				// others, it is removed at the first meal.
				tutorialEatCount += 1;
				if (tutorialEatCount >= 3)
				{
					SingletonMonoBehaviour<AdventureManager>.Instance.DeleteTutorialPanel();
				}
			}
			else
			{
				SingletonMonoBehaviour<AdventureManager>.Instance.DeleteTutorialPanel();
			}
		}
	}

	public void Destroy()
	{
		// Destruction is postponed until a door transition ends, which MoveRoom marks by setting
		// Move.
		if (State == CreatureState.OpenDoor)
		{
			this.UpdateAsObservable()
				   .Where(_ => State == CreatureState.Move)
				   .First()
				   .Subscribe(_ =>
				   {
					   Destroy(this.gameObject);
				   })
				   .AddTo(this.gameObject);
		}
        else
		{
			Destroy(this.gameObject);
		}
	}

    private float GetAdventurePos(AdventurePosition pos)
    {
        // Slots lie 1.5 units apart on each side, starting 0.6 from the room's centre. For
        // example, Left2 is -3.6. An unmatched value returns 0, the centre.
        float pointpos = 0f;
        switch (pos)
        {
            case AdventurePosition.Left0:
                pointpos = -0.6f;
				break;
            case AdventurePosition.Left1:
                pointpos = -2.1f;
				break;
            case AdventurePosition.Left2:
                pointpos = -3.6f;
				break;
            case AdventurePosition.Left3:
                pointpos = -5.1f;
                break;
            case AdventurePosition.Right0:
                pointpos = 0.6f;
                break;
            case AdventurePosition.Right1:
                pointpos = 2.1f;
				break;
            case AdventurePosition.Right2:
                pointpos = 3.6f;
				break;
            case AdventurePosition.Right3:
                pointpos = 5.1f;
                break;
            default:
                break;

        }

        return pointpos;
    }

    public void AdventureMove(DoorView targetDoor, AdventurePosition pos, int cameraNum, System.Action onEnded)
    {
        //アドベンチャー中のレイヤーに変更
        ChangeLayer(true);

        float pointpos = GetAdventurePos(pos);
        // The target x is the room centre for that camera plus the slot offset. For example, a
        // centre at 20 with Right1 gives 22.1.
        float moveXPos = SingletonMonoBehaviour<RoomManager>.Instance.GetRoomPosition(cameraNum).x;
        moveXPos += pointpos;

        SingleTask singleTask = new SingleTask();
        singleTask.Add(ended => targetDoor.Open(this.gameObject, ended));
        singleTask.Add(ended =>
        {
            var linkobj = targetDoor.LinkObject;
            var linkpos = linkobj.transform.position;
            // The creature appears at the linked door's position with y fixed at -1.28.
            linkpos.y = -1.28f;
            this.transform.localPosition = linkpos;

            ChangeView(false);
            splitAnimator.SetTrigger("Walk");
            isMove = true;
            ended();
        });
        singleTask.Add(ended =>
        {
            float distance = Mathf.Abs(this.transform.localPosition.x - moveXPos);
            // The walk takes time proportional to distance plus a fixed part. For example, 3 units
            // take 3 × 0.333 + 0.428 = 1.427 seconds at a linear ease.
            iTween.MoveTo(this.gameObject, iTween.Hash(
            "x", moveXPos,
            "time", distance * 0.333f + 0.428f,
            "easetype", iTween.EaseType.linear,
            "oncompletetarget", this.gameObject,
            "oncomplete", (System.Action<object>)(newVal =>
            {
                ChangeView(true);
                ended();

            })));

        });
        singleTask.Play(() =>
        {
            targetDoor.Close(this.gameObject);
            onEnded();
        });

    }
	public void ChangeTargetState(bool isTarget)
	{
		// A leaving creature or one at a door can only lose its highlight. Its buttons are hidden
		// and no tint is applied.
		if (State == CreatureState.ReturnHome|| State == CreatureState.OpenDoor)
		{
			if (this.isTarget)
			{
				this.isTarget = false;
				if (buttonContentList.Count > 0)
				{
					foreach (var item in buttonContentList)
					{
						var scale = item.transform.localScale;
						var scaleX = Mathf.Abs(item.transform.localScale.x);
						scale.x = this.transform.localScale.x < 0 ? (scaleX * -1) : scaleX;
						item.transform.localScale = scale;
						item.ShowHide(false);
					}
				}
			}
			return;
		}
		this.isTarget = isTarget;

		var spriterenderer = this.GetComponentInChildren<SpriteRenderer>();
		if (spriterenderer != null)
		{
			var mainRenderers = mainView.GetComponentsInChildren<SpriteRenderer>();
			var splitRenderers = splitViewParent.GetComponentsInChildren<SpriteRenderer>();
			List<SpriteRenderer> renderers = new List<SpriteRenderer>(mainRenderers);
			foreach (var item in splitRenderers)
			{
				renderers.Add(item);
			}

			foreach (var item in renderers)
			{
				// Highlighted creatures are tinted green. Otherwise the sprites return to white.
				item.color = isTarget ? new Color(0.42f, 0.92f, 0.36f) : new Color(1, 1, 1);
			}

			var meshrenderer = splitViewParent.GetComponentsInChildren<Anima2D.SpriteMeshInstance>();
			foreach (var item in meshrenderer)
			{
				item.color = isTarget ? new Color(0.42f, 0.92f, 0.36f) : new Color(1, 1, 1);
			}
		}

		if (buttonContentList.Count > 0)
		{
			foreach (var item in buttonContentList)
			{
				var scale = item.transform.localScale;
				var scaleX = Mathf.Abs(item.transform.localScale.x);
				scale.x = this.transform.localScale.x < 0 ? (scaleX * -1) : scaleX;
				item.transform.localScale = scale;
				// Buttons are mirrored to the creature's facing, like the event marks, then shown
				// or hidden with the highlight.
				item.ShowHide(isTarget);
			}
		}
	}

	private void OnMouseOver()
	{
		if (SingletonMonoBehaviour<TitleController>.Instance != null)
		{
			return;
		}

		if (SingletonMonoBehaviour<PauseManager>.Instance.IsPause)
		{
			ChangeTargetState(false);
			return;
		}

		if (SingletonMonoBehaviour<Wrap_GuestManager>.Instance.Check_TargetFunction())
		{
			return;
		}

		// The creature is highlighted only when no UI object is foremost under the pointer.
		ChangeTargetState(SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj()==null);
	}

	private void OnMouseExit()
	{
		if (SingletonMonoBehaviour<TitleController>.Instance != null)
		{
			return;
		}
		ChangeTargetState(false);
	}
}
