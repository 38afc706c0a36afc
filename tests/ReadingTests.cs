/*
 * Checks reading: how sections become pages, how arrow keys and links move between them, special
 * sections, the portrait layout, and the line-breaking rules. The first tests walk the sample book
 * through TestGame commands and compare screen text. The layout tests use layout, which replaces
 * the current section with a section 99 built from JSON tokens, forces a reflow and waits. lines()
 * then gathers the visible words, and left and right measure them in line coordinates. In these
 * sections the text spans from x 30 to the right margin at 400.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class ReadingTests
{
	/// <summary>
	/// Static, so it carries over between tests. The end-of-story test resets it before posting.
	/// </summary>
	static bool theEndPlayed;

	class EndWatcher : MonoBehaviour
	{
		/// <summary>
		/// Called by name when BBPlayTheEnd is posted to this watcher.
		/// </summary>
		void BBPlayTheEnd() { theEndPlayed = true; }
	}

	[Fact]
	public void J7_NewAdventureShowsSectionOneAsAPage()
	{
		newAdventure();
		string page = screen();
		Assert.Contains("ARCHIVE #1", page);
		// The newlines around each string check that these lines break exactly there on screen.
		Assert.Contains("\nThe Sample Crusade\n", page);
		Assert.Contains("\nThe drop pod lands in the ash wastes. Your squad is gone, and only\n", page);
		Assert.Contains("InlineImage0: <sampleImage>", page);
		Assert.Contains("Test your dice at <arrow_off> Meet the traders at <arrow_off>", page);
		Assert.DoesNotContain("servitor", page);
		BBInlineImage image = Object.FindObjectOfType(typeof(BBInlineImage)) as BBInlineImage;
		// The inline image is laid out at 200 by 150.
		Assert.Equal(new Vector2(200, 150), new Vector2(image.finalWidth, image.finalHeight));
	}

	[Fact]
	public void J8_ArrowKeysTurnPagesAndStopAtTheEnds()
	{
		newAdventure();
		string first = run("click Autoplay_activeLink 6", "screen");
		Assert.Contains("ARCHIVE #7", first);
		Assert.Contains("PageMarkerLeft: 1 / 3", first);
		Assert.Contains("Dust lies thick", first);
		Assert.Contains("The first shelf tells", first);
		Assert.DoesNotContain("The second shelf", first);
		string second = run("key RightArrow", "screen");
		Assert.Contains("PageMarkerLeft: 2 / 3", second);
		Assert.Contains("The second shelf", second);
		Assert.DoesNotContain("Dust lies thick", second);
		// The second press finds no page past 3 / 3 and stays put, just as the three left presses
		// end on page 1.
		Assert.Contains("PageMarkerRight: 3 / 3", run("key RightArrow", "key RightArrow", "screen"));
		Assert.Contains("At the last shelf", screen());
		string back = run("key LeftArrow", "key LeftArrow", "key LeftArrow", "screen");
		Assert.Contains("PageMarkerLeft: 1 / 3", back);
		Assert.Contains("ARCHIVE #7", back);
	}

	[Fact]
	public void J9_LinksGoToTheirSectionAndTheBackLinkReturns()
	{
		newAdventure();
		// Link 4 leads to section 5 and adds a ration, and that section's link 1 leads back to
		// section 1.
		Assert.Contains("ARCHIVE #5", run("click Autoplay_activeLink 4", "screen"));
		Assert.Equal(1, character.inventoryItemQuantity("ration"));
		Assert.Contains("ARCHIVE #1", run("click Autoplay_activeLink 1", "screen"));

		run("click Autoplay_activeLink 6", "key RightArrow", "key RightArrow");
		Assert.Contains("Return to the drop site at", screen());
		// The return link on page 3 of section 7 opens section 1 on its first page and resets the
		// flipper's page index to 0.
		string start = run("click Autoplay_activeLink 8", "screen");
		Assert.Contains("ARCHIVE #1", start);
		Assert.Contains("PageMarkerLeft: 1 / 1", start);
		Assert.Equal(0, (Object.FindObjectOfType(typeof(BBPageFlipper)) as BBPageFlipper).pageIndex);
	}

	[Fact]
	public void J10_SpecialSectionsEndTheStoryOpenAddressesAndSetDifficulty()
	{
		newAdventure();
		run("click Autoplay_activeLink 6", "key RightArrow", "key RightArrow", "click Autoplay_activeLink 6");
		// That link's section stores its difficulty choice in the player preferences.
		Assert.Equal("DifficultyLevelBookworm", PlayerPrefs.GetString("BBCharacterCreateDifficulty"));
		run("click Autoplay_activeLink 3");
		Assert.Contains("OpenURL: http://127.0.0.1:8000/moreGamebooks", log);
		Assert.Equal("GamePage", Application.loadedLevelName);
		// Each entry is a link index and the address path it opens. These links also return to the
		// main menu, unlike link 3.
		string[] toMenu = { "1 review", "2 moreGamebooks", "4 problemReport" };
		foreach (string link in toMenu)
		{
			log.Clear();
			run("click Autoplay_activeLink " + link.Split(' ')[0]);
			Assert.Contains("OpenURL: http://127.0.0.1:8000/" + link.Split(' ')[1], log);
			Assert.Equal("mainMenu", Application.loadedLevelName);
			// Continue resumes the game, and two page turns bring back the page holding these
			// links.
			run("click Continue", "key RightArrow", "key RightArrow");
		}

		run("click Autoplay_activeLink 8", "click Autoplay_activeLink 5");
		Assert.Contains("ARCHIVE #6", screen());
		theEndPlayed = false;
		GameObject watcher = new GameObject("EndWatcher");
		watcher.AddComponent<EndWatcher>();
		BBNotificationServer.instance.addObserver(watcher, "BBPlayTheEnd");
		// Link 2 of section 6 posts BBPlayTheEnd, kills the character and goes back to the main
		// menu.
		run("click Autoplay_activeLink 2");
		Assert.True(theEndPlayed);
		Assert.True(character.isDead());
		Assert.Equal("mainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void PortraitScreenShowsOnePageAtATimeTheHeaderAndThePortraitInventory()
	{
		// A 768x1024 screen is asked for through this variable, which is cleared in finally so
		// later tests keep their usual size.
		System.Environment.SetEnvironmentVariable("GAMEBOOK_SCREEN", "768x1024");
		try
		{
			newAdventure();
			string first = run("click Autoplay_activeLink 6", "screen");
			// In portrait the section runs over 5 single pages. The section header shows on the
			// first page, the title header on the second, and the section header again on the
			// third.
			Assert.Contains("PageMarker: 1 / 5", first);
			Assert.Contains("SectionHeader: ARCHIVE", first);
			Assert.DoesNotContain("The first shelf tells", first);
			string second = run("key RightArrow", "screen");
			Assert.Contains("TitleHeader: The Sample Crusade", second);
			Assert.DoesNotContain("SectionHeader", second);
			Assert.Contains("The first shelf tells", second);
			Assert.Contains("SectionHeader: ARCHIVE", run("key RightArrow", "screen"));
			run("click Inventory");
			Assert.NotNull(GameObject.Find("InventoryPortrait(Clone)"));
			Assert.Contains("InventoryTitle: Inventory", screen());
		}
		finally { System.Environment.SetEnvironmentVariable("GAMEBOOK_SCREEN", null); }
	}

	// ---- layout rules, on sections laid out in the reading scene ----

	static BBMasterLayout layout(string records, bool fresh = true)
	{
		// Pass fresh = false to keep the current adventure, for tests that first change the font
		// size or the image sizes.
		if (fresh) newAdventure();
		BBGameController.instance.section = new BBSection(99, (BBArrayList)BBJSONParser.JsonDecode(records), null);
		BBMasterLayout master = Object.FindObjectOfType(typeof(BBMasterLayout)) as BBMasterLayout;
		// The reflow runs during the 0.2 s wait, so the lines exist when this returns.
		master.setSectionNeedsReflow();
		run("wait 0.2");
		return master;
	}

	/// <summary>The laid-out lines holding words, page by page, each as its words in order.</summary>
	static List<List<TextMesh>> lines()
	{
		// Lines with no visible words, such as ones holding only a button, are dropped. Lines are
		// sorted by their x and then from top to bottom, so the left page's lines come before the
		// right page's.
		return Object.FindObjectsOfType(typeof(BBMultiPassLayoutLine)).Cast<BBMultiPassLayoutLine>()
			.Where(l => l.gameObject.activeInHierarchy)
			.Select(l => l.GetComponentsInChildren<TextMesh>().Where(t => t.gameObject.activeInHierarchy).OrderBy(t => t.transform.localPosition.x).ToList())
			.Where(words => words.Count > 0)
			.OrderBy(words => words[0].transform.parent.position.x).ThenByDescending(words => words[0].transform.parent.position.y).ToList();
	}

	static float left(TextMesh word) { return word.transform.localPosition.x; }
	/// <summary>
	/// A word's right end is its local x plus its rendered width.
	/// </summary>
	static float right(TextMesh word) { return left(word) + word.renderer.bounds.size.x; }
	static string text(List<TextMesh> line) { return string.Join(" ", line.Select(w => w.text)); }

	/// <summary>
	/// The trailing space lets repeated copies join into one text with spaces between words.
	/// </summary>
	const string paragraph = "Servitors shuffle between the stacks, their lamps throwing long shadows over scrolls older than the chapter. ";

	[Fact]
	public void FullLinesAreFilledAndJustifiedTheParagraphEndIsLeftAligned()
	{
		string fives = string.Concat(Enumerable.Repeat("seven dusty tomes stood above eight stone vault doors where monks watch ", 5));
		layout("[{\"type\":\"parabreak\"},{\"type\":\"text\",\"value\":\"" + fives + "at last\"},{\"type\":\"parabreak\"},{\"type\":\"text\",\"value\":\"Read on.\"}]");
		List<List<TextMesh>> all = lines();
		// Seven lines: five full ones, the paragraph's last line "watch at last", and "Read on.".
		Assert.Equal(7, all.Count);
		Assert.Equal(30f, left(all[0][0]), 2);
		for (int i = 0; i < 5; i++)
		{
			// Each full line is stretched so its last word ends at the right margin, 400.
			Assert.Equal(400f, right(all[i].Last()), 0);
			// The natural width is estimated at 6 units per character plus 6 per space. Adding the
			// next line's first word must exceed the room left, even allowing 3.6 units of
			// squeezing per word.
			float natural = all[i].Sum(w => w.text.Length * 6f) + 6f * all[i].Count;
			Assert.True(natural + all[i + 1][0].text.Length * 6f > 400f - left(all[i][0]) + 3.6f * all[i].Count, "line " + i + " could take the next word");
		}
		List<TextMesh> last = all[5];
		Assert.Equal("watch at last", text(last));
		// The paragraph's last line is not stretched: its gaps stay the plain 6 units.
		for (int i = 1; i < last.Count; i++) Assert.Equal(6f, left(last[i]) - right(last[i - 1]), 2);
		Assert.Equal("Read on.", text(all[6]));
		Assert.Equal(30f, left(all[6][0]), 2);
	}

	[Fact]
	public void SqueezedLeftAlignedLinesEndWithinTheLineWidth()
	{
		newAdventure();
		// Turns through section 1 and each of section 7's three pages, checking every page on the
		// way.
		foreach (string turn in new[] { "wait 0", "click Autoplay_activeLink 6", "key RightArrow", "key RightArrow" })
		{
			run(turn);
			// No line's last word may end more than half a unit past the 400 margin.
			foreach (List<TextMesh> line in lines()) Assert.True(right(line.Last()) <= 400.5f, text(line) + " ends at " + right(line.Last()));
		}
	}

	[Fact]
	public void CentredLineHasEqualMarginsAndFontTagsChangeTheFont()
	{
		layout("[{\"type\":\"font\",\"value\":\"bold\"},{\"type\":\"align\",\"value\":\"center\"},{\"type\":\"text\",\"value\":\"The Title\"},{\"type\":\"font\",\"value\":\"italic\"},{\"type\":\"align\",\"value\":\"justify\"},{\"type\":\"parabreak\"},{\"type\":\"text\",\"value\":\"Words.\"}]");
		List<List<TextMesh>> all = lines();
		Assert.Equal("The Title", text(all[0]));
		// Centred between 0 and 400: the gap before the first word equals the gap after the last.
		Assert.Equal(left(all[0][0]), 400f - right(all[0][1]), 2);
		// A font token applies to the text after it, so the title is bold and the next paragraph
		// italic. Justify brings that paragraph back to the 30 start.
		Assert.Equal("SerifBold", all[0][0].font.name);
		Assert.Equal("SerifItalic", all[1][0].font.name);
		Assert.Equal(30f, left(all[1][0]), 2);
	}

	[Fact]
	public void PagesBreakOnOverflowOnForcedBreaksAndAtASoftBreakWhenThePageOverflows()
	{
		string many = string.Concat(Enumerable.Repeat(paragraph, 30));
		BBMasterLayout master = layout("[{\"type\":\"text\",\"value\":\"" + many + "\"},{\"type\":\"forcePagebreak\"},{\"type\":\"text\",\"value\":\"Alone.\"}]");
		List<List<TextMesh>> all = lines();
		// The layout has 3 pages, while the master counts 2, one for each pair of facing pages.
		Assert.Equal(3, master.layoutSection.pageCount);
		Assert.Equal(2, master.pageCount);
		float pageTop = all[0][0].transform.parent.position.y;
		// Lines more than 100 units to the right of the first line belong to the second page,
		// whose first line is level with the first page's top.
		List<List<TextMesh>> second = all.Where(l => l[0].transform.parent.position.x > all[0][0].transform.parent.position.x + 100).ToList();
		Assert.Equal(pageTop, second[0][0].transform.parent.position.y, 2);
		// 40 lines fill the first page before the text spills over.
		Assert.Equal(40, all.Count - second.Count);
		Assert.Equal("Alone.", text(all.Last()));
		Assert.True(all.Last()[0].transform.parent.position.x > 500, "the forced break starts the next spread");

		string half = string.Concat(Enumerable.Repeat(paragraph, 15));
		// The soft break between two halves moves "After" to the top of the next page because the
		// second half would not fit. Two pages result.
		master = layout("[{\"type\":\"text\",\"value\":\"" + half + "\"},{\"type\":\"pagebreak\"},{\"type\":\"parabreak\"},{\"type\":\"text\",\"value\":\"After the break. " + half + "\"}]");
		List<TextMesh> after = lines().First(l => l[0].text == "After");
		Assert.Equal(pageTop, after[0].transform.parent.position.y, 2);
		Assert.Equal(2, master.layoutSection.pageCount);
	}

	[Fact]
	public void BlockedLinkCannotBeFollowedUntilItsConditionHolds()
	{
		BBMasterLayout master = layout("[{\"type\":\"turnto\",\"value\":{\"link\":\"With the seal, go to\",\"sectionID\":8,\"conditions\":[{\"required\":[\"veteranSeal\"]}]}}]");
		GameObject button = GameObject.Find("Autoplay_blockedLink");
		// The blocked link's button is named Autoplay_blockedLink and has its collider off, so
		// clicking it leaves the game on section 99.
		Assert.False(button.collider.enabled);
		Assert.Contains("With the seal, go to <block_off>", run("click Autoplay_blockedLink", "wait 1", "screen"));
		Assert.Equal(99, BBGameController.instance.section.sectionID);
		character.pickupItemWithID("veteranSeal", 1);
		// rollDidComplete checks the link's condition again without rebuilding the section: the
		// button's collider turns on, and its arrow shows after a short wait.
		master.rollDidComplete();
		Assert.True(button.collider.enabled);
		Assert.Contains("With the seal, go to <arrow_off>", run("wait 0.2", "screen"));
		Assert.Contains("ARCHIVE #8", run("click Autoplay_activeLink", "screen"));
	}

	[Fact]
	public void LinkWordStaysBeforeItsButtonOnANearlyFullLine()
	{
		// The first line is nearly full, and the link word has to stay on it with its button after
		// it.
		layout("[{\"type\":\"text\",\"value\":\"Castellan Varronius descends through shattered cathedral vaults:\"},{\"type\":\"turnto\",\"value\":{\"link\":\"follow\",\"sectionID\":8}}]");
		List<TextMesh> line = lines()[0];
		Assert.Equal("Castellan Varronius descends through shattered cathedral vaults: follow", text(line));
		Assert.True(left(line[7]) > right(line[6]), "follow starts after vaults:");
		// The button may sit up to half a unit before the word's measured right end.
		Assert.True(GameObject.Find("Autoplay_activeLink").transform.localPosition.x >= right(line[7]) - 0.5f, "the button comes after its word");
	}

	[Fact]
	public void OneWordLineKeepsItsSize()
	{
		newAdventure();
		// Six steps up in font size make the long first word take a line of its own.
		run("click Settings", "click FontLarger", "click FontLarger", "click FontLarger", "click FontLarger", "click FontLarger", "click FontLarger", "click CloseSettings");
		layout("[{\"type\":\"parabreak\"},{\"type\":\"text\",\"value\":\"Archaeotechnological counterrevolutionaries rise.\"}]", false);
		List<List<TextMesh>> all = lines();
		Assert.Equal("Archaeotechnological", text(all[0]));
		// The one-word line keeps the same scale as the line after it, instead of being shrunk to
		// fit.
		Assert.Equal(all[1][0].transform.localScale.x, all[0][0].transform.localScale.x, 3);
	}

	[Fact]
	public void OversizedImageIsScaledWithinBothLimits()
	{
		newAdventure();
		// The image's size, 380 by 320, is given as a "{width,height}" string.
		BBGameController.instance.book.imageMeta["widePlate"] = "{380,320}";
		layout("[{\"type\":\"image\",\"value\":\"widePlate\"},{\"type\":\"text\",\"value\":\"Words.\"}]", false);
		BBInlineImage image = Object.FindObjectOfType(typeof(BBInlineImage)) as BBInlineImage;
		// The height is held to 300 and the width scaled in proportion: 380 × 300 / 320 = 356.25.
		Assert.Equal(300f, image.finalHeight, 2);
		Assert.Equal(380f * 300f / 320f, image.finalWidth, 2);
	}
}
