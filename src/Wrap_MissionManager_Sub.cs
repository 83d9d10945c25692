/*
 * Handles sub-missions. Index is a cursor over MissionList and is set to -1 when the list is
 * empty. Each frame Update compares the mission counts with the last frame's values and shows
 * robot messages for newly added and newly removed missions. CompliteMission plays a hide, fade,
 * request-creature and fade sequence, then pays out and removes the mission. Show and Hide open
 * and close the window, registering and ending the pause.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wrap_MissionManager_Sub : SingletonMonoBehaviour<Wrap_MissionManager_Sub>
{
	public int Index = 0;
	[SerializeField]
	private MissionManager missionManager = null;
	private bool isInit = false;
	[SerializeField]
	private SubMissionWindow subMissionWindow = null;

	/// <summary>
	/// These are the counts seen on the previous frame and are used to detect growth of each list.
	/// </summary>
	private int preMissionCount = 0;
	private int preRemoveMissionCount = 0;

	public void ChangeIndex( int addNumber )
	{
		// Clamps to the bounds of MissionList; with 4 missions, Index 3 plus 1 stays at 3.
		Index = Mathf.Clamp( Index + addNumber, 0, SingletonMonoBehaviour<TestGameController>.Instance.Data.MissionList.Count - 1 );
	}
	public bool IsIndexMin { get { return Index <= 0; } }
	public bool IsIndexMax { get { return Index >= SingletonMonoBehaviour<TestGameController>.Instance.Data.MissionList.Count - 1; } }

	private void Update()
	{
		// Recovers from the -1 that Show sets when missions later appear.
		if( Index == -1 && SingletonMonoBehaviour<TestGameController>.Instance.Data.MissionList.Count > 0 )
		{
			Index = 0;
		}

		CheckNewMission();
		CheckCompleteMission();
	}

	private void CheckNewMission()
	{
		TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
		// もしもミッション数が増えた場合。
		if( !SingletonMonoBehaviour<TestGameController>.Instance.IsLoading && preMissionCount != data.MissionList.Count && preMissionCount < data.MissionList.Count )
		{
			foreach( var mission in data.MissionList.GetRange( preMissionCount, data.MissionList.Count - preMissionCount ) )
			{
				CreatureMasterData.Param creature = TestMasterData.GetCreatureMasterDataParam( mission.CreatureID );
				SingletonMonoBehaviour<RobotMessageManager>.Instance.ShowMessage( "VISIT_REQUEST", creature.Name, true );
			}
		}
		preMissionCount = data.MissionList.Count;
	}

	private void CheckCompleteMission()
	{
		TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
		// クリアするまで入らない処理
		if( preRemoveMissionCount != data.RemovedMissionList.Count && preRemoveMissionCount < data.RemovedMissionList.Count )
		{
			List<MissionData> deleteList = new List<MissionData>();
			foreach( var mission in data.RemovedMissionList )
			{
				CreatureMasterData.Param creature = TestMasterData.GetCreatureMasterDataParam( mission.CreatureID );
				if( mission.Limit.Hour <= 0 )
				{
					SingletonMonoBehaviour<RobotMessageManager>.Instance.ShowMessage( "REQUEST_FAILURE", creature.Name, true );
				}
				else
				{
					SingletonMonoBehaviour<RobotMessageManager>.Instance.ShowMessage( "REQUEST_SUCCESS", creature.Name, true );
				}
				deleteList.Add( mission );
			}
			// Deletions are collected first so that the enumeration of RemovedMissionList ends
			// before any DeleteMission call.
			foreach( var delete in deleteList )
			{
				data.DeleteMission( delete );
			}
		}
		// This is read after the deletions, so it reflects the list after pruning.
		preRemoveMissionCount = data.RemovedMissionList.Count;
	}

	public bool NowCompliteAnimation { get; private set; }

	public void CompliteMission( System.Action finishedAction )
	{
		TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
		// With no valid selection, or without the needed sweets, the callback fires at once and
		// nothing changes.
		if( Index >= data.MissionList.Count || Index == -1 )
		{
			finishedAction();
			return;
		}
		var mission = data.MissionList[Index];

		if( !data.ContainsSweets( mission ) )
		{
			finishedAction();
			return;
		}

		NowCompliteAnimation = true;
		if( SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial )
		{
			SingletonMonoBehaviour<AdventureManager>.Instance.DeleteTutorialPanel();
		}

		// The coin count is computed before the sequence and passed to the request creature, which
		// shows it through RequestEnd.
		int getcoin = missionManager.GetCoinCount( mission );
		SingleTask task = new SingleTask();
		task.Add( ( onEnded ) =>
		{
			Hide( onEnded );
		} );
		task.Add( ( onEnded ) =>
		{
			SingletonMonoBehaviour<FadeManager>.Instance.Fade( true, false, onEnded, 0.5f );
		} );
		task.Add( ( onEnded ) =>
		{
			SingletonMonoBehaviour<Wrap_GuestManager>.Instance.CreateRequestCreature( mission.CreatureID, getcoin, onEnded );
		} );
		task.Add( ( onEnded ) =>
		{
			SingletonMonoBehaviour<FadeManager>.Instance.Fade( false, false, onEnded, 0.5f );
		} );
		task.Play(
			() =>
			{
				// All bookkeeping runs only after the last fade finishes, and the cursor returns
				// to the first mission.
				missionManager.GetShopValue( mission );
				Index = 0;

				missionManager.PayNut( mission );

				data.RemoveMission( mission );

				// 集計
				data.CurrentWeeklyData.MissionNum++;
				data.CurrentWeeklyData.MissionComplite++;

				NowCompliteAnimation = false;
				finishedAction();
			}
		);
	}

	public void Show( System.Action endAction )
	{
		SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideBag( false );
		SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideSubMission( false );
		// いないとは思いますが、ミッションがない場合は-1を入れています。
		if( SingletonMonoBehaviour<TestGameController>.Instance.Data.MissionList.Count == 0 )
		{
			// The value -1 marks that no mission is selected, which CompliteMission and Update
			// both check.
			Index = -1;
		}

		// パティシエ囲まれて窓が見えづらいので下げる
		SingleTask task = new SingleTask();
		task.Add( ( onEnded ) =>
		{
			SingletonMonoBehaviour<FadeManager>.Instance.Fade( true, false, onEnded, 0.5f );
		} );
		task.Add( ( onEnded ) =>
		{
			SingletonMonoBehaviour<PatissierManager>.Instance.SetXPosition( -18.4f, onEnded );
		} );
		task.Add( ( onEnded ) =>
		{
			SingletonMonoBehaviour<PatissierManager>.Instance.SetRotation( false, onEnded );
		} );
		task.Add( ( onEnded ) =>
		{
			SingletonMonoBehaviour<FadeManager>.Instance.Fade( false, false, onEnded, 0.5f );
		} );
		// After the fades, the UI is refreshed, the window opens, endAction runs and this object
		// is registered for pausing.
		task.Play(
			() =>
			{
				subMissionWindow.ChangeUI();
				subMissionWindow.GetComponent<Animator>().SetBool( "Active", true );
				endAction();
				// 一時停止対象の登録
				SingletonMonoBehaviour<PauseManager>.Instance.StartPause(
					new List<GameObject>()
					{
						this.gameObject
					},
					0.5f // ゲームのフェード時間
				);
			}
		);
	}

	public void AdventureShow( System.Action endAction )
	{
		SingleTask task = new SingleTask();
		// The task is empty, so only the completion runs, opening the window without a fade or a
		// patissier move.
		task.Play(
			() =>
			{
				subMissionWindow.GetComponent<Animator>().SetBool( "Active", true );
				endAction();
			}
		);
	}
	public void Hide( System.Action onEnded )
	{
		subMissionWindow.GetComponent<Animator>().SetBool( "Active", false );
		// The pause ends only when the close animation reports that it has finished.
		subMissionWindow.GetComponent<AnimationChecker>().FinishedAction = () =>
		{
			SingletonMonoBehaviour<PauseManager>.Instance.EndPause();
			onEnded();
		};
	}
}
