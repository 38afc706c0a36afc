/*
 * Each fight test opens section 4 with newAdventure and link 3, then follows link 2 with
 * Random.seed fixed, so the fight's random rolls start from the same state on every run. fight
 * stores the controller and the player combatant in static fields, and the enemy helper and the
 * assertions read them, so they refer to the fight opened most recently. Some tests play through
 * screen commands, looping with a step cap until a popup shows. Others set combatant fields
 * directly and call the controller's rules, such as AttackTarget, checkWin or UseWithdraw, to pin
 * a single outcome.
 */
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The GW combat through the start's GamePage (section 4: two cultists), the combat tutorial and the
/// xenos archive from the main menu, then the combat rules on the fight's own combatants.
/// </summary>
public class CombatTests
{
	/// <summary>
	/// Set by fight. Static, so only one fight at a time is tracked.
	/// </summary>
	static GWCombatController combat;
	static GWCombatant player;

	/// <summary>New adventure, section 4 (with extra section configs if given), then its combat link on a set seed.</summary>
	static void openFight(int seed, params string[] configs)
	{
		openSection4();
		fight(seed, configs);
	}

	static void openSection4()
	{
		newAdventure();
		run("click Autoplay_activeLink 3");
	}

	static void fight(int seed, params string[] configs)
	{
		// Temporary config entries go in before the seed and the click, so they are already set
		// when the combat link is followed. They come as alternating keys and values, such as
		// "gwcombat close combat win", "YES".
		BBConfigManager.instance.addTempConfigEntries(record(configs));
		Random.seed = seed;
		run("click Autoplay_activeLink 2");
		combat = Object.FindObjectOfType(typeof(GWCombatController)) as GWCombatController;
		// The player's combat stats live on a GWCombatant component of the controller's
		// playerCombatant object.
		player = combat.playerCombatant.GetComponent<GWCombatant>();
	}

	static GWCombatant enemy(int i)
	{
		// Index 0 is the first of the two cultists in section 4.
		return combat.enemyList[i];
	}

	[Fact]
	public void CombatLinkPlaysToAWinAndTheWinLinkLeadsOn()
	{
		openFight(1);
		string screen = TestGame.screen();
		Assert.Contains("EnemyTitle: CULTIST - 2 WOUNDS", screen);
		Assert.Contains("StatValue: WOUNDS: 6 / ACTIONS: 2", screen);
		Assert.Contains("WeaponLabel: Bolter", screen);
		Assert.Contains("SlotWeaponName: Chainsword", screen);
		Assert.Contains("SlotWeaponDetails: DAMAGE: 8", screen);
		Assert.Contains("SlotWeaponName: Bolter", screen);
		Assert.Contains("SlotWeaponDetails: DAMAGE: 2 / STRENGTH: 4", screen);
		// At most 20 steps. Attack until the shown cultist has 0 wounds, then switch targets: left
		// while the first enemy still has wounds, otherwise right.
		for (int i = 0; i < 20 && !TestGame.screen().Contains("PopupText"); i++)
			run(!TestGame.screen().Contains("CULTIST - 0 WOUNDS") ? "click Attack" : enemy(0).wounds > 0 ? "click SelectLeft" : "click SelectRight", "wait 2");
		Assert.True(TestGame.screen().Contains("PopupText: You defeat Cultist."), TestGame.screen());
		// Rounds spent are the 12 starting rounds minus those still in reserve and in the clip.
		// After the win the inventory must hold 12 minus that number.
		int shots = 12 - player.GetCurrWeapon().CurrAmmo() - player.GetCurrWeapon().CurrClip();
		run("click AutoplayPopupButton_0");
		// Winning carries the win item, the remaining wounds and the honour back into the
		// inventory.
		Assert.True(character.carryingItem("combat4WIN"));
		Assert.Equal(player.wounds, character.inventoryItemQuantity("wounds"));
		Assert.Equal((int)player.GetCurrHonour(), character.inventoryItemQuantity("Honour"));
		Assert.True(character.inventoryItemQuantity("Honour") > 1);
		Assert.Equal(12 - shots, character.inventoryItemQuantity("bolterAmmo"));
		Assert.DoesNotContain("EnemyTitle", TestGame.screen());
		run("click Autoplay_activeLink 2");
		// The win link leads to section 9.
		Assert.Equal(9, BBGameController.instance.section.sectionID);
	}

