/*
 * Drives the player info panel. ToggleInfo cycles which infoList entry has its children active.
 * ShowDamage hides every entry in favour of the damage label's parent, and HideDamage restores
 * them after twice ACTION_DELAY. UpdatePlayerInfo rewrites five stat rows from a combatant,
 * matching titlesList, statsList and ratingsList by index. UpdatePlayerInfo and GWInitPlayerInfo
 * both post "GWPlayerHealthChange", so the damage avatar refreshes with the text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GWPlayerInfoToggle : MonoBehaviour {
	public List<GameObject> infoList;

	public List<UILabel> titlesList;
	public List<UILabel> statsList;
	public List<UILabel> ratingsList;
	public UILabel damageLabel;
	public UISprite avatar;
	int _currInfo;

	// Use this for initialization
	void Start () {
		BBNotificationServer.instance.addObserver(gameObject, "ToggleInfo");
		BBNotificationServer.instance.addObserver(gameObject, "GWInitPlayerInfo");
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ShowDamage(int damage) {
		foreach (GameObject obj in infoList) {
			obj.SetActive(false);
		}
		damageLabel.transform.parent.gameObject.SetActive(true);

		damageLabel.text = damage.ToString();
		// The hide is scheduled by method name. Two quick ShowDamage calls queue two hides, and
		// the first restores the panel early.
		Invoke("HideDamage", GWCombatController.ACTION_DELAY * 2);
	}

	public void HideDamage() {
		foreach (GameObject obj in infoList) {
			// Only the entry objects themselves are reactivated. Their children keep the state
			// ToggleInfo gave them, so the same page reappears.
			obj.SetActive(true);
		}
		damageLabel.transform.parent.gameObject.SetActive(false);

	}

	public void UpdatePlayerInfo(GWCombatant thePlayer) {
		// The loop runs over statsList, but rows 1 to 4 also index ratingsList and rows 2 and 4
		// index titlesList. Those lists therefore need at least as many entries as the rows shown.
		for (int i = 0; i < statsList.Count; i++) {
			switch (i) {
				case 0:
					statsList[i].text = "WOUNDS: " + thePlayer.wounds;
					statsList[i].text += "\nACTIONS: " + thePlayer.GetCurrAP();
					break;
				case 1:
					statsList[i].text = thePlayer.GetTotalWeaponSkill().ToString();
					ratingsList[i].text = "(" + ((GWStatRating)Mathf.Clamp(thePlayer.GetTotalWeaponSkill(),0,7)).ToString() + ")";
					// The total is compared with the base stat. For example, a total of 5 against
					// a base of 3 adds "+2 BONUS", and equal values add no line.
					if (thePlayer.GetTotalWeaponSkill() > thePlayer.weaponSkill) {
						ratingsList[i].text += "\n+" + (thePlayer.GetTotalWeaponSkill() - thePlayer.weaponSkill) + " BONUS";
					} else if (thePlayer.GetTotalWeaponSkill() < thePlayer.weaponSkill) {
						ratingsList[i].text += "\n-" + (thePlayer.weaponSkill - thePlayer.GetTotalWeaponSkill()) + " PENALTY";
					}
					break;
				case 2:
					statsList[i].text = thePlayer.GetCurrWeaponTotalStrength().ToString();
					ratingsList[i].text = "(" + ((GWStatRating)Mathf.Clamp(thePlayer.GetCurrWeaponTotalStrength(),0,7)).ToString() + ")";
					// A melee weapon or shield is measured against the character's strength. Any
					// other weapon is measured against its own strength, and the row title changes
					// to say so.
					if (thePlayer.GetCurrWeapon().IsMelee() || thePlayer.GetCurrWeapon().IsShield()) {
						titlesList[i].text = "STRENGTH";
						if (thePlayer.GetCurrWeaponTotalStrength() > thePlayer.strength) {
							ratingsList[i].text += "\n+" + (thePlayer.GetCurrWeaponTotalStrength() - thePlayer.strength) + " BONUS";
						} else if (thePlayer.GetCurrWeaponTotalStrength() < thePlayer.strength) {
							ratingsList[i].text += "\n-" + (thePlayer.strength - thePlayer.GetCurrWeaponTotalStrength()) + " PENALTY";
						}
					} else {
						titlesList[i].text = "WEAPON STRENGTH";
						if (thePlayer.GetCurrWeaponTotalStrength() > thePlayer.GetCurrWeapon().strength) {
							ratingsList[i].text += "\n+" + (thePlayer.GetCurrWeaponTotalStrength() - thePlayer.GetCurrWeapon().strength) + " BONUS";
						} else if (thePlayer.GetCurrWeaponTotalStrength() < thePlayer.GetCurrWeapon().strength) {
							ratingsList[i].text += "\n-" + (thePlayer.GetCurrWeapon().strength - thePlayer.GetCurrWeaponTotalStrength()) + " PENALTY";
						}
					}
					break;
				case 3:
					statsList[i].text = thePlayer.GetTotalToughness().ToString();
					ratingsList[i].text = "(" + ((GWStatRating)Mathf.Clamp(thePlayer.GetTotalToughness(),0,7)).ToString() + ")";
					if (thePlayer.GetTotalToughness() > thePlayer.toughness) {
						ratingsList[i].text += "\n+" + (thePlayer.GetTotalToughness() - thePlayer.toughness) + " BONUS";
					} else if (thePlayer.GetTotalToughness() < thePlayer.toughness) {
						ratingsList[i].text += "\n-" + (thePlayer.toughness - thePlayer.GetTotalToughness()) + " PENALTY";
					}
					break;
				case 4:
					titlesList[i].text = thePlayer.combatantArmour.armourName.ToUpper();
					statsList[i].text = thePlayer.GetArmourValue().ToString();
					// The armour value is clamped to 0..7 before the cast to GWArmourRating.
					ratingsList[i].text = "(" + ((GWArmourRating)Mathf.Clamp(thePlayer.GetArmourValue(),0,7)).ToString() + ")";
					break;
				default:
					break;
			}
		}
		BBNotificationServer.instance.postNotification("GWPlayerHealthChange");
	}

	public void GWInitPlayerInfo() {
		// Setting the index to Count makes ToggleInfo's increment overflow and wrap to 0, so
		// initialising always shows the first entry. With 3 entries, 3 becomes 4 and then 0.
		_currInfo = infoList.Count;
		ToggleInfo();
		Debug.Log("INIT HEALTH");
		BBNotificationServer.instance.postNotification("GWPlayerHealthChange");
	}

	public void ToggleInfo() {
		// A null or empty list leaves every page and the index untouched.
		if (infoList == null || infoList.Count == 0) {
			return;
		}

		_currInfo++;
		if (_currInfo >= infoList.Count) {
			_currInfo = 0;
		}

		for (int i = 0; i < infoList.Count; i++) {
			if (i == _currInfo) {
				GameObjectExtensions.setChildrenActive(infoList[i], true);
			} else {
				GameObjectExtensions.setChildrenActive(infoList[i], false);
			}
		}
	}
}
