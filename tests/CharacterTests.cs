/*
 * Checks the inventory, bookmark and settings screens by running TestGame commands from a new
 * adventure and reading the rendered screen text and the character object. Some tests work on the
 * character directly, using pickupItem, useItem, dropItemWithID and BBInventorySorter, and then
 * confirm the result on screen. The ids helper turns item lists and save-name lists into string
 * arrays for order-sensitive equality checks. find and anyWord fetch scene objects so that audio
 * sources and laid-out text can be checked directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class CharacterTests
{
	static T find<T>(string name) where T : Component
	{
		// Returns the first T whose GameObject has the given name. First throws if there is none,
		// which fails the test.
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().First(c => c.name == name);
	}

	[Fact]
	public void J18_InventoryShowsStatsAndListsAndUsingAnItemChangesThem()
	{
		newAdventure();
		string inventory = run("click Inventory", "screen");
		// Each fragment must appear on the starting inventory screen: stats as current/maximum,
		// weapons joined by slashes, and the usable item with its count.
		foreach (string shown in new string[] { "PlayerName: Brother", "weaponsskillName: Weapon Skill:", "weaponsskill: 4", "wounds: 6/6",
			"luck: 9/9", "bolterAmmo: 12/12", "Damage: Bolter 2D6+1", "DamageDice: 2D6+1", "WeaponsList: Chainsword / Bolter",
			"ArmourList: Power Armour", "GearList: Bolter Rounds:12/12", "UseItem: Combat Stimm x2", "fitness: 7" })
		{
			Assert.Contains(shown, inventory);
		}
		// Each Combat Stimm adds one to fitness, 7 to 8 to 9. After the second use the item is
		// gone and the usable list shows its empty text.
		string used = run("click UseItem", "screen");
		Assert.Contains("fitness: 8", used);
		// The trailing newline checks that the x2 suffix is dropped once only one Stimm remains.
		Assert.Contains("UseItem: Combat Stimm\n", used);
		used = run("click UseItem", "screen");
		Assert.Contains("fitness: 9", used);
		Assert.Contains("UsableList: Nothing to use", used);
		Assert.DoesNotContain("PlayerName", run("click CloseInventory", "screen"));
		// Reopening the inventory shows that the raised fitness was kept.
		Assert.Contains("fitness: 9", run("click Inventory", "screen"));
	}

	[Fact]
	public void J19_BookmarkIsPlacedListedUsedAndTheLastOneLoaded()
	{
		newAdventure();
		// The bookmark is placed after following one link. It is listed as Bookmark #2, with two
		// of the allowance left.
		run("click Autoplay_activeLink", "click PlaceBookmark");
		string list = run("click Settings", "screen");
		Assert.Contains("Bookmark: Bookmark #2", list);
		Assert.Contains("BookmarkNote: Choose a bookmark to return to it. / 2 bookmarks remaining", list);
		// Following another link leaves that page. Using the bookmark must bring back ARCHIVE #2,
		// close settings and reset the page flipper to index 0.
		Assert.Contains("ARCHIVE #1", run("click CloseSettings", "click Autoplay_activeLink", "screen"));
		Assert.Contains("PopupText: Use Bookmark #2?", run("click Settings", "click Bookmark", "screen"));
		string used = run("click AutoplayPopupButton_0", "screen");
		Assert.Contains("ARCHIVE #2", used);
		Assert.Contains("A shrine of dice", used);
		Assert.DoesNotContain("SettingsTitle", used);
		Assert.Equal(0, (Object.FindObjectOfType(typeof(BBPageFlipper)) as BBPageFlipper).pageIndex);
		run("click Autoplay_activeLink");
		// One more link puts the game back in section 1, and LastBookmark must still reload the
		// bookmarked page.
		Assert.Equal(1, BBGameController.instance.section.sectionID);
		string last = run("click Settings", "click LastBookmark", "wait 2", "screen");
		Assert.Contains("ARCHIVE #2", last);
		Assert.Contains("A shrine of dice", last);
	}

	[Fact]
	public void J20_SettingsChangeFontSoundAndOptions()
	{
		newAdventure();
		string before = screen();
		// The font size starts at 10, and two FontLarger clicks make it 12 both in settings and on
		// a laid-out word.
		Assert.Equal(10, anyWord().textMesh.fontSize);
		string larger = run("click Settings", "click FontLarger", "click FontLarger", "screen");
		Assert.Contains("FontSize: Font size: 12", larger);
		Assert.Equal(12, anyWord().textMesh.fontSize);
		Assert.Contains("Font: sans", run("click FontSet", "screen"));
		Assert.StartsWith("Sans", anyWord().textMesh.font.name);
		string page = run("click CloseSettings", "screen");
		Assert.Contains("The Sample Crusade", page);
		Assert.Contains("ARCHIVE #1", page);
		// The page text must differ from before the changes, so the layout was redone with the new
		// font.
		Assert.NotEqual(before, page);
		AudioSource click = find<AudioSource>("ClickSound"), ambience = find<AudioSource>("Ambience");
		Assert.True(click.volume > 0 && ambience.isPlaying);
		// Turning both sound options off sets the click volume to 0 and stops the ambience.
		string off = run("click Settings", "click SoundEffects", "click Music", "screen");
		Assert.Contains("SoundEffects: Sound effects: Off", off);
		Assert.Contains("Music: Music: Off", off);
		Assert.Equal(0f, click.volume);
		Assert.False(ambience.isPlaying);
		run("click BackButtons", "click QuickDice", "click FreeRead", "click CloseSettings", "click Autoplay_activeLink");
		// Each option click toggles its PlayerPrefs integer. Back buttons end at 0, and quick dice
		// and free read end at 1.
		Assert.Equal(new int[] { 0, 1, 1 }, new string[] { "BBShowBackButtons", "BBQuickdiceOn", "BBFreeReadActive" }.Select(k => PlayerPrefs.GetInt(k)));
		string shrine = screen();
		// With back buttons off and free read on, the shrine page shows neither a back link nor a
		// <block tag.
		Assert.DoesNotContain("Back To 1", shrine);
		Assert.DoesNotContain("<block", shrine);
	}

	[Fact]
	public void BookmarksNeedAnAllowanceAndGetNumberedNames()
	{
		newAdventure();
		// Placing a bookmark on the first page saves nothing.
		run("click PlaceBookmark");
		Assert.Equal(0, BBGameController.instance.saveGameController.saveGameNames().Count);
		// Bookmarks on the same page get a count suffix: #2, then (2), then (3). With one left,
		// only one of the next two clicks saves, and the note says none remain.
		run("click Autoplay_activeLink", "click PlaceBookmark", "click PlaceBookmark");
		Assert.Contains("1 bookmark remaining", run("click Settings", "screen"));
		string none = run("click PlaceBookmark", "click PlaceBookmark", "screen");
		Assert.Equal(new string[] { "Bookmark #2", "Bookmark #2 (2)", "Bookmark #2 (3)" }, ids(BBGameController.instance.saveGameController.saveGameNames()));
		Assert.Contains("BookmarkNote: You have no bookmarks left.", none);
		// Carrying canHaveUnlimitedBookmarks lifts the limit, so the next click saves a fourth
		// name.
		character.pickupItemWithID("canHaveUnlimitedBookmarks", 1);
		Assert.Contains("Bookmark: Bookmark #2 (4)", run("click PlaceBookmark", "screen"));
	}

	[Fact]
	public void InventoryListsSortByPickupSkipHiddenAndShowEmptyText()
	{
		newAdventure();
		character.pickupAdHocItemWithID("secret", 1, 0);
		character.pickupItem(new BBInventoryItem("roll9", "roll", "roll9"));
		// Even with hidden and roll in the type list, the secret item and roll9 are left out, and
		// the weapons come in the order chainsword, bolter.
		Assert.Equal(new string[] { "chainsword", "bolter" }, ids(BBInventorySorter.filteredList(character, new string[] { "ranged", "melee", "hidden", "roll" })));
		// After the power armour is dropped and stats are refreshed, only the two weapons are
		// equipped and the armour list shows its empty text.
		character.dropItemWithID("powerArmour", 1);
		character.refreshStats();
		Assert.Equal(new string[] { "chainsword", "bolter" }, ids(BBInventorySorter.filteredList(character, new string[] { "equipped" })));
		Assert.Contains("ArmourList: No armour", run("click Inventory", "screen"));
	}

	[Fact]
	public void UsingAnItemGivesItsBonusWithinTheMaximumAndOnlyWhenCarried()
	{
		newAdventure();
		character.pickupItemWithID("medkit", 2);
		BBInventoryItem medkit = character.inventoryItem("medkit");
		// Using a medkit at full wounds keeps wounds at the maximum of 6 but still spends one
		// medkit.
		character.useItem(medkit);
		Assert.Equal(6, character.inventoryItemQuantity("wounds"));
		Assert.Equal(1, medkit.quantity);
		// Dropping 5 leaves 1 wound. Using the second usable item on screen raises wounds to 3 of
		// 6 and spends the last medkit, so Medkit leaves the list.
		character.dropItemWithID("wounds", 5);
		string used = run("click Inventory", "click UseItem 2", "screen");
		Assert.Contains("wounds: 3/6", used);
		Assert.Contains("UseItem: Combat Stimm x2", used);
		Assert.DoesNotContain("Medkit", used);
		// Using the held reference after the last medkit is gone adds nothing, and wounds stay 3.
		character.useItem(medkit);
		Assert.Equal(3, character.inventoryItemQuantity("wounds"));
	}

	[Fact]
	public void InventoryShowsWithoutADamageTemplateOrAHeldBonusTarget()
	{
		newAdventure();
		// Removes the damage display template and adds gear with bonusID psyker. A page change and
		// the inventory must still show the damage line and log no exception.
		BBConfigManager.instance.configuration.Remove("inventoryDisplay_damage");
		character.pickupItem(new BBInventoryItem(record("gameID", "psyHood", "type", "gear", "name", "Psy Hood", "quantity", 1.0, "preBonusQuantity", 1.0, "bonusID", "psyker", "bonusValue", 2.0)));
		Assert.Contains("ARCHIVE #2", run("click Autoplay_activeLink", "screen"));
		Assert.Contains("Damage: Bolter 2D6+1", run("click Inventory", "screen"));
		Assert.DoesNotContain(log, line => line.Contains("Exception"));
	}

	static string[] ids(BBArrayList list)
	{
		System.Collections.Generic.List<string> found = new System.Collections.Generic.List<string>();
		// Items give their gameID and anything else is cast to string, so a list holding any other
		// type throws InvalidCastException.
		foreach (object o in list) found.Add(o is BBInventoryItem ? ((BBInventoryItem)o).gameID : (string)o);
		return found.ToArray();
	}

	static BBLayoutWord anyWord()
	{
		// Returns whichever BBLayoutWord the scene finds first, or null if there is none.
		return Object.FindObjectOfType(typeof(BBLayoutWord)) as BBLayoutWord;
	}
}
