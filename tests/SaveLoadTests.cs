/*
 * Exercises saving through the test controller and the save and load manager. Data is written per
 * slot in PlayerPrefs under SAVE_KEY plus the slot number, then read back with LoadData, counted,
 * split out of a single all-slots entry and shown as slots in the save window. Several tests write
 * PlayerPrefs directly, so slots are already occupied before the manager runs.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Xunit;

public class SaveLoadTests : EngineTest
{
	[Fact]
	public void NewGameSizesTheListsStartsTheFirstWeekAndTheTutorial()
	{
		var controller = GameScene.Main(-999);
		// Two frames after Main(-999), the new game is expected to have sized its lists and begun
		// the first week and the tutorial.
		EngineHost.Step(Frame);
		EngineHost.Step(Frame);

		var data = controller.Data;
		// NutList has 10 entries, RaceDataList 6 and HelpList 5, while the search and cooking
		// lists follow the master data's lengths.
		Assert.Equal(10, data.NutList.Count);
		Assert.Equal(6, data.RaceDataList.Count);
		Assert.Equal(TestMasterData.SearchMasterDataList.Count, data.SearchLevelList.Count);
		Assert.Equal(TestMasterData.SearchMasterDataList.Count, data.SearchSpotList.Count);
		Assert.Equal(TestMasterData.CookingMasterDataList.Count, data.CookCountList.Count);
		Assert.Equal(5, data.HelpList.Count);
		Assert.Equal(TestMasterData.MainMissionMasterDataList[0].ID, data.CurrentWeeklyData.MainMissionID);
		Assert.True(SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial);
		Assert.False(controller.IsLoading);
	}

	[Fact]
	public void ASaveInANewSlotLoadsBackWithItsRandomState()
	{
		var controller = GameScene.Main(-999);
		var manager = GameScene.SaveLoad();
		EngineHost.Step(Frame);
		// Slot 0 is taken beforehand, so NewSave must choose slot 1.
		PlayerPrefs.SetString(TestGameController.SAVE_KEY + 0, JsonUtility.ToJson(new TestGameData()));
		var data = controller.Data;
		data.Money = 123;
		data.AddTime(600);
		data.AddBag(new SweetsData(TestMasterData.CookingMasterDataList[1], 1));
		data.AddGuest(new CreatureData { ID = 402000 });
		data.MissionList.Add(new MissionData(TestMasterData.MissionMasterDataList[0]));
		// Seeding the generator fixes the random state that the save records.
		UnityEngine.Random.InitState(7);

		manager.NewSave();
		Assert.Equal(1, manager.SlotIndex);
		var window = (SaveLoadWindow)GameScene.Get(manager, "saveLoadWindow");
		// Ending the capture effect completes the save. The next random value is drawn only
		// afterwards, and the reloaded game must yield that same value.
		window.CaptureEffectEnd();
		float next = UnityEngine.Random.value;

		var slot = ((Transform)GameScene.Get(window, "slotContent")).GetComponentsInChildren<UI_SaveLoadSlot>().Single();
		// The slot label counts from one, so slot index 1 reads "2"; its image is a capture as
		// wide as the screen.
		Assert.Equal("2", ((Text)GameScene.Get(slot, "numberText")).text);
		Assert.Equal(Screen.width, ((Image)GameScene.Get(slot, "mainImage")).sprite.texture.width);

		// On a fresh engine and manager, Main(1) must bring back the money, game time, bag, guest,
		// mission and the week's main mission written to slot 1.
		EngineHost.Reset();
		GameScene.Manager();
		var loaded = GameScene.Main(1);
		Assert.True(loaded.IsLoading);
		Assert.Equal(next, UnityEngine.Random.value);
		Assert.Equal(123, loaded.Data.Money);
		Assert.Equal(data.GameTime.Total, loaded.Data.GameTime.Total);
		Assert.Equal(100001, loaded.Data.BagList[0].ID);
		Assert.Equal(402000, loaded.Data.GuestList.Single().ID);
		Assert.Equal(710000, loaded.Data.MissionList.Single().ID);
		Assert.Equal(data.CurrentWeeklyData.MainMissionID, loaded.Data.CurrentWeeklyData.MainMissionID);
	}

	[Fact]
	public void TheSaveWindowTitlesAndAsksInTheDictionarysWords()
	{
		GameScene.Main();
		var window = (SaveLoadWindow)GameScene.Get(GameScene.SaveLoad(), "saveLoadWindow");
		var message = GameScene.Child<Text>(window, "messageText");
		var title = GameScene.Child<Text>(window, "saveLoadTitleText");
		GameScene.Set(window, "messageText", message);
		GameScene.Set(window, "saveLoadTitleText", title);

		window.ChangeMode(true);
		Assert.Equal("Overwrite this save?", message.text);
		Assert.Equal("Save", title.text);
	}

	[Fact]
	public void SlotsAreCountedAndTheLowestFreeOneIsSavedInto()
	{
		string json = JsonUtility.ToJson(new TestGameData());
		// With slots 0, 1 and 3 filled, the count is 3 and the lowest free slot is 2, which reads
		// back as null.
		foreach (int slot in new[] { 0, 1, 3 }) PlayerPrefs.SetString(TestGameController.SAVE_KEY + slot, json);
		Assert.Equal(3, TestGameController.GetSaveDataCount());
		Assert.Equal(2, TestGameController.GetSaveableNumber());
		Assert.Null(TestGameController.LoadData<TestGameData>(2));
		Assert.NotNull(TestGameController.LoadData<TestGameData>(3));

		// Once every one of the MAX_SAVE_SLOT slots is filled, both the count and
		// GetSaveableNumber return 20.
		for (int slot = 0; slot < TestGameData.MAX_SAVE_SLOT; slot++) PlayerPrefs.SetString(TestGameController.SAVE_KEY + slot, json);
		Assert.Equal(20, TestGameController.GetSaveDataCount());
		Assert.Equal(20, TestGameController.GetSaveableNumber());
	}

	[Fact]
	public void AnOldAllSlotsSaveIsSplitIntoSlots()
	{
		// With nothing under the bare SAVE_KEY, splitting creates no slots.
		TestGameController.SplitSaveData();
		Assert.Equal(0, TestGameController.GetSaveDataCount());

		var all = new AllGameData();
		all.DataList.Add(new TestGameData { Money = 5 });
		all.DataList.Add(new TestGameData { Money = 6 });
		// Two saves sit under the bare key. Starting the scene and save manager splits them into
		// slots in order and deletes the bare key, so the second save (Money 6) lands in slot 1.
		PlayerPrefs.SetString(TestGameController.SAVE_KEY, JsonUtility.ToJson(all));
		GameScene.Main();
		GameScene.SaveLoad();

		Assert.False(PlayerPrefs.HasKey(TestGameController.SAVE_KEY));
		Assert.Equal(6, TestGameController.LoadData<TestGameData>(1).Money);
		Assert.Equal(2, TestGameController.GetSaveDataCount());
	}

	[Fact]
	public void DeletingAllDataEmptiesEverySlotAndTheVolumes()
	{
		GameScene.Main();
		var manager = GameScene.SaveLoad();
		PlayerPrefs.SetString(TestGameController.SAVE_KEY + 4, JsonUtility.ToJson(new TestGameData()));
		PlayerPrefs.SetFloat("BGM_VOLUME", 0.9f);

		// Slot 4 and the stored BGM volume of 0.9 are both wiped, and the volume falls back to
		// 0.5.
		manager.DeleteSaveData();

		Assert.Equal(0, TestGameController.GetSaveDataCount());
		Assert.Equal(0.5f, SingletonMonoBehaviour<AudioManager>.Instance.GetBGMVolume());
	}

	[Fact]
	public void TheTrueEndClearTurnsTheSlotScoreIntoViewers()
	{
		var controller = GameScene.Main();
		var manager = GameScene.SaveLoad();
		var window = (SaveLoadWindow)GameScene.Get(manager, "saveLoadWindow");
		// Slot 0 is drawn once before and once after SaveTrueEndClear, so the two slot views
		// differ only by that record.
		controller.Save(0);
		window.MakeNewSlot(0);
		controller.SaveTrueEndClear();
		window.MakeNewSlot(0);

		var slots = ((Transform)GameScene.Get(window, "slotContent")).GetComponentsInChildren<UI_SaveLoadSlot>();
		var scores = slots.Select(s => ((Text)GameScene.Get(s, "scoreText")).text).ToArray();
		// the newer slot goes on top
		Assert.StartsWith("Viewers", scores[0]);
		Assert.StartsWith("Score", scores[1]);
	}

	[Fact]
	public void ThePadHintsShowWhenThePadTakesOverAndTheStickPassesAnEmptyConfigSelection()
	{
		GameScene.Main();
		var operation = GameScene.Add<OperationManager>();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		var manager = GameScene.SaveLoad();
		var window = GameScene.Wire((SaveLoadWindow)GameScene.Get(manager, "saveLoadWindow"));
		window.ViewTop.AddComponent<CanvasGroup>();
		GameScene.Child<SwitchingText>((Button)GameScene.Get(window, "button_Save"));
		var select = (GameObject)GameScene.Get(window, "select");
		for (int i = 0; i < 2; i++) GameScene.Child<Image>(select.transform);
		for (int i = 0; i < 4; i++) GameScene.Child<Image>(((GameObject)GameScene.Get(window, "radio")).transform);
		// The pad hint selector starts hidden when the window opens.
		window.gameObject.SetActive(true);
		EngineHost.Step(Frame);
		Assert.False(select.activeSelf);

		// Moving the left stick switches the operation to Controller and reveals the selector.
		InControl.InputManager.ActiveDevice.LeftStick.X = 1f;
		EngineHost.Step(Frame);
		Assert.Equal(Operation.Controller, operation.Operation);
		Assert.True(select.activeSelf);

		// the config view with nothing selected (a click on empty space) and the stick held right
		manager.ModeIndex = 2;
		EngineHost.Step(Frame);
		EventSystem.current.SetSelectedGameObject(null);
		// ControllerConfig is private, so it is called through reflection. With no selected object
		// it must return normally and leave the BGM slider at the audio manager's volume.
		typeof(SaveLoadWindow).GetMethod("ControllerConfig", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, null);
		Assert.Equal(SingletonMonoBehaviour<AudioManager>.Instance.GetBGMVolume(), ((Slider)GameScene.Get(window, "bgmSlider")).value);
	}
}
