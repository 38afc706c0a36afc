using System;
using UnityEngine;
using Xunit;

public class FoundationTests
{
	static BBGameController game { get { return BBGameController.instance; } }
	static BBConfigManager config { get { return BBConfigManager.instance; } }

	static void send(string message, object argument)
	{
		GameObject.Find("_SCENE_CONTROL").SendMessage(message, argument);
	}

	// ---- the jobs, through the program ----

	[Fact]
	public void StartShowsMainMenuWithSceneControl()
	{
		TestGame.boot();
		Assert.NotNull(GameObject.Find("_SCENE_CONTROL"));
		Assert.Equal("mainMenu", Application.loadedLevelName);
		Assert.Equal("en", PlayerPrefs.GetString("au.com.privivel.language"));
		Assert.Contains("New Adventure", TestGame.screen());
		TestGame.run("quit");
		Assert.DoesNotContain(TestGame.log, line => line.Contains("Exception"));
	}

	[Fact]
	public void NewAdventureStartsSectionOneWithTheStartingGear()
	{
		TestGame.boot();
		TestGame.run("click NewAdventure");
		Assert.Equal("GamePage", Application.loadedLevelName);
		Assert.Equal(1, game.section.sectionID);
		Assert.Equal(4, game.character.inventoryItemQuantity("weaponsskill"));
		Assert.True(game.character.carryingItem("CharacterFullyCreated"));
		Assert.Contains("The Sample Crusade", TestGame.screen());
	}

	[Fact]
	public void ContinueRestoresWhatQuitSectionChangeAndPauseSaved()
	{
		string data = TestGame.boot();
		TestGame.run("click NewAdventure", "quit");
		TestGame.boot(data);
		TestGame.run("click Continue");
		Assert.True(game.character.carryingItem("CharacterFullyCreated"));
		TestGame.run("click Autoplay_activeLink 2");
		TestGame.boot(data);
		TestGame.run("click Continue");
		Assert.Equal(3, game.section.sectionID);
		Assert.Contains("Traders and seers", TestGame.screen());
		game.character.pickupItemWithID("relic", 1);
		send("OnApplicationPause", true);
		TestGame.boot(data);
		TestGame.run("click Continue");
		Assert.True(game.character.carryingItem("relic"));
	}

	[Fact]
	public void GoBackOneStepRestoresThePreviousSection()
	{
		TestGame.boot();
		TestGame.run("click NewAdventure", "click Autoplay_activeLink 4", "click Autoplay_activeLink 2");
		Assert.Equal(8, game.section.sectionID);
		Assert.Contains("ARCHIVE #5", TestGame.run("click GoBack", "screen"));
		Assert.Equal(5, game.section.sectionID);
		Assert.True(game.character.visitedSection(5));
		Assert.False(game.character.visitedSection(8));
		Assert.False(game.character.carryingItem("ration"));
		Assert.Equal(2, game.character.stepNumber());
	}

	[Fact]
	public void OldEngineSavesImportAsAutosaveAndBookmarks()
	{
		TestGame.boot();
		send("createNewCharacterSaveFromRaw", "{\"BBAutosaveBookmarkNameKey\":{\"inventory\":[{\"gameID\":\"currentSectionID\",\"value\":5},"
			+ "{\"gameID\":\"playerName\",\"value\":\"Tarik\"},{\"gameID\":\"DifficultyLevelNovice\"},{\"gameID\":\"luck\",\"qty\":7,\"slots\":0}],"
			+ "\"stashed\":[{\"gameID\":\"chainsword\",\"qty\":1,\"slots\":0}]},\"Old bookmark\":{\"inventory\":[],\"stashed\":[]}}");
		TestGame.run("click Continue");
		Assert.Equal(5, game.section.sectionID);
		Assert.Equal("Tarik", game.character.name());
		Assert.Equal(7, game.character.inventoryItemQuantity("luck"));
		Assert.True(game.character.carryingItem("chainsword"));
		Assert.True(game.character.carryingItem("DifficultyLevelCasual"));
		Assert.True(game.character.carryingItem("canUseBackButton"));
		Assert.True(game.saveGameController.saveGameNames().Contains("Old bookmark"));
	}

