using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class GuestTests : EngineTest
{
	static readonly int[] BaseRaces = { 401000, 402000, 403000, 404000, 405000, 406000 };

	[Fact]
	public void ShopValueAndSignboardsSetHowManyGuestsComeAndTenIsTheMost()
	{
		var data = GameScene.Main().Data;
		var guests = GameScene.Add<GuestManager>();
		// Rate 0.2 + 0.4 + 0.6 + 0.8 + 1.0 = 3.0: three sure guests, each lowering it by one.
		for (int id = 200000; id <= 200003; id++) data.AddItem(id);

		guests.VisitGuest(null);
		Assert.Equal(3, data.GuestList.Count);
		Assert.All(data.GuestList, g => Assert.Contains(g.ID, BaseRaces));

		guests.VisitGuest(null);
		guests.VisitGuest(null);
		guests.VisitGuest(null);
		Assert.Equal(10, data.CountGuest());
	}

	[Fact]
	public void AFailedRollLetsTheRemainingTriesRoll()
	{
		var data = GameScene.Main().Data;
		var guests = GameScene.Add<GuestManager>();
		// Shop value 0, no items: rate 0.2. Pick a seed whose first roll fails and second succeeds.
		int seed = 0;
		do Random.InitState(++seed); while (!(Random.value > 0.2f && Random.value <= 0.2f));
		Random.InitState(seed);

		guests.VisitGuest(null);
		Assert.Single(data.GuestList);
	}

	[Fact]
	public void GuestsComeFromSixToTwentyOneAndRacesWidenTheirPool()
	{
		var data = GameScene.Main().Data;
		var guests = GameScene.Add<GuestManager>();
		var time = new GameTime();
		time.SetTime(0, 5, 59);
		Assert.False(guests.CheckTime(time, 0));
		Assert.True(guests.CheckTime(time, 1));
		time.SetTime(0, 21, 59);
		Assert.True(guests.CheckTime(time, 0));
		Assert.False(guests.CheckTime(time, 1));

		// Race 2 served 16 times: its variants 402001 (over 3) and 402002 (over 15) join the pool.
		data.RaceDataList[1] = 16;
		for (int id = 200000; id <= 200003; id++) data.AddItem(id);
		Random.InitState(1);
		var seen = new System.Collections.Generic.HashSet<int>();
		for (int i = 0; i < 40; i++)
		{
			data.GuestList.Clear();
			guests.VisitGuest(null);
			seen.UnionWith(data.GuestList.Select(g => g.ID));
		}
		Assert.Equal(BaseRaces.Concat(new[] { 402001, 402002 }).OrderBy(x => x), seen.OrderBy(x => x));
	}

	[Fact]
	public void AGuestWithAStoryCarriesItsEventUntilItIsPlayed()
	{
		var data = GameScene.Main().Data;
		var guest = new CreatureData { ID = 402000 };
		guest.SetEvent(data);
		Assert.Equal(500000, guest.EventID);
		Assert.Equal(500000, data.GetCreatureEvent(402000));

		data.EventDataList.Add(new GameEventData(500000));
		guest.SetEvent(data);
		Assert.Equal(-1, guest.EventID);
		Assert.Equal(-1, data.GetCreatureEvent(402000));
		Assert.Equal(-1, data.GetCreatureEvent(401000));
	}

	[Fact]
	public void AVariantGuestBuysFromTheShelfAsItsRaceDoes()
	{
		var data = GameScene.Main().Data;
		data.GoodsList[0] = new SweetsData(TestMasterData.CookingMasterDataList[0], 1);
		data.AddGuest(new CreatureData { ID = 401003 });

		data.AddTime(120);
		Assert.Equal(TestGameData.COIN_ID, data.GoodsList[0].ID);
		Assert.Empty(data.GuestList);
	}

	[Fact]
	public void TouchingAGuestWithAStoryPlaysItToItsEnd()
	{
		var data = GameScene.Loaded().Data;
		ShopScene.Patissier();
		var guest = new CreatureData { ID = 402000, EventID = 500000 };
		data.AddGuest(guest);
		var view = Creature(guest);
		var adventure = SingletonMonoBehaviour<AdventureManager>.Instance;
		EngineHost.Step(Frame);

		view.ChangeTargetState(true);
		view.CreatureTouch();
		Run(0.5f);
		Assert.True(adventure.IsAdventure);
		Assert.Equal(-1, guest.EventID);
		Assert.Contains(data.EventDataList, e => e.ID == 500000);
		Run(5f);
		Assert.False(adventure.IsAdventure);
	}

	/// <summary>
	/// A creature as its prefab would be: main and split views with their animators, the split
	/// view's animation checker, the eat animation's checker on the root, the shadow, the emotion
	/// parent and the navigation agent.
	/// </summary>
	static CreatureView Creature(CreatureData guest)
	{
		return GameScene.Add<CreatureView>(c =>
		{
			c.gameObject.AddComponent<NavMeshAgent>();
			c.gameObject.AddComponent<AnimationChecker>();
			var main = GameScene.Child<Animator>(c, "Main");
			var splitParent = new GameObject("SplitParent").transform;
			splitParent.SetParent(c.transform, false);
			var split = GameScene.Child<SplitView>(splitParent, "Split");
			split.gameObject.AddComponent<AnimationChecker>();
			GameScene.Set(c, "mainView", main.gameObject);
			GameScene.Set(c, "mainAnimator", main);
			GameScene.Set(c, "splitViewParent", splitParent.gameObject);
			GameScene.Set(c, "splitAnimator", split.gameObject.AddComponent<Animator>());
			GameScene.Set(c, "emotionParent", new GameObject("Emotion"));
			GameScene.Set(c, "shadowSprite", GameScene.Child<SpriteRenderer>(c, "Shadow"));
			GameScene.Set(c, "buttonContentList", new System.Collections.Generic.List<ButtonContentView>());
			c.SetData(guest, CreatureState.Move);
		});
	}

	[Fact]
	public void ADislikedSweetLowersTheShopValueAndTheGuestLeaves()
	{
		var controller = GameScene.Loaded();
		ShopScene.RobotAndLog();
		var data = controller.Data;
		var guest = new CreatureData { ID = 401000 };
		data.AddGuest(guest);
		var view = Creature(guest);
		EngineHost.Step(Frame);

		// 401000 dislikes the berry cake (100002).
		view.EatFood(new SweetsData(TestMasterData.CookingMasterDataList[2], 1));
		Assert.Equal(CreatureState.Reaction, view.State);
		view.GetComponent<AnimationChecker>().Finished();                                // the eat clip ends
		view.GetComponentInChildren<SplitView>().GetComponent<AnimationChecker>().Finished(); // the emotion clip ends
		Run(0.8f);
		Assert.Equal(0, data.ShopValue);
		Run(0.1f);
		Assert.Equal(-1, data.ShopValue);
		Assert.Equal(-1, data.RaceDataList[0]);
		Assert.Equal(-1, data.CurrentWeeklyData.ShopValue);
		Assert.Equal(0, data.Money);
		Assert.Empty(data.GuestList);
		Assert.Equal(CreatureState.ReturnHome, view.State);
		Assert.EndsWith("Puni went home", data.LogList.Last());
		Run(2.1f);
		Assert.True(view == null);
	}
}
