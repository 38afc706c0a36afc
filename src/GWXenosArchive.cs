using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the archive screen: one combatant per archive entry laid out on display points around the
/// middle, with the selected one centred and zoomable.
/// </summary>
public class GWXenosArchive : MonoBehaviour
{
	public GameObject combatantPrefab; //prefab of the currently selected xene enemy
	public GameObject playerCombatant; //the player's combatant model
	public List<UIButton> playerButtonList; //list of player buttons (move, stand, hit, stab, move, stab)
	public GameObject modelStage; //game object used to hold the xene enemy models

	public Camera modelCamera; //the display camera for each reveal 

	public List<Transform> displayPointList; //display point list for loading in each enemy combat prefab
	public GameObject modelGrid; //the grid on which the xene combatants walk

	//Enemy info goes here
	public List<GWCombatant> enemyList; //list of enemy combatants
	public List<GameObject> enemyPrefabs; //list of the enemy prefabs
	public UILabel currEnemyBrief; //label for the current enemy selected
	public UILabel currEnemyDetail; //Label for detailed enemy info
	public bool wrapEnemySelect; //whether or not selecting an enemy will wrap around to the the opposite side of the list
	public bool testMode; //if this is on, you can check all the enemies

	public GameObject blankEnemy;

	private int _currEnemyIndex; //index of the current displayed enemy
	private bool _isZoomed; //make the camera zoom into/out from the current enemy
	
	private BBCharacter _character;

	void Start()
	{
		initModels();
		updateCurrEnemy();
	}

	// show available xenos
	public void initModels(){
		enemyList = new List<GWCombatant>();

		// aBook always starts null, so the book is always looked up by the configured gamebook
		// prefix.
		var aBook = (BBBook)null;
		if (aBook == null) {
				var gamebookPrefix = BBConfigManager.instance.stringForKey("gamebookPrefix");
				aBook = BBGameController.bookWithName(gamebookPrefix);
			}
	
		// The loop below assumes displayPointList and enemyPrefabs are filled in, and that this
		// list has at least one entry, since Update and updateCurrEnemy index enemyList straight
		// away.
		var enemies = aBook.gameObjectsOfType("xenosArchive");
		
		for (int i = 0; i < enemies.Count; i++) {

			//get the display point index
			int displayIndex = GetDisplayPointIndex(i, enemies.Count);

			//get the enemy's info
			BBHashTable enemyTable = aBook.gameObjectWithID((enemies[i] as BBHashTable)["gameID"] as string);

			// If no prefab name matches the entry's "prefab" value, k stays 0 and the first prefab
			// is used.
			int k = 0; //find the matching enemyPrefab
			for (int j = 0; j < enemyPrefabs.Count; j++) {
				if(enemyPrefabs[j].name == (enemyTable["prefab"] as string)){
					k = j;
					break;
				}
			}

			//check if player has found this entry before

			GameObject go;
			if(BBAchievementController.instance.allItemsCollected.ContainsKey((enemies[i] as BBHashTable)["gameID"] as string) || testMode){
				go =  Instantiate(enemyPrefabs[k], displayPointList[displayIndex].position, enemyPrefabs[k].transform.rotation) as GameObject;
			} else {
				go = Instantiate(blankEnemy, displayPointList[displayIndex].position, blankEnemy.transform.rotation) as GameObject;
			}

			//mark all the enemies as children of the stage mesh
			go.transform.parent = modelStage.transform;

			// The blankEnemy prefab needs a GWCombatant too, or this and the lines after it fail.
			go.GetComponent<GWCombatant>().setEnemyModel(enemyTable, aBook);

			//update the display proximity (to set scale & other effects)
			go.GetComponent<GWCombatant>().UpdateDisplayProximity(displayPointList[displayIndex].GetComponent<GWDisplayPoint>());

			//add to the list
			enemyList.Add(go.GetComponent<GWCombatant>());

			// Entries without the achievement are knocked to zero wounds with 99 damage, so the
			// dot screen greys their text out.
			if(!BBAchievementController.instance.hasGainedAchievement(go.GetComponent<GWCombatant>().GetEnemyID()) && !testMode){
				//kill the enemy if it hasn't been
				go.GetComponent<GWCombatant>().DealDamage(99);
			}
		}
	}

	// called by GWXenosButtonHolder
	// this is the camera zooming into the currently selected enemy
	public void ToggleZoom(){
		// Each call flips the zoom; the running zoom is stopped first so two lerps never fight
		// over the camera.
		_isZoomed = !_isZoomed;

		StopCoroutine("ZoomEnemy");

		StartCoroutine("ZoomEnemy",_isZoomed);

	}

