/*
 * Drives the sample book's section-2 dice links and section-3 popup links through TestGame's
 * scripted commands, then checks the screen text and the character's inventory items. Most tests
 * start with openSection, which opens a fresh adventure at the wanted section and reseeds Random.
 * They find links by their record text through link and check that the blocked state and the
 * collider agree through assertActive. The last few tests build link objects from a TestGame
 * record and call rollDidCompleteWithTotal or applyTrade directly, which checks the arithmetic
 * without going through the popups.
 */
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Dice, popup and special links of the sample book: section 2 holds a link of each dice kind, section 3
/// the item, trade, input, riddle and linkClass links. Each is clicked from the start, its popup answered.
/// </summary>
public class LinkTests
{
	// A new adventure, then the section-1 link to section 2 (dice) or 3 (popups).
	static void openSection(int section)
	{
		newAdventure();
		// Section 1's active link index is the target section minus one, so openSection(3) clicks
		// "Autoplay_activeLink 2".
		run("click Autoplay_activeLink " + (section - 1));
		// Random is seeded after the section is open, so any roll made later in the test follows
		// the same sequence on every run.
		Random.seed = 5;
	}

	static BBStoryLinkAction link(string text)
	{
		// Objects named "parkedLink" are skipped so they cannot match a link's text. When nothing
		// matches this returns null, and a caller's .storyLink then throws, which fails the test.
		foreach (BBStoryLinkAction action in Object.FindObjectsOfType(typeof(BBStoryLinkAction)))
			if (action.gameObject.name != "parkedLink" && (string)action.storyLink.record["link"] == text) return action;
		return null;
	}

	static void assertActive(string text, bool active)
	{
		// A link counts as active only when both hold: its story link is not a block and its
		// collider takes clicks.
		Assert.Equal(!active, link(text).storyLink.isBlock());
		Assert.Equal(active, link(text).collider.enabled);
	}

	/// <summary>
	/// Each row gives the index of the section-2 link to click, that link's text, whether an intro
	/// popup comes before the throw, text expected in the result popup, and the item the roll
	/// leaves in the inventory.
	/// </summary>
	[Theory]
	[InlineData(2, "Roll two dice", false, "You rolled ", "roll2")]
	[InlineData(3, "Test your luck", true, "against your luck of 9", "luck2")]
	[InlineData(4, "Test your fitness", true, "against 7", "skill2")]
	[InlineData(5, "Climb the wall", false, " plus 7: ", "diff2")]
	[InlineData(6, "Roll your willpower", false, "your Willpower is now", "willpower")]
	[InlineData(7, "Pray for honour", false, "You rolled ", "mod2")]
	public void DiceLinkRollsShowsDiceAndResultThenBlocks(int index, string text, bool intro, string result, string item)
	{
		openSection(2);
		run("click Autoplay_activeLink " + index);
		if (intro)
		{
			// The luck and fitness rows first show this intro, which must be dismissed before any
			// die appears.
			Assert.Contains("PopupText: Roll against your skill.", screen());
			run("click AutoplayPopupButton_0");
		}
		string shown = screen();
		Assert.Contains("Die: ", shown);
		Assert.Contains(result, shown);
		run("click AutoplayPopupButton_0");
		Assert.True(character.carryingItem(item));
		// The "Die: " lines leave the screen once the result popup is confirmed, and the used link
		// then turns into a block.
		Assert.DoesNotContain("Die: ", screen());
		assertActive(text, false);
	}

	/// <summary>
	/// Each row gives the section-3 link index, the text typed into the popup's input, the popup
	/// text expected and the item carried afterwards.
	/// </summary>
	[Theory]
	[InlineData(2, "", "A battered medkit.", "medkit")]
	[InlineData(3, "", "You receive Relic / You give Bolter Rounds x2", "relic")]
	[InlineData(4, "Aurelius", "What is your name?", "named3")]
	[InlineData(5, "River", "What has a mouth but never speaks? / Hint: It flows.", "riddle3PASS")]
	[InlineData(6, "", "A warding sigil lies within.", "wardingSigil")]
	public void PopupLinkShowsItsPopupAndDoesItsWork(int index, string typed, string shown, string item)
	{
		openSection(3);
		// Every row sends the same three commands, so rows without an input field type an empty
		// string.
		run("click Autoplay_activeLink " + index, "click PopupInput", "type " + typed);
		Assert.Contains("PopupText: " + shown, screen());
		run("click AutoplayPopupButton_0");
		Assert.True(character.carryingItem(item));
		Assert.DoesNotContain("PopupText", screen());
		if (typed == "Aurelius") Assert.Equal("Aurelius", character.name());
	}

	[Fact]
	public void PassedRollsActivateTheirConditionalLinks()
	{
		openSection(2);
		assertActive("If you passed, go to", false);
		// A roll passes only when its total is under the stat (see the skill test below), so
		// raising fitness to 13 makes any two-dice total up to 12 a pass.
		character.inventoryItem("fitness").resetQuantity(13);
		// The first popup button dismisses the intro and the second confirms the result.
		run("click Autoplay_activeLink 4", "click AutoplayPopupButton_0", "click AutoplayPopupButton_0");
		Assert.True(character.carryingItem("skill2PASS"));
		assertActive("If you passed, go to", true);
		// The luck conditional stays blocked because only the fitness test was rolled.
		assertActive("If you were lucky, go to", false);
		run("click Autoplay_activeLink 7");
		Assert.Equal(8, BBGameController.instance.section.sectionID);
	}

