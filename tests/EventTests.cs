/*
 * Covers story events, achievements and the robot message log. A bought map should start its
 * story, and its item rows should land in the bag and the nut list. Achievements are read back
 * through the Steam user stats API after the checker runs, and they are cleared around each test
 * so none carry over. Robot messages are checked in the balloon, in the data's log and in the log
 * view, which is then rebuilt from a saved game.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

public class EventTests : EngineTest
{
	[Fact]
	public void ABoughtMapStartsItsStoryAndItsRewardsLand()
	{
		var data = GameScene.Loaded().Data;
		ShopScene.Patissier();
		var adventure = SingletonMonoBehaviour<AdventureManager>.Instance;
		Run(0.5f);
		Assert.Empty(data.EventList);

		data.AddTime(75);
		// The Run above ended with no events, so the record below comes from this purchase and the
		// frame after it.
		data.AddItem(200004);
		EngineHost.Step(Frame);
		var record = Assert.Single(data.EventList);
		Assert.Equal(600000, record.ID);
		Assert.True(record.IsFinish);
		Assert.Equal("115", record.Value);
		Assert.True(adventure.IsAdventure);

		// adv_600000's GetItem rows: two nut cookies (recipe 0) into the bag, three nuts of kind 1.
		foreach (var command in AddMasterData.GetAdventureData(600000).OfType<CommandGetItem>())
			adventure.GetItem(command, () => { });
		Assert.Equal(new[] { 100000, 100000 }, data.BagList.Where(s => s.ID > 0).Select(s => s.ID));
		Assert.Equal(3, data.NutList[1]);
	}

	static void Unlocked(string name, bool expected)
	{
		// The Steam call writes the achievement's state into the out flag, which the assertion
		// then compares.
		SteamUserStats.GetAchievement(name, out bool achieved);
		Assert.Equal(expected, achieved);
	}

	[Fact]
	public void CollectingEverySweetStoryAndItemUnlocksItsAchievement()
	{
		AchievementManager.Instance.ClearAchievementAll();
		var data = GameScene.Main().Data;
		GameScene.Add<AchievementChecker>();
		// The manager reports not initialized until the checker has had its first frame.
		Assert.False(AchievementManager.Initialized);
		EngineHost.Step(Frame);

		data.AddBag(new SweetsData(TestMasterData.CookingMasterDataList[0], 1));
		data.AddBag(new SweetsData(TestMasterData.CookingMasterDataList[1], 1));
		EngineHost.Step(Frame);
		// Two of the three recipes are not enough for the all-sweets achievement.
		Unlocked("ACH_MAKE_ALLSWEETS", false);
		data.AddBag(new SweetsData(TestMasterData.CookingMasterDataList[2], 1));
		data.EventDataList.Add(new GameEventData(500000));
		foreach (var item in TestMasterData.ItemMasterDataList) data.AddItem(item.ID);
		EngineHost.Step(Frame);
		Unlocked("ACH_MAKE_ALLSWEETS", true);
		Unlocked("ACH_READ_SCENARIOALL", true);
		Unlocked("ACH_BUY_ALLITEM", true);
		// Cleared again so the unlocks made here do not reach later tests.
		AchievementManager.Instance.ClearAchievementAll();
	}

	[Fact]
	public void ASaveThatHoldsEverythingUnlocksNothingWhileItLoads()
	{
		AchievementManager.Instance.ClearAchievementAll();
		GameScene.Loaded(data =>
		{
			foreach (var sweets in TestMasterData.CookingMasterDataList) data.AddBag(new SweetsData(sweets, 1));
			foreach (var item in TestMasterData.ItemMasterDataList) data.AddItem(item.ID);
		});
		GameScene.Add<AchievementChecker>();
		// The save is filled by the load callback, and after a tenth of a second nothing has
		// unlocked.
		Run(0.1f);
		Unlocked("ACH_MAKE_ALLSWEETS", false);
		Unlocked("ACH_BUY_ALLITEM", false);
	}

	[Fact]
	public void RobotMessagesGoIntoTheLogAndTheLogIsRebuiltAfterALoad()
	{
		var controller = GameScene.Main();
		var log = ShopScene.RobotAndLog();
		EngineHost.Step(Frame);
		var robot = SingletonMonoBehaviour<RobotMessageManager>.Instance;
		var content = (GameObject)GameScene.Get(robot, "messageContent");
		var lines = (Transform)GameScene.Get(log, "logParent");

		// 9 × 60 + 5 = 545 minutes puts the clock at 09:05 on day 1, as the log lines show.
		controller.Data.AddTime(9 * 60 + 5);
		robot.ShowMessage("VISIT", "Puni");
		// The message passed true ends its log line with ### but shows without it in the balloon.
		robot.ShowMessage("VISIT_REQUEST", "Toge", true);
		Assert.Equal(new[] { "Day 1 09:05 Puni came to the shop", "Day 1 09:05 Toge brought a request###" }, controller.Data.LogList);
		Assert.Equal("Puni came to the shop", content.GetComponentInChildren<SwitchingText>().text);
		// The balloon's clip: its middle writes the log line, its end lets the queued message show.
		content.GetComponent<AnimationChecker>().Middle();
		content.GetComponent<AnimationChecker>().Finished();
		EngineHost.Step(Frame);
		Assert.Equal("Toge brought a request", content.GetComponentInChildren<SwitchingText>().text);
		content.GetComponent<AnimationChecker>().Middle();
		// The log view lists the newest line first.
		Assert.Equal(new[] { "Day 1 09:05 Toge brought a request", "Day 1 09:05 Puni came to the shop" },
			lines.Cast<Transform>().Select(t => t.GetComponent<SwitchingText>().text));

		// The data is saved as JSON under the save key for slot 0. After the host reset, the scene
		// is rebuilt from that slot before LoadLog.
		PlayerPrefs.SetString(TestGameController.SAVE_KEY + 0, JsonUtility.ToJson(controller.Data));
		EngineHost.Reset();
		GameScene.Manager();
		GameScene.Main(0);
		log = ShopScene.RobotAndLog();
		lines = (Transform)GameScene.Get(log, "logParent");
		log.LoadLog();
		var rebuilt = lines.Cast<Transform>().Select(t => t.GetComponent<SwitchingText>()).ToList();
		Assert.Equal(new[] { "Day 1 09:05 Toge brought a request", "Day 1 09:05 Puni came to the shop" }, rebuilt.Select(t => t.text));
		// The two rebuilt rows take different colours.
		Assert.NotEqual(rebuilt[0].color, rebuilt[1].color);
	}
}
