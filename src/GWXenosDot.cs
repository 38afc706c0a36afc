using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the selected enemy's stats one page at a time on the archive screen, with one dot sprite
/// per page; driven by notifications.
/// </summary>
public class GWXenosDot : MonoBehaviour {

	public UILabel enemyInfo; //the enemy archive label "enemyInfoText"
	public UILabel enemyTitle; //the enemy archive
	public UILabel enemyAction; //for 'unknown' announments
	public List<UISprite> spriteList; //list of dot sprites
	public string selectedSprite = "closeddot"; //which sprite to show when the dot is selected
	public string unselectedSprite = "opendot"; //which sprite to show when the dot is not selected
	public float spriteScale = 0.5f; //scale of the dot sprites

	private int _currDot; //index of the currently selected dot
	private GWCombatant _currEnemy; //game object (with GWCombatant) of the currently selected enemy 

	void Start () {

		enemyAction.enabled = false;
		// Observers are added by method name, so these strings must match the public method names
		// below.
		BBNotificationServer.instance.addObserver(gameObject, "GWEnemyToggle");
		BBNotificationServer.instance.addObserver(gameObject, "GWHideEnemyInfoText");
		BBNotificationServer.instance.addObserver(gameObject, "GWShowEnemyInfoText");
		BBNotificationServer.instance.addObserver(gameObject, "GWShowEnemyUnknown");
	}

	/*
	 * Player Combat Functions
	 */
	public void GWHideEnemyInfoText(){
		enemyInfo.enabled = false;
	}

	public void GWShowEnemyUnknown(GameObject theEnemy){

		enemyAction.text = "UNKNOWN";
		enemyAction.enabled = true;
		
		// Unknown enemies hide all the page dots, and toggling leaves them hidden.
		for(int i = 0; i < spriteList.Count; i++){
			spriteList[i].enabled = false;
		}
		
		enemyInfo.enabled = false;
		
		_currDot = 0;
		_currEnemy = theEnemy.GetComponent<GWCombatant>();
	}

	/*
	 * Archive Screen functions
	 */
	// called by the notification server
	public void GWShowEnemyInfoText (GameObject theEnemy) {

		// Objects without a GWCombatant are ignored, and the previous enemy stays shown.
		if(theEnemy.GetComponent<GWCombatant>() == null){
			return;
		}
		
		enemyAction.enabled = false;
		enemyInfo.enabled = true;

		// A new enemy always opens on the first page.
		_currDot = 0;
		_currEnemy = theEnemy.GetComponent<GWCombatant>();

		
		GWEnemyInfoUpdate();
	}


	// enemy info update
	public void GWEnemyInfoUpdate(){
		
		EnemyInfoPoint(_currDot);

		for(int i = 0; i < spriteList.Count; i++){
			spriteList[i].enabled = true;
			
			if(i == _currDot){
				spriteList[i].spriteName = selectedSprite;
			} else {
				spriteList[i].spriteName = unselectedSprite;
			}
			
			spriteList[i].MakePixelPerfect();
			// MakePixelPerfect resets the size first, so scaling here does not build up over
			// repeated updates.
			spriteList[i].transform.localScale *= spriteScale;
		}
	}

	// toggle between enemy stats
	public void GWEnemyToggle(){
		// An unknown enemy (its UNKNOWN label showing) has no pages to turn.
		if(enemyAction.enabled){
			return;
		}
		_currDot++;
		
		// The page count is spriteList.Count; more dots than GWEnemyPoint pages show empty text
		// from the default case.
		if(_currDot >= spriteList.Count){
			_currDot = 0;
		}
		
		GWEnemyInfoUpdate();
	}


