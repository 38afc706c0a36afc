/*
 * Checks start-up, saving, section changes and configuration, first through whole-program runs
 * with TestGame and then by calling the JSON parser, the save controller, filters and the config
 * manager directly. game and config read the singletons on every access. send delivers a message
 * to the _SCENE_CONTROL object that start-up is expected to create. Several tests boot, quit or
 * pause, then boot again on the returned data path to check what was kept. Two tests change
 * process-wide state, an environment variable and the current culture, and restore it in finally
 * blocks.
 */
using System;
using UnityEngine;
using Xunit;
using static TestGame;

public class FoundationTests
{
	static BBGameController game { get { return BBGameController.instance; } }
	static BBConfigManager config { get { return BBConfigManager.instance; } }

	static void send(string message, object argument)
	{
		// GameObject.Find returns null when the object is missing, and the SendMessage call then
		// throws.
		GameObject.Find("_SCENE_CONTROL").SendMessage(message, argument);
	}

	// ---- the jobs, through the program ----

	[Fact]
	public void StartShowsMainMenuWithSceneControl()
	{
		boot();
		Assert.NotNull(GameObject.Find("_SCENE_CONTROL"));
		Assert.Equal("mainMenu", Application.loadedLevelName);
		// With no language set, start-up stores en.
		Assert.Equal("en", PlayerPrefs.GetString("au.com.privivel.language"));
		Assert.Contains("New Adventure", screen());
		run("quit");
		Assert.DoesNotContain(log, line => line.Contains("Exception"));
	}

	[Fact]
	public void NewAdventureStartsSectionOneWithTheStartingGear()
	{
		newAdventure();
		Assert.Equal("GamePage", Application.loadedLevelName);
		Assert.Equal(1, game.section.sectionID);
		// The starting gear includes weaponsskill 4.
		Assert.Equal(4, character.inventoryItemQuantity("weaponsskill"));
		Assert.True(character.carryingItem("CharacterFullyCreated"));
		Assert.Contains("The Sample Crusade", screen());
	}

	[Fact]
	public void ContinueRestoresWhatQuitSectionChangeAndPauseSaved()
	{
		string data = boot();
		// Three save points are checked in turn, each followed by a reboot and Continue: quitting
		// after a new adventure, following link 2 to section 3, and pausing after picking up a
		// relic.
		run("click NewAdventure", "quit");
		boot(data);
		run("click Continue");
		Assert.True(character.carryingItem("CharacterFullyCreated"));
		run("click Autoplay_activeLink 2");
		boot(data);
		run("click Continue");
		Assert.Equal(3, game.section.sectionID);
		Assert.Contains("Traders and seers", screen());
		character.pickupItemWithID("relic", 1);
		run("pause");
		boot(data);
		run("click Continue");
		Assert.True(character.carryingItem("relic"));
	}

	[Fact]
	public void GoBackOneStepRestoresThePreviousSection()
	{
		newAdventure();
		// Links 4 then 2 lead to sections 5 then 8. Going back one step returns to 5, forgets the
		// visit to 8 and leaves the step number at 2.
		run("click Autoplay_activeLink 4", "click Autoplay_activeLink 2");
		Assert.Equal(8, game.section.sectionID);
		Assert.Contains("ARCHIVE #5", run("click GoBack", "screen"));
		Assert.Equal(5, game.section.sectionID);
		Assert.True(character.visitedSection(5));
		Assert.False(character.visitedSection(8));
		Assert.False(character.carryingItem("ration"));
		Assert.Equal(2, character.stepNumber());
	}

	[Fact]
	public void OldEngineSavesImportAsAutosaveAndBookmarks()
	{
		boot();
		// A save in the older layout, mapping save names to inventory and stashed lists. Continue
		// loads the autosave entry, Novice becomes DifficultyLevelCasual, canUseBackButton is
		// added, and the other entry becomes a bookmark.
		send("createNewCharacterSaveFromRaw", "{\"BBAutosaveBookmarkNameKey\":{\"inventory\":[{\"gameID\":\"currentSectionID\",\"value\":5},"
			+ "{\"gameID\":\"playerName\",\"value\":\"Tarik\"},{\"gameID\":\"DifficultyLevelNovice\"},{\"gameID\":\"luck\",\"qty\":7,\"slots\":0}],"
			+ "\"stashed\":[{\"gameID\":\"chainsword\",\"qty\":1,\"slots\":0}]},\"Old bookmark\":{\"inventory\":[],\"stashed\":[]}}");
		run("click Continue");
		Assert.Equal(5, game.section.sectionID);
		Assert.Equal("Tarik", character.name());
		Assert.Equal(7, character.inventoryItemQuantity("luck"));
		Assert.True(character.carryingItem("chainsword"));
		Assert.True(character.carryingItem("DifficultyLevelCasual"));
		Assert.True(character.carryingItem("canUseBackButton"));
		Assert.True(game.saveGameController.saveGameNames().Contains("Old bookmark"));
	}

