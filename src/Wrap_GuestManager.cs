/*
 * Spawns, finds, shows, hides and deletes creature objects, loading each from
 * "_game/prefab/creature/" by the name "creature_" plus its ID. Guests and adventure creatures are
 * parented under this object's transform, and the request creature goes under requestPoint. Most
 * lookups scan the child CreatureView components and filter by CreatureState and ID. Start hands
 * Make3D to guestManager.CheckVisit. LoadCreature rebuilds every guest from the saved GuestList
 * through the same Make3D path. TakeSweets changes coins and the shop value according to how much
 * a creature likes the given sweets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Wrap_GuestManager : SingletonMonoBehaviour<Wrap_GuestManager>
{
	[SerializeField]
	private GuestManager guestManager = null;
	[SerializeField]
	private Transform requestPoint = null;

	void Start()
	{
		guestManager.CheckVisit(Make3D);
	}

	public void CacheAllCreature( System.Action onEnded )
	{
		// One cache step is added per master-data creature; in C# 5 and later a foreach variable
		// is new on each pass, so each lambda keeps its own creature ID.
		List<CreatureMasterData.Param> creatureList = TestMasterData.CreatureMasterDataList;
		SingleTask cacheTask = new SingleTask();
		foreach( var creature in creatureList )
		{
			cacheTask.Add( (ended) => PrefabLoader.Instance.CachePrefab( "_game/prefab/creature/", "creature_" + creature.ID, ended ) );
		}
		// onEnded is passed to Play as the completion of the whole cache task.
		cacheTask.Play( onEnded );
	}

	private void Make3D( CreatureData guest, System.Action ended )
	{
		// During an adventure or the tutorial the method returns before touching `ended`, so a
		// caller waiting on that callback is not notified.
		if( SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure ||
			SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial
		) return;
		
		SingleTask task = new SingleTask();
		task.Add( (onEnded) =>
		{
			// This callback receives the loaded GameObject and positions and initialises it.
			System.Action<GameObject> action = (obj) =>
			{
				Vector3 point = Vector3.zero;
				// もし、3Dのキャラ情報から座標が空じゃなければそのまま置く
				// 空ならとりまドアの隣から。
				if( guest.Position != Vector3.zero )
				{
					point = guest.Position;
				}
				else
				{
					// The guest is offset 2 to 3 units right of door 3's left door; a door at x =
					// 10 gives x between 12 and 13.
					point = SingletonMonoBehaviour<RoomManager>.Instance.GetDoor( 3, DoorType.Left ).transform.position;
					// 横一列になるのは違和感あるのでランダムにずらして設置
					point.x += Random.Range( 2.0f, 3.0f );
				}
				obj.transform.localPosition = point;
				obj.GetComponent<CreatureView>().SetData( guest, CreatureState.Move, false );
				// The visit announcement is skipped while the game is loading, so LoadCreature's
				// rebuild does not announce every guest again.
				if( !SingletonMonoBehaviour<TestGameController>.Instance.IsLoading )
				{
					SingletonMonoBehaviour<RobotMessageManager>.Instance.ShowMessage( "VISIT", guest.Name, false );
				}
			};
			// onEnded is the completion for this task step, and action is the setup callback for
			// the loaded object.
			PrefabLoader.Instance.LoadPrefab( this.transform, "_game/prefab/creature/", "creature_" + guest.ID, onEnded, action );
		});
		task.Play(
			() =>
			{
				ended?.Invoke();
			}
		);
	}

	public void CreateRequestCreature( int creatureId, int value, System.Action onEnded )
	{
		// The CreatureData is new and only its ID is set, so the view gets no saved position or
		// name from the save data.
		CreatureData guest = new CreatureData();
		guest.ID = creatureId;

		SingleTask task = new SingleTask();
		System.Action<GameObject> action = (obj) =>
		{
			obj.GetComponent<CreatureView>().SetData( guest, CreatureState.Request, false );
			obj.GetComponent<CreatureView>().RequestEnd( value );
			onEnded();
		};
		// Parenting under requestPoint is what IsEmptyRequestCreature counts. The completion is
		// null, so the caller's onEnded fires from action after RequestEnd(value).
		PrefabLoader.Instance.LoadPrefab( requestPoint, "_game/prefab/creature/", "creature_" + guest.ID, null, action );
	}
	public bool IsEmptyRequestCreature()
	{
		// Any child of requestPoint counts, whether or not it is a creature.
		return requestPoint.childCount == 0;
	}

	public void TakeSweets( CreatureData creatureData, SweetsData sweetsData )
	{
		TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;
		// おやつを渡したらゲームオーバーのLIMITは減らないので失敗しないはず。
		int favorite = creatureData.GetFavoriteValue( sweetsData.ID );
		if( favorite > 0 )
		{
			// もしも好きな場合売却額分の金額を加算
			data.AddCoin( sweetsData.Price );
			// 減っているゲームオーバーのLIMITを増やす
			data.AddShopValue( creatureData, 1 );
		}
		else if( favorite == 0 )
		{
			// もしも普通の場合は半額を加算
			data.AddCoin( sweetsData.Price / 2 );
		}
		else
		{
			// もしも嫌いな場合ゲームオーバーLIMITを-1
			data.AddShopValue( creatureData, -1 );
		}
	}

	public void PlayEvent( CreatureData creatureData )
	{
		guestManager.PlayEvent( creatureData );
	}

	public void DeleteAllCreature()
	{
		// Without includeInactive, only active views are found, so creatures hidden by
		// HideCreature survive this call.
		CreatureView[] childs = this.transform.GetComponentsInChildren<CreatureView>();
		for( int i = 0; i < childs.Length; i++ )
		{
			childs[i].Destroy();
		}
	}

	public void LoadCreature()
	{
		// Existing views are cleared first so that the guests from GuestList are not spawned
		// twice.
		DeleteAllCreature();

		List<CreatureData> guests = SingletonMonoBehaviour<TestGameController>.Instance.Data.GuestList;

		SingleTask task = new SingleTask();
		foreach( var creatureData in guests )
		{
			task.Add( (onEnded) =>
			{
				// Each step passes its own onEnded into Make3D.
				Make3D( creatureData, onEnded );
			});
		}
		// The task has no completion callback.
		task.Play( null );
	}

	public List<CreatureView> GetAllGuest()
	{
		CreatureView[] creatureViews = GetComponentsInChildren<CreatureView>();
		// An empty result returns null rather than an empty list, so callers must check for null.
		if( creatureViews.Length <= 0 )
		{
			return null;
		}
		return new List<CreatureView>( creatureViews );
	}

	/// <summary>
	/// 冒険中のキャラを生成
	/// </summary>
	public void MakeAdventureCreature( int creatureId, AdventurePosition pos, int cameraNum, System.Action onEnded )
	{
		float addPos = 0.0f;
		// These are x offsets from the room position: Left and Right 0 to 3 step 1.5 units from
		// ±0.6, OverScreen pushes the creature far off screen, and EatChair uses -4.5. Any other
		// value leaves the offset at 0.
		switch( pos )
		{
		case AdventurePosition.Left0:
			addPos = -0.6f;
			break;
		case AdventurePosition.Left1:
			addPos = -2.1f;
			break;
		case AdventurePosition.Left2:
			addPos = -3.6f;
			break;
		case AdventurePosition.Left3:
			addPos = -5.1f;
			break;
		case AdventurePosition.Right0:
			addPos = 0.6f;
			break;
		case AdventurePosition.Right1:
			addPos = 2.1f;
			break;
		case AdventurePosition.Right2:
			addPos = 3.6f;
			break;
		case AdventurePosition.Right3:
			addPos = 5.1f;
			break;
		case AdventurePosition.OverScreen:
			addPos = 9999.0f;
			break;
		case AdventurePosition.EatChair:
			addPos = -4.5f;
			break;
		}
		// Example: a room position of x = 0 with Right2 gives x = 3.6.
		Vector3 makePosition = SingletonMonoBehaviour<RoomManager>.Instance.GetRoomPosition( cameraNum );
		makePosition.x += addPos;
		// The negative x scale mirrors the creature horizontally at 0.7 size.
		Vector3 makeScale = new Vector3( -0.7f, 0.7f, 1.0f );

		CreatureData guest = new CreatureData();
		guest.ID = creatureId;

		System.Action<GameObject> action = ( obj ) =>
		{
			obj.transform.localPosition = makePosition;
			obj.GetComponent<CreatureView>().SetData( guest, CreatureState.Adventure, false );
			obj.transform.localScale = makeScale;
			onEnded();
		};
		PrefabLoader.Instance.LoadPrefab( this.transform, "_game/prefab/creature/", "creature_" + guest.ID, null, action );
	}

	/// <summary>
	/// 指定のキャラを表示する
	/// </summary>
	public void ShowCreature( int creatureId )
	{
		// includeInactive is true because the target is hidden. Only the first inactive,
		// non-adventure match is re-enabled.
		CreatureView[] creatures = GetComponentsInChildren<CreatureView>( true );
		foreach( var creature in creatures )
		{
			if( !creature.gameObject.activeSelf && creature.State != CreatureState.Adventure && creature.CreatureData.ID == creatureId )
			{
				// The target state is reset before the object is reactivated.
				creature.ChangeTargetState( false );
				creature.gameObject.SetActive( true );
				break;
			}
		}
	}

	/// <summary>
	/// 指定のキャラを非表示にする
	/// </summary>
	public void HideCreature( int creatureId )
	{
		// Only active views are searched, and only the first matching non-adventure creature is
		// hidden.
		CreatureView[] creatures = GetComponentsInChildren<CreatureView>();
		foreach( var creature in creatures )
		{
			if( creature.gameObject.activeSelf && creature.State != CreatureState.Adventure && creature.CreatureData.ID == creatureId )
			{
				creature.gameObject.SetActive( false );
				break;
			}
		}
	}

	public CreatureView GetAdventureCreature( int creatureId )
	{
		CreatureView[] creatures = GetComponentsInChildren<CreatureView>();
		foreach( var creature in creatures )
		{
			// Returns the first active adventure creature with the ID, or null if there is none.
			if( creature.State == CreatureState.Adventure && creature.CreatureData.ID == creatureId )
			{
				return creature;
			}
		}
		return null;
	}

	public void DeleteAdventureCreature()
	{
		CreatureView[] creatures = GetComponentsInChildren<CreatureView>();
		foreach( var creature in creatures )
		{
			if( creature.State == CreatureState.Adventure )
			{
				// Unlike DeleteAllCreature, this destroys the GameObject directly and not through
				// CreatureView.Destroy.
				Destroy( creature.gameObject );
			}
		}
	}

	public void ReturnHomeAdventureCreature()
	{
		CreatureView[] creatures = GetComponentsInChildren<CreatureView>();
		foreach( var creature in creatures )
		{
			if( creature.State == CreatureState.Adventure )
			{
				creature.ReturnHome();
			}
		}
	}

	/// <summary>
	/// Set by Change_TargetFunction and read by Check_TargetFunction, with no other use in this
	/// class.
	/// </summary>
	private bool Limit_TargetFunction = false;
	public void Change_TargetFunction( bool isLimit )
	{
		Limit_TargetFunction = isLimit;
	}

	public bool Check_TargetFunction()
	{
		return Limit_TargetFunction;
	}
}
