/*
 * Checks dragging sweets between the bag, the shop shelf, the storage and the trash: the data
 * slots swap or move, and the views in each cell follow. The constructor builds the three control
 * units with one node per slot, using an inactive sweets template, and then runs five seconds of
 * simulated time. Each test fills data slots and runs briefly so the views refresh. It then sends
 * a drop event straight to a target cell instead of going through a pointer raycast.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DragAndDropTests : EngineTest
{
	TestGameData data;
	Transform bag, shelf, storage;

	/// <summary>
	/// The main scene past its tutorial with the bag, shelf and storage windows' cells: each node
	/// holds its cell, and its sibling index is its slot.
	/// </summary>
	public DragAndDropTests()
	{
		data = GameScene.Main().Data;
		GameScene.Add<OperationManager>();
		var template = new GameObject("Sweets");
		template.SetActive(false);
		template.AddComponent<Image>();
		template.AddComponent<Wrap_SweetsObjects>();
		template.AddComponent<DragAndDropItem>();
		var bagManager = GameScene.Add<BagManager>(b =>
		{
			b.ViewTop = new GameObject("BagView");
			b.SweetsObject = template.GetComponent<SweetsObject>();
		});
		GameScene.Add<Wrap_BagManager>(w => GameScene.Set(w, "bagManager", bagManager));
		GameScene.Add<Wrap_GoodsManager>();
		// The storage manager is added to the wrapper's own object and set as the wrapper's
		// manager.
		GameScene.Add<Wrap_StrageManager>(w => GameScene.Set(w, "strageManager", w.gameObject.AddComponent<StrageManager>()));
		bag = Unit<Wrap_DragAndDrop_ControlUnit_Bag, UI_BagNode>(TestGameData.MAX_BAG);
		shelf = Unit<Wrap_DragAndDrop_ControlUnit_Shop, UI_GoodsNode>(TestGameData.MAX_GOODS);
		storage = Unit<Wrap_DragAndDrop_ControlUnit_Strage, UI_StrageNode>(TestGameData.MAX_STORAGES);
		Run(5f);
	}

	/// <summary>
	/// For each slot, a child node gets a drop cell and a selected image; only goods nodes also get
	/// a button and a text.
	/// </summary>
	static Transform Unit<TUnit, TNode>(int count) where TUnit : DragAndDrop_ControlUnit where TNode : Component
	{
		return GameScene.Add<TUnit>(unit =>
		{
			for (int i = 0; i < count; i++)
			{
				var node = GameScene.Child<TNode>(unit);
				GameScene.Set(node, "Cell", node.gameObject.AddComponent<DragAndDropCell>());
				GameScene.Set(node, "selectedImage", GameScene.Child<Image>(node));
				if (node is UI_GoodsNode)
				{
					GameScene.Set(node, "Button", GameScene.Child<Button>(node));
					GameScene.Set(node, "Text", GameScene.Child<Text>(node));
				}
			}
		}).transform;
	}

	static GameObject Item(Transform unit, int slot)
	{
		// The slot must hold an item: GetItem returning null makes the gameObject access throw.
		return unit.GetChild(slot).GetComponent<DragAndDropCell>().GetItem().gameObject;
	}

	static void Drop(GameObject item, GameObject target)
	{
		// The drop handler runs directly on the target with the item as the dragged object. Two
		// frame steps follow before the test reads the views.
		ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current) { pointerDrag = item }, ExecuteEvents.dropHandler);
		EngineHost.Step(Frame);
		EngineHost.Step(Frame);
	}

	static SweetsData Sweets(int index) { return new SweetsData(TestMasterData.CookingMasterDataList[index], 1); }

	[Fact]
	public void ABagSweetDroppedOnTheShelfSwapsSlotsAndItsViewsFollow()
	{
		data.BagList[0] = Sweets(0);
		data.GoodsList[2] = Sweets(1);
		Run(0.1f);

		Drop(Item(bag, 0), shelf.GetChild(2).gameObject);

		// Bag slot 0 and shelf slot 2 trade their sweets, 100000 and 100001.
		Assert.Equal(100001, data.BagList[0].ID);
		Assert.Equal(100000, data.GoodsList[2].ID);
		var view = Item(shelf, 2).GetComponent<SweetsObject>();
		Assert.Equal(SweetsObject.SweetsObjectState.SHOP, view.State);
		Assert.Same(data.GoodsList[2], view.SweetsData);
		// Each cell's sprite is named after the ID of the sweet it now holds.
		Assert.Equal("item_100000", view.GetComponent<Image>().sprite.name);
		Assert.Equal("item_100001", Item(bag, 0).GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void AStorageSweetDroppedOnAnEmptyBagCellMovesIntoTheBag()
	{
		data.StorageList[3] = Sweets(2);
		Run(0.1f);

		Drop(Item(storage, 3), bag.GetChild(5).gameObject);

		Assert.Equal(100002, data.BagList[5].ID);
		// An ID of 0 or less marks the storage slot as empty.
		Assert.True(data.StorageList[3].ID <= 0);
		Assert.Null(storage.GetChild(3).GetComponent<DragAndDropCell>().GetItem());
		Assert.Equal(5, Item(bag, 5).GetComponent<SweetsObject>().Index);
	}

	[Fact]
	public void ACoinStackOnTheShelfStaysWhereItIs()
	{
		data.BagList[1] = Sweets(0);
		data.GoodsList[0] = Sweets(1);
		data.ChangeCoin(0, 40);
		Run(0.1f);

		// Neither drop moves anything: the sweet stays in bag slot 1, and the coin stack dragged
		// toward bag slot 4 leaves that slot empty.
		Drop(Item(bag, 1), shelf.GetChild(0).gameObject);
		Drop(Item(shelf, 0), bag.GetChild(4).gameObject);

		Assert.Equal(TestGameData.COIN_ID, data.GoodsList[0].ID);
		Assert.Equal(100000, data.BagList[1].ID);
		Assert.True(data.BagList[4].ID <= 0);
	}

	[Fact]
	public void ADropInTheTrashEmptiesTheSlotAndCountsAsDust()
	{
		var trash = GameScene.Add<DragAndDrop_ControlUnit_TrashBox>(t =>
			GameScene.Set(t, "Cell", GameScene.Child<DragAndDropCell>(t)));
		var trashView = GameScene.Add<TrashBoxView>(v => v.gameObject.AddComponent<Animator>());
		data.BagList[2] = Sweets(0);
		data.GoodsList[7] = Sweets(1);
		Run(0.1f);

		// One sweet goes into the trash unit's cell and the other onto the trash box view; both
		// routes empty the slot and add one to the week's dust, 2 in all.
		Drop(Item(bag, 2), trash.transform.GetChild(0).gameObject);
		Drop(Item(shelf, 7), trashView.gameObject);

		Assert.True(data.BagList[2].ID <= 0);
		Assert.True(data.GoodsList[7].ID <= 0);
		Assert.Equal(2, data.CurrentWeeklyData.Dust);
	}
}
