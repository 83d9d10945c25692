/*
 * Exercises cooking against the test game data: the cost in nuts, HP and time, the success roll
 * and the experience it gives, cookware that shortens the time, the cooking level, and the
 * new-recipe announcement. The constructor gives every test a main scene and a cooking manager.
 * The cook-end wrapper's private steps are reached through reflection, in the order the end of a
 * cook calls them. Random seeds are fixed so each roll has the same outcome on every run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CookingTests : EngineTest
{
	readonly TestGameController controller;
	readonly TestGameData data;
	readonly CookingManager cooking;

	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts with its own scene and
	/// manager.
	/// </summary>
	public CookingTests()
	{
		controller = GameScene.Main();
		data = controller.Data;
		cooking = GameScene.Add<CookingManager>();
	}

	/// <summary>
	/// Param has to be a reference type for the level assignment further down to compile, so that
	/// edit changes the row the game reads.
	/// </summary>
	static CookingMasterData.Param Recipe(int index) { return TestMasterData.CookingMasterDataList[index]; }

	[Fact]
	public void CookingTakesNutsHpAndTimeAndPutsTheSweetsInTheBag()
	{
		data.NutList[0] = 5;
		UnityEngine.Random.InitState(2);

		// Three cookies of recipe 0 take the nuts from 5 to 2, one nut of kind 0 each. Seed 2
		// makes the roll succeed, so three sweets of ID 100000 go into the bag and the recipe
		// enters the sweets memory.
		cooking.ActCooking(0, 3);

		Assert.Equal(2, data.NutList[0]);
		Assert.Equal(90, data.Hp);
		Assert.Equal(100, data.GameTime.Total);
		Assert.Equal(3, data.BagList.Count(s => s.ID == 100000));
		Assert.Contains(100000, data.SweetsMemoryList);
		Assert.Equal(2, data.CookingExp);
		Assert.EndsWith("Nut cookieを 3個 作りました", controller.PopupWindow.MessageWindow.Message.text);
	}

	[Fact]
	public void AFailedRollStillCostsButGivesOnlyTheFlatExperience()
	{
		data.NutList[0] = 1;
		data.NutList[2] = 2;
		Assert.Equal(0.84f, data.GetCookingRate(Recipe(2)), 3);
		// Seed 8 makes the roll fail against the 0.84 rate; the nuts are spent anyway and the bag
		// stays empty.
		UnityEngine.Random.InitState(8);

		cooking.ActCooking(2, 1);

		Assert.Equal(0, data.NutList[0] + data.NutList[2]);
		Assert.Equal(0, data.CountBag());
		Assert.Equal(Recipe(2).Exp, data.CookingExp);
		Assert.Equal(80, data.Hp);
	}

	[Fact]
	public void OwnedCookwareCutsTheCookingTime()
	{
		Assert.Equal(120, data.GetCookingTime(Recipe(1)));
		data.AddItem(200020);
		// Owning item 200020 takes recipe 1 from 120 to 100 minutes, and PayCost charges that
		// shorter time to the game clock.
		cooking.PayCost(Recipe(1), 1);
		Assert.Equal(100, data.GameTime.Total);
	}

	[Fact]
	public void TheCookingLevelFollowsThePlayerLevelTable()
	{
		Assert.Equal(1, data.CookingLv);
		data.CookingExp = 10;
		Assert.Equal(2, data.CookingLv);
		Assert.Equal(0.91f, data.GetCookingRate(Recipe(0)), 3);
		// Recipe 2 is 0.84 at level 1 in the failed-roll test and 0.87 here at level 2.
		Assert.Equal(0.87f, data.GetCookingRate(Recipe(2)), 3);
	}

	[Fact]
	public void ARecipeIsAnnouncedAsNewWhenItsTriggerCountIsReached()
	{
		var wrap = NutCookieCookedTwice();

		// This cook moves the count from 2 to 3, which reaches the trigger of 100002. Called again
		// with 3 as the count before, the trigger was already reached and nothing is new.
		Assert.Equal(new[] { 100002 }, CookOnce(wrap, 2).Select(r => r.ID));
		Assert.Equal(3, data.CookCountList[0]);
		Assert.Empty(CookOnce(wrap, 3));
	}

	[Fact]
	public void ARecipeUnlockedByItsTriggerAndByTheLevelTheCookGaveIsAnnouncedOnce()
	{
		var wrap = NutCookieCookedTwice();
		// The berry cake 30 levels above the cook: rate 0 until this cook's 2 exp bring level 3.
		Recipe(2).Level = 32;
		data.CookingExp = 28;
		Assert.Equal(0f, data.GetCookingRate(Recipe(2)));

		// Both the trigger and the level make 100002 new in the same cook, yet it is listed once.
		Assert.Equal(new[] { 100002 }, CookOnce(wrap, 2).Select(r => r.ID));
	}

	/// <summary>The cooking manager about to end a cook of the nut cookie, already cooked twice.</summary>
	Wrap_CookingManager NutCookieCookedTwice()
	{
		var wrap = GameScene.Add<Wrap_CookingManager>(w => GameScene.Set(w, "cookingManager", cooking));
		wrap.TargetCooking = Recipe(0);
		GameScene.Set(wrap, "resultSweets", new SweetsData(Recipe(0), 1));
		data.CookCountList[0] = 2;
		return wrap;
	}

	/// <summary>The end of a cook as the effect's finish calls it: pay, count, then the new-recipe check.</summary>
	List<CookingMasterData.Param> CookOnce(Wrap_CookingManager wrap, int countBefore)
	{
		// The rates are read before CookingAction, so the check gets the values from before this
		// cook's experience.
		var rates = TestMasterData.CookingMasterDataList.Select(c => data.GetCookingRate(c)).ToList();
		Call(wrap, "CookingAction");
		return (List<CookingMasterData.Param>)Call(wrap, "CheckNewRecipe", 0, countBefore, rates);
	}

	static object Call(object target, string method, params object[] args)
	{
		// GetMethod returns null for a name it cannot find, which makes Invoke throw; exceptions
		// thrown inside the method come back wrapped in a TargetInvocationException.
		return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
	}

	[Fact]
	public void TheCookScreenStartsWithNoRecipeAndFollowsTheHpOnceOneIsChosen()
	{
		var wrap = GameScene.Add<Wrap_CookingManager>(w =>
		{
			GameScene.Set(w, "cookingManager", cooking);
			var desc = GameScene.Child<CookingDescWindow>(w);
			// The description window starts inactive, as the screen expects it before a recipe is
			// chosen.
			desc.gameObject.SetActive(false);
			GameScene.Set(w, "descWindow", GameScene.Wire(desc));
		});
		var serif = GameScene.Add<UI_Cook>(u =>
		{
			GameScene.Wire(u);
			GameScene.Child<SwitchingText>((Image)GameScene.Get(u, "sweetsImage"));
			var nut = GameScene.Child<Image>(u);
			GameScene.Child<SwitchingText>(nut);
			((List<Image>)GameScene.Get(u, "nutList")).Add(nut);
		}).GetComponentsInChildren<SwitchingText>().Single(t => t.name == "serif");
		// UseDictionary makes the serif look its line up in the dictionary, which is why the
		// assertions compare translated text.
		serif.UseDictionary = true;
		EngineHost.Step(Frame);

		wrap.TargetCooking = Recipe(0);
		EngineHost.Step(Frame);
		Assert.Equal("Looks easy", serif.text);
		// HP equal to the recipe's cost already shows the shortage line, so the screen treats the
		// exact cost as too little.
		data.Hp = Recipe(0).Cost;
		EngineHost.Step(Frame);
		Assert.Equal("Not enough stamina", serif.text);
	}
}
