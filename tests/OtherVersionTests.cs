using System.Reflection;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The other versions' combat panels (GA combat, battle of wits, tarot, weapon pickup) put in the combat panel's place: each gets
/// the combat link of section 4 through startCombat, as BBLinkActionController.startCombatRoll hands it to
/// this version's GW panel, and plays it to its result.
/// </summary>
public class OtherVersionTests
{
	static GameObject frame;

	[Fact]
	public void GACombatFightsTheLinkToAWinAndWritesItBack()
	{
		GACombatController combat = gaCombat();
		startCombat();
		Assert.Contains("Combat begins.", screen());
		Assert.Equal("100", combat.player.vitalityLabel.text);
		Assert.Equal(0, combat.proxy.vitality);
		for (int i = 0; i < 60 && !character.carryingItem("combat4"); i++) run("click AutoplayPopupButton_0", "wait 1");
		Assert.Contains("You defeat Cultist.", screen());
		Assert.Contains("If you won, go to <arrow", run("click AutoplayPopupButton_0", "screen"));
		Assert.True(character.carryingItem("combat4WIN"));
		Assert.False(character.carryingItem("combat4LOSE"));
		Assert.True(combat.enemy1.vitality <= 0 && combat.enemy2.vitality <= 0);
		Assert.Equal(combat.player.vitality, character.inventoryItemQuantity("life"));
		Assert.True(character.carryingItem("cultist"));
	}

	[Fact]
	public void BattleOfWitsLosesAfterThreePicksThatDoNotBeatTheEnemy()
	{
		BBCloneBattleOfWits wits = panel<BBCloneBattleOfWits>();
		wits.random1 = spinner("Pick1", "didPickNumber");
		wits.random2 = spinner("Pick2", "didPickNumber");
		wits.random3 = spinner("Pick3", "didPickNumber");
		startCombat();
		Assert.Contains("Cultist", screen());
		Assert.Null(Host.findActive("WinLose", 1));
		// Picks run 0..3 and the cultist's defendValue is 3: no pick beats it.
		run("click Pick1", "click Pick2");
		Assert.Null(Host.findActive("WinLose", 1));
		Assert.NotEqual("Higher", wits.note2.text);
		Assert.Contains("You lose the battle of wits.", run("click Pick3", "screen"));
		Assert.Contains("If you lost, go to <arrow", run("click WinLose", "screen"));
		Assert.True(character.carryingItem("combat4LOSE"));
		Assert.False(character.carryingItem("combat4WIN"));
		Assert.True(frame.transform.localScale.x < 0.01f);
	}

	[Fact]
	public void BattleOfWitsAndCharismaIsWonOnlyWhenBothContestsAreWon()
	{
		BBCloneBattleOfWitsAndCharisma battle = panel<BBCloneBattleOfWitsAndCharisma>();
		character.pickupItem(new BBInventoryItem("wits", "stat", "Wits", 4, 0));
		character.pickupItem(new BBInventoryItem("charisma", "stat", "Charisma", 3, 0));
		spinner("WitsPick", "didPickNumber").startSpinning();
		spinner("CharismaPick", "didPickCharismaNumber").startSpinning();
		startCombat();
		Assert.Equal("4", battle.playerSkillLabel.text);
		Assert.Equal("3", battle.charismaEnemySkillLabel.text);
		// Wits 4 beats the cultist's 3 whatever the pick; charisma 3 only ties his 3 until a pick adds to it.
		Assert.Null(Host.findActive("WinLose", 1));
		Random.seed = 1;
		run("click WitsPick");
		Assert.Equal("Higher", battle.outcomeNote.text);
		Assert.Null(Host.findActive("WinLose", 1));
		Assert.Contains("You win the battle of wits.", run("click CharismaPick", "screen"));
		Assert.Contains("If you won, go to <arrow", run("click WinLose", "screen"));
		Assert.True(character.carryingItem("combat4WIN"));
		Assert.False(character.carryingItem("combat4LOSE"));
	}

	[Fact]
	public void GACombatProxyDownToItsFloorIsOutOfTheFight()
	{
		gaCombat();
		BBConfigManager.instance.addTempConfigEntries(record("ga combat proxies", "ally", "ga combat enemy attacks player first", "NO"));
		BBInventoryItem ally = new BBInventoryItem("ally", "proxy", "Ally", 3, 0);
		ally.attackValue = 1;
		ally.defendValue = 1;
		character.pickupItem(ally);
		startCombat();
		// The ally, then you, miss the first cultist; he hits the ally for 2, down to the floor of 1.
		dice("attackDidFinishWithValues", 1);
		dice("defendDidFinishWithValues", 6);
		dice("attackDidFinishWithValues", 1);
		dice("defendDidFinishWithValues", 6);
		dice("attackDidFinishWithValues", 2);
		dice("defendDidFinishWithValues", 1);
		Assert.Contains("Your ally falls.", screen());
		// The second cultist misses you; the next round is yours, the ally being out.
		dice("attackDidFinishWithValues", 1);
		dice("defendDidFinishWithValues", 6);
		Assert.Contains("You attack Cultist.", screen());
		// Fought by the ally alone, the battle is lost when it falls to the floor, and your life is kept.
		foreach (object token in BBGameController.instance.section.tokenList)
			if (token is BBCombatLink) ((BBCombatLink)token).record["noPlayer"] = 1.0;
		startCombat();
		dice("attackDidFinishWithValues", 1);
		dice("defendDidFinishWithValues", 6);
		dice("attackDidFinishWithValues", 2);
		dice("defendDidFinishWithValues", 1);
		Assert.Contains("Cultist defeats you.", screen());
		run("click AutoplayPopupButton_0");
		Assert.True(character.carryingItem("combat4LOSE"));
		Assert.Equal(100, character.inventoryItemQuantity("life"));
		Assert.Equal(1, character.inventoryItemQuantity("ally"));
	}

