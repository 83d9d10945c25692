/*
 * These tests drive the adventure system frame by frame and check what the player would see and
 * hear. Most tests build a scene with GameScene.Loaded or GameScene.Main and step one frame. They
 * then start a scenario or command, advance time with Run, and check private fields read by name
 * through GameScene.Get. The static helpers read those fields: the first entry of balloonList, the
 * viewTop root, and the clip on BgmAudioSource. That clip is compared by reference with the one
 * CacheMainBgm put in the audio cache.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AdventureTests : EngineTest
{
	const string MainBgm = "CGM3_Treehouse_AUTUMN_FULL_Loop";

	/// <summary>The main music's clip, in the audio cache as if its bundle had loaded.</summary>
	static AudioClip CacheMainBgm()
	{
		var clip = new AudioClip { name = MainBgm };
		// The key is the prefix followed by the lowercased clip name, so the entry is keyed as
		// _game/audio/bgm/cgm3_treehouse_autumn_full_loop.
		SingletonMonoBehaviour<AudioManager>.Instance.AudioDictionary.Add("_game/audio/bgm/" + MainBgm.ToLower(), clip);
		return clip;
	}

	static AudioClip PlayingBgm()
	{
		return ((AudioSource)GameScene.Get(SingletonMonoBehaviour<AudioManager>.Instance, "BgmAudioSource")).clip;
	}

	static Image LeftBalloon()
	{
		var text = (UI_AdventureText)GameScene.Get(SingletonMonoBehaviour<AdventureManager>.Instance, "UI_AdventureText");
		return ((List<Image>)GameScene.Get(text, "balloonList"))[0];
	}

	static GameObject AdventureView()
	{
		return (GameObject)GameScene.Get(SingletonMonoBehaviour<AdventureManager>.Instance, "viewTop");
	}

	[Fact]
	public void AScenarioRunsFromItsRowsToItsEnd()
	{
		var controller = GameScene.Loaded();
		var adventure = SingletonMonoBehaviour<AdventureManager>.Instance;
		var main = CacheMainBgm();
		EngineHost.Step(Frame);

		// The test steps 0.5 s in, then 3 s more. The second check, 3.5 s after the start, finds
		// the scenario over: the balloon is hidden, the bag and nut data have changed, the view is
		// closed and the cached main music is back.
		adventure.StartAdventure(600000);
		Run(0.5f);
		Assert.True(LeftBalloon().gameObject.activeSelf);
		Assert.Equal("I got a map!", LeftBalloon().GetComponentInChildren<SwitchingText>().text);
		// This is an exact float comparison, so the balloon's x has to be set to exactly 111.3.
		Assert.Equal(111.3f, LeftBalloon().transform.localPosition.x);
		Assert.True(adventure.IsAdventure);

		Run(3f);
		Assert.False(LeftBalloon().gameObject.activeSelf);
		Assert.Equal(2, controller.Data.BagList.Count(s => s.ID == TestMasterData.CookingMasterDataList[0].ID));
		Assert.Equal(3, controller.Data.NutList[1]);
		Assert.False(adventure.IsAdventure);
		Assert.False(AdventureView().activeSelf);
		// Assert.Same compares references, so this passes only if the clip playing is the very
		// object CacheMainBgm created.
		Assert.Same(main, PlayingBgm());
	}

	[Fact]
	public void ANewGamePlaysTheTutorialStepByStepToItsEnd()
	{
		// The scene comes from GameScene.Main rather than Loaded, and no StartAdventure call
		// follows, so the tutorial asserted below begins without one.
		GameScene.Main();
		var adventure = SingletonMonoBehaviour<AdventureManager>.Instance;
		var main = CacheMainBgm();
		EngineHost.Step(Frame);
		Run(0.5f);
		Assert.True(adventure.IsTutorial);
		Assert.Equal("Welcome", LeftBalloon().GetComponentInChildren<SwitchingText>().text);

		// The checks fall 0.5 s, 3 s and 5 s after the first frame: first the "Welcome" line, then
		// "Let's start", then the tutorial has ended.
		Run(2.5f);
		Assert.True(adventure.IsTutorial);
		Assert.Equal("Let's start", LeftBalloon().GetComponentInChildren<SwitchingText>().text);

		Run(2f);
		Assert.False(adventure.IsTutorial);
		Assert.False(adventure.IsAdventure);
		Assert.False(AdventureView().activeSelf);
		Assert.Same(main, PlayingBgm());
	}

	[Fact]
	public void TheGameClearShowsItsWindowKeepsTheMusicOffAndGoesBackToTheTitle()
	{
		GameScene.Loaded();
		// The window is built by hand and starts inactive, so the later activeSelf check shows
		// that clearing the game opened it. Its viewTop and Text child are filled in, and it is
		// put into GameClearManager's gameClearWindow field by name.
		var windowTop = new GameObject("GameClearWindow");
		windowTop.SetActive(false);
		var window = windowTop.AddComponent<GameClearWindow>();
		GameScene.Set(window, "viewTop", windowTop);
		GameScene.Child<SwitchingText>(window, "Text");
		GameScene.Set(SingletonMonoBehaviour<GameClearManager>.Instance, "gameClearWindow", window);
		var adventure = SingletonMonoBehaviour<AdventureManager>.Instance;
		CacheMainBgm();
		EngineHost.Step(Frame);

		adventure.StartAdventure(TestGameData.TRUEEND_EVENT_ID);
		Run(4f);
		// IsGameCrear is the property's own spelling.
		Assert.True(SingletonMonoBehaviour<GameClearManager>.Instance.IsGameCrear);
		Assert.True(windowTop.activeSelf);
		Assert.False(adventure.IsAdventure);
		// The music source's clip is null, not the cached main music, so the music stays off after
		// this scenario.
		Assert.Null(PlayingBgm());

		window.OnPointClick(new PointerEventData(null) { pointerId = (int)PointId.Mouse });
		Run(5.5f);
		// The click is a pointer event with the mouse's pointer id. 5.5 s later the title scene
		// must be among the scene requests.
		Assert.Contains("A01_Title", SceneManager.Requests);
	}

	[Fact]
	public void RowsParseBlankCellsAndAnyCaseMaskColorLandsInItsChannelsAndWaitClickGoesOnAtAClick()
	{
		var controller = GameScene.Loaded();
		var adventure = SingletonMonoBehaviour<AdventureManager>.Instance;
		var mask = (Image)GameScene.Get(adventure, "maskImage");
		EngineHost.Step(Frame);

		// GetItem "nut" with a blank reward cell, MaskColor 255,128,0,255 over 0.5 s, WaitClick
		adventure.StartAdventure(990110);
		Run(2f);
		Assert.Equal(3, controller.Data.NutList[1]);
		Assert.Equal(1f, mask.color.r);
		// The third argument compares to 3 decimal places, since 128/255 is about 0.50196 and not
		// exactly representable.
		Assert.Equal(128f / 255f, mask.color.g, 3);
		Assert.Equal(0f, mask.color.b);
		Assert.Equal(1f, mask.color.a);
		Assert.True(adventure.IsAdventure);

		// The button is down for one frame and up on the next. IsAdventure is checked only after
		// both, so the click counts once the release frame has run.
		Input.Press(KeyCode.Mouse0);
		EngineHost.Step(Frame);
		Input.Release(KeyCode.Mouse0);
		EngineHost.Step(Frame);
		Assert.False(adventure.IsAdventure);
	}

	[Fact]
	public void RainStartsAndStopsItsParticlesAndItsSpecialSoundOnASpecialSource()
	{
		var controller = GameScene.Loaded();
		var audio = SingletonMonoBehaviour<AudioManager>.Instance;
		var rainClip = new AudioClip { name = "se_rain" };
		((Dictionary<string, AudioClip>)GameScene.Get(audio, "_seDic")).Add(rainClip.name, rainClip);
		var particles = GameScene.Add<RainScript>(r =>
		{
			// The RainScript gets its ParticleSystem and a count of 45 by field name before its
			// first frame runs.
			GameScene.Set(r, "particleSystem", r.gameObject.AddComponent<ParticleSystem>());
			GameScene.Set(r, "count", 45f);
		}).GetComponent<ParticleSystem>();
		EngineHost.Step(Frame);
		// The first 4.5 s run under the starting weather. Each change of Weather gets another 4.5
		// s before its checks.
		Run(4.5f);

		controller.Data.Weather = 2;
		Run(4.5f);
		// Single throws unless exactly one AudioSource on the audio manager holds the rain clip,
		// so rain must use its own source, apart from the others.
		var rain = audio.GetComponents<AudioSource>().Single(s => s.clip == rainClip);
		Assert.True(rain.isPlaying);
		Assert.True(particles.isPlaying);

		controller.Data.Weather = 0;
		Run(4.5f);
		Assert.False(rain.isPlaying);
		Assert.Null(rain.clip);
		Assert.False(particles.isPlaying);
	}

	[Fact]
	public void AnImageShownRightAfterAnotherStaysShown()
	{
		GameScene.Loaded();
		var view = (UI_AdventureImage)GameScene.Get(SingletonMonoBehaviour<AdventureManager>.Instance, "UI_AdventureImage");
		var image = (Image)GameScene.Get(view, "image");
		EngineHost.Step(Frame);

		// Two SetImage rows of 1 s each: the second fades in while the first fades out.
		new CommandSetImage(AdventureImage.Sweets, 100000, 0f, 0f, 1f).DoCommand(() =>
			new CommandSetImage(AdventureImage.Sweets, 100001, 0f, 0f, 1f).DoCommand(() => { }));
		Run(1.6f);
		Assert.True(image.gameObject.activeSelf);
		Assert.Equal(1f, image.color.a);
		Assert.Equal("item_100001", image.sprite.name);
	}

	[Fact]
	public void AnAchievementRowOfAnotherNameLetsTheScenarioGoOn()
	{
		bool ended = false;
		// No frame is stepped before the assertion, so DoCommand has to call its callback before
		// it returns.
		new CommandSetArchivement(new AdventureMasterData.Param { parameter1 = "ACH_READ_SCENARIOALL" }).DoCommand(() => ended = true);
		Assert.True(ended);
	}
}
