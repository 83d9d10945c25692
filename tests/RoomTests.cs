/*
 * Drives the room scene through its managers and checks the game data, animations, camera
 * priorities and pause state that result. Builder methods give the robot, help manager and
 * patissier the scene objects their updates read. Each test then steps the engine in real time.
 * The patissier builder reads the RoomManager singleton, so every test that uses it loads the
 * scene first.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;
using Pad = InControl.InputManager;

public class RoomTests : EngineTest
{
	/// <summary>The robot as its prefab holds it, standing far from the patissier.</summary>
	static RobotManager Robot()
	{
		GameScene.Add<OperationManager>();
		return GameScene.Add<RobotManager>(r =>
		{
			r.gameObject.AddComponent<SortingGroup>();
			GameScene.Child<AnimationChecker>(r);
			GameScene.Set(r, "targetSprite", GameScene.Child<SpriteRenderer>(r));
			// All three positions lie at x = -100, so whichever one the robot takes, it never
			// stands near the patissier at the bed.
			var far = new Vector3(-100f, 0f, 0f);
			GameScene.Set(r, "positionList", new List<Vector3> { far, far, far });
			var button = GameScene.Child<ButtonContentView>(r);
			// The button view starts hidden, already holding the text mesh and view root the
			// robot's button content writes to.
			button.gameObject.SetActive(false);
			GameScene.Set(button, "textMesh", button.gameObject.AddComponent<TextMesh>());
			GameScene.Set(button, "viewTop", new GameObject("ButtonView"));
			GameScene.Set(r, "buttonContent", button);
		});
	}

	static HelpManager Help()
	{
		return GameScene.Add<HelpManager>(h =>
		{
			GameScene.Set(h, "viewTop", new GameObject("HelpView"));
			GameScene.Set(h, "helpPanelParent", new GameObject("HelpPanels").transform);
		});
	}

	/// <summary>A help panel's prefab (not here) in the loader's cache, as its asset bundle gives it.</summary>
	static void HelpPanelPrefab(string name)
	{
		// An inactive root keeps the prefab inactive in the hierarchy, so its components never
		// start in the scene themselves.
		var prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		var prefab = GameScene.Child<HelpPanelView>(prefabs.transform, "helppanel_" + name);
		prefab.gameObject.AddComponent<AnimationChecker>();
		// The name given here must match the one later passed to MakeHelpPanel; for example, "0"
		// files the object under _game/prefab/help/helppanel_0.
		PrefabLoader.Instance.ObjectDictionary.Add("_game/prefab/help/helppanel_" + name, prefab.gameObject);
	}

	/// <summary>
	/// The patissier (its prefab's nav agent and three rigs) standing at the bed, with what its
	/// update reads: the five rooms as LoadAllRoom adds them (tagged Room, each with its virtual
	/// camera), the bed in MyRoom, the main camera's brain, the robot, the bed covers, and the
	/// cooking, guest and help managers.
	/// </summary>
	static PatissierManager Patissier()
	{
		var rooms = SingletonMonoBehaviour<RoomManager>.Instance;
		var cameras = (List<CinemachineVirtualCamera>)GameScene.Get(rooms, "cameraList");
		var roomList = new List<Transform>();
		// Five rooms are laid 30 units apart along x, Room0 at 0 through Room4 at 120. Each room
		// is paired by index with a virtual camera in RoomManager's camera list, so camera i
		// belongs to room i.
		for (int i = 0; i < 5; i++)
		{
			var room = new GameObject("Room" + i) { tag = "Room" };
			room.transform.SetParent(rooms.transform, false);
			room.transform.localPosition = new Vector3(30f * i, 0f, 0f);
			cameras.Add(GameScene.Child<CinemachineVirtualCamera>(room.transform));
			roomList.Add(room.transform);
		}
		// The bed goes into the room at MyRoom's index. Range 1, with the patissier placed on the
		// bed's own position, puts it in reach from the first frame.
		var bed = GameScene.Child<FurnitureView>(roomList[(int)RoomType.MyRoom], "Bed");
		bed.Type = FurnitureType.Bed;
		bed.Range = 1f;

		// A CinemachineBrain on the main camera lets the virtual cameras' priorities decide the
		// view.
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<CinemachineBrain>();
		Robot();
		Help();
		GameScene.Add<BedManager>(b =>
		{
			GameScene.Set(b, "bedCoverIn", GameScene.Child<SpriteRenderer>(b, "In"));
			GameScene.Set(b, "bedCoverOut", GameScene.Child<SpriteRenderer>(b, "Out"));
		});
		GameScene.Add<Wrap_CookingManager>(c =>
		{
			var desc = new GameObject("CookingDescWindow");
			desc.SetActive(false);
			var window = desc.AddComponent<CookingDescWindow>();
			GameScene.Set(window, "button_Left", GameScene.Child<Button>(window));
			GameScene.Set(window, "button_Right", GameScene.Child<Button>(window));
			GameScene.Set(c, "descWindow", window);
		});
		GameScene.Add<Wrap_GuestManager>(g => GameScene.Set(g, "guestManager", GameScene.Child<GuestManager>(g)));
		return GameScene.Add<PatissierManager>(p =>
		{
			p.gameObject.AddComponent<NavMeshAgent>();
			var rigs = new List<GameObject>();
			// One rig per facing, each with a Model child; rigList holds them in the order Side,
			// Front, Back.
			foreach (var view in new[] { "Side", "Front", "Back" })
			{
				var rig = new GameObject(view);
				rig.transform.SetParent(p.transform, false);
				new GameObject("Model").transform.SetParent(rig.transform, false);
				rigs.Add(rig);
			}
			GameScene.Set(p, "rigList", rigs);
			p.transform.position = bed.transform.position;
		});
	}

	[Fact]
	public void SleepingInTheBedPassesSixHoursAndRestoresHp()
	{
		var data = GameScene.Loaded().Data;
		var patissier = Patissier();
		Run(0.1f);
		// Hp is lowered only after the first frames, so the return to 100 can only come from the
		// sleep.
		data.Hp = 30;
		int start = data.GameTime.GetTotalHour();
		// Back from a search with no door in reach: nothing opens and input stays free.
		Assert.False(patissier.ForceBackDoorOpen());

		// Action1 held with the bed in reach is expected to start the Bed animation on the next
		// frame.
		Pad.ActiveDevice.Action1.SetValue(1);
		EngineHost.Step(Frame);
		Assert.Equal(PatissierAnim.Bed, patissier.Anim);
		Run(5f);

		// Over the 5 s run the clock moves on exactly six hours, Hp climbs from 30 to 100 and the
		// animation returns to None.
		Assert.Equal(start + 6, data.GameTime.GetTotalHour());
		Assert.Equal(100, data.Hp);
		Assert.Equal(PatissierAnim.None, patissier.Anim);
	}

	[Fact]
	public void AStorySceneReturnsTheCameraAndThePatissierToWhereTheyWere()
	{
		GameScene.Loaded();
		var patissier = Patissier();
		var rooms = SingletonMonoBehaviour<RoomManager>.Instance;
		var cameras = (List<CinemachineVirtualCamera>)GameScene.Get(rooms, "cameraList");
		Run(0.1f);
		// Camera 2 is made current first, so the return from the story must bring back camera 2
		// specifically.
		rooms.CameraChange(2);
		var spot = patissier.transform.localPosition;

		rooms.SetCameraAdventure(3);
		patissier.SetAdventurePosition(AdventurePosition.Left1, 3, () => { });
		// The story camera for room 3 takes priority 10.
		Assert.Equal(10, cameras[3].Priority);
		Run(0.5f);
		// After SetCameraAdventure(-99) and ReturnPreAdventurePosition, the test expects the
		// earlier camera back at 10 and the story camera at 9. It also expects the patissier at
		// the local position it had before SetAdventurePosition.
		rooms.SetCameraAdventure(-99);
		patissier.ReturnPreAdventurePosition();
		Assert.Equal(10, cameras[2].Priority);
		Assert.Equal(9, cameras[3].Priority);
		Assert.Equal(spot, patissier.transform.localPosition);
	}

	[Fact]
	public void CollapsingAtHpZeroPassesADayAndWakesInMyRoomWithHpRestored()
	{
		var data = GameScene.Loaded().Data;
		var patissier = Patissier();
		Run(0.1f);
		int start = data.GameTime.GetTotalHour();

		// Hp at zero is expected to start the Die animation within a second.
		data.Hp = 0;
		Run(1f);
		Assert.Equal(PatissierAnim.Die, patissier.Anim);
		Run(7f);

		// The collapse adds a full 24 hours and puts the patissier in MyRoom at (20, 0, 0), with
		// camera 2 at priority 10 and Hp refilled to 100.
		Assert.Equal(start + 24, data.GameTime.GetTotalHour());
		Assert.Equal(RoomType.MyRoom, data.NowRoom);
		Assert.Equal(new Vector3(20f, 0f, 0f), patissier.transform.position);
		Assert.Equal(10, ((List<CinemachineVirtualCamera>)GameScene.Get(SingletonMonoBehaviour<RoomManager>.Instance, "cameraList"))[2].Priority);
		Assert.Equal(100, data.Hp);
		Assert.Equal(PatissierAnim.None, patissier.Anim);
	}

	[Fact]
	public void EachHelpShowsOnTheFirstEntryIntoItsRoomAndIsMarkedSeen()
	{
		var controller = GameScene.Loaded();
		// The start-up chain ends when the UI prefab has loaded; here it stops before, so the
		// test ends it.
		GameScene.Set(controller, "<IsInit>k__BackingField", true);
		var robot = Robot();
		var help = Help();
		EngineHost.Step(Frame);
		var data = controller.Data;

		// Zero Hp in MyRoom must not show that room's help, so entry 2 of HelpList stays 0.
		data.Hp = 0;
		data.NowRoom = RoomType.MyRoom;
		EngineHost.Step(Frame);
		Assert.Equal(0, data.HelpList[2]);
		// Leaving for the kitchen with Hp 50 and coming back counts as a fresh entry. It marks
		// entry 2 seen, opens the help and pauses the game.
		data.NowRoom = RoomType.Kitchen;
		data.Hp = 50;
		EngineHost.Step(Frame);
		data.NowRoom = RoomType.MyRoom;
		Run(0.1f);
		Assert.Equal(1, data.HelpList[2]);
		Assert.True(help.IsHelp);
		Assert.True(SingletonMonoBehaviour<PauseManager>.Instance.IsPause);

		// In the shop front the robot warps first and entry 4 waits. Only once the test clears the
		// robot's animation is the help marked and a story started.
		data.NowRoom = RoomType.ShopFront;
		Run(0.1f);
		Assert.Equal(RobotAnim.Warp, robot.Anim);
		Assert.Equal(0, data.HelpList[4]);
		robot.Anim = RobotAnim.None;
		Run(0.1f);
		Assert.Equal(1, data.HelpList[4]);
		Assert.True(SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure);
	}

	[Fact]
	public void TwoHelpPanelsOpenedInTurnEndThePauseOnceBothAreClosed()
	{
		GameScene.Loaded();
		var help = Help();
		var pause = SingletonMonoBehaviour<PauseManager>.Instance;
		HelpPanelPrefab("0");
		EngineHost.Step(Frame);

		// The first panel sets the pause; the second opens while the first is still up.
		help.MakeHelpPanel("0");
		EngineHost.Step(Frame);
		Assert.True(pause.IsPause);
		help.MakeHelpPanel("0");
		var parent = (Transform)GameScene.Get(help, "helpPanelParent");
		// Both panels are closed in the same frame, and no pause may be left behind afterwards.
		foreach (var panel in parent.GetComponentsInChildren<HelpPanelView>(true)) panel.DestroyAction();
		EngineHost.Step(Frame);
		Assert.False(pause.IsPause);
	}

	[Fact]
	public void TheRoomLightFollowsTheTimeOfDayAndCloudOrRain()
	{
		var data = GameScene.Loaded().Data;
		// Day 1 at 8:00, with two colour entries per time of day for the two backgrounds.
		data.GameTime.SetTime(1, 8, 0);
		var backgrounds = new List<SpriteRenderer> { new GameObject("Back0").AddComponent<SpriteRenderer>(), new GameObject("Back1").AddComponent<SpriteRenderer>() };
		GameScene.Add<TimeAndWeatherScript>(t =>
		{
			t.MorningColor = new List<Color> { new Color(1f, 0f, 0f), new Color(0.5f, 0f, 0f) };
			t.NoonColor = new List<Color> { new Color(0f, 1f, 0f), new Color(0f, 0.5f, 0f) };
			t.EveningColor = new List<Color> { new Color(0f, 0f, 1f), new Color(0f, 0f, 0.5f) };
			t.NightColor = new List<Color> { new Color(1f, 1f, 0f), new Color(0.5f, 0.5f, 0f) };
			t.BackGroundImage = backgrounds;
		});
		// Under a clear sky at 8:00, the second background takes the first morning colour, (1, 0,
		// 0).
		Run(1.1f);
		Assert.Equal(new Color(1f, 0f, 0f), backgrounds[1].color);

		data.Weather = (int)WEATHER.RAIN;
		// Nine hours on is 17:00. Under rain both backgrounds take the second evening colour, (0,
		// 0, 0.5).
		data.AddTime(9 * 60);
		Run(1.1f);
		Assert.Equal(new Color(0f, 0f, 0.5f), backgrounds[0].color);
		Assert.Equal(new Color(0f, 0f, 0.5f), backgrounds[1].color);
	}

	[Fact]
	public void AHelpPanelClosedByAPadButtonAsThePadTakesOverEndsTheHelp()
	{
		GameScene.Main();
		GameScene.Add<OperationManager>();
		// Here the help view is parented under the manager, which itself sits under a UICanvas,
		// and the view is registered with UIManager.
		var help = GameScene.Add<HelpManager>(h =>
		{
			var view = new GameObject("HelpView");
			view.transform.SetParent(h.transform, false);
			GameScene.Set(h, "viewTop", view);
			GameScene.Set(h, "helpPanelParent", view.transform);
		}, new GameObject("UICanvas").transform);
		SingletonMonoBehaviour<UIManager>.Instance.AddSelfToList((GameObject)GameScene.Get(help, "viewTop"));
		HelpPanelPrefab("4a");
		EngineHost.Step(Frame);

		help.MakeHelpPanel("4a", true);
		EngineHost.Step(Frame);
		// The panel's animation is marked finished before the press. Action1 on the pad must then
		// close the panel and end both the help and the pause.
		help.GetComponentInChildren<AnimationChecker>().Finished();
		Pad.ActiveDevice.Action1.SetValue(1);
		EngineHost.Step(Frame);

		Assert.False(help.IsHelp);
		Assert.False(SingletonMonoBehaviour<PauseManager>.Instance.IsPause);
	}

	[Fact]
	public void TheWindowMasksFinishTurningWhenTimePassesAgainWithinTheHourType()
	{
		var data = GameScene.Loaded().Data;
		data.GameTime.SetTime(1, 8, 0);
		var view = GameScene.Add<WindowLightView>(w =>
		{
			w.lightSprite = GameScene.Child<SpriteRenderer>(w);
			w.rightMask = new GameObject("Right");
			w.leftMask = new GameObject("Left");
			w.subRightMask = new GameObject("SubRight");
			w.subLeftMask = new GameObject("SubLeft");
		});
		Run(0.1f);

		// Morning to evening turns the masks over 2 s; more time passes halfway through.
		data.AddTime(8 * 60);
		Run(0.5f);
		// Ten more minutes arrive 0.5 s into the 2 s turn, still within the same hour type. The
		// turn must finish anyway, with the right mask at 13.333 degrees and the left at 360 minus
		// that.
		data.AddTime(10);
		Run(2f);
		Assert.Equal(13.333f, view.rightMask.transform.eulerAngles.z, 2);
		Assert.Equal(360f - 13.333f, view.leftMask.transform.eulerAngles.z, 2);
	}
}
