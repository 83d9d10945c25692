/*
 * Tests moving sweets between the bag and the storage through the wrapped storage manager. xUnit
 * builds a fresh instance per test, so each test gets its own scene, and the test and the manager
 * share the main scene's data.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StorageTests : EngineTest
{
	readonly TestGameData data;
	readonly Wrap_StrageManager storage;

	public StorageTests()
	{
		data = GameScene.Main().Data;
		GameScene.Add<Wrap_BagManager>();
		// The wrapper needs a real StrageManager component in its strageManager field before the
		// first frame runs.
		storage = GameScene.Add<Wrap_StrageManager>(w => GameScene.Set(w, "strageManager", w.gameObject.AddComponent<StrageManager>()));
		EngineHost.Step(Frame);
	}

	void FillBag(int count)
	{
		// The i % 3 cycles the first three cooking entries, so FillBag(9) puts three of each into
		// bag slots 0 to 8.
		for (int i = 0; i < count; i++) data.BagList[i] = new SweetsData(TestMasterData.CookingMasterDataList[i % 3], 1);
	}

	[Fact]
	public void AStorageSlotSwapsWithTheBagSlotUnderTheCursors()
	{
		FillBag(1);
		// Bag slot 0 holds the first cooking entry, and after the swap its ID 100000 is expected
		// in storage slot 4.
		storage.Index = 4;

		storage.ReplaceStrage();

		Assert.Equal(100000, data.StorageList[4].ID);
		Assert.True(data.BagList[0].ID <= 0);
	}

	[Fact]
	public void AllInFillsOnlyThePlacesTheStorageHas()
	{
		FillBag(9);
		storage.SetAllStrage();
		// Of nine sweets only six fit. After AddItem(200012) the storage accepts a seventh, taking
		// the bag from 3 to 2.
		Assert.Equal(6, data.CountStorage());
		Assert.Equal(3, data.CountBag());
		Assert.True(data.StorageList.Skip(6).All(s => s.ID <= 0));

		data.AddItem(200012);
		storage.SetAllStrage();
		Assert.Equal(7, data.CountStorage());
		Assert.Equal(2, data.CountBag());
	}

	[Fact]
	public void AllOutStopsWhenTheBagIsFull()
	{
		FillBag(8);
		// Storage slots 0 to 3 hold the same sweet. Two of them leave and slot 3 still holds one,
		// so moving starts from the front.
		for (int i = 0; i < 4; i++) data.StorageList[i] = new SweetsData(TestMasterData.CookingMasterDataList[2], 1);

		storage.MoveAllStrage();

		Assert.Equal(TestGameData.MAX_BAG, data.CountBag());
		Assert.Equal(2, data.CountStorage());
		Assert.Equal(100002, data.StorageList[3].ID);
	}

	[Fact]
	public void ASweetPastTheStorageCapacityMovesIntoAFreePlace()
	{
		// Slot 10 lies beyond the six places, and after one frame the sweet is expected in slot 0.
		data.StorageList[10] = new SweetsData(TestMasterData.CookingMasterDataList[1], 1);

		EngineHost.Step(Frame);

		Assert.Equal(100001, data.StorageList[0].ID);
		Assert.True(data.StorageList[10].ID <= 0);
	}
}
