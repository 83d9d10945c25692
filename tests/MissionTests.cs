/*
 * Covers requests and the weekly main mission: which requests arrive for a shop value, how
 * completing one pays coins and shop value and takes the sweets, expiry and its log lines, the
 * request window's completion, and the weekly judgement chain through the result window. Helpers
 * build the request and result windows closed. Tests move the clock with AddTime and step frames
 * wherever the managers react in Update.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionTests : EngineTest
{
	static SweetsData Sweet(int index) { return new SweetsData(TestMasterData.CookingMasterDataList[index], 1); }

	[Fact]
	public void RequestsComeByShopValueAtMostThreeAndCompleteWithTheSweetsHeld()
	{
		var data = GameScene.Main().Data;
		var missions = GameScene.Add<MissionManager>();
		// At shop value 0 this gives 710000; at 30 the next three give two of 710001, and the
		// fourth adds nothing, since three are held.
		missions.AddMission();
		data.ShopValue = 30;
		missions.AddMission();
		missions.AddMission();
		missions.AddMission();
		Assert.Equal(new[] { 710000, 710001, 710001 }, data.MissionList.Select(m => m.ID));

		// 710000: a nut cookie for 30 coins and 2 shop value; not held, nothing happens.
		missions.CompliteMission(0);
		Assert.Equal(3, data.MissionList.Count);
		data.AddBag(Sweet(0));
		missions.CompliteMission(0);
		Assert.Equal(30, data.Money);
		Assert.Equal(32, data.ShopValue);
		Assert.Equal(0, data.CountBag());

		// 710001 (coin and shop value -1): 1.5 times the prices (40 + 20) and 1.5 per sweet held.
		data.AddBag(Sweet(1));
		data.AddBag(Sweet(0));
		// Worked: (40 + 20) × 1.5 = 90 coins, and two sweets × 1.5 = 3 shop value, with both
		// sweets leaving the bag.
		missions.CompliteMission(0);
		Assert.Equal(30 + 90, data.Money);
		Assert.Equal(32 + 3, data.ShopValue);
		Assert.Single(data.MissionList);
		Assert.Equal(2, data.CurrentWeeklyData.MissionComplite);
		Assert.Equal(2, data.CurrentWeeklyData.MissionNum);
	}

	[Fact]
	public void AMainMissionWhoseShopValueIsMinusOneCountsTheSweetsBeforePayingThem()
	{
		var data = GameScene.Main().Data;
		var missions = GameScene.Add<MissionManager>();
		// The main mission step continues at once and the weekly step stops, so the check runs
		// without any window.
		missions.MainMissionAction = next => next();
		missions.WeeklyAction = next => { };
		// Week 1 (700000, 2 nut cookies for 100 coins) with shop value -1: 1.5 per sweet held.
		data.CurrentWeeklyData.MasterData.ShopValue = -1;
		data.AddBag(Sweet(0));
		data.AddBag(Sweet(0));
		data.AddTime(10);

		missions.CheckMissionLimit();
		// Two cookies held × 1.5 gives 3 shop value, alongside the 100 coins, and both cookies are
		// taken.
		Assert.Equal(3, data.ShopValue);
		Assert.Equal(100, data.Money);
		Assert.Equal(0, data.CountBag());
	}

	[Fact]
	public void ANewDayBringsRequestsOnlyAboveTwentyShopValue()
	{
		var data = GameScene.Main().Data;
		GameScene.Add<MissionManager>();
		Random.InitState(3);
		for (int day = 0; day < 3; day++)
		{
			// 1440 minutes is one day, and each day gets a frame so the manager sees the change;
			// at shop value 0 three days bring nothing, while at 21 seed 3 brings at least one
			// request.
			data.AddTime(1440);
			EngineHost.Step(Frame);
		}
		Assert.Empty(data.MissionList);

		data.ShopValue = 21;
		for (int day = 0; day < 3; day++)
		{
			data.AddTime(1440);
			EngineHost.Step(Frame);
		}
		Assert.NotEmpty(data.MissionList);
	}

	/// <summary>The request window (from the UI prefab, closed) with the parts the completion reads.</summary>
	static Wrap_MissionManager_Sub SubMissions(MissionManager missions)
	{
		var window = new GameObject("SubMissionWindow");
		window.SetActive(false);
		// The Active flag starts true so a completion can be seen setting it to false.
		window.AddComponent<Animator>().SetBool("Active", true);
		window.AddComponent<AnimationChecker>();
		var subWindow = window.AddComponent<SubMissionWindow>();
		return GameScene.Add<Wrap_MissionManager_Sub>(w =>
		{
			GameScene.Set(w, "missionManager", missions);
			GameScene.Set(w, "subMissionWindow", subWindow);
		});
	}

	/// <summary>A new game with the robot's balloon, the log and the request manager and window, one frame on.</summary>
	static MissionManager AnnouncingRequests(out TestGameData data)
	{
		data = GameScene.Main().Data;
		ShopScene.RobotAndLog();
		var missions = GameScene.Add<MissionManager>();
		SubMissions(missions);
		EngineHost.Step(Frame);
		return missions;
	}

	[Fact]
	public void ARequestIsAnnouncedAndReportedWhenItRunsOut()
	{
		var missions = AnnouncingRequests(out var data);

		missions.AddMission();
		EngineHost.Step(Frame);
		Assert.Equal("Day 1 00:00 ぷにぷに brought a request###", data.LogList.Single());

		// 179 minutes keep the request and the 180th removes it, so the line reads 03:00 after the
		// 00:00 arrival.
		data.AddTime(179);
		Assert.Single(data.MissionList);
		data.AddTime(1);
		Assert.Empty(data.MissionList);
		Assert.Equal(1, data.CurrentWeeklyData.MissionNum);
		Assert.Equal(0, data.CurrentWeeklyData.MissionComplite);
		EngineHost.Step(Frame);
		Assert.Equal("Day 1 03:00 The request of ぷにぷに ran out of time###", data.LogList.Last());
		Assert.Empty(data.RemovedMissionList);
	}

	[Fact]
	public void RequestsArrivingOneByOneAreEachAnnouncedOnce()
	{
		var missions = AnnouncingRequests(out var data);

		missions.AddMission();
		EngineHost.Step(Frame);
		data.ShopValue = 30;
		missions.AddMission();
		EngineHost.Step(Frame);
		missions.AddMission();
		EngineHost.Step(Frame);
		// "Day 1 00:00 " is 12 characters, so the four characters after it are the guest's name.
		Assert.Equal(new[] { "ぷにぷに", "とげとげ", "とげとげ" }, data.LogList.Select(l => l.Substring(12, 4)));
	}

	[Fact]
	public void TheRequestWindowCompletesOnlyWithTheSweetsHeld()
	{
		var data = GameScene.Main().Data;
		var missions = GameScene.Add<MissionManager>();
		var sub = SubMissions(missions);
		missions.AddMission();
		bool finished = false;

		// With no sweet held, the callback runs at once and no animation starts.
		sub.CompliteMission(() => finished = true);
		Assert.True(finished);
		Assert.False(sub.NowCompliteAnimation);

		finished = false;
		data.AddBag(Sweet(0));
		sub.CompliteMission(() => finished = true);
		Assert.True(sub.NowCompliteAnimation);
		var window = ((SubMissionWindow)GameScene.Get(sub, "subMissionWindow")).gameObject;
		// The window closes; after its clip the fade and the request creature's prefab (not here) follow.
		Assert.False(window.GetComponent<Animator>().GetBool("Active"));
		Assert.False(finished);
	}

	/// <summary>The weekly result window (from the UI prefab, closed) with the parts it fills.</summary>
	static MissionResultWindow ResultWindow()
	{
		var window = new GameObject("MissionResultWindow");
		window.SetActive(false);
		window.AddComponent<Animator>();
		window.AddComponent<AnimationChecker>();
		var result = window.AddComponent<MissionResultWindow>();
		// Each text part is a child named after its field.
		foreach (var text in new[] { "mainMissionResult", "mainMissionDesc", "mainMission", "subMission", "sales", "shopValue", "lost", "nextMainMissionDesc" })
			GameScene.Set(result, text, GameScene.Child<SwitchingText>(result, text));
		GameScene.Set(result, "character", GameScene.Child<Image>(result, "character"));
		GameScene.Set(result, "nextCharacter", GameScene.Child<Image>(result, "nextCharacter"));
		GameScene.Set(result, "mainMissionOkButton", GameScene.Child<Button>(result, "ok"));
		result.viewTop = new GameObject("ResultView");
		return result;
	}

	[Fact]
	public void TheWeekIsJudgedAtItsLimitDayAndTheChainMovesOnToItsEnd()
	{
		var data = GameScene.Loaded().Data;
		ShopScene.Patissier();
		var window = ResultWindow();
		var ok = (Button)GameScene.Get(window, "mainMissionOkButton");
		var missions = GameScene.Add<MissionManager>();
		GameScene.Add<MissionResultManager>(m =>
		{
			GameScene.Set(m, "missionManager", missions);
			GameScene.Set(m, "missionResultWindow", window);
		});
		EngineHost.Step(Frame);

		// Week 1 (700000, 2 nut cookies by day 7) fails: next is +101.
		data.AddTime(7 * 1440);
		Run(2 * Frame);
		Assert.False(data.CurrentWeeklyData.MainMissionClear);
		// The ok button moves the chain on after the failed week, to 700101, with day 14 as the
		// new limit.
		ok.onClick.Invoke();
		Assert.Equal(700101, data.CurrentWeeklyData.MainMissionID);
		Assert.Equal(14, data.CurrentWeeklyData.LimitDay);

		// Week 2 (700101) fails too: +101 would end in 2, so it stays in the chain at 700201.
		data.AddTime(7 * 1440);
		Run(2 * Frame);
		ok.onClick.Invoke();
		Assert.Equal(700201, data.CurrentWeeklyData.MainMissionID);

		// Week 3 (700201, 2 orange tarts) is cleared as soon as they are held: the prize, and the end.
		data.AddBag(Sweet(1));
		data.AddBag(Sweet(1));
		// Ten more minutes give the manager a clock change in which to see the sweets.
		data.AddTime(10);
		Run(2 * Frame);
		Assert.True(data.CurrentWeeklyData.MainMissionClear);
		// The game is paused while the result is shown.
		Assert.Equal(0f, Time.timeScale);
		ok.onClick.Invoke();
		// The prize is 250 coins and 10 shop value, and the two tarts leave the bag.
		Assert.Equal(250, data.Money);
		Assert.Equal(10, data.ShopValue);
		Assert.Equal(0, data.CountBag());
		Assert.True(data.IsMainMissionEnd);
		Assert.True(window.GetComponent<Animator>().IsTriggerSet("EndTrigger"));
		Assert.Equal(3, data.WeeklyDataList.Count);

		data.AddTime(7 * 1440);
		Run(2 * Frame);
		// Once the chain has ended, another week adds no weekly record.
		Assert.Equal(3, data.WeeklyDataList.Count);
	}
}