	[Fact]
	public void GACombatDefenderWithAFitnessBonusHasNoDieWhereItRolledNone()
	{
		GACombatController combat = gaCombat();
		character.pickupItem(new BBInventoryItem("fitness", "stat", "Fitness", 5, 0));
		startCombat();
		// You miss; as the first cultist attacks, a fitness roll of 2 (under 5) gives you +1.
		dice("attackDidFinishWithValues", 1);
		dice("defendDidFinishWithValues", 6);
		dice("fitnessDidFinishWithValues", 1, 1);
		// His 4 ties your 3 + 1; you have no second die against his 1, so he hits for 5.
		dice("attackDidFinishWithValues", 4, 1);
		dice("defendDidFinishWithValues", 3);
		Assert.Equal(95, combat.player.vitality);
	}

	[Fact]
	public void BattleOfWitsAddsThePlayersWits()
	{
		BBCloneBattleOfWits wits = panel<BBCloneBattleOfWits>();
		wits.random1 = spinner("Pick1", "didPickNumber");
		wits.random2 = spinner("Pick2", "didPickNumber");
		wits.random3 = spinner("Pick3", "didPickNumber");
		character.pickupItem(new BBInventoryItem("Wits", "stat", "Wits", 4, 0));
		startCombat();
		Assert.Equal("4", wits.playerSkillLabel.text);
		// Wits 4 beats the cultist's 3 whatever the pick.
		Assert.Contains("You win the battle of wits.", run("click Pick1", "screen"));
	}

	[Fact]
	public void BattleOfWitsAndCharismaStartsWithoutItsStats()
	{
		BBCloneBattleOfWitsAndCharisma battle = panel<BBCloneBattleOfWitsAndCharisma>();
		startCombat();
		Assert.Equal("Cultist", battle.enemyNameLabel.text);
		Assert.Equal("0", battle.playerSkillLabel.text);
		Assert.Equal("0", battle.charismaPlayerSkillLabel.text);
	}

