/*
 * Checks how the game language is taken from the Steam language string and how switching texts
 * read the dictionary. A boot that Steam refuses leaves the game in English, the first language
 * read is kept, and a formatted text keeps the language it was first read in.
 */
using System;
using Steamworks;
using UnityEngine;
using Xunit;

public class LanguageTests : EngineTest, IDisposable
{
	// The language is global: every test after these starts in English again.
	public new void Dispose()
	{
		SteamApps.Language = "english";
		LanguageInfo.IsInit = false;
		LanguageInfo.Language = new Language(LanguageType.English);
		base.Dispose();
	}

	[Fact]
	public void WithSteamRefusingTheBootLeavesTheGameInEnglish()
	{
		SteamApps.Language = "japanese";
		new GameObject("Boot").AddComponent<Boot>();
		EngineHost.Step(Frame);

		Assert.False(LanguageInfo.IsInit);
		Assert.Equal(LanguageType.English, LanguageInfo.Language.Type);
	}

	[Fact]
	public void TheSteamLanguageIsTakenOnceOnly()
	{
		SteamApps.Language = "schinese";
		LanguageInfo.SetLanguage();
		Assert.Equal(LanguageType.Chinese1, LanguageInfo.Language.Type);

		SteamApps.Language = "japanese";
		LanguageInfo.SetLanguage();
		// The second SetLanguage changes nothing once a language has been taken.
		Assert.Equal(LanguageType.Chinese1, LanguageInfo.Language.Type);
	}

	[Fact]
	public void TextKeepsTheLanguageOfItsFirstReadAndFormatFillsItsPlaces()
	{
		GameScene.Main();
		var text = GameScene.Add<SwitchingText>(t => t.UseDictionary = true);
		SteamApps.Language = "japanese";
		LanguageInfo.SetLanguage();

		text.Format("VISIT", "Usagi");
		Assert.Equal("Usagiが来店しました", text.text);

		LanguageInfo.Language = new Language(LanguageType.English);
		// After the switch to English the key still gives the template read before, and an unknown
		// key gives "NULL".
		Assert.Equal("{0}が来店しました", AddMasterData.GetText("VISIT"));
		Assert.Equal("NULL", AddMasterData.GetText("NO_SUCH_KEY"));
	}

	[Fact]
	public void ATextWithItsOwnDictionaryFormatsTheKeyItIsGiven()
	{
		var text = GameScene.Add<SwitchingText2ForSingle>(t =>
		{
			t.DictionaryBase = (Dictionary)MasterDataFiles.Load(typeof(Dictionary), "Dictionary");
			t.UseDictionary = true;
			t.Key = "SAVE";
		});

		// The key passed to Format wins over the Key set on the text.
		text.Format("VISIT", "Usagi");
		Assert.Equal("Usagi came to the shop", text.text);
	}
}
