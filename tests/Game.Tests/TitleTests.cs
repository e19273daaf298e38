// The boot scenes, the title menu and its extras, the customize screen, buying gas caps and the local scores.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test, so the constructor and Dispose wrap each test in its
/// own output capture.
/// </summary>
public class TitleTests : IDisposable
{
	readonly List<string> printed = new List<string>();

	public TitleTests()
	{
		Host.Output += printed.Add;
	}

	public void Dispose()
	{
		// printed.Add gives a new delegate, but delegates with the same target and method are
		// equal, so this removes the one added in the constructor.
		Host.Output -= printed.Add;
	}

	static void Menu()
	{
		Start.Title();
		Start.UntilShows("Menu: Quit", 10);
	}

	// The menu, then the customize screen once its icons have slid in.
	static void Customize(int gasCaps = 0)
	{
		Menu();
		OpenCustomize(gasCaps);
	}

	/// <summary>
	/// The caps are given before Customize is tapped; after the first icon shows, two more seconds
	/// are waited.
	/// </summary>
	static void OpenCustomize(int gasCaps)
	{
		CharacterManager.i.GiveGasCaps(gasCaps);
		Assert.True(Commands.Tap("Customize"));
		Start.UntilShows("Button: Rider Icon 1", 3);
		Commands.Wait(2);
	}

	/// <summary>
	/// Unlike Start.Shows, these helpers fail the test and print the whole screen.
	/// </summary>
	static void Shows(string text)
	{
		Assert.True(Start.Shows(text), "doesn't show \"" + text + "\"\n" + string.Join("\n", Commands.Screen()));
	}

	static void Tap(string name)
	{
		Assert.True(Commands.Tap(name), name + " is not on screen\n" + string.Join("\n", Commands.Screen()));
	}

