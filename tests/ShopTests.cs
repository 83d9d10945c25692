/*
 * Tests the shop front's shelf and store through their wrappers. The constructor starts the game
 * with the operation and help managers, and Shelf builds the goods rules with a wired store
 * window. Each test edits the bag, shelf and coin slots in the game data, then checks what the
 * wrapper moves, collects, swaps or sells.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : EngineTest
{
	readonly TestGameData data;

	public ShopTests()
	{
		data = GameScene.Main().Data;
		GameScene.Add<OperationManager>();
		GameScene.Add<HelpManager>(h => GameScene.Wire(h));
	}

	/// <summary>
	/// Returns one of the cooking master entry at that index; indices 0 to 2 give IDs 100000 to
	/// 100002.
	/// </summary>
	static SweetsData Sweets(int index) { return new SweetsData(TestMasterData.CookingMasterDataList[index], 1); }

	/// <summary>The shop front's shelf: the wrapper, its goods rules and the store window.</summary>
	static Wrap_GoodsManager Shelf()
	{
		var goods = GameScene.Add<GoodsManager>();
		GameScene.Add<Wrap_BagManager>();
		return GameScene.Add<Wrap_GoodsManager>(w =>
		{
			GameScene.Set(w, "goodsManager", goods);
			GameScene.Set(w, "storeWindow", GameScene.Wire(GameScene.Child<StoreWindow>(w)));
		});
	}

	[Fact]
	public void TheShelfTakesAllFromTheBagAndGivesBackAllButCoins()
	{
		var shelf = Shelf();
		for (int i = 0; i < 3; i++) data.BagList[i] = Sweets(i);
		// Setting all goods empties the bag onto the shelf in order.
		shelf.SetAllGoods();
		Assert.Equal(0, data.CountBag());
		Assert.Equal(new[] { 100000, 100001, 100002 }, data.GoodsList.Take(3).Select(g => g.ID));

		// A coin worth 40 in shelf slot 1 stays when the goods move back, so two sweets return and
		// only the coin remains.
		data.ChangeCoin(1, 40);
		shelf.MoveAllGoods();
		Assert.Equal(2, data.CountBag());
		Assert.Equal(TestGameData.COIN_ID, data.GoodsList[1].ID);
		Assert.Equal(1, data.CountGoods());
	}

	[Fact]
	public void CoinsAreCollectedOneStackOrAllIntoMoneyAndTheWeeksSale()
	{
		var shelf = Shelf();
		// Each of the first three shelf slots becomes a coin worth its sweet's price, and slot 5
		// holds dust.
		for (int i = 0; i < 3; i++) { data.GoodsList[i] = Sweets(i); data.ChangeCoin(i, data.GoodsList[i].Price); }
		data.GoodsList[5].ID = TestGameData.DUST_ID;
		Run(1.1f);

		// One stack gives 20 money and counts the dust once. Collecting the rest brings money and
		// the week's sale to 120 and leaves only the dust, which Dust then clears.
		shelf.AddCoin(0);
		Assert.Equal(20, data.Money);
		Assert.Equal(1, data.CurrentWeeklyData.Dust);

		shelf.Collect();
		Assert.Equal(120, data.Money);
		Assert.Equal(120, data.CurrentWeeklyData.Sale);
		Assert.Equal(1, data.CountGoods());

		shelf.Dust();
		Assert.Equal(0, data.CountGoods());
	}

	[Fact]
	public void APadSwapExchangesTheShelfAndBagSlotsButNotACoin()
	{
		var shelf = Shelf();
		data.BagList[0] = Sweets(0);
		data.GoodsList[0] = Sweets(2);

		// A swap exchanges bag slot 0 and shelf slot 0. With a coin in the shelf slot, the second
		// swap changes nothing.
		shelf.ReplaceGoods();
		Assert.Equal(100002, data.BagList[0].ID);
		Assert.Equal(100000, data.GoodsList[0].ID);

		data.ChangeCoin(0, 20);
		shelf.ReplaceGoods();
		Assert.Equal(TestGameData.COIN_ID, data.GoodsList[0].ID);
		Assert.Equal(100002, data.BagList[0].ID);
	}

	[Fact]
	public void StoreItemsShowByTriggerAndShopValueAndBuyingTakesThePrice()
	{
		var items = GameScene.Add<ItemManager>(m => m.ViewTop = new GameObject("ItemView"));
		var template = new GameObject("ShopItem").AddComponent<ShopItem>();
		GameScene.Wire(template).gameObject.AddComponent<Button>();
		template.gameObject.SetActive(false);
		var store = GameScene.Add<Wrap_ItemManager>(w =>
		{
			GameScene.Set(w, "itemManager", items);
			var window = GameScene.Child<ShopWindow>(w);
			window.gameObject.AddComponent<AnimationChecker>();
			GameScene.Set(window, "shopItem", template);
			GameScene.Set(w, "shopWindow", GameScene.Wire(window));
		});
		Run(0.1f);
		var list = TestMasterData.ItemMasterDataList;
		var shown = (System.Collections.Generic.List<ShopItem>)GameScene.Get(store, "shopItemList");
		// Every item but one is on show at first, and item 1 is hidden.
		Assert.Equal(list.Count - 1, store.GetActiveShopItemCount());
		Assert.False(shown[1].gameObject.activeSelf);

		data.Money = 150;
		// Index 1 selects the entry for item 200004, which 150 money can pay for; buying item 0
		// leaves 50.
		store.Index = 1;
		Run(0.1f);
		Assert.Equal(list.FindIndex(i => i.ID == 200004), store.ShopItemIndex);
		Assert.True(store.CheckMoney());
		items.BuyItem(0);
		// Shop value 20 reveals item 1 while the bought item 0 hides, so the shown count stays the
		// same and 50 no longer pays for the selection.
		data.ShopValue = 20;
		Run(0.1f);
		Assert.Equal(50, data.Money);
		Assert.True(data.ContainsItem(200000));
		Assert.Equal(list.Count - 1, store.GetActiveShopItemCount());
		Assert.True(shown[1].gameObject.activeSelf);
		Assert.False(shown[0].gameObject.activeSelf);
		Assert.False(store.CheckMoney());
	}
}
