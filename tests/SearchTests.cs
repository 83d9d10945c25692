/*
 * Tests the garden search. A shared constructor builds the search rules, the spot window and the
 * effect manager that the wrapper reads. Each test then calls the rules or the wrapper and checks
 * time, Hp, nuts, search levels, open spots or the true end in the game data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SearchTests : EngineTest
{
	readonly TestGameData data;
	readonly Wrap_SearchManager garden;
	readonly SearchManager search;
	readonly SearchSpotWindow window;

	/// <summary>The garden: the search wrapper with its rules and the spot window's parts the rules read.</summary>
	public SearchTests()
	{
		data = GameScene.Main().Data;
		search = GameScene.Add<SearchManager>();
		window = new GameObject("SearchSpotWindow").AddComponent<SearchSpotWindow>();
		window.gameObject.SetActive(false);
		window.gameObject.AddComponent<Animator>();
		window.gameObject.AddComponent<AnimationChecker>();
		GameScene.Set(window, "gurdObject", new GameObject("Guard"));
		// One image per search master entry, so the window's spot count matches the master data.
		GameScene.Set(window, "spotList", TestMasterData.SearchMasterDataList.Select(_ => GameScene.Child<Image>(window)).ToList());
		GameScene.Add<SearchEffectManager>(e =>
		{
			new GameObject("Patissier") { tag = "Player" };
			GameScene.Set(e, "GoalPointBase", new GameObject("GoalPoints"));
			GameScene.Set(e, "PatissierEffectObject", new GameObject("PatissierEffect"));
			GameScene.Set(e, "FaceFrontRenderer", GameScene.Child<SpriteRenderer>(e));
			GameScene.Set(e, "FaceSideRenderer", GameScene.Child<SpriteRenderer>(e));
		});
		garden = GameScene.Add<Wrap_SearchManager>(w =>
		{
			GameScene.Set(w, "searchManager", search);
			GameScene.Set(w, "searchSpotWindow", window);
		});
		EngineHost.Step(Frame);
	}

	[Fact]
	public void OneSearchCostsTimeAndHpGivesNutsAndExperience()
	{
		int before = data.GameTime.Total;

		// One search at spot 0 adds 100 to the time total, leaves Hp at 90, finds at least one nut
		// and raises that spot's level to 1.
		search.ActSearching(0);

		Assert.Equal(before + 100, data.GameTime.Total);
		Assert.Equal(90, data.Hp);
		Assert.True(data.NutList.Sum() > 0);
		Assert.Equal(1f, data.SearchLevelList[0]);
	}

	[Fact]
	public void FourSpotsAreOpenAndEachMapOpensOneMore()
	{
		// A new game opens only the first four of the nine spots.
		Assert.Equal(new[] { 1, 1, 1, 1, 0, 0, 0, 0, 0 }, data.SearchSpotList);

		// Holding item 200005 is expected to open the sixth spot within a frame, bringing the open
		// count to 5.
		data.AddItem(200005);
		EngineHost.Step(Frame);

		Assert.Equal(new[] { 1, 1, 1, 1, 0, 1, 0, 0, 0 }, data.SearchSpotList);
		Assert.Equal(5, garden.GetActiveSpotNumber());
	}

	[Fact]
	public void EachSearchToolCutsTimeAndCostByAnEighth()
	{
		// With items 200008 and 200011 both held, spot 1 adds 107 to the time total and leaves Hp
		// at 89.
		data.AddItem(200008);
		data.AddItem(200011);
		int before = data.GameTime.Total;

		search.AddTime(1);
		search.AddHp(1);

		Assert.Equal(before + 107, data.GameTime.Total);
		Assert.Equal(89, data.Hp);
	}

	[Fact]
	public void NutsAreFoundByLevelWeatherAndHour()
	{
		data.GameTime.SetTime(0, 9, 0);
		// At 9:00 and the starting level, spot 2 finds nothing. At level 10 it finds three of the
		// third kind and one of the fourth.
		Assert.Equal(new int[10], search.GetNutList(2));

		data.SearchLevelList[2] = 10f;
		Assert.Equal(new[] { 0, 0, 3, 1, 0, 0, 0, 0, 0, 0 }, search.GetNutList(2));

		// Cloud at the same hour and level finds nothing again.
		data.Weather = (int)WEATHER.CLOUD;
		Assert.Equal(new int[10], search.GetNutList(2));

		data.Weather = (int)WEATHER.STORM;
		data.GameTime.SetTime(0, 17, 0);
		var none = search.GetNutList(2);
		Assert.Equal(new int[10], none);
		// A storm at 17:00 finds nothing, and the relief call turns that all-zero list into one
		// nut of the third kind.
		Assert.Equal(new[] { 0, 0, 1, 0, 0, 0, 0, 0, 0, 0 }, search.Relief_GetNuts_AllZero(2, none));
	}

	[Fact]
	public void TheSearchLevelRisesWithExperience()
	{
		// Two points of experience leave the level at 1.001, and a third lifts it to 2.
		data.AddSearchExp(0, 1f);
		data.AddSearchExp(0, 1f);
		Assert.Equal(1.001f, data.SearchLevelList[0], 3);

		data.AddSearchExp(0, 1f);
		Assert.Equal(2f, data.SearchLevelList[0]);
	}

	[Fact]
	public void TheLastSpotStartsTheTrueEndOnceEveryMainMissionIsClear()
	{
		// Weekly entries for main missions 700100 and 700200 are added; while one stays uncleared,
		// the true end is refused.
		foreach (int id in new[] { 700100, 700200 })
			data.WeeklyDataList.Add(new WeeklyData(TestMasterData.MainMissionMasterDataList.Find(m => m.ID == id)));
		data.WeeklyDataList.ForEach(w => w.MainMissionClear = true);
		data.WeeklyDataList[1].MainMissionClear = false;
		Assert.False(garden.CheckTrueEndCondition());

		data.WeeklyDataList[1].MainMissionClear = true;
		Assert.True(garden.CheckTrueEndCondition());
		// The last spot is one below the window's maximum. Once its animation is marked finished,
		// the callback must run, a story must start and TRUEEND_KEY must be written.
		garden.SpotNumber = window.GetMaxSpotNumber() - 1;
		bool finished = false;
		garden.ActSearching(() => finished = true);
		window.GetComponent<AnimationChecker>().Finished();

		Assert.True(finished);
		Assert.True(SingletonMonoBehaviour<AdventureManager>.Instance.IsAdventure);
		Assert.True(PlayerPrefs.HasKey(TestGameData.TRUEEND_KEY));
	}

	[Fact]
	public void TheReturnEffectDarkensBurstsBrightensAndEnds()
	{
		ParticleSystem bomb = null;
		SpriteRenderer mask = null;
		var effect = GameScene.Add<ReturnEffectScript>(r =>
		{
			GameScene.Set(r, "mask", mask = GameScene.Child<SpriteRenderer>(r, "Mask"));
			GameScene.Set(r, "effectStagePanel", GameScene.Child<SpriteRenderer>(r, "Panel"));
			GameScene.Set(r, "particleList", new List<ParticleSystem> { GameScene.Child<ParticleSystem>(r) });
			GameScene.Set(r, "bombParticle", bomb = GameScene.Child<ParticleSystem>(r, "Bomb"));
			bomb.gameObject.AddComponent<ParticleChecker>();
		});
		EngineHost.Step(Frame);
		bool ended = false;
		effect.Show(0, () => ended = true);
		// After 2.5 s the mask is fully opaque. Once the burst reports it has stopped, 3.6 s more
		// must hide the mask and call the end action.
		Run(2.5f);
		Assert.Equal(1f, mask.color.a);

		// The burst has played out, as its particle system would report.
		bomb.GetComponent<ParticleChecker>().OnParticleSystemStopped();
		Run(3.6f);
		Assert.True(ended);
		Assert.False(mask.gameObject.activeSelf);
	}
}
