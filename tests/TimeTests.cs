/*
 * Advancing game time with AddTime ages sweets, settles goods bought by guests, sends those guests
 * home and ends missions, all checked on one data object.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TimeTests : EngineTest
{
	[Fact]
	public void TimeAgesSweetsSendsGuestsHomeAfterBuyingAndEndsRequests()
	{
		var data = GameScene.Main().Data;
		var cookie = TestMasterData.CookingMasterDataList[0];
		data.BagList[0] = new SweetsData(cookie, 1);
		// Both copies start with the same age, yet after AddTime(120) only the bag copy becomes
		// dust, so the storage copy is left unaged.
		data.BagList[0].PassedTime.AddTime(0, 35, 0);
		data.StorageList[0] = new SweetsData(cookie, 1);
		data.StorageList[0].PassedTime.AddTime(0, 35, 0);
		data.GoodsList[3] = new SweetsData(cookie, 1);
		// The guest is expected to buy goods slot 3, turning it into coins equal to the sweet's
		// price and raising ShopValue to 1.
		data.AddGuest(new CreatureData { ID = 401000 });
		data.MissionList.Add(new MissionData(TestMasterData.MissionMasterDataList[0]));

		data.AddTime(120);
		Assert.Equal(TestGameData.DUST_ID, data.BagList[0].ID);
		Assert.Equal(cookie.ID, data.StorageList[0].ID);
		Assert.Equal(TestGameData.COIN_ID, data.GoodsList[3].ID);
		Assert.Equal(cookie.Price, data.GoodsList[3].Count);
		Assert.Equal(1, data.ShopValue);
		Assert.Empty(data.GuestList);
		Assert.Single(data.MissionList);

		// The mission survives 120 but not 180 in total, moving to RemovedMissionList and adding
		// one to the weekly MissionNum.
		data.AddTime(60);
		Assert.Empty(data.MissionList);
		Assert.Single(data.RemovedMissionList);
		Assert.Equal(1, data.CurrentWeeklyData.MissionNum);
	}
}