	/// <summary>
	/// A new adventure turned to section 4, whose page offers a combat link, and a panel T on that page, hidden until
	/// its BBPopupPanelAction (if it has one) pops it; its win/lose button closes it down, each other label or object
	/// field gets one named after the field.
	/// </summary>
	static T panel<T>() where T : Component
	{
		newAdventure();
		GameObject.FindGameObjectWithTag("masterLayout").GetComponent<BBMasterLayout>().turnto(4);
		run("wait 1");
		frame = Scenes.make(typeof(T).Name, GameObject.Find("GamePage"));
		T panel = frame.AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields())
		{
			if (field.Name == "winLoseButton")
			{
				GameObject button = Scenes.button("WinLose", frame, "", frame, "closeDown");
				field.SetValue(panel, button);
				typeof(T).GetField("winLoseLabel").SetValue(panel, button.GetComponentInChildren<UILabel>());
			}
			else if (field.FieldType == typeof(BBPopupPanelAction))
			{
				BBPopupPanelAction popupper = frame.AddComponent<BBPopupPanelAction>();
				popupper.panelToPop = frame;
				field.SetValue(panel, popupper);
				frame.transform.localScale = new Vector3(float.Epsilon, float.Epsilon, float.Epsilon);
			}
			else if (field.FieldType == typeof(UILabel) && field.Name != "winLoseLabel") field.SetValue(panel, Scenes.label(field.Name, frame, ""));
			else if (field.FieldType == typeof(GameObject)) field.SetValue(panel, Scenes.make(field.Name, frame));
		}
		return panel;
	}

	/// <summary>Hands section 4's combat link to the panel's startCombat.</summary>
	static void startCombat()
	{
		run("wait 0.1");
		foreach (object token in BBGameController.instance.section.tokenList)
			if (token is BBCombatLink) frame.SendMessage("startCombat", token);
		run("wait 1");
	}

	/// <summary>The GA combat panel, with its combatants and dice, against a character of life 100, attack 4, defend 3.</summary>
	static GACombatController gaCombat()
	{
		GACombatController combat = panel<GACombatController>();
		character.pickupItem(new BBInventoryItem("life", "lifeStat", "Life", 100, 0));
		character.pickupItem(new BBInventoryItem("attack", "attackStat", "Attack", 4, 0));
		character.pickupItem(new BBInventoryItem("defend", "defendStat", "Defend", 3, 0));
		character.refreshStats();
		combat.player = combatant("Player");
		combat.enemy1 = combatant("Enemy1");
		combat.enemy2 = combatant("Enemy2");
		combat.proxy = combatant("Proxy");
		combat.fitnessBonusIndicator = Scenes.make("FitnessBonus", frame).AddComponent<UISprite>();
		combat.playerDiceResults = diceResults("PlayerDice");
		combat.enemyDiceResults = diceResults("EnemyDice");
		return combat;
	}

	/// <summary>Sends the panel the dice thrower's message with these faces, as a throw that came up so.</summary>
	static void dice(string message, params int[] faces)
	{
		BBArrayList values = new BBArrayList();
		foreach (int face in faces) values.Add(face);
		frame.SendMessage(message, values);
		run("wait 1");
	}

	static GACombatant combatant(string name)
	{
		GACombatant combatant = Scenes.make(name, frame).AddComponent<GACombatant>();
		combatant.nameLabel = Scenes.label(name + "Name", combatant.gameObject, "");
		combatant.vitalityLabel = Scenes.label(name + "Vitality", combatant.gameObject, "");
		return combatant;
	}

	static GACombatDiceResults diceResults(string name)
	{
		GACombatDiceResults results = Scenes.make(name, frame).AddComponent<GACombatDiceResults>();
		results.dice = new GADiceDisplay[6];
		for (int i = 0; i < results.dice.Length; i++)
		{
			results.dice[i] = Scenes.make("Die", results.gameObject).AddComponent<GADiceDisplay>();
			results.dice[i].sprite = results.dice[i].gameObject.AddComponent<UISprite>();
		}
		return results;
	}

	static BBCloneRandomNumberAction spinner(string name, string function)
	{
		UILabel label = Scenes.label(name, frame, "");
		label.gameObject.AddComponent<BoxCollider>();
		BBCloneRandomNumberAction action = label.gameObject.AddComponent<BBCloneRandomNumberAction>();
		action.numberLabel = label;
		action.owner = frame;
		action.pickFunction = function;
		return action;
	}

	[Fact]
	public void EmperorsTarotWinsOnAPositiveTotalAndLosesOnANegativeOne()
	{
		GWEmperorsTarot tarot = panel<GWEmperorsTarot>();
		tarot.random1 = spinner("Card1", "didPickNumber");
		tarot.random2 = spinner("Card2", "didPickNumber");
		tarot.random3 = spinner("Card3", "didPickNumber");
		// A pick of 0 or 2 scores +1, any other -1: 0, 1, 2 total +1, a win; 1, 3, 2 total -1, a loss.
		startCombat();
		pick(tarot.random1, 0, "Card1");
		pick(tarot.random2, 1, "Card2");
		Assert.Contains("WinLose: FATE DETERMINED!", pick(tarot.random3, 2, "Card3"));
		Assert.True(character.carryingItem("combat4WIN"));
		Assert.False(character.carryingItem("combat4LOSE"));
		startCombat();
		pick(tarot.random1, 1, "Card1");
		pick(tarot.random2, 3, "Card2");
		Assert.Contains("WinLose: DESTINY DECIDED!", pick(tarot.random3, 2, "Card3"));
		Assert.True(character.carryingItem("combat4LOSE"));
	}

	[Fact]
	public void WeaponGrabOpensBesideAHeldWeaponWhoseRecordHasNoWeaponType()
	{
		GWWeaponGrab grab = panel<GWWeaponGrab>();
		grab.playerCombatant = Scenes.make("GrabCombatant", frame).AddComponent<GWCombatant>();
		grab.oldWeapSpr = Scenes.make("OldWeaponSprite", frame).AddComponent<UISprite>();
		grab.newWeapSpr = Scenes.make("NewWeaponSprite", frame).AddComponent<UISprite>();
		BBGameController.instance.book.gameObjectWithID("chainsword").Remove("wepType");
		BBConfigManager.instance.addTempConfigEntries(record("gwweapon pickup", "powerSword"));
		startCombat();
		Assert.Equal("Select your MELEE Weapon", grab.selectTitle.text);
		Assert.Equal("NONE", grab.oldWeapTitle.text);
		Assert.Equal("Power Sword", grab.newWeapTitle.text);
		Assert.Contains("WEAPON SKILL +1", grab.newWeapBonus.text);
	}

	/// <summary>Clicks the spinner when it shows the value; returns the screen.</summary>
	static string pick(BBCloneRandomNumberAction spinner, int value, string name)
	{
		spinner.chosenValue = value;
		return run("click " + name, "screen");
	}
}