	[Fact]
	public void StoreLanguageLoadsThePrefixedBookAndItsConfig()
	{
		Environment.SetEnvironmentVariable("GAMEBOOK_STEAM_LANGUAGE", "french");
		try { TestGame.boot(); }
		finally { Environment.SetEnvironmentVariable("GAMEBOOK_STEAM_LANGUAGE", null); }
		Assert.Equal("fr", PlayerPrefs.GetString("au.com.privivel.language"));
		TestGame.run("click NewAdventure");
		Assert.Equal("fr_sampleBook", game.bookName);
		Assert.Contains("La Croisade Exemple", TestGame.screen());
		Assert.Equal("Marque-page <insert>", config.stringForKey("bookmark name"));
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
		Assert.Null(BBJSONParser.JsonDecode("{\"a\":1"));
		Assert.Null(BBJSONParser.JsonDecode("[1,]x"));
	}

	[Fact]
	public void SavesRoundTripAndStepSavesStayOutOfTheBookmarkList()
	{
		TestGame.boot();
		TestGame.run("click NewAdventure");
		BBSaveGamesController saves = game.saveGameController;
		game.character.stash();
		saves.autosaveCharacter(game.character, true);
		saves.saveCharacterWithName(game.character, "Mine");
		BBCharacter loaded = saves.loadSavedCharacter("BBAutosaveBookmarkNameKeyUNITY");
		Assert.Equal(4, loaded.inventoryItemQuantity("weaponsskill"));
		Assert.Equal(game.character.pickupIndex, loaded.pickupIndex);
		Assert.Equal(1, ((BBInventoryItem)loaded.stashedInventory["chainsword"]).quantity);
		Assert.Equal(1, saves.loadSavedCharacter("BBAutosaveBookmarkStep_1").stepNumber());
		Assert.Equal("Mine", names(saves));
		// a missing save gives a new character and keeps the saves
		Assert.Equal(0, saves.loadSavedCharacter("BBAutosaveBookmarkStep_9").stepNumber());
		Assert.Equal("Mine", names(saves));
	}

	[Fact]
	public void FiltersSkipWhatFollowsThemUntilTheNextFilter()
	{
		TestGame.boot();
		TestGame.run("click NewAdventure");
		Func<string, bool> filtered = value => { BBHashTable record = new BBHashTable(); record["value"] = value; return BBConfigManager.checkFilter(record); };
		Assert.False(filtered("none"));
		Assert.False(filtered("gearIssued"));
		Assert.True(filtered("gearIssued:2"));
		Assert.True(filtered("!gearIssued"));
		Assert.False(filtered("!relic:1"));
		game.changeSection(2);
		game.changeSection(1);
		Assert.Equal(4, game.character.inventoryItemQuantity("weaponsskill"));
	}

	[Fact]
	public void SectionConfigOverridesTheRootUntilTheNextSection()
	{
		TestGame.boot();
		TestGame.run("click NewAdventure");
		Assert.False(config.boolForKey("gwcombat tutorial"));
		Assert.Equal("Bookmark <insert>", config.stringForKey("bookmark name"));
		game.changeSection(741);
		game.section.applyConfigs();
		Assert.True(config.boolForKey("gwcombat tutorial"));
		Assert.Equal("Bookmark <insert>", config.stringForKey("bookmark name"));
		game.changeSection(1);
		game.section.applyConfigs();
		Assert.False(config.boolForKey("gwcombat tutorial"));
		config.addTempConfigEntries(table("gwcombat tutorial", "yes"));
		Assert.False(config.boolForKey("gwcombat tutorial"));
	}

	[Fact]
	public void ChangeLanguagePrefixesTheBookName()
	{
		TestGame.boot();
		config.changeLanguage("fr");
		Assert.Equal("fr_sampleBook", BBGameController.bookWithName("sampleBook").bookName);
		config.changeLanguage("en");
		BBGameController.loadMainBook();
		Assert.Equal("sampleBook", game.book.bookName);
	}

	static string names(BBSaveGamesController saves)
	{
		string joined = "";
		foreach (string name in saves.saveGameNames()) joined += (joined.Length > 0 ? "," : "") + name;
		return joined;
	}

	static BBHashTable table(string key, object value)
	{
		BBHashTable t = new BBHashTable();
		t[key] = value;
		return t;
	}
}