	// called by GWXenosButtonHolder
	// toggles detailed info screen
	public void ShowEnemyInfo(){
		
		//turn off the collider so we can't select another enemy
		currEnemyBrief.transform.parent.gameObject.collider.enabled = false;
		
		// update currEnemyDetail text info
		currEnemyDetail.text = "WEAPON SKILL: " + enemyList[_currEnemyIndex].weaponSkill;
		currEnemyDetail.text += "\n STRENGTH: " + enemyList[_currEnemyIndex].strength;
		currEnemyDetail.text += "\n TOUGHNESS: " + enemyList[_currEnemyIndex].toughness;
		currEnemyDetail.text += "\n WOUNDS: " + enemyList[_currEnemyIndex].wounds;
		currEnemyDetail.text += "\n ACTION POINTS: " + enemyList[_currEnemyIndex].GetCurrAP();
		currEnemyDetail.text += "\n ARMOUR: " 
			+ enemyList[_currEnemyIndex].combatantArmour.armourName 
			+ " (" + enemyList[_currEnemyIndex].combatantArmour.saveValue + ") ";
		
		//switch to detail screen
		currEnemyDetail.transform.parent.gameObject.SetActive(true);
		
		// Zooms through ToggleZoom, and only when not zoomed in already, so _isZoomed stays in step
		// and a running ZoomEnemy is stopped first.
		BBNotificationServer.instance.postNotification("GWHideCombatButtons");
		if(!_isZoomed) ToggleZoom();
	}

	// called by GWXenosButtonHolder
	public void HideEnemyInfo(){
		
		//turn the collider back on
		currEnemyBrief.transform.parent.gameObject.collider.enabled = true;

		//switch away from the detail screen
		currEnemyDetail.transform.parent.gameObject.SetActive(false);
		
		BBNotificationServer.instance.postNotification("GWShowCombatButtons");
		if(_isZoomed) ToggleZoom();
	}
	
	
	/// <summary>
	/// Runs every frame and indexes enemyList, so the list must never be empty while this component
	/// is active.
	/// </summary>
	public void Update(){
		//make the currently active enemy face away from the camera
		enemyList[_currEnemyIndex].XenosSpin();
	}

	// show which enemy is selected and hide it from the list
	public void updateCurrEnemy(bool showInfo=true){
		
		GWCombatant currEnemy = enemyList[ _currEnemyIndex ];

		// Unknown entries lock the brief label's collider so the detail screen cannot be opened
		// for them, except in test mode.
		if(!BBAchievementController.instance.hasGainedAchievement(currEnemy.GetEnemyID()) && !testMode){
			currEnemyBrief.text = currEnemy.combatantName.ToUpper()+ " - ???";

			//turn off the collider so we can't select another enemy
			currEnemyBrief.transform.parent.gameObject.collider.enabled = false;
			BBNotificationServer.instance.postNotification("GWShowEnemyUnknown", enemyList[_currEnemyIndex].gameObject);
				
		} else {
			//turn the collider on & update the text
			currEnemyBrief.transform.parent.gameObject.collider.enabled = true;
			currEnemyBrief.text = currEnemy.combatantName.ToUpper() + " - " + currEnemy.wounds + " WOUNDS";
			BBNotificationServer.instance.postNotification("GWShowEnemyInfoText", enemyList[_currEnemyIndex].gameObject);

		}
		
		//update the display locations
		for (int i = 0; i < enemyList.Count; i++) {
			
			// Every combatant is placed again relative to the new _currEnemyIndex, so neighbours
			// slide round after each selection.
			int displayIndex = GetDisplayPointIndex(i, enemyList.Count);
			
			enemyList[i].UpdateDisplayProximity(displayPointList[displayIndex].GetComponent<GWDisplayPoint>(), false);
		}
	}


	
	// zoom enemy coroutine
	IEnumerator ZoomEnemy(bool closer){
		
		float fStartTime = Time.time;
		float fLerpLength = 1;
		// Starts at 0; the loop then runs for about one second of game time.
		float fCurrLerp = (Time.time - fStartTime) / fLerpLength;

		if(closer){
			//CLOSE UP VIEW
			var destination = new Vector3(enemyList[ _currEnemyIndex ].transform.position.x, enemyList[ _currEnemyIndex ].GetHead().transform.position.y, enemyList[ _currEnemyIndex ].transform.position.z); 

			// The target is a third of the way from the camera rig to the enemy's head height, not
			// the head itself.
			destination = modelCamera.GetComponent<BBOrientationMover>().transform.position + (destination - modelCamera.GetComponent<BBOrientationMover>().transform.position)/3;
			while( fCurrLerp <= 1){
				fCurrLerp = (Time.time - fStartTime) / fLerpLength;
				
				// Lerping from the current position with a growing t eases out, and reaches the
				// target once t hits 1.
				modelCamera.transform.position = Vector3.Lerp(modelCamera.transform.position, destination, fCurrLerp);
				yield return null;
			}
		} else {
			//FAR AWAY VIEW
			modelCamera.GetComponent<BBOrientationMover>().orientationWillChange();

			while( fCurrLerp <= 1){
				fCurrLerp = (Time.time - fStartTime) / fLerpLength;
				modelCamera.GetComponent<BBOrientationMover>().moveToLerp(fCurrLerp);
				yield return null;
			}
			
		}
	}
	
