/*
 * Shows one page of information about an enemy at a time, chosen by _currDot and marked by a row
 * of dot sprites. Notifications drive it: GWShowEnemyInfoText resets to the first page,
 * GWEnemyToggle advances and wraps, and both go through GWEnemyInfoUpdate. GWEnemyInfoUpdate fills
 * the labels through EnemyInfoPoint and then restyles every dot. The page text mixes the enemy's
 * stats with hit chance and damage computed against thePlayer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// EnemyInfoPoint casts the dot index to this enum, so dot i shows member i in declaration order.
/// If there are more than five dots, the extra dots fall into the default case and blank the text.
/// </summary>
public enum GWEnemyPoint {
	BASICS, 	// SPECIAL rules + combat info
	CC_WEAPON,	// Melee weapon
	RA_WEAPON,	// Range weapon
	STATS,
	ARMOUR
}

public class GWEnemyDot : MonoBehaviour {
	public GWCombatant thePlayer;
	public UILabel enemyInfo;
	public UILabel enemyTitle;
	public UILabel enemyAction;
	public List<UISprite> spriteList;
	public string selectedSprite = "closeddot";
	public string unselectedSprite = "opendot";
	public float spriteScale = 0.5f;
	/// <summary>
	/// Holds both the shown page and the selected dot. GWEnemyToggle keeps it below
	/// spriteList.Count by wrapping.
	/// </summary>
	int _currDot;

	// Use this for initialization
	void Start () {
		BBNotificationServer.instance.addObserver(gameObject, "GWEnemyInfoUpdate");
		BBNotificationServer.instance.addObserver(gameObject, "GWEnemyToggle");
		BBNotificationServer.instance.addObserver(gameObject, "GWHideEnemyInfoText");
		BBNotificationServer.instance.addObserver(gameObject, "GWShowEnemyInfoText");
	}

	public void GWHideEnemyInfoText() {
		enemyInfo.enabled = false;
	}

	public void GWShowEnemyInfoText(GameObject theEnemy) {
		enemyInfo.enabled = true;
		_currDot = 0;
		GWEnemyInfoUpdate(theEnemy);
	}

	public void GWEnemyInfoUpdate(GameObject theEnemy) {
		// Objects without a GWCombatant are ignored, so the labels and dots keep whatever they
		// last showed.
		if (theEnemy.GetComponent<GWCombatant>() == null) {
			return;
		}
		EnemyInfoPoint(_currDot, theEnemy.GetComponent<GWCombatant>());

		for (int i = 0; i < spriteList.Count; i++) {
			if (i == _currDot) {
				spriteList[i].spriteName = selectedSprite;
			} else {
				spriteList[i].spriteName = unselectedSprite;
			}
			// MakePixelPerfect runs before the multiply on every update, so spriteScale is applied
			// to a freshly sized sprite instead of shrinking the dot again each time.
			spriteList[i].MakePixelPerfect();
			spriteList[i].transform.localScale = spriteList[i].transform.localScale * spriteScale;
		}
	}

	public void GWEnemyToggle(GameObject theEnemy) {
		_currDot++;
		// Wraps past the last dot. With five sprites, a toggle from dot 4 goes back to 0.
		if (_currDot >= spriteList.Count) {
			_currDot = 0;
		}

		GWEnemyInfoUpdate(theEnemy);
	}

	public void EnemyInfoPoint(int dotIndex, GWCombatant enemy) {
		GWEnemyPoint enemyPoint = (GWEnemyPoint)dotIndex;

		enemyTitle.text = enemy.combatantName.ToUpper() + " - " + enemy.wounds + " WOUNDS";

		switch (enemyPoint) {
			case GWEnemyPoint.BASICS:
				// A proximity above 0 shows ranged figures, and 0 or below shows close-combat
				// figures. Ranged figures appear only when a ranged weapon is present and not
				// disabled.
				if (enemy.GetCurrProximity() > 0) {
					if (enemy.currRangedWeap != null && !enemy.currRangedWeap.disabled) {
						// The chance is a fraction turned into a rounded percent; for example,
						// 0.456 shows as 46%.
						enemyInfo.text = Mathf.Round(enemy.CalcChanceToHit(thePlayer, GWAttackType.RANGED) * 100) + "% to inflict "+ enemy.CalcDamage(thePlayer, false, GWAttackType.RANGED) +" Wounds at Range";
					} else {
						enemyInfo.text = "Cannot attack at this Range.";
					}
				} else {
					enemyInfo.text = Mathf.Round(enemy.CalcChanceToHit(thePlayer, GWAttackType.MELEE) * 100) +"% chance to inflict "+ enemy.CalcDamage(thePlayer, false, GWAttackType.MELEE) +" Wounds in Close Combat";
				}
				enemyInfo.text += "\nPROXIMITY: " + enemy.proximity + "     ACTIONS: " + enemy.actionPoints;
				break;

			case GWEnemyPoint.CC_WEAPON:
				enemyInfo.text = "Close Combat: " + enemy.currMeleeWeap.weaponName.ToUpper();
				enemyInfo.text += "\n" + Mathf.Round(enemy.CalcChanceToHit(thePlayer, GWAttackType.MELEE) * 100) +"% chance to inflict "+ enemy.CalcDamage(thePlayer, false, GWAttackType.MELEE) +" Wounds.";
				break;

			case GWEnemyPoint.RA_WEAPON:
				// A disabled ranged weapon is shown as NONE rather than by its name.
				if (enemy.currRangedWeap.disabled) {
					enemyInfo.text = "Ranged: NONE";
					enemyInfo.text += "\nCannot attack at Range";
				} else {
					enemyInfo.text = "Ranged: " + enemy.currRangedWeap.weaponName.ToUpper();
					enemyInfo.text += "\n" + Mathf.Round(enemy.CalcChanceToHit(thePlayer, GWAttackType.RANGED) * 100) +"% to inflict "+ enemy.CalcDamage(thePlayer, false, GWAttackType.RANGED) +" Wounds at Range";
				}
				break;
			case GWEnemyPoint.STATS:
                // Each stat is clamped to 0..7 before the cast to GWStatRating. A weaponSkill of 9
                // therefore shows the rating name for 7, and -1 shows the one for 0.
                enemyInfo.text = "WEAPON SKILL: " + enemy.weaponSkill + " (" + ((GWStatRating)Mathf.Clamp(enemy.weaponSkill,0,7)).ToString() + ")";
                enemyInfo.text += "\nSTRENGTH: " + enemy.strength + " (" + ((GWStatRating)Mathf.Clamp(enemy.strength,0,7)).ToString() + ")";
				break;

			case GWEnemyPoint.ARMOUR:
                enemyInfo.text = "TOUGHNESS: " + enemy.toughness + " (" + ((GWStatRating)Mathf.Clamp(enemy.toughness,0,7)).ToString() + ")";
                // Armour values above 6 show only the armour's name, with no number or rating.
                if (enemy.GetArmourValue() > 6) {
                    enemyInfo.text += "\nARMOUR: " + enemy.combatantArmour.armourName;
				} else {
                    enemyInfo.text += "\nARMOUR: " + enemy.GetArmourValue() + " - " + enemy.combatantArmour.armourName + " (" + ((GWArmourRating)Mathf.Clamp(enemy.GetArmourValue(),0,7)).ToString() + ")";
				}
				break;
			default:
				enemyInfo.text = string.Empty; 
				break;
		}

		// Enemies with fewer than 1 wound left are drawn at half alpha. Every other enemy is
		// restored to full alpha, since the labels are shared across enemies.
		if (enemy.wounds < 1) {
			enemyInfo.alpha = 0.5f;
			enemyTitle.alpha = 0.5f;
		} else {
			enemyInfo.alpha = 1f;
			enemyTitle.alpha = 1f;
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
}