	[Fact]
	public void BootGoesFromWarningThroughIntroToTitleOnTimers()
	{
		Start.Scene("Warning");
		// Still on Warning after 8.5 seconds and on Intro within one more second, so the warning
		// timer lies between the two.
		Commands.Wait(8.5f);
		Assert.Equal("Warning", Application.loadedLevelName);
		Start.Until(() => Application.loadedLevelName == "Intro", 1, "the warning never led to the intro");
		Start.Until(() => Application.loadedLevelName == "Title", 8.5f, "the intro never led to the title");

		Start.Scene("WhatsNew");
		Start.Until(() => Application.loadedLevelName == "Intro", 7.5f, "what's new never led to the intro");
		Commands.TapScreen(new Vector3(240, 160, 0));
		// Checked right after the tap, so the tap skips the intro at once.
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void PlayShowsTheGameTypesAndBackReturnsThenQuitAndEscapeEnd()
	{
		Menu();
		Tap("Play");
		Start.UntilShows("Menu: Multiplayer", 3);
		Assert.True(Start.Shows("Menu: Arcade") && Start.Shows("Menu: Police Outrun") && !Start.Shows("Menu: Play"));
		Commands.Wait(1.5f);
		// The back button is the GUI button with empty text.
		Assert.True(Commands.TapGui(""));
		Start.UntilShows("Menu: Quit", 3);
		Assert.False(Start.Shows("Menu: Arcade"));

		Tap("Quit");
		Assert.True(Host.QuitRequested);
		Start.Restart("Title");
		Commands.Hold("Escape", .1f);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void ChoosingAnUnlockedRiderSelectsItAndBackPutsItOnTheBike()
	{
		Start.Scene("Title");
		// Set in the first scene and read after the restart, as prefs from an earlier session
		// would be.
		PlayerPrefsx.SetIntArray("UnlockedCharacters", new int[] { 1001 });
		PlayerPrefs.SetInt("GasCaps", 1234);
		PlayerPrefs.SetInt("Boosts", 7);
		Start.Restart("Title");
		Start.UntilShows("Menu: Quit", 10);
		OpenCustomize(0);
		Shows("Button: Rider Icon 1 \"checked\" [Rusty]");
		// 1234 must show with a group separator as "1,234".
		Assert.True(Start.Shows("Text: 1,234") && Start.Shows("Text: 7"));

		Tap("Rider Icon 2");
		Shows("Button: Rider Icon 2 \"checked\" [Dixie]");
		Assert.Equal(1001, PlayerPrefs.GetInt("SelectedCharacterID"));
		Assert.Equal("1001 Music", MusicManager.i.audio.clip.name);
		Assert.True(MusicManager.i.audio.isPlaying);

		Assert.True(Commands.TapGui(""));
		Start.UntilShows("Menu: Quit", 3);
		Assert.Equal(1001, TitleManager.i.AnimatedMotorcycle.GetComponent<Motorcycle>().characterID);
		// Back must put rider 1001 on the title bike and bring back the title music.
		Assert.Equal("Title Music", MusicManager.i.audio.clip.name);
	}

	[Fact]
	public void UnlockingARiderAsksThenSpendsTheCapsAndSelectsIt()
	{
		Customize(600);
		Tap("Rider Icon 2");
		Shows("Text: 500");
		Tap("Unlock");
		Shows("Dialog: Get Character");
		Tap("Button 1");
		Commands.Step();
		Assert.False(DialogManager.visible);
		// 600 caps less the 500 shown for rider 2 leaves 100.
		Assert.Equal(100, PlayerPrefs.GetInt("GasCaps"));
		Assert.Equal("1001", PlayerPrefs.GetString("UnlockedCharacters"));
		Assert.Equal(1001, PlayerPrefs.GetInt("SelectedCharacterID"));
		Shows("Button: Rider Icon 2 \"checked\"");
		Assert.False(Start.Shows("Button: Unlock"));
	}

	[Fact]
	public void WithoutEnoughCapsUnlockLeadsToTheGasCapsDialog()
	{
		Customize(600);
		Tap("Next Type");
		Shows("Text: Legends");
		Tap("Rider Icon 1");
		Shows("Text: 20,000");
		Tap("Unlock");
		Shows("Dialog: Not Enough Gas Caps");
		Tap("Button 1");
		Commands.Step();
		Shows("Dialog: Buy Gas Caps");
		Assert.True(Start.Shows("\"1,000 Caps\"") && Start.Shows("\"10,000 Caps\"") && Start.Shows("\"100,000 Caps\"") && Start.Shows("\"No Thanks\""));
		// Refusing the purchase dialogs must leave the 600 caps untouched.
		Assert.Equal(600, CharacterManager.i.GasCaps);
	}

	[Fact]
	public void BikeAndOutfitButtonsCycleTheRidersSkins()
	{
		Customize();
		Tap("Customize Bike");
		Assert.Equal(1, PlayerPrefs.GetInt("BikeTexture-1000"));
		Assert.Equal("1000 Bike B", TitleManager.i.AnimatedMotorcycle.bikeRenderer.material.mainTexture.name);
		Tap("Customize Bike");
		// A second tap brings BikeTexture-1000 from 1 back to 0.
		Assert.Equal(0, PlayerPrefs.GetInt("BikeTexture-1000"));
		Tap("Customize Biker");
		Assert.Equal(1, PlayerPrefs.GetInt("BodyTexture-1000"));
		Assert.Equal("1000 Outfit B", TitleManager.i.AnimatedMotorcycle.bikerRenderer.material.mainTexture.name);

		Start.Restart("Title");
		Commands.Step();
		// One frame after the restart the saved outfit must already be on the title bike.
		Assert.Equal("1000 Outfit B", TitleManager.i.AnimatedMotorcycle.bikerRenderer.material.mainTexture.name);
	}

	[Fact]
	public void TheBoostTanksCategoryBuysTanksWithCaps()
	{
		Customize(6000);
		Tap("Next Type");
		Tap("Next Type");
		Shows("Text: - Boost Tanks -");
		Tap("Boost Icon 1");
		Shows("Dialog: Get Boosts");
		Tap("Button 1");
		// Icon 1 costs 500 caps (6000 to 5500) and brings the tanks to 13.
		Assert.Equal(5500, PlayerPrefs.GetInt("GasCaps"));
		Assert.Equal(13, PlayerPrefs.GetInt("Boosts"));
		Commands.Step();
		Tap("Boost Icon 2");
		Tap("Button 1");
		Assert.Equal(500, PlayerPrefs.GetInt("GasCaps"));
		// Icon 2 costs 5000 caps (5500 to 500) and adds 100 tanks (13 to 113).
		Assert.Equal(113, PlayerPrefs.GetInt("Boosts"));
		Commands.Step();
		Shows("Text: 113");
	}

	[Fact]
	public void BuyingGasCapsGivesThemOnlyWhenTheStoreIsPaid()
	{
		Customize(100);
		Tap("Next Type");
		Tap("Next Type");
		Tap("Boost Icon 1");
		Shows("Dialog: Not Enough Gas Caps");
		Tap("Button 1");
		Commands.Step();
		// The first Button 1 led from Not Enough Gas Caps to Buy Gas Caps; this one picks the
		// first pack, which must fail and give nothing.
		Tap("Button 1");
		Commands.Wait(.2f);
		Assert.Contains("purchaseFailedEvent: 1k_gas_caps", printed);
		Assert.Equal(100, CharacterManager.i.GasCaps);

		IABAndroidManager.SimulatePaidPurchase("1k_gas_caps");
		Commands.Step();
		// Only a paid purchase adds its 1000 caps: 100 becomes 1100.
		Assert.Equal(1100, PlayerPrefs.GetInt("GasCaps"));
		Shows("Text: 1,100");
	}

	[Fact]
	public void TitleExtrasMuteOpenLinksShowCapsOpenTheShopAndGoFullscreen()
	{
		Start.Scene("Title");
		PlayerPrefs.SetInt("GasCaps", 4321);
		Start.Restart("Title");
		Start.UntilShows("Button: Mute Button", 10);
		// 4321 must show as "4,321".
		Shows("Button: Gas Caps \"4,321\"");
		Assert.True(MusicManager.i.audio.isPlaying);

		Tap("Twitter Button");
		Tap("Facebook Button");
		Tap("PocketChange Button");
		Tap("Fullscreen Button");
		Assert.Contains("Open URL: http://www.twitter.com/examplestudioapps", printed);
		Assert.Contains("Open URL: http://www.facebook.com/exampleroadgame", printed);
		Assert.Contains("PocketChange (test mode): shop", printed);
		Assert.True(UnityEngine.Screen.fullScreen);

		Tap("Mute Button");
		Assert.False(MusicManager.i.audio.isPlaying);
		Start.Restart("Title");
		Commands.Wait(1);
		// Mute must be saved and still hold after a restart.
		Assert.True(MusicManager.i.Muted);
		Assert.False(MusicManager.i.audio.isPlaying);
	}

	[Fact]
	public void LocalScoresShowsTheBestReportedScore()
	{
		Menu();
		LeaderboardManager.i.ReportScore(900, "CLOSE_CALLS");
		LeaderboardManager.i.ReportScore(1500, "CLOSE_CALLS");
		Tap("Local Scores");
		Assert.Contains("Leaderboard motorcycle.close_calls:", printed);
		// Of the two reports only the best, 1500, is listed.
		Assert.Contains("1. Player 1500", printed);
	}

	[Fact]
	public void UnlockOnAnUnlockedRiderAndArrowsPastTheLastCategoryAreHarmless()
	{
		Customize(600);
		// Commands.Tap rather than Tap, so a missing Unlock button does not fail the test.
		Commands.Tap("Unlock");
		Assert.False(DialogManager.visible);
		Assert.Equal(600, CharacterManager.i.GasCaps);

		Tap("Previous Type");
		// Previous from the first category must go round to Boost Tanks, and Next from there back
		// to Street.
		Shows("Text: - Boost Tanks -");
		Tap("Next Type");
		Shows("Text: Street");
		Shows("Button: Rider Icon 1 \"checked\" [Rusty]");
	}
}
