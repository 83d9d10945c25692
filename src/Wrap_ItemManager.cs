/*
 * Runs the shop. It keeps a cursor, Index, over the currently active ShopItem children and maps
 * that cursor to ShopItemIndex, a position in the item master list. Once shopWindow reports
 * IsInit, Update captures the ShopItem children once and then rebuilds activeIndexList every frame
 * after itemManager.CheckItemActive. Show moves the patissier and opens the window, with optional
 * fades, and registers this object for pausing. Hide closes the window. StartShopping hides the
 * shop and then sends the robot to buy. BuyItem reopens the shop, waiting for an adventure to
 * start and end first if the item is tied to an event.
 */
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class Wrap_ItemManager : SingletonMonoBehaviour<Wrap_ItemManager>
{
	[SerializeField]
	private ItemManager itemManager = null;
	public int ShopItemIndex { get; private set; }

	public int Index;
	private bool isInit = false;
	private List<ShopItem> shopItemList = new List<ShopItem>();
	[SerializeField]
	private List<int> activeIndexList = new List<int>();
	[SerializeField]
	private ShopWindow shopWindow = null;

	private void Start()
	{
		// itemManager receives SetGameObjectActive as its way to toggle shop items by index.
		itemManager.SetAction = SetGameObjectActive;
		// Polled every frame; when Index changes to a value inside the active list, ShopItemIndex
		// follows it, and out-of-range values leave it unchanged.
		this.gameObject.ObserveEveryValueChanged( _ => Index )
		.Subscribe( x =>
		{
			if( Index >= 0 && Index < activeIndexList.Count )
			{
				ShopItemIndex = activeIndexList[Index];
			}
		})
		.AddTo( this.gameObject );

		// When loading starts, every captured shop item is hidden.
		this.gameObject.ObserveEveryValueChanged( _ => SingletonMonoBehaviour<TestGameController>.Instance.IsLoading )
		.Subscribe( x =>
		{
			if( x )
			{
				foreach( var item in shopItemList )
				{
					item.gameObject.SetActive( false );
				}
			}
		})
		.AddTo( this.gameObject );
	}

	public void ChangeIndex( int addNumber )
	{
		// Example with 3 active items: Index 2 plus 1 stays at 2. With no active items the upper
		// bound is -1.
		Index = Mathf.Clamp( Index + addNumber, 0, GetActiveShopItemCount() - 1 );
	}
	public bool IsIndexMin { get { return Index <= 0; } }
	public bool IsIndexMax { get { return Index >= GetActiveShopItemCount() - 1; } }


	private void Update()
	{
		if( shopWindow.IsInit && !isInit )
		{
			isInit = true;
			// includeInactive is true so that hidden items are captured too and can be shown
			// later.
			ShopItem[] items = GetComponentsInChildren<ShopItem>( true );
			shopItemList = new List<ShopItem>( items );
		}
		if( isInit )
		{
			UpdateActiveItem();
		}
	}

	private void UpdateActiveItem()
	{
		itemManager.CheckItemActive();
		// The list is rebuilt from scratch each frame, holding the ShopItem.Index of each active
		// item in child order.
		activeIndexList.Clear();
		foreach( var item in shopItemList )
		{
			if( item.gameObject.activeSelf )
			{
				activeIndexList.Add( item.Index );
			}
		}
	}

	public int GetActiveShopItemCount()
	{
		return activeIndexList.Count;
	}

	public void SetGameObjectActive( int index, bool value )
	{
		// index selects both the ShopItem child and the master-data entry, so both lists must
		// share the same order. An item already owned is hidden whatever value was passed.
		shopItemList[index].gameObject.SetActive( value );
		var item = TestMasterData.ItemMasterDataList[index];
		if( SingletonMonoBehaviour<TestGameController>.Instance.Data.ContainsItem( item.ID ) )
		{
			shopItemList[index].gameObject.SetActive( false );
		}
	}

	public bool CheckMoney()
	{
		// ShopItemIndex is a master-list position, not a position in activeIndexList.
		var item = TestMasterData.ItemMasterDataList[ShopItemIndex];
		return SingletonMonoBehaviour<TestGameController>.Instance.Data.Money >= item.Price;
	}

	public void StartShopping( System.Action finishedAction )
	{
		// The guard object is shown and the pause ended before the window closes and the robot
		// leaves.
		shopWindow.GurdObjectShowHide( true );
		SingletonMonoBehaviour<PauseManager>.Instance.EndPause();
		SingleTask task = new SingleTask();
		task.Add( ( onEnded ) =>
		{
			SingletonMonoBehaviour<Wrap_ItemManager>.Instance.Hide( onEnded );
		} );
		task.Add( ( onEnded ) =>
		{
			SingletonMonoBehaviour<RobotManager>.Instance.GoShopping( ShopItemIndex, onEnded );
		} );
		task.Play(
			() =>
			{
				finishedAction();
			}
		);
	}

	public void BuyItem( int index )
	{
		itemManager.BuyItem( index );
		UpdateActiveItem();
		var itemMaster = TestMasterData.ItemMasterDataList[index];
		// If any event master entry's Value1 equals this item's ID, reopening waits for an
		// adventure to begin and then end, and otherwise the shop reopens at once.
		if( AddMasterData.EventMasterDataList.FindAll( ( x ) => x.Value1 == itemMaster.ID ).Count > 0 )
		{
			var assign = new SingleAssignmentDisposable();
			assign.Disposable = Observable.First<Unit>( this.UpdateAsObservable().Where( ( _ ) => SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure == true ) )
			.Subscribe( _ =>
			{
				// The first one-shot subscription disposes itself, and assign is then reused for
				// the wait on the adventure ending.
				assign.Dispose();

				assign = new SingleAssignmentDisposable();
				assign.Disposable = Observable.First<Unit>( this.UpdateAsObservable().Where( ( x ) => SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure == false ) )
				.Subscribe( x =>
				{
					Show( false );
					assign.Dispose();
				} ).AddTo( this.gameObject );
			} ).AddTo( this.gameObject );
		}
		else
		{
			Show( false );
		}
	}

	public void Show( bool isFade, System.Action endAction = null )
	{
		SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideBag( false );
		SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideSubMission( false );

		// The cursor returns to the first active item, and ShopItemIndex updates only if some item
		// is active.
		Index = 0;
		if( Index < activeIndexList.Count )
		{
			ShopItemIndex = activeIndexList[Index];
		}

		SingleTask task = new SingleTask();
		// The fades wrap the patissier move and rotation, so those happen while the screen is
		// faded.
		if( isFade )
		{
			task.Add( ( onEnded ) =>
			{
				SingletonMonoBehaviour<FadeManager>.Instance.Fade( true, false, onEnded, 0.5f );
			} );
		}
		task.Add( ( onEnded ) =>
		{
			SingletonMonoBehaviour<PatissierManager>.Instance.SetXPosition( -29.8f, onEnded );
		} );
		task.Add( ( onEnded ) =>
		{
			SingletonMonoBehaviour<PatissierManager>.Instance.SetRotation( true, onEnded );
		} );
		if( isFade )
		{
			task.Add( ( onEnded ) =>
			{
				SingletonMonoBehaviour<FadeManager>.Instance.Fade( false, false, onEnded, 0.5f );
			} );
		}
		task.Play(
			() =>
			{
				shopWindow.GetComponent<Animator>().SetBool( "Active", true );
				// FinishedAction is replaced on every Show and Hide, so only the latest assignment
				// runs when the animation finishes.
				shopWindow.GetComponent<AnimationChecker>().FinishedAction = () =>
				{
					shopWindow.GurdObjectShowHide( false );
				};
				endAction?.Invoke();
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
	public void Hide( System.Action onEnded )
	{
		shopWindow.GetComponent<Animator>().SetBool( "Active", false );
		shopWindow.GetComponent<AnimationChecker>().FinishedAction = () =>
		{
            // The robot's EndAction is cleared before the caller continues.
            SingletonMonoBehaviour<RobotManager>.Instance.EndAction = null;
			onEnded();
		};
	}
}
