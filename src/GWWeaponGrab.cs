/*
 * Lets the player choose between a weapon picked up in the story and a held weapon of the same
 * type, then applies the choice. startCombat reads the pickup's book record through a configured
 * ID, finds the held weapon, fills both columns with a name, sprite and stats text, and slides the
 * panel in. SelectOld or SelectNew tells the stored combat link which was chosen, and SelectNew
 * also swaps the items in the inventory; both then close the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class GWWeaponGrab : MonoBehaviour {

	public GWCombatant playerCombatant;
	
	public UILabel selectTitle;

	public UILabel selectOld;
	public UILabel selectNew;

	public UILabel oldWeapTitle;
	public UILabel oldWeapBonus;
	public UISprite oldWeapSpr;

	public UILabel newWeapTitle;
	public UILabel newWeapBonus;
	public UISprite newWeapSpr;
	
	private BBCharacter character;
	
	private BBCombatLink	storyLink;
	
	private BBHashTable 	enemyRecord;
	
	private BBInventoryItem	oldWeapon;
	private BBInventoryItem	newWeapon;
	
	public void startCombat(BBCombatLink theLink)
	{
		storyLink = theLink;
		
		Debug.Log("WEAPON: " + BBConfigManager.instance.stringForKey("gwweapon pickup"));
		BBHashTable weapData = BBGameController.instance.book.gameObjectWithID(BBConfigManager.instance.stringForKey("gwweapon pickup"));
		
		BBHashTable oldWeapData = null;
		
		// The record's wepType, uppercased, must name a GWWeaponType member, and the same
		// uppercased string is matched against held items below.
		GWWeaponType type = (GWWeaponType)System.Enum.Parse(typeof(GWWeaponType), ((weapData["wepType"] as string).ToUpper()));
		selectTitle.text = "Select your " + type.ToString() + " Weapon"; 
		selectOld.text = "Current Weapon";
		selectNew.text = "New Weapon";
		
		//Get the current weapon equipped for this type
		character = BBGameController.instance.character;
		
		List<BBInventoryItem> meleeWeapons = character.allItemsOfType("melee");
		List<BBInventoryItem> rangedWeapons = character.allItemsOfType("ranged");
		
		oldWeapon = null;
		newWeapon = new BBInventoryItem(weapData);
		
		// RANGED pickups skip the melee search and MELEE pickups skip the ranged search; other
		// types search melee items first, then ranged, taking the first match.
		if (type != GWWeaponType.RANGED)
		{
			foreach(BBInventoryItem meleeItem in meleeWeapons)
			{
				BBHashTable currData = BBGameController.instance.book.gameObjectWithID(meleeItem.gameID);
				
				if (currData.ContainsKey("wepType") && (currData["wepType"] as string).ToUpper() == type.ToString())
				{
					oldWeapon = meleeItem;
					oldWeapData = currData;
					break;
				}
			}
		}
		
		if (oldWeapon == null && type != GWWeaponType.MELEE)
		{
			foreach(BBInventoryItem rangedItem in rangedWeapons)
			{
				BBHashTable currData = BBGameController.instance.book.gameObjectWithID(rangedItem.gameID);
				
				if (currData.ContainsKey("wepType") && (currData["wepType"] as string).ToUpper() == type.ToString())
				{
					oldWeapon = rangedItem;
					oldWeapData = currData;
					break;
				}
			}
		}

		if (oldWeapon == null)
		{
			oldWeapTitle.text = "NONE";
			oldWeapSpr.spriteName = "Button"; 
			oldWeapSpr.MakePixelPerfect();
			// With no held weapon, a generic sprite is mirrored by negating x, then halved.
			oldWeapSpr.transform.localScale = new Vector3(-oldWeapSpr.transform.localScale.x, oldWeapSpr.transform.localScale.y, oldWeapSpr.transform.localScale.z);
			oldWeapSpr.transform.localScale = oldWeapSpr.transform.localScale * 0.5f;
			
			DisplayWeaponDetails(null, true, oldWeapBonus, false, type);
		}
		else
		{
			oldWeapTitle.text = oldWeapData["name"] as string;
			oldWeapSpr.spriteName = oldWeapData["wepSprite"] as string;
			oldWeapSpr.MakePixelPerfect();
			oldWeapSpr.transform.localScale = oldWeapSpr.transform.localScale * 0.5f;
			
			bool showMelee = false;
			if ((oldWeapData["type"] as string) == "melee")
			{
				showMelee = true;
			}
			
			bool isShield = false;
			if ((oldWeapData["statID"] as string) == "shield")
			{
				isShield = true;
				// Shield sprites get a second MakePixelPerfect followed by a 0.3 scale.
				oldWeapSpr.MakePixelPerfect();
				oldWeapSpr.transform.localScale = oldWeapSpr.transform.localScale * 0.3f;
			}
			
			DisplayWeaponDetails(oldWeapon, showMelee, oldWeapBonus, isShield, type);
		}

		
		newWeapTitle.text = weapData["name"] as string;
		newWeapSpr.spriteName = weapData["wepSprite"] as string;
		newWeapSpr.MakePixelPerfect();
		newWeapSpr.transform.localScale = newWeapSpr.transform.localScale * 0.5f;
		
		bool showMeleeNew = false;
		if ((weapData["type"] as string) == "melee")
		{
			showMeleeNew = true;
		}
		
		bool isShieldNew = false;
		if ((weapData["statID"] as string) == "shield")
		{
			isShieldNew = true;
			newWeapSpr.MakePixelPerfect();
			newWeapSpr.transform.localScale = newWeapSpr.transform.localScale * 0.3f;
		}
		
		//Create weapon Obj
		DisplayWeaponDetails(newWeapon, showMeleeNew, newWeapBonus, isShieldNew, type);
		
		//Display on screen
		BBNotificationServer.instance.postNotification("BBSlidePanelIn", this.gameObject);
    }
	
	public void SelectOld()
	{
		storyLink.pickupLinkItem("OLD");
		closeDown();
	}
	
	public void SelectNew()
	{
		// The new item is added before the old one, if any, is dropped, one of each by gameID.
		character.pickupItemWithID(newWeapon.gameID, 1);
		if (oldWeapon != null)
		{
			character.dropItemWithID(oldWeapon.gameID, 1);
		}
		
		storyLink.pickupLinkItem("NEW");
		closeDown();
	}
	
	/// <summary>
	/// Builds the stats text from a temporary GWWeapon filled from the item. The combatant is given
	/// the character first, so GetTotalStrength reflects the current stats. A null item shows only
	/// a "no weapon" line for the type.
	/// </summary>
	public void DisplayWeaponDetails(BBInventoryItem weaponItem, bool isMelee, UILabel detailLabel, bool isShield, GWWeaponType type)
	{
		if (weaponItem == null)
		{
			detailLabel.text = "No " + type.ToString() + " Weapon\ncurrently equipped.";
			return;
		}
		
		GWWeapon weaponObj = new GWWeapon();
		playerCombatant.setCharacter(character);
		
		string theText = string.Empty;
		
		//	Something like this for display
		//	Damage:   4 
		//	Strength: 1  (+3)
		//	Weapon Skill: +1
		//
		//	TOUGHNESS +2
		//	ARMOUR    -1
		if (isShield)
		{
			weaponObj.setMeleeWeapon(weaponItem);
			
			//Only show the other bonuses
			theText = theText + "TOUGHNESS +" + weaponObj.ToughBonus(true);
			theText = theText + "\nARMOUR " + weaponObj.ArmourBonus(true);
			
		}
		else
		{
			if (isMelee)
			{
				weaponObj.setMeleeWeapon(weaponItem);
				
				// Shown melee damage is floor(damage × (total strength + bonus)) / 2, rounded up.
				// Example: damage 1.5 and strength 4 give floor(6) / 2 = 3; damage 1 and strength
				// 5 give 5 / 2 = 2.5, shown as 3.
				theText = theText + "DAMAGE: " + Mathf.CeilToInt(Mathf.FloorToInt(weaponObj.damage * (playerCombatant.GetTotalStrength() + weaponObj.StrengthBonus(false))) / 2.0f);
			}
			else
			{
				weaponObj.setRangedWeapon(weaponItem);
				//Max letalness = 6 //Player needs 18 AGILE to deal 6 dmg
				//Letalness is the ratio with str vs. damage
				
				theText = theText + "DAMAGE: " + Mathf.CeilToInt(weaponObj.damage / 2.0f);
				
				theText = theText + "\nSTRENGTH: " + weaponObj.strength;
			}
			
			// Zero bonuses are left out, and negative ones are written as a minus sign and the
			// absolute value.
			if (weaponObj.StrengthBonus(false) > 0)
			{
				theText = theText + "\nSTRENGTH +" + weaponObj.StrengthBonus(false);
			}
			else if (weaponObj.StrengthBonus(false) < 0)
			{
				theText = theText + "\nSTRENGTH -" + Mathf.Abs(weaponObj.StrengthBonus(false));
			}
			

			
			if (weaponObj.WeaponBonus(false) > 0)
			{
				theText = theText + "\nWEAPON SKILL +" + weaponObj.WeaponBonus(false);
			}
			else if (weaponObj.WeaponBonus(false) < 0)
			{
				theText = theText + "\nWEAPON SKILL -" + Mathf.Abs(weaponObj.WeaponBonus(false));
			}
			
			if (weaponObj.ToughBonus(false) > 0)
			{
				theText = theText + "\nTOUGHNESS +" + weaponObj.ToughBonus(false);
			}
			else if (weaponObj.ToughBonus(false) < 0)
			{
				theText = theText + "\nTOUGHNESS -" + Mathf.Abs(weaponObj.ToughBonus(false));
			}
			
			if (weaponObj.ArmourBonus(false) > 0)
			{
				theText = theText + "\nARMOUR??? +" + weaponObj.ArmourBonus(false);
			}
			else if (weaponObj.ArmourBonus(false) < 0)
			{
				theText = theText + "\nARMOUR??? -" + Mathf.Abs(weaponObj.ArmourBonus(false));
			}
		}
		
		detailLabel.text = theText;

	}
	
	public void closeDown()
	{
		// Needs an object tagged masterLayout with a BBMasterLayout component. The master layout
		// is told the roll is done, the background crossfade is posted, and the stats are
		// refreshed for the new inventory.
		BBMasterLayout masterLayout = GameObject.FindGameObjectWithTag("masterLayout").GetComponent<BBMasterLayout>();
        masterLayout.rollDidComplete();

		//pop down
		BBNotificationServer.instance.postNotification("BBCrossfadeToBackground");

        BBGameController.instance.character.refreshStats();
	}
	
}
