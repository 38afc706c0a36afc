using UnityEngine;
using Xunit;

/// <summary>
/// The other versions' combat panels (GA combat, battle of wits) put in the combat panel's place: each gets
/// the combat link of section 4 through startCombat, as BBLinkActionController.startCombatRoll hands it to
/// this version's GW panel, and plays it to its result.
/// </summary>
public class OtherVersionTests
{
	[Fact]
	public void GACombatFightsTheLinkToAWinAndWritesItBack()
	{
		BBCombatLink link = combatLink();
		BBCharacter character = BBGameController.instance.character;
		character.pickupItem(new BBInventoryItem("life", "lifeStat", "Life", 100, 0));
		character.pickupItem(new BBInventoryItem("attack", "attackStat", "Attack", 4, 0));
		character.pickupItem(new BBInventoryItem("defend", "defendStat", "Defend", 3, 0));
		character.refreshStats();
		GACombatController combat = gaPanel();
		TestGame.run("wait 0.1");
		combat.startCombat(link);
		TestGame.run("wait 1");
		Assert.Contains("Combat begins.", TestGame.screen());
		Assert.Equal("100", combat.player.vitalityLabel.text);
		Assert.Equal(0, combat.proxy.vitality);
		for (int i = 0; i < 60 && !character.carryingItem("combat4"); i++) TestGame.run("click AutoplayPopupButton_0", "wait 1");
		Assert.Contains("You defeat Cultist.", TestGame.screen());
		TestGame.run("click AutoplayPopupButton_0");
		Assert.Contains("If you won, go to <arrow", TestGame.screen());
		Assert.True(character.carryingItem("combat4WIN"));
		Assert.False(character.carryingItem("combat4LOSE"));
		Assert.True(combat.enemy1.vitality <= 0 && combat.enemy2.vitality <= 0);
		Assert.Equal(combat.player.vitality, character.inventoryItemQuantity("life"));
		Assert.True(character.carryingItem("cultist"));
	}

	[Fact]
	public void BattleOfWitsLosesAfterThreePicksThatDoNotBeatTheEnemy()
	{
		BBCombatLink link = combatLink();
		GameObject panel = witsFrame("BattleOfWits");
		BBCloneBattleOfWits wits = panel.AddComponent<BBCloneBattleOfWits>();
		wits.random1 = spinner("Pick1", panel, "didPickNumber");
		wits.random2 = spinner("Pick2", panel, "didPickNumber");
		wits.random3 = spinner("Pick3", panel, "didPickNumber");
		wits.note1 = Scenes.label("Note1", panel, "");
		wits.note2 = Scenes.label("Note2", panel, "");
		wits.note3 = Scenes.label("Note3", panel, "");
		wits.popupper = popupper(panel);
		wits.enemyNameLabel = Scenes.label("EnemyName", panel, "");
		wits.enemySkillLabel = Scenes.label("EnemySkill", panel, "");
		wits.playerSkillLabel = Scenes.label("PlayerSkill", panel, "");
		wits.outcomeLabel = Scenes.label("Outcome", panel, "");
		wits.winLoseButton = Scenes.button("WinLose", panel, "", panel, "closeDown");
		wits.winLoseLabel = wits.winLoseButton.GetComponentInChildren<UILabel>();
		wits.startCombat(link);
		TestGame.run("wait 1");
		Assert.Contains("Cultist", TestGame.screen());
		Assert.Null(Host.findActive("WinLose", 1));
		// Picks run 0..3 and the cultist's defendValue is 3: no pick beats it.
		TestGame.run("click Pick1", "click Pick2");
		Assert.Null(Host.findActive("WinLose", 1));
		Assert.NotEqual("Higher", wits.note2.text);
		TestGame.run("click Pick3");
		Assert.Contains("You lose the battle of wits.", TestGame.screen());
		TestGame.run("click WinLose");
		Assert.Contains("If you lost, go to <arrow", TestGame.screen());
		Assert.True(BBGameController.instance.character.carryingItem("combat4LOSE"));
		Assert.False(BBGameController.instance.character.carryingItem("combat4WIN"));
		Assert.True(panel.transform.localScale.x < 0.01f);
	}