	// works out which display point an enemy stands on
	public int GetDisplayPointIndex(int enemyIndex, int totalEnemies){

		// With 7 display points the middle is ceil(3.5)-1 = 3; with 6 it is ceil(3)-1 = 2.
		int MIDDLE_DISPLAY = Mathf.CeilToInt(displayPointList.Count / 2f) - 1;
		// Half the enemy count rounded up, e.g. 5 enemies give 3; further than this, wrapping
		// takes the shorter way round.
		int ENEMY_DIFF = Mathf.CeilToInt(totalEnemies / 2f);

		if(_currEnemyIndex == enemyIndex){
			return MIDDLE_DISPLAY;
		}
			
		//the current enemy displayed
		int dist =  enemyIndex - _currEnemyIndex;
		int calcIndex;
		
		//if negative, its to the left 
		if(dist < 0){
			
			if(Mathf.Abs(dist) > (ENEMY_DIFF) && wrapEnemySelect){
				
				// Example: 6 enemies, current 5, enemy 0, middle 3: dist -5 is more than 3, so the
				// index is 3-5+6 = 4, one to the right.
				calcIndex = MIDDLE_DISPLAY + dist + totalEnemies;
				
			} else {
				
				calcIndex = MIDDLE_DISPLAY + dist;
				
			}
		} else {
			
			//if positive, its to the right
			if(dist > (ENEMY_DIFF) && wrapEnemySelect){
				
				calcIndex = MIDDLE_DISPLAY + dist - totalEnemies;
				
			} else {
				
				calcIndex = MIDDLE_DISPLAY + dist;
				
			}
			
		}
		
		// Enemies further off than the display points reach all pile up on the first or last
		// point.
		if(calcIndex < 0){
			calcIndex = 0;
		} else if(calcIndex >= displayPointList.Count){
			calcIndex = displayPointList.Count-1;
		}
		
		return calcIndex;
		
	}
	
	// called from button - move to the selected enemy by clicking left
	public void SelectLeft(){
		
		// Without wrapping the index is set back and nothing moves at the left end.
		_currEnemyIndex--;
		
		//make sure to wrap around if we hit 0
		if(_currEnemyIndex < 0){
			
			if(wrapEnemySelect==false)
			{
				_currEnemyIndex++;
				return;
			}
			else _currEnemyIndex = enemyList.Count - 1;
			
		}
		
		// Restarting by name cancels a half-done turn before the new one starts.
		StopCoroutine("ShiftCamAngle");
		StartCoroutine("ShiftCamAngle");
		
		updateCurrEnemy();
		
		Debug.Log("LEFT!");
		
	}
	
	// called from button - move to the selected enemy by clicking right
	public void SelectRight(){
		
		// Mirrors SelectLeft: at the right end it either wraps to 0 or stays put.
		_currEnemyIndex++;
		
		//make sure to wrap around if we hit the enemy count
		if(_currEnemyIndex > (enemyList.Count - 1)){
			
			if(wrapEnemySelect==false)
			{
				_currEnemyIndex--;
				return;
			}
			else _currEnemyIndex = 0;
			
		}
		
		StopCoroutine("ShiftCamAngle");
		StartCoroutine("ShiftCamAngle");
		
		updateCurrEnemy();
		
		Debug.Log("RIGHT!");
		
	}
	
	// move the grid left or right.
	IEnumerator ShiftGrid(int dirCount){

		float fStartTime = Time.time;
		float fLerpLength = 1;
		float fCurrLerp = (Time.time - fStartTime) / fLerpLength;
		
		var destination = modelGrid.transform.position;
		// Each step of dirCount moves the grid 0.6 units along x.
		destination += new Vector3(dirCount * 0.6f, 0, 0);
		
		
		while( fCurrLerp <= 1){
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;
			modelGrid.transform.position = Vector3.Lerp( modelGrid.transform.position, destination, fCurrLerp);
			yield return null;
		}
		
	}
	
	// turn to face selected enemy
	IEnumerator ShiftCamAngle(){
		float fStartTime = Time.time;
		float fLerpLength = 1;
		float fCurrLerp = (Time.time - fStartTime) / fLerpLength;
		
		// Looks from the head towards the camera, the reverse of the camera's own view.
		Quaternion lookDir = Quaternion.LookRotation( modelCamera.transform.position - enemyList[ _currEnemyIndex ].GetHead().position ); 
		
		// Zeroing y and z and negating x keeps only a pitch part, and the quaternion is not
		// normalised again before the Slerp.
		lookDir.z = 0;
		lookDir.y = 0;
		lookDir.x = -lookDir.x;
		
		while( fCurrLerp <= 1){
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;
			modelCamera.transform.rotation = Quaternion.Slerp(modelCamera.transform.rotation, lookDir, fCurrLerp);
			yield return null;
		}

	}
}