	// display info on enemy dot screen	
	public void EnemyInfoPoint(int dotIndex){
		
		// The dot index maps straight onto GWEnemyPoint, so dot order must follow the enum order.
		GWEnemyPoint point = (GWEnemyPoint) dotIndex;
		enemyTitle.text = string.Empty;
		enemyTitle.text = _currEnemy.combatantName.ToUpper() + " - " + _currEnemy.wounds + " WOUNDS";
		
		enemyInfo.text = string.Empty;
		
		int damage;
		int damageRanged;
		
		switch(point){
		case GWEnemyPoint.BASICS:
			
			enemyInfo.text = "ACTIONS: " + _currEnemy.actionPoints.ToString();
			// Above 6 only the armour name is shown; otherwise the value is clamped to 0..7 for
			// its GWArmourRating name.
			if(_currEnemy.GetArmourValue() > 6){
				enemyInfo.text += "\nARMOUR: " + _currEnemy.combatantArmour.armourName;
			} else {
				enemyInfo.text += "\nARMOUR: " + _currEnemy.GetArmourValue() + " - " + _currEnemy.combatantArmour.armourName + " (" + ((GWArmourRating)Mathf.Clamp(_currEnemy.GetArmourValue(), 0,7)).ToString() + ")";

			}
		break;	
		
		// Stats are clamped to 0..7 before being turned into a GWStatRating name, so a 9 shows the
		// rating for 7.
		case GWEnemyPoint.CC_WEAPON:
			enemyInfo.text = "WEAPON SKILL: " + _currEnemy.weaponSkill+ " (" + ((GWStatRating)Mathf.Clamp(_currEnemy.weaponSkill, 0,7)).ToString() + ")";
			enemyInfo.text += "\nSTRENGTH: " + _currEnemy.strength + " (" + ((GWStatRating)Mathf.Clamp(_currEnemy.strength, 0,7)).ToString() + ")";
			enemyInfo.text += "\nTOUGHNESS: " + _currEnemy.toughness + " (" + ((GWStatRating)Mathf.Clamp(_currEnemy.toughness, 0,7)).ToString() + ")";			
		break;
		
		case GWEnemyPoint.RA_WEAPON:
			enemyInfo.text = "Close Combat: " + _currEnemy.currMeleeWeap.weaponName.ToUpper();
			// Melee damage is weapon damage times strength halved, rounded up, e.g. 3 * 4 / 2 = 6,
			// and 3 * 3 / 2 = 4.5 gives 5.
			damage = Mathf.CeilToInt(_currEnemy.currMeleeWeap.damage * _currEnemy.strength / 2.0f);
			if(damage > 1){ 
				enemyInfo.text += "\nDamage: " + damage + " Wounds";
			} else {
				enemyInfo.text += "\nDamage: " + damage + " Wound";
			}
		break;
		case GWEnemyPoint.STATS:
			
			if(_currEnemy.currRangedWeap.disabled){
				enemyInfo.text = "Ranged: NONE";
				enemyInfo.text += "\nCannot attack at Range";
				break;
			}
			
			enemyInfo.text = "Ranged: " + _currEnemy.currRangedWeap.weaponName.ToUpper();
			enemyInfo.text += "\nSTRENGTH: " + _currEnemy.currRangedWeap.strength + " (" + ((GWStatRating)Mathf.Clamp(_currEnemy.currRangedWeap.strength, 0,7)).ToString() + ")";
			// Ranged damage ignores strength: half the weapon damage rounded up, e.g. 3 gives 2.
			damageRanged = Mathf.CeilToInt(_currEnemy.currRangedWeap.damage / 2.0f);
			if(damageRanged > 1){ 
				enemyInfo.text += "\nDamage: " + damageRanged + " Wounds";
			} else {
				enemyInfo.text += "\nDamage: " + damageRanged + " Wound";
			}

		break;
			
		case GWEnemyPoint.ARMOUR:
		break;
		default:
			enemyInfo.text = string.Empty;
		break;
		}

		// Defeated or unknown enemies (0 wounds) show their text at half alpha.
		if(_currEnemy.wounds < 1){
			enemyInfo.alpha = 0.5f;
			enemyTitle.alpha = 0.5f;
		} else {
			enemyInfo.alpha = 1.0f;
			enemyTitle.alpha = 1.0f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

}
