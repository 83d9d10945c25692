/*
 * Plays the search sequence for the patissier character and its rewards. ShowEffect_Search queues
 * six steps on a SingleTask. Each step calls its ended callback when an AnimationChecker event or
 * a UniRx frame timer fires. Along the way the steps add time, spawn one flying object per
 * collected nut, grant the nuts, apply HP and swap face sprites through FaceChange. Start must
 * have run first, because it finds the Player-tagged view and gathers the goal points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

#pragma warning disable 0219 //代入されているが、使用されていない変数の警告を非表示

/// <summary>
/// Search体演出用SC
/// </summary>
public class SearchEffectManager : SingletonMonoBehaviour<SearchEffectManager>
{
	//体全体アニメーション
	[SerializeField]
	private Animator PatissierEffectAnim;
	//マスクアニメーション
	[SerializeField]
	private Animator MaskAnim;
	/// <summary>
	/// とれたもの
	/// </summary>
	[SerializeField]
	private GameObject GoalPointBase;
	/// <summary>
	/// Initialize rebuilds this list, replacing any inspector value. Entries are indexed by nut
	/// type, so their order must match the order of the reward list.
	/// </summary>
	[SerializeField]
	private List<GameObject> GoalPoints;
	/// <summary>
	/// PrefabNuts
	/// </summary>
	[SerializeField]
	private GameObject NutsPrefab;
	/// <summary>
	/// 表示GameObject
	/// </summary>
	[SerializeField]
	private GameObject PatissierView;
	/// <summary>
	/// 顔正面Renderer
	/// </summary>
	[SerializeField]
	private SpriteRenderer FaceFrontRenderer;
	[SerializeField]
	private SpriteRenderer FaceSideRenderer;
	[SerializeField]
	private GameObject PatissierEffectObject;

	// Use this for initialization
	void Start()
	{
		// FindGameObjectWithTag replaces any inspector value of PatissierView. ShowEffectCharacter
		// depends on this object.
		GetPatissierView();
		Initialize();
	}

	// Update is called once per frame
	void Update()
	{

	}

	private void GetPatissierView()
	{
		PatissierView = GameObject.FindGameObjectWithTag("Player");
	}

	private void Initialize()
	{
		// GetComponentsInChildren also returns the base's own Transform and all deeper
		// descendants, so the loop drops only the base itself.
		var childTransforms = GoalPointBase.GetComponentsInChildren<Transform>();
		GoalPoints = new List<GameObject>();
		foreach (var x in childTransforms)
		{
			if (x.gameObject != GoalPointBase)
			{
				GoalPoints.Add(x.gameObject);
			}
		}
	}
	/// <summary>
	/// テスト用検索
	/// </summary>
	/// <param name="index"></param>
	public void testSearch(int index)
	{
		ShowEffect_Search(index);
	}
	/// <summary>
	/// 表情変更処理
	/// </summary>
	/// <param name="state"></param>
	public void FaceChange(string state)
	{
		string sideName = String.Empty;
		string frontName = "_Front";
		switch (state)
		{
			case "Normal":
				sideName = "FaceNormal";
				frontName = sideName + frontName;
				break;
			case "Fatigue":
				int nowHp = TestGameController.Instance.Data.Hp;
				// Hp above FATIGUE_NORMAL keeps the normal face. Hp down to FATIGUE_MIDDLE
				// (exclusive) shows FaceExhaustion. FATIGUE_MIDDLE or lower shows FaceFatigue.
				// Together the three branches cover every Hp.
				if (nowHp > TestGameData.FATIGUE_NORMAL)
				{
					sideName = "FaceNormal";
				}
				else if (nowHp <= TestGameData.FATIGUE_NORMAL && nowHp > TestGameData.FATIGUE_MIDDLE)
				{
					sideName = "FaceExhaustion";
				}
				else if (nowHp <= TestGameData.FATIGUE_MIDDLE)
				{
					sideName = "FaceFatigue";
				}
				frontName = sideName + frontName;
				break;
			case "Joy":
				sideName = "FaceJoy";
				// Joy changes only the side face; the front sprite stays FaceNormal_Front.
				frontName = "FaceNormal"+frontName;
				break;
		}
		FaceSideRenderer.sprite = AddMasterData.GetFaceSprite(sideName);
		FaceFrontRenderer.sprite = AddMasterData.GetFaceSprite(frontName);

	}

	/// <summary>
	/// キャラクターアクト演出
	/// </summary>
	/// <param name="isShowEffect"></param>
	/// <param name="ended"></param>
	public void ShowEffectCharacter(bool isShowEffect, Action ended = null)
	{
		FaceChange("Fatigue");
		PatissierEffectObject.SetActive(isShowEffect);
		if (isShowEffect)
		{
			// Setting x scale to 0 hides the standing character while the effect object is shown.
			// Hiding the effect restores a scale of 0.3 on both axes.
			PatissierView.transform.localScale = new Vector3(0f, 0.3f, 1f);
		}
		else
		{
			PatissierView.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
		}
		// The callback runs at once, because nothing here waits on an animation.
		if (ended != null) { ended(); }
	}

	/// <summary>
	/// 検索パネル表示処理
	/// </summary>
	/// <param name="index"></param>
	/// <param name="onended"></param>
	public void ShowEffect_Search(int index, Action onended = null)
	{
		SingleTask task = new SingleTask();
		//フキダシ表示
		task.Add((ended) =>
		{
			AudioManager.Instance.PlaySE("Special & Powerup (8)");
			FaceChange("Normal");
			//吹き出し表示
			PatissierEffectAnim.SetTrigger("Start");

			//マスク演出終了通知
			PatissierEffectAnim.GetComponent<AnimationChecker>().MiddleAction = () =>
			{

            //エフェクト表示時間
            float effecttime = 0.75f;
				//タイマーを回してエフェクトの終了処理
				this.UpdateAsObservable()
				  .Select(_ => Time.deltaTime)
				  .Scan((a, b) => a + b)//指定時間になるまで加算
				  .TakeWhile(t => t <= effecttime)//指定時間ストッパー
				  .Subscribe(t2 => { }, () =>
				  {
					  // The 0.75 s timer starts at the animation's middle event, not at the
					  // trigger. AddTo ties the timer to this object, so destroying the object
					  // cancels it before ended runs.
					  ended();

                  }).AddTo(this.gameObject);
            };

		});
		// Adds time for this search index, then pauses 0.2 s before the next step.
		task.Add((ended) =>
		{
			//時間追加
			SearchManager.Instance.AddTime(index);
			//エフェクト表示時間
			float effecttime = 0.2f;
			//タイマーを回してエフェクトの終了処理
			this.UpdateAsObservable()
			  .Select(_ => Time.deltaTime)
			  .Scan((a, b) => a + b)//指定時間になるまで加算
			  .TakeWhile(t => t <= effecttime)//指定時間ストッパー
			  .Subscribe(t2 => { }, () =>
			  {
                  ended();

			  }).AddTo(this.gameObject);
		});
		//フキダシ退出処理
		task.Add((ended) =>
		{
			//吹き出し表示
			PatissierEffectAnim.SetTrigger("Return");
			// This step ends only when the Return animation reports it has finished.
			PatissierEffectAnim.GetComponent<AnimationChecker>().FinishedAction = () =>
			{
				ended();
			};
		});

		task.Add((ended) =>
		{
			AudioManager.Instance.PlaySE("You Win (3)");
			//取った数報酬
			List<int> reward = new List<int>();
			//表情を喜びに
			FaceChange("Joy");
			//descriptionタイトル用
			int txIndex = 0;
			//表示に必要なリストを取得
			reward = SearchManager.Instance.GetNutList(index);
			//descriptionに記載したので初期化
			reward = SearchManager.Instance.Relief_GetNuts_AllZero(index, reward);
			bool isadded = false;
			// txIndex advances for every entry, zeros included, so it stays aligned with the
			// sprite index and GoalPoints. For example, reward {0,2,1} spawns two type-1 nuts and
			// one type-2 nut.
			foreach (int nutnum in reward)
			{
				if (nutnum > 0)
				{
					Sprite img = AddMasterData.GetNutSprite(txIndex);
					for (int y = 0; y < nutnum; y++)
					{
						GameObject obj = Instantiate(NutsPrefab);
						Search_NutsPrefabView view = obj.GetComponent<Search_NutsPrefabView>();
						view.SetSprite(img);
						view.SetGoalPoint(this.GoalPoints[txIndex].transform.localPosition);
						obj.transform.SetParent(this.transform, false);
						// Only the first spawned nut carries the action, so AddNuts receives the
						// whole list once rather than once per nut. If every count is zero, no nut
						// spawns and AddNuts is not called here.
						if (!isadded)
						{
							isadded = true;

							view.SetAction(() =>
							{
								SearchManager.Instance.AddNuts(reward);
							});
						}
						obj.SetActive(true);
					}
				}
				txIndex++;
			}
			// The step ends at the Joy animation's middle event, without waiting for the nuts to
			// land.
			PatissierEffectAnim.SetTrigger("Joy");
			//演出終了通知
			PatissierEffectAnim.GetComponent<AnimationChecker>().MiddleAction = () =>
			{
				ended();
			};
		});

		//マスク上昇処理
		task.Add((ended) =>
		{
			MaskAnim.SetTrigger("Start");

			MaskAnim.GetComponent<AnimationChecker>().MiddleAction = () =>
			{
				// The character's Finish trigger fires while the rising mask covers it.
				PatissierEffectAnim.SetTrigger("Finish");
				ended();
			};
		});
		//マスク下降処理
		task.Add((ended) =>
		{
			MaskAnim.SetTrigger("Finish");
			MaskAnim.GetComponent<AnimationChecker>().FinishedAction = () =>
			{
				// HP is applied before the face is chosen, so the Fatigue thresholds see the new
				// value.
				SearchManager.Instance.AddHp(index);
				if (TestGameController.Instance.Data.Hp <= 0)
				{
					// ShowEffectCharacter sets the Fatigue face first; the next line then
					// overrides it with Normal.
					ShowEffectCharacter(false);
					FaceChange("Normal");
				}
				else
				{
					FaceChange("Fatigue");
				}
				ended();
			};
		});

		//実行
		task.Play(() =>
		{
			if (onended != null) { onended(); }
		});

	}
}