	[Fact]
	public void AWoundedPlayerWhoNeverAttacksLosesAndTheLoseLinkOpens()
	{
		// One wound and no toughness: two focuses a turn no longer make every knife shrug off.
		openSection4();
		character.dropItemWithID("wounds", 5);
		character.dropItemWithID("toughness", 4);
		fight(1);
		// Each turn advances and focuses without attacking, at most 30 times, until the defeat
		// popup appears.
		for (int i = 0; i < 30 && !TestGame.screen().Contains("PopupText"); i++) run("click Advance", "click Focus", "wait 2");
		Assert.Contains("PopupText: Cultist defeats you.", TestGame.screen());
		run("click AutoplayPopupButton_0");
		// Losing gives the lose item, leaves 0 wounds and shows the lose link text.
		Assert.True(character.carryingItem("combat4LOSE"));
		Assert.Equal(0, character.inventoryItemQuantity("wounds"));
		Assert.Contains("If you lost, go to <arrow_off>", TestGame.screen());
	}

	[Fact]
	public void TutorialButtonOpensSection741AndItsCombatTeaches()
	{
		boot();
		run("click CombatTutorial", "wait 2");
		// The tutorial button loads the GamePage scene at section 741.
		Assert.Equal("GamePage", Application.loadedLevelName);
		Assert.Equal(741, BBGameController.instance.section.sectionID);
		run("click Autoplay_activeLink 1");
		string screen = TestGame.screen();
		Assert.Contains("PopupText: Combat training. The servitor before you is your target.", screen);
		Assert.Contains("EnemyTitle: TRAINING SERVITOR - 9 WOUNDS", screen);
		Assert.Contains("StatValue: WOUNDS: 25 / ACTIONS: 3", screen);

		// The tutorial's steps, its scripted fight, then "Training complete" ends the non-game book.
		for (int i = 0; i < 20 && !(character.carryingItem("tute741WIN") && !TestGame.screen().Contains("PopupText")); i++)
			run(TestGame.screen().Contains("PopupText") ? "click AutoplayPopupButton_0" : TestGame.screen().Contains("Cannot attack") ? "click Advance" : "click Attack", "wait 2");
		// Clearing the log limits the sound and exception checks to the step that ends the
		// tutorial.
		log.Clear();
		run("click Autoplay_activeLink 1");
		// Finishing the tutorial book returns to the main menu.
		Assert.Equal("mainMenu", Application.loadedLevelName);
		Assert.Contains("audio: play buttonClick", log);
		Assert.DoesNotContain(log, line => line.Contains("Exception"));
	}

	[Fact]
	public void XenosArchiveShowsMetEntriesAndBlanksTheOthers()
	{
		string data = boot();
		run("click XenosArchiveButton");
		// Before any meeting, the cultist entry shows ??? and UNKNOWN.
		Assert.Contains("Label: CULTIST - ???", TestGame.screen());
		Assert.Contains("XenosUnknown: UNKNOWN", TestGame.screen());
		// Reaching section 4 and quitting records the cultist as met. Booting again on the same
		// data shows its details.
		run("click NewAdventure", "click Autoplay_activeLink 3", "quit");
		boot(data);
		run("click XenosArchiveButton");
		string screen = TestGame.screen();
		Assert.Contains("CultistModel: Cultist", screen);
		Assert.Contains("XenosInfoText: ACTIONS: 2 / ARMOUR: 6 - Cultist Rags (POOR)", screen);
		// XenosInfoNext pages through the info, XenosBrief switches to the detail text, and
		// XenosRight moves to the next entry.
		run("click XenosInfoNext");
		Assert.Contains("XenosInfoText: WEAPON SKILL: 3 (AVERAGE)", TestGame.screen());
		run("click XenosBrief");
		Assert.Contains("XenosDetailText: WEAPON SKILL: 3 /  STRENGTH: 3", TestGame.screen());
		run("click XenosRight");
		Assert.Contains("XenosTitle: TRAINING SERVITOR - 9 WOUNDS", TestGame.screen());
	}

	[Fact]
	public void AttackRollsMissShrugArmourAndHitWithTheirDamage()
	{
		openFight(1);
		GWCombatant target = enemy(0);
		// weaponSkill -10 gives a miss. Skill 7 against toughness 20 gives a shrug. Toughness 0
		// with save 1 gives an armour save, and with save 7 a hit.
		player.weaponSkill = -10;
		Assert.Equal(GWAttackResult.MISS, player.AttemptToHit(target));
		player.weaponSkill = 7;
		target.toughness = 20;
		Assert.Equal(GWAttackResult.SHRUG, player.AttemptToHit(target));
		target.toughness = 0;
		target.combatantArmour.saveValue = 1;
		Assert.Equal(GWAttackResult.ARMOUR, player.AttemptToHit(target));
		target.combatantArmour.saveValue = 7;
		Assert.Equal(GWAttackResult.HIT, player.AttemptToHit(target));
		while (player.GetCurrWeapon().CurrClip() > 0) player.GetCurrWeapon().FireWeapon();
		Assert.Equal(GWAttackResult.RELOAD, player.AttemptToHit(target));
		// Ranged: the weapon's damage, halved and rounded up on a save; melee: damage times strength.
		Assert.Equal(4, player.CalcDamage(target, true));
		Assert.Equal(2, player.CalcDamage(target, false));
		combat.SelectWeaponRight();
		Assert.Equal("Chainsword", player.GetCurrWeapon().weaponName);
		// Switching right gives the chainsword, whose melee damage against this target is 16.
		Assert.Equal(16, player.CalcDamage(target, true));
		target.wounds = 20;
		// One chainsword attack from 20 wounds leaves 4, so the hit dealt the full 16. Honour
		// afterwards is 11.
		combat.AttackTarget(player, target);
		Assert.Equal(4, target.wounds);
		Assert.Equal(11f, player.GetCurrHonour());
	}