	[Fact]
	public void StoreLanguageLoadsThePrefixedBookAndItsConfigAndEnglishDropsThePrefix()
	{
		// The finally block clears the variable so that later boots are not read as French.
		Environment.SetEnvironmentVariable("GAMEBOOK_STEAM_LANGUAGE", "french");
		try { boot(); }
		finally { Environment.SetEnvironmentVariable("GAMEBOOK_STEAM_LANGUAGE", null); }
		Assert.Equal("fr", PlayerPrefs.GetString("au.com.privivel.language"));
		// french maps to the fr code, French achievement names, the fr_sampleBook and its config.
		Assert.Equal("Pilleur", BBAchievementController.instance.achievementWithGameID("achScavenger").shortName());
		run("click NewAdventure");
		Assert.Equal("fr_sampleBook", game.bookName);
		Assert.Contains("La Croisade Exemple", screen());
		Assert.Equal("Marque-page <insert>", config.stringForKey("bookmark name"));
		config.changeLanguage("en");
		// After switching to en, reloading the main book drops the fr_ prefix.
		BBGameController.loadMainBook();
		Assert.Equal("sampleBook", game.book.bookName);
	}

	// ---- the rules they rest on ----

	[Fact]
	public void JsonRoundTripsAndRejectsBadInput()
	{
		BBHashTable table = (BBHashTable)BBJSONParser.JsonDecode("{\"a\":[1.5,\"x\\\"y\",true,null,{\"b\":-2}],\"c\":\"\\u00e9\"}");
		BBArrayList list = (BBArrayList)table["a"];
		Assert.Equal(1.5, list[0]);
		Assert.Equal("x\"y", list[1]);
		Assert.Equal(-2.0, ((BBHashTable)list[4])["b"]);
		Assert.Equal("é", table["c"]);
		table["n"] = 3;
		BBHashTable again = (BBHashTable)BBJSONParser.JsonDecode(BBJSONParser.JsonEncode(table));
		Assert.Equal(3.0, again["n"]);
		Assert.Equal("x\"y", ((BBArrayList)again["a"])[1]);
		// An unclosed object and trailing text after a trailing comma both decode to null.
		Assert.Null(BBJSONParser.JsonDecode("{\"a\":1"));
		Assert.Null(BBJSONParser.JsonDecode("[1,]x"));
	}

	[Fact]
	public void SavesRoundTripAndStepSavesStayOutOfTheBookmarkList()
	{
		newAdventure();
		BBSaveGamesController saves = game.saveGameController;
		// Stashing before saving keeps the chainsword in the stashed inventory. The autosave
		// round-trip keeps stats and pickupIndex, and the step save loads but only Mine is listed.
		character.stash();
		saves.autosaveCharacter(character, true);
		saves.saveCharacterWithName(character, "Mine");
		BBCharacter loaded = saves.loadSavedCharacter("BBAutosaveBookmarkNameKeyUNITY");
		Assert.Equal(4, loaded.inventoryItemQuantity("weaponsskill"));
		Assert.Equal(character.pickupIndex, loaded.pickupIndex);
		Assert.Equal(1, ((BBInventoryItem)loaded.stashedInventory["chainsword"]).quantity);
		Assert.Equal(1, saves.loadSavedCharacter("BBAutosaveBookmarkStep_1").stepNumber());
		Assert.Equal("Mine", names(saves));
		// a missing save gives a brand new character and clears the saves
		Assert.Equal(0, saves.loadSavedCharacter("BBAutosaveBookmarkStep_9").stepNumber());
		Assert.Equal("", names(saves));
	}

	[Fact]
	public void FiltersSkipWhatFollowsThemUntilTheNextFilter()
	{
		newAdventure();
		// The expected results: none gives false, gearIssued false, gearIssued:2 true, !gearIssued
		// true, !relic:1 false.
		Func<string, bool> filtered = value => BBConfigManager.checkFilter(record("value", value));
		Assert.False(filtered("none"));
		Assert.False(filtered("gearIssued"));
		Assert.True(filtered("gearIssued:2"));
		Assert.True(filtered("!gearIssued"));
		Assert.False(filtered("!relic:1"));
		game.changeSection(2);
		game.changeSection(1);
		// Leaving section 1 and entering it again keeps weaponsskill at 4.
		Assert.Equal(4, character.inventoryItemQuantity("weaponsskill"));
	}

	[Fact]
	public void SectionConfigOverridesTheRootUntilTheNextSection()
	{
		newAdventure();
		Assert.False(config.boolForKey("gwcombat tutorial"));
		Assert.Equal("Bookmark <insert>", config.stringForKey("bookmark name"));
		// Section 741's configs turn gwcombat tutorial on but leave the root bookmark name.
		// Applying section 1's configs turns it off again.
		game.changeSection(741);
		game.section.applyConfigs();
		Assert.True(config.boolForKey("gwcombat tutorial"));
		Assert.Equal("Bookmark <insert>", config.stringForKey("bookmark name"));
		game.changeSection(1);
		game.section.applyConfigs();
		Assert.False(config.boolForKey("gwcombat tutorial"));
		// A temporary entry with lowercase yes still reads as false.
		config.addTempConfigEntries(record("gwcombat tutorial", "yes"));
		Assert.False(config.boolForKey("gwcombat tutorial"));
	}

	[Fact]
	public void DottedConfigNumbersReadTheSameUnderACommaCulture()
	{
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// Under de-DE, where the decimal separator is a comma, the dotted 0.2 must still read as
		// 0.2 and the page text must render. The finally block restores the previous culture even
		// if an assertion fails.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			newAdventure();
			Assert.Contains("Choose your path. Test your dice at <arrow_off> Meet the traders", screen());
			Assert.Equal(0.2f, config.floatForKey("minButtonScale"));
		}
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
	}

	static string names(BBSaveGamesController saves)
	{
		string joined = "";
		// Joins save names with commas, giving an empty string when there are none.
		foreach (string name in saves.saveGameNames()) joined += (joined.Length > 0 ? "," : "") + name;
		return joined;
	}
}
