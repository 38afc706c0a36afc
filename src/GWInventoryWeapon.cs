/*
 * Fills one inventory slot with the first carried weapon whose book entry "wepType" matches this
 * slot's weaponType, and redraws whenever "BBDisableNavButtons" is posted. Melee items are
 * searched first unless the slot is RANGED. Ranged items are searched only when nothing matched
 * and the slot is not MELEE. A found weapon shows its name and sprite, plus a stats text from
 * DisplayWeaponDetails. DisplayWeaponDetails loads the item into a new GWWeapon and reads totals
 * from playerCombatant after giving it the current character.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GWInventoryWeapon : MonoBehaviour {
	public UILabel weaponName;
	public UILabel damageAmount;
	public UISprite weaponSprite;
	public GWCombatant playerCombatant;
	public GWWeaponType weaponType;
	public float spriteScale = 0.35f;

	BBCharacter character;

	// Use this for initialization
	public void Start () {
		BBNotificationServer.instance.registerForLateLoad(gameObject);
		BBNotificationServer.instance.addObserver(gameObject, "BBDisableNavButtons");
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void BBDisableNavButtons() {
        character = BBGameController.instance.character;

        List<BBInventoryItem> allMeleeItems = character.allItemsOfType("melee");
        List<BBInventoryItem> allRangedItems = character.allItemsOfType("ranged");
        BBHashTable theWeapon = null;
        BBInventoryItem theItem = null;

		if (weaponType != GWWeaponType.RANGED) {
			foreach (BBInventoryItem item in allMeleeItems) {
				BBHashTable itemHash = BBGameController.instance.book.gameObjectWithID(item.gameID);
				// The book value is uppercased and compared with the enum name, so a match needs
				// the enum member's spelling in any letter case. If an entry has no string
				// wepType, `as string` yields null and ToUpper throws.
				if ((itemHash["wepType"] as string).ToUpper() == weaponType.ToString()) {
					theItem = item;
					theWeapon = itemHash;
					break;
				}
			}
		}

		// Example: a RANGED slot skips the melee loop entirely and searches only here, while a
		// MELEE slot never reaches this loop.
		if (theItem == null && weaponType != GWWeaponType.MELEE) {
        	foreach (BBInventoryItem item in allRangedItems) {
        		BBHashTable itemHash = BBGameController.instance.book.gameObjectWithID(item.gameID);
        		if ((itemHash["wepType"] as string).ToUpper() == weaponType.ToString()) {
        			theItem = item;
        			theWeapon = itemHash;
        			break;
        		}
        	}
		}

		// With no match, the slot shows EMPTY, hides the sprite and clears the damage text.
		if (theItem == null) {
			weaponName.text = "EMPTY";
            weaponSprite.enabled = false;
            damageAmount.text = String.Empty;
        } else {
            weaponSprite.enabled = true;
            weaponName.text = theWeapon["name"] as String;
            weaponSprite.spriteName = theWeapon["wepSprite"] as String;
            weaponSprite.MakePixelPerfect();
            weaponSprite.transform.localScale = weaponSprite.transform.localScale * spriteScale;

            bool isMelee = false;
            Debug.Log("WEAPON:" + weaponName.text +" / "+ theWeapon["type"]);
            if ((theWeapon["type"] as string) == "melee") {
                isMelee = true;
            }
            bool isShield = false;
            // A shield is resized again and scaled by 0.3 on top of the reset, instead of by
            // spriteScale.
            if ((theWeapon["statID"] as string) == "shield") {
				isShield = true;
                weaponSprite.MakePixelPerfect();
                weaponSprite.transform.localScale = weaponSprite.transform.localScale * 0.3f;
            }
            DisplayWeaponDetails(theItem, isMelee, damageAmount, isShield);
        }
	}

	public void DisplayWeaponDetails(BBInventoryItem weaponItem, bool isMelee, UILabel detailLabel, bool isShield) {
		GWWeapon playerWeapon = new GWWeapon();
        Debug.Log("weaponItem:" + weaponItem.gameID + "  isShield:" + isShield);
		// The combatant must hold the current character before GetTotalStrength is read below.
		playerCombatant.setCharacter(character);

		string theText = String.Empty;
		// A shield shows only its toughness and armour bonuses, read with `true`, and returns
		// before the damage and bonus lines.
		if (isShield) {
			playerWeapon.setMeleeWeapon(weaponItem);
			theText += "TOUGHNESS +" + playerWeapon.ToughBonus(true);
			theText += "\nARMOUR " + playerWeapon.ArmourBonus(true);
            detailLabel.text = theText;

			return;
		}

		if (isMelee) {
			playerWeapon.setMeleeWeapon(weaponItem);
			// Melee damage is floor(damage × (total strength + weapon strength bonus)), halved and
			// rounded up. Example: damage 1.5 and strength 3 with bonus 0 give floor(4.5) = 4,
			// then 2; damage 1 and strength 3 give 3, then 1.5, then 2.
			theText += "DAMAGE: " + Mathf.CeilToInt(Mathf.FloorToInt(playerWeapon.damage * (playerCombatant.GetTotalStrength() + playerWeapon.StrengthBonus(false))) / 2f);
		} else {
			playerWeapon.setRangedWeapon(weaponItem, "infinite", -1, -1);
			// Ranged damage ignores the character's strength and is halved and rounded up, so a
			// damage of 5 shows 3.
			theText += "DAMAGE: " + Mathf.CeilToInt(playerWeapon.damage / 2f);
			theText += "\nSTRENGTH: " + playerWeapon.strength;
		}

		// Each bonus is printed with its sign spelled out, a negative one as "-" plus its
		// negation, and a zero bonus prints no line.
		if (playerWeapon.StrengthBonus(false) > 0) {
			theText += "\nSTRENGTH +" + playerWeapon.StrengthBonus(false);
		} else if (playerWeapon.StrengthBonus(false) < 0) {
			theText += "\nSTRENGTH -" + (-playerWeapon.StrengthBonus(false));
		}

		if (playerWeapon.WeaponBonus(false) > 0) {
			theText += "\nWEAPON SKILL +" + playerWeapon.WeaponBonus(false);
		} else if (playerWeapon.WeaponBonus(false) < 0) {
			theText += "\nWEAPON SKILL -" + (-playerWeapon.WeaponBonus(false));
		}

		if (playerWeapon.ToughBonus(false) > 0) {
			theText += "\nTOUGHNESS +" + playerWeapon.ToughBonus(false);
		} else if (playerWeapon.ToughBonus(false) < 0) {
			theText += "\nTOUGHNESS -" + (-playerWeapon.ToughBonus(false));
		}

		if (playerWeapon.ArmourBonus(false) > 0) {
			theText += "\nARMOUR??? +" + playerWeapon.ArmourBonus(false);
		} else if (playerWeapon.ArmourBonus(false) < 0) {
			theText += "\nARMOUR??? -" + (-playerWeapon.ArmourBonus(false));
		}

		detailLabel.text = theText;
	}
}