	[Fact]
	public void HonourGrowsByResultAndFullHonourHitsHarderThenResets()
	{
		openFight(1);
		player.SetHonour(0);
		player.UpdateHonour(GWAttackResult.HIT);
		player.UpdateHonour(GWAttackResult.ARMOUR);
		player.UpdateHonour(GWAttackResult.SHRUG);
		player.UpdateHonour(GWAttackResult.HIT, true);
		player.UpdateHonour(GWAttackResult.MISS);
		// From zero, these five results add up to 18 honour.
		Assert.Equal(18f, player.GetCurrHonour());
		player.SetHonour(95);
		player.UpdateHonour(GWAttackResult.HIT);
		// From 95, a hit stops at the cap of 100.
		Assert.Equal(100f, player.GetCurrHonour());
		player.weaponSkill = -10;
		GWCombatant target = enemy(0);
		target.wounds = 20;
		// At full honour the hit chance is 1 even with weaponSkill -10. The attack takes 6 of 20
		// wounds and resets honour to 0.
		Assert.Equal(1f, player.CalcChanceToHit(target));
		combat.AttackTarget(player, target);
		Assert.Equal(20 - 6, target.wounds);
		Assert.Equal(0f, player.GetCurrHonour());
	}

	[Fact]
	public void EnemiesChooseByTheirAI()
	{
		openFight(1);
		GWCombatant e = enemy(0);
		e.profile = GWCombatAI.MELEE_ONLY;
		e.proximity = 2;
		e.speed = 2;
		e.ResetCurrAP();
		// A melee-only enemy at proximity 2 with speed 2 advances straight to 0 and has 1 action
		// point left. At 0 it no longer advances.
		Assert.Equal(GWAttackResult.ADVANCE, e.AIDrivenAction());
		Assert.Equal(0, e.proximity);
		Assert.Equal(1, e.GetCurrAP());
		Assert.NotEqual(GWAttackResult.ADVANCE, e.AIDrivenAction());
		e.profile = GWCombatAI.RANGED_ONLY;
		e.proximity = 3;
		// A ranged-only enemy at proximity 3 does not advance and keeps its distance.
		Assert.NotEqual(GWAttackResult.ADVANCE, e.AIDrivenAction());
		Assert.Equal(3, e.proximity);
	}

	[Fact]
	public void WithdrawStopsAtTheLimitAndAdvanceIsRefusedInCloseCombat()
	{
		openFight(1);
		// After four withdrawals the first enemy is at 5 and the popup holds the refusal text.
		for (int i = 0; i < 4; i++) combat.UseWithdraw();
		Assert.Equal(5, enemy(0).proximity);
		Assert.Contains("You cannot withdraw any further.", combat.combatPopup.contentsLabel.text);
		combat.UseAdvance();
		// Advancing brings the second enemy to 4.
		Assert.Equal(4, enemy(1).proximity);
		enemy(0).proximity = 0;
		// With the first enemy in close combat, advance is refused and nothing moves.
		combat.UseAdvance();
		Assert.Equal(4, enemy(1).proximity);
		enemy(0).wounds = 0;
		// Once that enemy is dead, advance is allowed again and the second enemy moves to 3.
		combat.UseAdvance();
		Assert.Equal(3, enemy(1).proximity);
	}

	[Fact]
	public void RoundLimitEndsTheFightInADraw()
	{
		openFight(1);
		// Focusing each turn until a popup shows, at most 40 times, is expected to reach the round
		// limit and end in a draw.
		for (int i = 0; i < 40 && !TestGame.screen().Contains("PopupText"); i++) run("click Focus", "wait 2");
		Assert.Contains("PopupText: The fight ends in a draw.", TestGame.screen());
		Assert.True(character.carryingItem("combat4DRAW"));
	}