	[Fact]
	public void QuickDiceGiveTheResultWithoutThrowing()
	{
		openSection(2);
		// The preference is set after the section opens and before the click, so this throw skips
		// the dice and the result appears straight away.
		PlayerPrefs.SetInt("BBQuickdiceOn", 1);
		run("click Autoplay_activeLink 2");
		Assert.DoesNotContain("Die: ", screen());
		// The popup's number matches roll2's quantity, so the item holds the rolled total.
		Assert.Contains("PopupText: You rolled " + character.inventoryItemQuantity("roll2") + ".", screen());
	}

	[Fact]
	public void SkillPassesUnderTheStatAndDifficultyAddsIt()
	{
		openSection(2);
		BBSkillLink skill = new BBSkillLink(record("gameID", "s", "statID", "fitness"));
		// The sample character's fitness is 7, as the "against 7" row shows. A total of 6 is under
		// it and adds sPASS, and 7 is not and adds sFAIL, so there is one of each.
		skill.rollDidCompleteWithTotal(6);
		skill.rollDidCompleteWithTotal(7);
		Assert.Equal(new[] { 1, 1 }, new[] { character.inventoryItemQuantity("sPASS"), character.inventoryItemQuantity("sFAIL") });
		// The difficulty link stores the total plus 7, the " plus 7: " in the dice row: 5 + 7 = 12
		// in item "d".
		new BBDifficultyLink(record("gameID", "d")).rollDidCompleteWithTotal(5);
		Assert.Equal(12, character.inventoryItemQuantity("d"));
	}

	[Fact]
	public void StatRollSetsAtLeastOnePerDiePlusBaseAndModRollStopsAtZero()
	{
		openSection(2);
		// Three dice can never total 1, so each die is raised to at least 1: 3 + base 2 = 5
		// willpower.
		new BBStatRollLink(record("gameID", "st", "statID", "willpower", "base", 2.0, "dice", 3.0)).rollDidCompleteWithTotal(1);
		Assert.Equal(5, character.inventoryItemQuantity("willpower"));
		// A multiplier of -2 makes the change negative, so Honour is held at 0, while the link's
		// own item "m" keeps the raw total 7.
		new BBModRollLink(record("gameID", "m", "modID", "Honour", "base", 1.0, "multiplier", -2.0)).rollDidCompleteWithTotal(7);
		Assert.Equal(0, character.inventoryItemQuantity("Honour"));
		Assert.Equal(7, character.inventoryItemQuantity("m"));
	}

	[Fact]
	public void TradeNeedsTheGoodsStopsAtItsCapAndCancelKeepsThem()
	{
		openSection(3);
		// Popup button 1 cancels the trade: the 12 rounds stay and the link stays active.
		run("click Autoplay_activeLink 3", "click AutoplayPopupButton_1");
		Assert.Equal(12, character.inventoryItemQuantity("bolterAmmo"));
		assertActive("Trade ammunition", true);
		// Button 0 accepts the trade: 12 - 2 = 10 rounds and one relic, after which the link
		// blocks.
		run("click Autoplay_activeLink 3", "click AutoplayPopupButton_0");
		Assert.Equal(new[] { 10, 1 }, new[] { character.inventoryItemQuantity("bolterAmmo"), character.inventoryItemQuantity("relic") });
		assertActive("Trade ammunition", false);
		// With the relic gone and only 1 of the 2 rounds the trade takes, the link stays inactive.
		character.dropItemWithID("relic", 1);
		character.inventoryItem("bolterAmmo").resetQuantity(1);
		Assert.False(link("Trade ammunition").storyLink.isActiveFor(character));
	}

	[Fact]
	public void ItemLinkGivesUpToItsPickupsAllowed()
	{
		openSection(3);
		// Declining the item popup leaves no medkit.
		run("click Autoplay_activeLink 2", "click AutoplayPopupButton_1");
		Assert.False(character.carryingItem("medkit"));
		BBItemLink twice = new BBItemLink(record("gameID", "medkit", "qty", 2.0, "pickupsAllowed", 2.0));
		// Each allowed pickup gives 2, so the first two calls give 4 and the third adds nothing,
		// leaving the link inactive.
		for (int i = 0; i < 3; i++) twice.applyTrade(character);
		Assert.Equal(4, character.inventoryItemQuantity("medkit"));
		Assert.False(twice.isActiveFor(character));
	}

	[Fact]
	public void RiddleShowsHintsAsGuessesGrowAndFailsAfterTheLast()
	{
		openSection(3);
		// A wrong guess keeps the popup open and changes the hint, and no riddle3 item is given
		// yet.
		run("click Autoplay_activeLink 5", "click PopupInput", "type mountain", "click AutoplayPopupButton_0");
		Assert.Contains("PopupText: What has a mouth but never speaks? / Hint: It has banks.", screen());
		Assert.False(character.carryingItem("riddle3"));
		// After two more wrong guesses the riddle fails and adds riddle3FAIL. The "answered"
		// conditional opens on a fail as well.
		run("click PopupInput", "type stone", "click AutoplayPopupButton_0", "click PopupInput", "type sea", "click AutoplayPopupButton_0");
		Assert.True(character.carryingItem("riddle3FAIL"));
		Assert.False(character.carryingItem("riddle3PASS"));
		assertActive("If you answered, go to", true);
	}

	[Fact]
	public void InputLeftEmptyGivesTheDefaultName()
	{
		openSection(3);
		// Confirming without typing a name gives the default name "Brother".
		run("click Autoplay_activeLink 4", "click AutoplayPopupButton_0");
		Assert.Equal("Brother", character.name());
	}
}