	[Fact]
	public void BattleOfWitsAndCharismaIsWonOnlyWhenBothContestsAreWon()
	{
		BBCombatLink link = combatLink();
		BBCharacter character = BBGameController.instance.character;
		character.pickupItem(new BBInventoryItem("wits", "stat", "Wits", 4, 0));
		character.pickupItem(new BBInventoryItem("charisma", "stat", "Charisma", 4, 0));
		GameObject panel = witsFrame("BattleOfWitsAndCharisma");
		BBCloneBattleOfWitsAndCharisma battle = panel.AddComponent<BBCloneBattleOfWitsAndCharisma>();
		spinner("WitsPick", panel, "didPickNumber").startSpinning();
		spinner("CharismaPick", panel, "didPickCharismaNumber").startSpinning();
		battle.popupper = popupper(panel);
		battle.enemyNameLabel = Scenes.label("EnemyName", panel, "");
		battle.enemySkillLabel = Scenes.label("EnemySkill", panel, "");
		battle.playerSkillLabel = Scenes.label("PlayerSkill", panel, "");
		battle.outcomeLabel = Scenes.label("Outcome", panel, "");
		battle.outcomeNote = Scenes.label("OutcomeNote", panel, "");
		battle.charismaEnemyNameLabel = Scenes.label("CharismaEnemyName", panel, "");
		battle.charismaEnemySkillLabel = Scenes.label("CharismaEnemySkill", panel, "");
		battle.charismaPlayerSkillLabel = Scenes.label("CharismaPlayerSkill", panel, "");
		battle.charismaOutcomeLabel = Scenes.label("CharismaOutcome", panel, "");
		battle.charismaOutcomeNote = Scenes.label("CharismaOutcomeNote", panel, "");
		battle.winLoseButton = Scenes.button("WinLose", panel, "", panel, "closeDown");
		battle.winLoseLabel = battle.winLoseButton.GetComponentInChildren<UILabel>();
		battle.startCombat(link);
		TestGame.run("wait 1");
		Assert.Equal("4", battle.playerSkillLabel.text);
		Assert.Equal("3", battle.charismaEnemySkillLabel.text);
		// Wits 4 beats the cultist's 3 whatever the pick, but charisma has not been tried yet.
		TestGame.run("click WitsPick");
		Assert.Equal("Higher", battle.outcomeNote.text);
		Assert.Null(Host.findActive("WinLose", 1));
		TestGame.run("click CharismaPick");
		Assert.Contains("You win the battle of wits.", TestGame.screen());
		TestGame.run("click WinLose");
		Assert.Contains("If you won, go to <arrow", TestGame.screen());
		Assert.True(character.carryingItem("combat4WIN"));
		Assert.False(character.carryingItem("combat4LOSE"));
	}

	/// <summary>A new adventure turned to section 4, whose page offers a combat link: that link.</summary>
	static BBCombatLink combatLink()
	{
		TestGame.boot();
		TestGame.run("click NewAdventure");
		GameObject.FindGameObjectWithTag("masterLayout").GetComponent<BBMasterLayout>().turnto(4);
		TestGame.run("wait 1");
		foreach (object token in BBGameController.instance.section.tokenList)
			if (token is BBCombatLink) return (BBCombatLink)token;
		return null;
	}

	static GACombatController gaPanel()
	{
		GameObject panel = Scenes.make("GACombat", GameObject.Find("GamePage"));
		GACombatController combat = panel.AddComponent<GACombatController>();
		combat.player = combatant("Player", panel);
		combat.enemy1 = combatant("Enemy1", panel);
		combat.enemy2 = combatant("Enemy2", panel);
		combat.proxy = combatant("Proxy", panel);
		combat.playerCritical = Scenes.make("PlayerCritical", panel);
		combat.enemyCritical = Scenes.make("EnemyCritical", panel);
		combat.fitnessBonusIndicator = Scenes.make("FitnessBonus", panel).AddComponent<UISprite>();
		combat.playerDiceResults = diceResults("PlayerDice", panel);
		combat.enemyDiceResults = diceResults("EnemyDice", panel);
		combat.battleViewer = Scenes.make("BattleViewer", panel);
		return combat;
	}

	static GACombatant combatant(string name, GameObject panel)
	{
		GACombatant combatant = Scenes.make(name, panel).AddComponent<GACombatant>();
		combatant.nameLabel = Scenes.label(name + "Name", combatant.gameObject, "");
		combatant.vitalityLabel = Scenes.label(name + "Vitality", combatant.gameObject, "");
		return combatant;
	}

	static GACombatDiceResults diceResults(string name, GameObject panel)
	{
		GACombatDiceResults results = Scenes.make(name, panel).AddComponent<GACombatDiceResults>();
		results.dice = new GADiceDisplay[6];
		for (int i = 0; i < results.dice.Length; i++)
		{
			results.dice[i] = Scenes.make("Die", results.gameObject).AddComponent<GADiceDisplay>();
			results.dice[i].sprite = results.dice[i].gameObject.AddComponent<UISprite>();
		}
		return results;
	}

	/// <summary>A battle-of-wits panel, hidden until its BBPopupPanelAction pops it.</summary>
	static GameObject witsFrame(string name)
	{
		GameObject panel = Scenes.make(name, GameObject.Find("GamePage"));
		panel.transform.localScale = new Vector3(float.Epsilon, float.Epsilon, float.Epsilon);
		return panel;
	}

	static BBPopupPanelAction popupper(GameObject panel)
	{
		BBPopupPanelAction action = panel.AddComponent<BBPopupPanelAction>();
		action.panelToPop = panel;
		return action;
	}

	static BBCloneRandomNumberAction spinner(string name, GameObject panel, string function)
	{
		UILabel label = Scenes.label(name, panel, "");
		label.gameObject.AddComponent<BoxCollider>();
		BBCloneRandomNumberAction action = label.gameObject.AddComponent<BBCloneRandomNumberAction>();
		action.numberLabel = label;
		action.owner = panel;
		action.pickFunction = function;
		return action;
	}
}