	[Fact]
	public void AllDeadWinsInCloseCombatWhenSetAndDeadPlayerLoses()
	{
		openFight(1, "gwcombat close combat win", "YES");
		enemy(0).wounds = 0;
		// With close combat win set, killing only the first enemy is not a win. With the second
		// also dead at proximity 0, checkWin passes and gives combat4WINCC.
		Assert.False(combat.checkWin());
		enemy(1).wounds = 0;
		enemy(1).proximity = 0;
		Assert.True(combat.checkWin());
		Assert.True(character.carryingItem("combat4WINCC"));
		// checkLose stays false until the player's wounds reach 0, and then it gives combat4LOSE.
		Assert.False(combat.checkLose());
		player.wounds = 0;
		Assert.True(combat.checkLose());
		Assert.True(character.carryingItem("combat4LOSE"));
	}

	[Fact]
	public void KillingTheAssassinationTargetWinsAtOnceAndOnlyOnce()
	{
		openFight(1, "gwcombat assassinate enemy", "cultist");
		// No miss, shrug or armour save against this cultist: the player's last action kills it.
		player.weaponSkill = 7;
		enemy(0).toughness = 0;
		enemy(0).combatantArmour.saveValue = 7;
		run("click Focus", "wait 2");
		// A focus turn first, then the attack kills the target and shows Victory at once.
		Assert.Contains("PopupText: Victory!", run("click Attack", "screen"));
		int wounds = player.wounds;
		run("wait 5");
		// Wounds are unchanged five seconds later, and exactly one combat4WIN is given with no
		// lose item.
		Assert.Equal(wounds, player.wounds);
		run("click AutoplayPopupButton_0");
		Assert.Equal(1, character.inventoryItemQuantity("combat4WIN"));
		Assert.False(character.carryingItem("combat4LOSE"));
	}

	[Fact]
	public void AShakenEnemyModelMovesAboutItsOwnPlaceAndComesBackToIt()
	{
		openFight(1);
		run("wait 1");
		GWCombatant target = enemy(0);
		// The shake moves the enemy's model, which stands above the enemy's own point.
		Transform model = target.transform.Find("CultistModel");
		// Raises the model 0.3 above the enemy's point and makes it the shake target, so its
		// resting position can be compared.
		model.localPosition = new Vector3(0, 0.3f, 0);
		target.GetComponent<GWObjectShake>().shakeTarget = model.gameObject;
		Vector3 rest = model.position;
		player.weaponSkill = -10;
		// A forced miss makes the model dodge: it keeps its height and moves along positive x.
		combat.AttackTarget(player, target);
		run("wait 0.1");
		Assert.Equal(rest.y, model.position.y, 4);
		Assert.True(model.position.x > rest.x);
		// Missed again mid-dodge, then a thrust of its own: each motion ends where the model stood.
		combat.AttackTarget(player, target);
		run("wait 2");
		Assert.Equal(rest, model.position);
		// The enemy's own attack moves the model toward negative z, and after two seconds it is
		// back at rest.
		target.SendMessage("StartGWAttack", true);
		run("wait 0.1");
		Assert.Equal(rest.y, model.position.y, 4);
		Assert.True(model.position.z < rest.z);
		run("wait 2");
		Assert.Equal(rest, model.position);
	}

	[Fact]
	public void AnEnemysUnlimitedGunStillFiresAfterAReload()
	{
		openFight(1);
		GWWeapon autogun = enemy(0).currRangedWeap;
		// Reloading the first cultist's ranged weapon succeeds, and it still fires afterwards.
		Assert.True(autogun.ReloadWeapon());
		Assert.True(autogun.FireWeapon());
	}

	[Fact]
	public void EachPopupButtonRunsItsOwnKindOfAction()
	{
		openFight(1);
		// Builds a two-button popup. Button 0 calls SelectWeaponRight on the controller's
		// GameObject and button 1 calls acceptTrade with an item link. Only button 0 is clicked,
		// switching to the chainsword.
		combat.combatPopup.setPopupContents("Switch weapons, or take the ammunition?");
		combat.combatPopup.buttonCount = 2;
		combat.combatPopup.setButtonLabel(0, "Switch");
		combat.combatPopup.setButtonAction(0, "SelectWeaponRight", combat.gameObject);
		combat.combatPopup.setButtonLabel(1, "Take");
		combat.combatPopup.setButtonAction(1, "acceptTrade", new BBItemLink(record("gameID", "bolterAmmo")));
		combat.combatPopup.showPopup();
		run("click AutoplayPopupButton_0");
		Assert.Equal("Chainsword", player.GetCurrWeapon().weaponName);
	}

	[Fact]
	public void WithdrawIsAllowedPastADeadEnemyInCloseCombat()
	{
		openFight(1);
		enemy(0).proximity = 0;
		enemy(0).wounds = 0;
		// With the first enemy dead at proximity 0, withdraw is not refused and the second enemy
		// ends at 3.
		combat.UseWithdraw();
		Assert.Equal(3, enemy(1).proximity);
	}
}
