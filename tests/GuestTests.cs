/*
 * Covers guests from arrival to departure: how many come per visit and from which races, the hours
 * they come, a story carried by a guest, buying from the shelf, eating a disliked sweet, a
 * tutorial step, and moving between rooms through doors. Visits are driven by calling VisitGuest
 * directly with fixed random seeds. The creature view is assembled by hand like its prefab, and
 * its clips are ended by calling the animation checkers' Finished directly. Simulated time then
 * runs for the state changes that follow.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GuestTests : EngineTest
{
	/// <summary>
	/// The six base race IDs all end in 000; the variants checked below, 401003, 402001 and 402002,
	/// share the first three digits with their race.
	/// </summary>
	static readonly int[] BaseRaces = { 401000, 402000, 403000, 404000, 405000, 406000 };

	[Fact]
	public void ShopValueAndSignboardsSetHowManyGuestsComeAndTenIsTheMost()
	{
		var data = GameScene.Main().Data;
		var guests = GameScene.Add<GuestManager>();
		// Rate 0.2 + 0.4 + 0.6 + 0.8 + 1.0 = 3.0: three sure guests, each lowering it by one.
		for (int id = 200000; id <= 200003; id++) data.AddItem(id);

		// The first visit brings three guests, all from the base races.
		guests.VisitGuest(null);
		Assert.Equal(3, data.GuestList.Count);
		Assert.All(data.GuestList, g => Assert.Contains(g.ID, BaseRaces));

		guests.VisitGuest(null);
		guests.VisitGuest(null);
		guests.VisitGuest(null);
		// Three more visits stop at ten guests.
		Assert.Equal(10, data.CountGuest());
	}

	[Fact]
	public void AFailedRollLetsTheRemainingTriesRoll()
	{
		var data = GameScene.Main().Data;
		var guests = GameScene.Add<GuestManager>();
		// Shop value 0, no items: rate 0.2. Pick a seed whose first roll fails and second succeeds.
		int seed = 0;
		// The loop takes the first seed whose first value fails the 0.2 rate and whose second
		// passes it. The second value is only drawn when the first fails, and the generator is
		// seeded again so the visit replays that sequence.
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
		// At 5:59 only the call with 1 passes, and at 21:59 only the call with 0, which pins both
		// edges of the hours guests come.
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
		// The guest list is cleared before each of the 40 visits so the ten-guest cap never stops
		// arrivals. With seed 1 the set of IDs seen is the same on every run.
		for (int i = 0; i < 40; i++)
		{
			data.GuestList.Clear();
			guests.VisitGuest(null);
			seen.UnionWith(data.GuestList.Select(g => g.ID));
		}
		// With no other race served, no variant but those of race 2 appears.
		Assert.Equal(BaseRaces.Concat(new[] { 402001, 402002 }).OrderBy(x => x), seen.OrderBy(x => x));
	}

	[Fact]
	public void AGuestWithAStoryCarriesItsEventUntilItIsPlayed()
	{
		var data = GameScene.Main().Data;
		var guest = new CreatureData { ID = 402000 };
		guest.SetEvent(data);
		// While event 500000 is unplayed, guest 402000 and the data's lookup both give it.
		Assert.Equal(500000, guest.EventID);
		Assert.Equal(500000, data.GetCreatureEvent(402000));

		data.EventDataList.Add(new GameEventData(500000));
		guest.SetEvent(data);
		// Once a record for 500000 exists, both give -1; 401000 had no story at all.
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

		// AddTime alone runs the purchase with no frame stepped: the shelf slot becomes coins and
		// the guest is gone.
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

		// The guest is made a target before the touch.
		view.ChangeTargetState(true);
		view.CreatureTouch();
		Run(0.5f);
		Assert.True(adventure.IsAdventure);
		Assert.Equal(-1, guest.EventID);
		Assert.Contains(data.EventDataList, e => e.ID == 500000);
		// Five more seconds bring the story to its end.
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
			// The data is set last, after every part the view reads is in place.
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
		// At 0.8 s the shop value is still 0; by 0.9 s the dislike has cost one point of shop
		// value, race data and weekly value, with no money paid.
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
		// Unity's overloaded == is true once the object has been destroyed, which a plain null
		// assertion would not see.
		Assert.True(view == null);
	}

	[Fact]
	public void InTheThreeSweetsTutorialStepTheGuestTakesASweetAfterEachReaction()
	{
		var data = GameScene.Loaded().Data;
		var adventure = SingletonMonoBehaviour<AdventureManager>.Instance;
		var guest = new CreatureData { ID = 401000 };
		var view = Creature(guest);
		view.SetData(guest, CreatureState.Adventure); // placed by the tutorial's scene
		EngineHost.Step(Frame);
		// Tutorial step 15 (the three-sweets rule), as StartTutorial(15) sets it.
		GameScene.Set(adventure, "tutorialNumber", 15);
		GameScene.Set(adventure, "<IsTutorial>k__BackingField", true);
		var item = new GameObject("Sweets");
		item.AddComponent<Image>();
		// SetParam points the dragged item at bag slot 0, where each pass of the loop puts a berry
		// cake.
		item.AddComponent<Wrap_SweetsObjects>().SetParam(0, SweetsObject.SweetsObjectState.BAG);

		for (int i = 0; i < 2; i++)
		{
			data.BagList[0] = new SweetsData(TestMasterData.CookingMasterDataList[2], 1);
			view.OnDrop(new PointerEventData(null) { pointerDrag = item });
			Assert.Equal(CreatureState.Reaction, view.State);
			Assert.Equal(new SweetsData().ID, data.BagList[0].ID);
			view.GetComponent<AnimationChecker>().Finished();
			view.GetComponentInChildren<SplitView>().GetComponent<AnimationChecker>().Finished();
			Run(0.9f);
			// The guest returns to the Adventure state instead of leaving, ready for the next
			// sweet.
			Assert.Equal(CreatureState.Adventure, view.State);
		}
	}

	/// <summary>A door of the given room, its animator and animation checker, linked by number 1.</summary>
	static DoorView Door(RoomType room, float x)
	{
		return GameScene.Add<DoorView>(d =>
		{
			d.gameObject.AddComponent<Animator>();
			d.gameObject.AddComponent<AnimationChecker>();
			d.DoorType = DoorType.Left;
			d.RoomType = room;
			d.MoveLinkNumber = 1;
			d.MovePoint = new GameObject("MovePoint");
			d.LinkObject = new GameObject("LinkObject");
			d.transform.position = new Vector3(x, 0f, 0f);
		});
	}

	[Fact]
	public void AGuestThatMayMoveRoomsWalksOnWithNoDoorAndLeavesOnceAfterCrossingOne()
	{
		var data = GameScene.Loaded().Data;
		ShopScene.RobotAndLog();
		var guest = new CreatureData { ID = 401000 };
		data.AddGuest(guest);
		var view = Creature(guest);
		// A move speed of 1 lets a tenth of a second visibly move the guest.
		view.GetComponentInChildren<SplitView>(true).MoveSpeed = 1f;
		EngineHost.Step(Frame);

		// No door in the shop: the roll of MoveRoom gives way to walking.
		view.State = CreatureState.MoveRoom;
		var start = view.transform.position;
		Run(0.1f);
		Assert.Equal(CreatureState.Move, view.State);
		Assert.NotEqual(start, view.transform.position);

		// A shop door and a restaurant door share link number 1, 27 units apart.
		Door(RoomType.Shop, 3f);
		Door(RoomType.Restaurant, 30f);
		EngineHost.Step(Frame);
		view.State = CreatureState.MoveRoom;
		EngineHost.Step(Frame);
		view.MoveRoom(null);                               // the door's trigger is reached
		data.GuestList.Remove(guest);                      // meanwhile the guest's time is up
		Run(0.5f);
		view.GetComponent<AnimationChecker>().Finished();  // the open-door clip ends
		Run(1.1f);
		Assert.Equal(RoomType.Restaurant, guest.NowRoom);
		EngineHost.Step(Frame);
		Assert.Equal(CreatureState.ReturnHome, view.State);
		// The guest is logged as going home only once, although it was taken off the list while
		// crossing.
		Assert.Single(data.LogList, l => l.EndsWith("Puni went home"));
	}
}
