/*
 * Drives the achievement controller through scripted play with TestGame and through direct calls.
 * It checks toasts, the achievements and gallery screens, syncing with SteamUserStats, and the
 * counting of items, dice and images. Most tests call boot, which clears the listed Steam
 * achievements first so that gains from an earlier test do not show up as already unlocked. Tests
 * that boot again on the returned data path check what survives a restart. The achievements
 * property reads BBAchievementController.instance on every access, so it returns the controller
 * that is current at the moment of the call.
 */
using System.IO;
using System.Text.RegularExpressions;
using Steamworks;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	/// <summary>
	/// Exact toast text for achScavenger. Tests check both that it is shown after the gain and that
	/// it is gone once the toast has timed out.
	/// </summary>
	const string scavengerToast = "Achievement gained: Scavenger: Find a relic and a ration";

	static BBAchievementController achievements { get { return BBAchievementController.instance; } }

	/// <summary>The Steam stand-in keeps its store for the whole process: empty it before each start.</summary>
	static void clearSteam()
	{
		// Only these five IDs are cleared. An achievement set under any other ID would stay in
		// SteamUserStats for later tests.
		foreach (string id in new[] { "achFirstBlood", "achLucky", "achUnlucky", "achSamplePicture", "achScavenger" }) SteamUserStats.ClearAchievement(id);
	}

	static string boot()
	{
		// Steam is cleared before TestGame.boot so that the boot sees no earlier unlocks. The
		// returned data path lets a test boot again on the same saved data.
		clearSteam();
		return TestGame.boot();
	}

	/// <summary>
	/// Packs dice values in order into the BBArrayList that diceDidRollWithResults takes, so
	/// rolls(6, 6, 6, 1) gives a four-element list.
	/// </summary>
	static BBArrayList rolls(params int[] dice)
	{
		BBArrayList results = new BBArrayList();
		foreach (int die in dice) results.Add(die);
		return results;
	}

	[Fact]
	public void ReachedAchievementToastsAndTheScreenShowsItGained()
	{
		string data = boot();
		// Four activations of the autoplay link after a new adventure complete Scavenger. The
		// toast must show at once and be gone after five more seconds.
		TestGame.run("click NewAdventure", "wait 1", "click Autoplay_activeLink 4");
		Assert.Contains(scavengerToast, TestGame.screen());
		TestGame.run("wait 5");
		Assert.DoesNotContain(scavengerToast, TestGame.screen());

		// Booting again on the same data means the tiles reflect only what was saved. Gained
		// achievements show their image tag and ungained ones show their name.
		TestGame.boot(data);
		string screen = TestGame.run("click Achievements", "screen");
		Assert.Contains("AchievementTile: <achScavenger>", screen);
		Assert.Contains("AchievementTile: <achSamplePicture>", screen);
		// Lucky Roller was never gained here, so its tile shows the name and not <achLucky>.
		// Scavenger was gained, so it shows <achScavenger> and not its name.
		Assert.Contains("AchievementTile: Lucky Roller", screen);
		Assert.DoesNotContain("AchievementTile: Scavenger", screen);
		Assert.DoesNotContain("AchievementTile: <achLucky>", screen);
		// Clicking tile 5 is expected to show the Scavenger toast again.
		Assert.Contains(scavengerToast, TestGame.run("click AchievementTile 5", "screen"));
	}

	[Fact]
	public void AchievementsWithoutGameCenterIDsAreEachGained()
	{
		clearSteam();
		string data = TestGame.newDataPath();
		Directory.CreateDirectory(data);
		string book = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "GAML", "sampleBook.json"));
		// Copies the sample book into a fresh data directory with every gameCenterID entry removed
		// by the regex. Achievements without that field must still be gained and survive a reboot.
		File.WriteAllText(Path.Combine(data, "sampleBook00_external.txt"), Regex.Replace(book, "\"gameCenterID\": \\d+,", ""));
		TestGame.boot(data);
		TestGame.run("click NewAdventure", "wait 1", "click Autoplay_activeLink 4");
		Assert.Contains(scavengerToast, TestGame.screen());
		TestGame.boot(data);
		string screen = TestGame.run("click Achievements", "screen");
		Assert.Contains("AchievementTile: <achScavenger>", screen);
		Assert.Contains("AchievementTile: <achSamplePicture>", screen);
		Assert.Contains("AchievementTile: Lucky Roller", screen);
	}

	[Fact]
	public void GalleryShowsUnlockedPictureBig()
	{
		string data = boot();
		// Before any play, the picture shows its name and no image tag, even when clicked.
		string locked = TestGame.run("click Gallery", "click GalleryPicture", "screen");
		Assert.Contains("GalleryPicture: Sample Picture", locked);
		Assert.DoesNotContain("<sampleImage>", locked);

		// Starting an adventure and waiting one second unlocks achSamplePicture. The reboot checks
		// that the gallery reads it from the saved data.
		TestGame.run("click NewAdventure", "wait 1");
		TestGame.boot(data);
		Assert.Contains("GalleryPicture: <sampleImage>", TestGame.run("click Gallery", "screen"));
		Assert.Contains("BigImage: <sampleImage>", TestGame.run("click GalleryPicture", "screen"));
		Assert.DoesNotContain("BigImage:", TestGame.run("click Backdrop", "screen"));
	}

	[Fact]
	public void SteamUnlocksMergeInAndStoredGainsArePushedToSteam()
	{
		clearSteam();
		// Steam reports achLucky but the local store does not, and the local store lists
		// achScavenger but Steam does not. Boot must merge both ways without showing a toast.
		SteamUserStats.SetAchievement("achLucky");
		string data = TestGame.newDataPath();
		Directory.CreateDirectory(data);
		File.WriteAllText(Path.Combine(data, "allItemsWithCountsUNITY"), "{\"ACH5\":1,\"achScavenger\":1}");
		TestGame.boot(data);
		Assert.True(achievements.hasGainedAchievement(achievements.achievementWithGameID("achLucky")));
		bool pushed;
		SteamUserStats.GetAchievement("achScavenger", out pushed);
		Assert.True(pushed);
		Assert.DoesNotContain("Achievement gained", TestGame.screen());
	}

	[Fact]
	public void RequiredItemsMustEachReachTheCount()
	{
		boot();
		// Raises the required count to 2. With relic at 2 and ration at 1 the achievement is not
		// yet gained, because every required item must reach the count.
		achievements.achievementWithGameID("achScavenger").count = 2;
		achievements.incrementItem("relic", 2);
		achievements.incrementItem("ration", 1);
		achievements.checkItemAchievements(null);
		Assert.False(achievements.hasGainedAchievement("achScavenger"));
		achievements.incrementItem("ration", 1);
		achievements.checkItemAchievements(null);
		Assert.True(achievements.hasGainedAchievement("achScavenger"));
		// The item check must not gain an unrelated achievement.
		Assert.False(achievements.hasGainedAchievement("achFirstBlood"));
	}

	[Fact]
	public void DiceAndImagesGainTheirAchievements()
	{
		boot();
		// Three sixes and a one gain achLucky but not achUnlucky. A later roll of two ones and a
		// six still does not gain achUnlucky.
		achievements.diceDidRollWithResults(rolls(6, 6, 6, 1));
		Assert.True(achievements.hasGainedAchievement("achLucky"));
		Assert.False(achievements.hasGainedAchievement("achUnlucky"));
		achievements.diceDidRollWithResults(rolls(1, 1, 6));
		Assert.False(achievements.hasGainedAchievement("achUnlucky"));

		// An unrelated image name gains nothing. Only sampleImage gains achSamplePicture.
		achievements.gainAchievementWithImage("otherImage");
		Assert.False(achievements.hasGainedAchievement("achSamplePicture"));
		achievements.gainAchievementWithImage("sampleImage");
		Assert.True(achievements.hasGainedAchievement("achSamplePicture"));
	}

	[Fact]
	public void ToastsQueueOneAtATime()
	{
		boot();
		TestGame.run("click NewAdventure", "wait 1");
		// Two back-to-back gains. After one second only the first toast shows, the second appears
		// after four more seconds, and both are gone after another five.
		achievements.gainAchievementWithID("achLucky", true);
		achievements.gainAchievementWithID("achUnlucky", true);
		string first = TestGame.run("wait 1", "screen");
		Assert.Contains("Lucky Roller:", first);
		Assert.DoesNotContain("Unlucky Roller:", first);
		Assert.Contains("Achievement gained: Unlucky Roller:", TestGame.run("wait 4", "screen"));
		Assert.DoesNotContain("Achievement gained", TestGame.run("wait 5", "screen"));
	}

	[Fact]
	public void UnknownAchievementIDsAreSkipped()
	{
		boot();
		TestGame.run("click Achievements");
		((BBAchievementButton)Object.FindObjectOfType(typeof(BBAchievementButton))).achievementID = "achMissing";
		Assert.Contains("AchievementTile: Unlucky Roller", TestGame.run("click Back", "click Achievements", "screen"));
		Assert.DoesNotContain(TestGame.log, line => line.Contains("Exception"));

		TestGame.run("click Back", "click NewAdventure", "wait 1");
		// A popup for an unknown ID must not hold up the queue: the Lucky Roller toast still
		// appears a second later.
		BBAchievementPopup.popupWithAchievement("achMissing");
		achievements.gainAchievementWithID("achLucky", true);
		Assert.Contains("Achievement gained: Lucky Roller:", TestGame.run("wait 1", "screen"));
		// Mixes an unknown ID, a known achievement and an item ID. The known achievement is
		// gained, the item counts once, and the PlayerPrefs flag becomes YES.
		achievements.setRescuedAchievements("ACH99,ACH5,relic");
		Assert.Equal("YES", PlayerPrefs.GetString("BBHasRescuedAchievements"));
		Assert.True(achievements.hasGainedAchievement("ACH5"));
		Assert.Equal(1, achievements.itemCount("relic"));
	}
}
