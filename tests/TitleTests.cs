/*
 * Builds the title scene from its managers and checks where the start button leads, with and
 * without a saved game, and how an empty save slot is labelled.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : EngineTest
{
	/// <summary>The title scene: its UI manager, audio, save/load manager and the start button's view.</summary>
	static TitleUIView Title()
	{
		GameScene.Add<UIManager>();
		GameScene.Add<AudioManager>(a =>
		{
			GameScene.Set(a, "BgmAudioSource", a.gameObject.AddComponent<AudioSource>());
			GameScene.Set(a, "SeAudioSource", a.gameObject.AddComponent<AudioSource>());
		});
		// MasterDataFiles.Fill loads the controller's master data before the save/load manager is
		// added.
		GameScene.Add<TitleController>(t => MasterDataFiles.Fill(t));
		GameScene.SaveLoad();
		return GameScene.Add<TitleUIView>(v => GameScene.Set(v, "textStart", GameScene.Child<Text>(v)));
	}

	[Fact]
	public void WithoutSteamTheTitleQuitsAndItsStartOpensTheLoadWindowOnlyWhenASaveExists()
	{
		var view = Title();
		var window = (SaveLoadWindow)GameScene.Get(SingletonMonoBehaviour<SaveLoadManager>.Instance, "saveLoadWindow");

		// With no save yet, pressing start is expected to request quitting and leave the load
		// window inactive.
		view.TitleStartButton_OnClick();
		Run(1f);
		Assert.True(Application.isQuitRequested);
		Assert.False(window.Animator.GetBool("Active"));

		// After the engine is reset, a serialized TestGameData is written under slot key 0 before
		// the title is rebuilt, so a save now exists and start opens the load window instead.
		EngineHost.Reset();
		GameScene.Manager();
		PlayerPrefs.SetString(TestGameController.SAVE_KEY + 0, JsonUtility.ToJson(new TestGameData()));
		view = Title();
		window = (SaveLoadWindow)GameScene.Get(SingletonMonoBehaviour<SaveLoadManager>.Instance, "saveLoadWindow");
		view.TitleStartButton_OnClick();
		Run(1f);
		Assert.True(window.Animator.GetBool("Active"));
	}

	[Fact]
	public void AnEmptySlotOnTheTitleShowsItsNumber()
	{
		Title();
		var window = (SaveLoadWindow)GameScene.Get(SingletonMonoBehaviour<SaveLoadManager>.Instance, "saveLoadWindow");
		var slot = (UI_SaveLoadSlot)GameScene.Get(window, "slotPrefab");

		// A null save with index 3 still reports success and labels the slot one-based, so it
		// shows 4.
		Assert.True(slot.SetData(null, 3));
		Assert.Equal("4", ((Text)GameScene.Get(slot, "numberText")).text);
	}
}
