/*
 * Runs one turn-based battle scene. startCombat reads the story link and the config, spawns enemy
 * models on display points around a central slot, and then a loop of setWaitForClick, waitForClick
 * and nextCombatRound drives the turns. Each player action spends an action point and goes back
 * into that loop. ResolveEnemyActions plays enemies whose initiative matches the current
 * initiative round and then advances that round. Win, draw and lose checks open a popup whose
 * button calls finalTap, which writes the results back to the character and tears the scene down.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GWCombatController : MonoBehaviour {
	
	/// <summary>
	/// Withdraw limit used when the config has no "gwcombat withdraw limit" key.
	/// </summary>
	public static int DEFAULT_WITHDRAW_LIMIT = 5;
	/// <summary>
	/// Distance along z that MoveGrid slides the model grid for each advance or withdraw.
	/// </summary>
	public static float DEFAULT_GRID_INC = 0.5f;
	/// <summary>
	/// Length in seconds of every grid slide, camera turn and zoom lerp below.
	/// </summary>
	public static float ACTION_DELAY = 0.5f;
	/// <summary>
	/// Const because it serves as a default parameter value. setWaitForClick splits it into two
	/// equal waits, and ResolveEnemyActions also pauses for it before and after each enemy action.
	/// </summary>
	public const float WAIT_FOR_ACTION_DELAY = 1.1f;
	
	public GameObject combatantPrefab;
	public GameObject playerCombatant;
	
	public GameObject modelStage;
	public Camera modelCamera;
	
	/// <summary>
	/// Ordered stage slots. The slot at index ceil(count/2)-1 holds the selected enemy, and
	/// GetDisplayPointIndex places the other enemies on either side of it.
	/// </summary>
	public List<Transform> displayPointList;
	public GameObject modelGrid;
	
	/// <summary>
	/// Set active for the length of each wait and grid or zoom animation, and set inactive when
	/// they finish.
	/// </summary>
	public GameObject clickScreen;
	public GameObject swipeSelect;
	
	public UILabel currWeaponChance;
	public UILabel enemyActionInfo;
	public UISprite weaponRangedSprite;
	public UISprite weaponMeleeSprite;
	public UILabel weaponLabel;
	public UILabel ammoLabel;
	
	public GWPlayerInfoToggle playerInfo;
	
	public UILabel attackLabel;
	/// <summary>
	/// Rebuilt by initCombatants in the same order as the story link's enemy IDs. _currEnemyIndex,
	/// the display layout and the left/right selection all index into it.
	/// </summary>
	public List<GWCombatant> enemyList;
	public List<GameObject> enemyPrefabs;
	
	/// <summary>
	/// When true, selecting past either end wraps around, and GetDisplayPointIndex folds distant
	/// enemies to the other side of the centre.
	/// </summary>
	public bool wrapEnemySelect;
	
	BBCharacter _character;
	BBCombatLink _storyLink;
	
	int _roundCount;
	/// <summary>
	/// Selected enemy. Player selection moves it, and ResolveEnemyActions also moves it to
	/// whichever enemy is acting.
	/// </summary>
	int _currEnemyIndex = 0;
	/// <summary>
	/// Withdraws allowed before the withdraw button is disabled, unless _infiniteWithDraw is set.
	/// </summary>
	int _withDrawLimit = DEFAULT_WITHDRAW_LIMIT;
	
	public UIButton advanceButton;
	public UIButton withdrawButton;
	public UIButton attackButton;
	public UIButton focusButton;
	
	public UIButton selectLeft;
	public UIButton selectRight;
	
	GWCombatant _thePlayer;
	
	/// <summary>
	/// Count of withdraws this battle. UseWithdraw raises it and UseAdvance lowers it.
	/// </summary>
	int _currWithDraw = 0;
	bool _infiniteWithDraw = false;
	
	public UIFilledSprite honourMeter;
	public UILabel effectLabel;
	public GWPopupPanel combatPopup;
	public List<GWCombatParticle> particleList;
	
	/// <summary>
	/// Initiative round range. _currInitRound steps from _minInit to _maxInit and wraps. The player
	/// gets buttons in the round that equals the player's initiative.
	/// </summary>
	int _minInit = 1;
	int _maxInit = 1;
	int _currInitRound;
	
	/// <summary>
	/// Zero means no round limit. Otherwise checkExtraWin compares it with _roundCount, which grows
	/// by one each time the initiative round wraps.
	/// </summary>
	int _roundLimit = 0;
	/// <summary>
	/// Enemy ID whose death ends the battle as a win at once; read from the config.
	/// </summary>
	string _assassinTarget;
	bool _winInCloseCombat;
	bool _poisonEnemyCC;
	bool _poisonEnemyRC;
	
	
	/// <summary>
	/// Half of the delay passed to setWaitForClick. waitForClick waits this long twice.
	/// </summary>
	float _waitDelay;
	/// <summary>
	/// Target x of the model grid. ShiftGrid accumulates it, and startCombat resets it to match the
	/// grid's starting x of 0.
	/// </summary>
	float _gridX;
	
	/// <summary>
	/// -1 means no tutorial. Otherwise it is the current step N, whose text comes from the config
	/// key "gwcombat tutorial N".
	/// </summary>
	int _currTute = -1;
	
	/// <summary>
	/// Set by AttackTarget when the target is left with 0 wounds. It makes the next
	/// ResolveEnemyActions pause one extra delay first.
	/// </summary>
	bool _enemyDied;
	public UISprite enemyTuteBox;
	
	public UILabel reloadLabel;
	public GameObject honourParticles;
	
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	   // Keyboard shortcuts act on the running battle. D deals 5 wounds to the player, H applies
	   // the player's honour change for a hit, and P passes zero damage with the honour-hit
	   // particle to the selected enemy.
	   if (Input.GetKeyDown(KeyCode.D))
       {
            _thePlayer.DealDamage(5);
           updateCurrPlayer();
       }
		if (Input.GetKeyDown(KeyCode.H))
         {
            _thePlayer.UpdateHonour(GWAttackResult.HIT, false);
           updateCurrPlayer();
         }
		if (Input.GetKeyDown(KeyCode.P))
         {
			enemyList[_currEnemyIndex].DealDamage(0, GetWeaponParticle("HonourHit"));
         }
		
	}
	
	/// <summary>
	/// Applies per-battle config options to the spawned enemies and the controller fields, and
	/// resets the withdraw count. It edits enemyList, so startCombat calls it after initCombatants
	/// has built that list.
	/// </summary>
	public void CheckCombatConfigs()
	{
		
		if (BBConfigManager.instance.containsKey("gwcombat withdraw limit"))
		{ 
			_withDrawLimit = BBConfigManager.instance.intForKey("gwcombat withdraw limit");
		}else{
			_withDrawLimit = DEFAULT_WITHDRAW_LIMIT;
		}
		_currWithDraw = 0;
		
		if (BBConfigManager.instance.boolForKey("gwcombat infinite withdraw"))
		{ 
			_infiniteWithDraw = true;
		}else{
			_infiniteWithDraw = false;
		}
		
		bool forceEnemyProx = BBConfigManager.instance.boolForKey("gwcombat force close combat");
		bool forceEnemyInit = BBConfigManager.instance.boolForKey("gwcombat force enemy initiative");
		// Forced close combat wins over a forced proximity value. A forced proximity of 0 or less
		// leaves each enemy's own proximity alone.
		for (int i = 0; i < enemyList.Count; i++)
		{
			if (forceEnemyProx)
			{
				enemyList[i].proximity = 0;
			}else if (BBConfigManager.instance.intForKey("gwcombat force enemy proximity") > 0)
			{
				enemyList[i].proximity = BBConfigManager.instance.intForKey("gwcombat force enemy proximity");
			}
			if (forceEnemyInit)
			{
				// Setting every enemy's initiative to 0 lets startCombat lower _minInit to 0 when
				// the default is higher, so that enemies open the battle.
				enemyList[i].initiative = 0;
			}
		}
		
		_assassinTarget = BBConfigManager.instance.stringForKey("gwcombat assassinate enemy");
		_winInCloseCombat = BBConfigManager.instance.boolForKey("gwcombat close combat win");
		_poisonEnemyCC = BBConfigManager.instance.boolForKey("gwcombat poison melee");
		_poisonEnemyRC = BBConfigManager.instance.boolForKey("gwcombat poison ranged");
		
		// A missing or non-positive round limit is stored as 0, which checkExtraWin treats as no
		// limit.
		if (BBConfigManager.instance.intForKey("gwcombat round limit") > 0)
		{
			_roundLimit = BBConfigManager.instance.intForKey("gwcombat round limit");
		}else{
			_roundLimit = 0;
		}
		
		if (BBConfigManager.instance.boolForKey("gwcombat tutorial"))
		{ 
			_currTute = 0;
		}else{
			_currTute = -1;
		}
	}
	
	/// <summary>
	/// Order matters here. The enemies must exist before the configs edit them, and the configs
	/// must be applied before the initiative range is widened from them.
	/// </summary>
	public void startCombat(BBCombatLink theLink) {

		BBNotificationServer.instance.postNotification("BBOpenCombatNotification");
        // Puts the grid back at x 0 and z 0.75 and resets _gridX to match, so ShiftGrid offsets
        // count from the centre again.
        modelGrid.transform.position = new Vector3(0,modelGrid.transform.position.y,0.75f);
		_gridX = 0;
		_storyLink = theLink;
        _roundCount = 0;
		initCombatants();
		
		
		
		
		
		
		CheckCombatConfigs();
		
		// initCombatants seeds the range with the two default initiatives, and each enemy can
		// widen it. For example, a range of 1 to 1 with enemies at 0 and 2 becomes 0 to 2, and the
		// battle then opens in round 0.
		for (int i = 0; i < enemyList.Count; i++)
		{
			if (enemyList[i].initiative < _minInit)
			{
				_minInit = enemyList[i].initiative;
			}else if (enemyList[i].initiative > _maxInit)
			{
				_maxInit = enemyList[i].initiative;
			}
		}
		// Every battle starts at the lowest initiative round present.
		_currInitRound = _minInit;
		
		
		_thePlayer.ResetCurrAP();
		updateCurrEnemy(true);
		BBNotificationServer.instance.postNotification("BBDisableNavButtons");
		BBNotificationServer.instance.postNotification("BBHidePageMarkerNotification");
		
		// The effect label shows STUNNED only for a configured stun. Otherwise it is hidden but
		// preloaded with POISONED!, so the poison code in ResolveEnemyActions only has to enable
		// it.
		if (BBConfigManager.instance.containsKey("gwcombat player stunned"))
		{
			_thePlayer.SetStunned(BBConfigManager.instance.intForKey("gwcombat player stunned"));
			effectLabel.enabled = true;
			effectLabel.text = "STUNNED!";
		}
		else
		{
			effectLabel.enabled = false;
			effectLabel.text = "POISONED!";
			_thePlayer.SetStunned(0);
		}
		updateCurrPlayer();
		
		BBNotificationServer.instance.postNotification("GWPlayerHealthChange");
		
		BBNotificationServer.instance.postNotification("GWWeaponSelected");
		
		BBNotificationServer.instance.postNotification("GWInitPlayerInfo");
		
		// Buttons stay off until the first wait has run nextCombatRound.
		togglePlayerButtons(false);
		// The battle opens in one of three ways. In a tutorial, the player gets fixed honour, the
		// weapon steps left once and the first tutorial popup opens. If enemies act first, an
		// initiative popup opens. Otherwise the wait starts straight away.
		if (_currTute != -1 )
		{
			
			_thePlayer.SetHonour(50f);
			SelectWeaponLeft();
			
			StartCombatTutorial();
		}else if (_currInitRound != GWCombatant.DEFAULT_INIT)
		{
			combatPopup.setPopupContents(BBConfigManager.instance.stringForKey("gwcombat enemy initiative"));
			combatPopup.buttonCount = 1;
			combatPopup.setButtonLabel(0, BBConfigManager.instance.stringForKey("gwcombat enemy initiative confirm"));
			// The button action is given as a method name on this object; the parameterless
			// setWaitForClick overload serves such calls.
			combatPopup.setButtonAction(0, "setWaitForClick", base.gameObject);
			combatPopup.showPopup();
		}else{
			setWaitForClick(WAIT_FOR_ACTION_DELAY);
		}
		modelCamera.gameObject.SetActive(true);
	}
	
	 /// <summary>
	 /// Builds the player combatant and the enemy models for the story link. startCombat sets
	 /// _storyLink before calling this.
	 /// </summary>
	 public void initCombatants() 
    {
        _character = BBGameController.instance.character;
        
		// The tutorial fights with a fresh character holding a fixed kit. applyResultsToCharacter
		// later writes into this temporary character, leaving the game controller's character as
		// it was.
		if (BBConfigManager.instance.boolForKey("gwcombat tutorial"))
		{ 
			Debug.Log("TUTORIAL SETUP");
			_character = new BBCharacter();
			_character.book = BBGameController.instance.book;
			_character.pickupItemWithID("StormBolter",1);
			_character.pickupItemWithID("TerminatorArmour",1);
			
			_character.pickupItemWithID("weaponsskill", 4);
			_character.pickupItemWithID("strength", 4);
			_character.pickupItemWithID("toughness", 4);
			_character.pickupItemWithID("wounds", 25);
			_character.pickupItemWithID("actions", 3);
			
			_character.pickupItemWithID("CombatKnife",1);
			_character.pickupItemWithID("Chainsword",1);
			_character.pickupItemWithID("BolterRounds",80);
		}
		
		
		_thePlayer = playerCombatant.GetComponent<GWCombatant>();
        _thePlayer.setCharacter(_character);
		
		// finalTap smashes the panel again when the battle closes.
		gameObject.GetComponent<BBUIPanelCrusher>().unsmash();
		
		// Resets the initiative range every battle before startCombat widens it from the enemies.
		_minInit = GWCombatant.DEFAULT_INIT;
		_maxInit = GWCombatant.DEFAULT_ENEMYINIT;
		
		enemyList = new List<GWCombatant>();
		
		// Selects the middle enemy first, and must be set before the loop because
		// GetDisplayPointIndex reads it. 3 enemies give ceil(1.5)-1 = 1, 4 give 1, and 1 gives 0.
		_currEnemyIndex = Mathf.CeilToInt((float)_storyLink.enemies.Count/2f)-1;
		
		for (int i = 0; i < _storyLink.enemies.Count; i++)
        {
			
			int targIndex= GetDisplayPointIndex(i, _storyLink.enemies.Count);
			
			BBHashTable enemyRecord = BBGameController.instance.book.gameObjectWithID(_storyLink.enemies[i] as string);
			// Chooses the prefab whose name equals the record's "prefab" value. With no match, the
			// first prefab is used.
			int prefabIndex  = 0;
			for (int j = 0; j < enemyPrefabs.Count; j++)
			{
				if (enemyPrefabs[j].name == enemyRecord["prefab"] as string)
				{
					prefabIndex = j;
					break;
				}
			}
			
			// Spawned at its slot with the prefab's own rotation and parented under the model
			// stage, so the stage's transform carries it.
			GameObject newEnemy =  Instantiate(enemyPrefabs[prefabIndex], displayPointList[targIndex].position, enemyPrefabs[prefabIndex].transform.rotation) as GameObject;
	        newEnemy.transform.parent = modelStage.transform;
			 
			newEnemy.GetComponent<GWCombatant>().setEnemyRecord(enemyRecord,_thePlayer);
			newEnemy.GetComponent<GWCombatant>().UpdateDisplayProximity(displayPointList[targIndex].GetComponent<GWDisplayPoint>(),true);
			enemyList.Add(newEnemy.GetComponent<GWCombatant>());
        }
		
		BBNotificationServer.instance.postNotification("BBPlayEnemyAppear");
		
		
		// If the character holds the item named by "gwcombat apply enemy item", every enemy gets
		// an armour bonus of 1.
		BBInventoryItem tempItem = _character.inventoryItem(BBConfigManager.instance.stringForKey("gwcombat apply enemy item"));
		
		if (tempItem != null)
		{
			for (int i = 0; i < enemyList.Count; i++)
			{
				enemyList[i].SetArmourBonus(1);
			}
		}
	}
	
	
	/// <summary>
	/// Places an enemy by its offset from the selected enemy around the central slot, then clamps
	/// the result into the list. With wrap on, 5 slots (centre 2), 7 enemies and enemy 0 selected:
	/// enemy 6 has offset 6, which is above ceil(7/2) = 4, so it goes to 2+6-7 = 1. Enemy 4 has
	/// offset 4, not above 4, so 2+4 = 6 clamps to slot 4.
	/// </summary>
	public int GetDisplayPointIndex(int enemyIndex, int totalEnemies)
	{
	
		
		int centralDisplayPoint = Mathf.CeilToInt((float)displayPointList.Count/2f)-1;
		int distToEnd = Mathf.CeilToInt((float)totalEnemies/2f);
		
		if (_currEnemyIndex == enemyIndex)
		{
			return centralDisplayPoint;
		}
		int distanceOfEnemy = enemyIndex-_currEnemyIndex;
		int targIndex;
		
		if (distanceOfEnemy<0)
		{
			if (Mathf.Abs(distanceOfEnemy) > distToEnd && wrapEnemySelect)
			{
				targIndex = centralDisplayPoint+distanceOfEnemy+totalEnemies;
			}else{
				targIndex = centralDisplayPoint+distanceOfEnemy;
			}
			
		}else{
			if (distanceOfEnemy > distToEnd && wrapEnemySelect)
			{
				targIndex = centralDisplayPoint+distanceOfEnemy-totalEnemies;
			}else{
				targIndex = centralDisplayPoint+distanceOfEnemy;
			}	
		}
		// With more enemies than slots, several enemies share the end slots.
		if (targIndex < 0)
		{
			targIndex = 0;
		}else if (targIndex >= displayPointList.Count)
		{
			targIndex = displayPointList.Count-1;
		}
		
		return targIndex;
		
	}
	
	/// <summary>
	/// Popup buttons call this parameterless overload by name. It runs a wait of the default
	/// length.
	/// </summary>
	public void setWaitForClick()
	{
		setWaitForClick(WAIT_FOR_ACTION_DELAY);
	}
	
	/// <summary>
	/// Restarts the named coroutine, so a wait already running is cancelled and only one runs at a
	/// time. A delay of 1.1 gives two waits of 0.55. The tutorial's delay of 0 still gives up two
	/// frames.
	/// </summary>
	public void setWaitForClick(float delay = WAIT_FOR_ACTION_DELAY)
	{
		_waitDelay = delay/2f;
		Debug.Log("SET WAIT");
		StopCoroutine("waitForClick");
		StartCoroutine("waitForClick");
	}
	
	
	/// <summary>
	/// Locks the controls, waits, turns the camera toward the selected enemy, waits again,
	/// refreshes the UI and then runs nextCombatRound. Combat buttons come back only when the
	/// initiative round is the player's.
	/// </summary>
	public IEnumerator waitForClick()
	{
		clickScreen.SetActive(true);
		BBNotificationServer.instance.postNotification("GWHideCombatButtons");
		togglePlayerButtons(false);
		yield return new WaitForSeconds(_waitDelay);
		
		// Turns the camera halfway through the wait, so the turn overlaps the second half.
		StartCoroutine("ShiftCamAngle");
		Debug.Log("WAIT START");
		yield return new WaitForSeconds(_waitDelay);
		enemyActionInfo.enabled = false;
		BBNotificationServer.instance.postNotification("GWShowEnemyInfoText",enemyList[_currEnemyIndex].gameObject);
		Debug.Log("WAIT END");
		updateCurrEnemy(true);
		updateCurrPlayer();
		// This may start ResolveEnemyActions, which runs up to its first yield before the check
		// below.
		nextCombatRound();
		
		if (_currInitRound == _thePlayer.initiative)
		{
			BBNotificationServer.instance.postNotification("GWShowCombatButtons");
		}
		clickScreen.SetActive(false);
	}
	
	/// <summary>
	/// Chooses between enemy rounds and the player's turn from the initiative round and the
	/// player's remaining action points.
	/// </summary>
	public void nextCombatRound()
	{
		
		// Any round other than the default initiative round is resolved entirely as enemy actions.
		if (_currInitRound != GWCombatant.DEFAULT_INIT)
		{
			Debug.Log("CURR:" + _currInitRound + " MIN:" + _minInit + " MAX: " + _maxInit);
			StartCoroutine("ResolveEnemyActions");
			
			
		}else if (_thePlayer.GetCurrAP() == 0)
		{
			Debug.Log("ENEMY ROUNDS");
			_thePlayer.ResetCurrAP();
			_thePlayer.SetPoisoned(false);
			effectLabel.enabled = false;
			if (_thePlayer.IsStunned())
			{
				effectLabel.enabled = true;
			}
			StartCoroutine("ResolveEnemyActions");
		}else{
			Debug.Log("PLAYER ROUNDS");
			// Lose is tested before win, so a player at 0 wounds never gets the win popup. Either
			// check returns with the buttons still disabled.
			if (checkLose())
			{
				return;
			}
			if (checkWin())
			{
				return;
			}
			togglePlayerButtons(true);
		}
		
		
	}
	
	/// <summary>
	/// Sets every control to the same state, then applies the rules below when enabling.
	/// updateCurrPlayer runs last and sets the attack button again by weapon, so the attack state
	/// it sets is the one that stands.
	/// </summary>
	public void togglePlayerButtons(bool enable)
	{
		
		swipeSelect.SetActive(enable);
		advanceButton.isEnabled = enable;
	    withdrawButton.isEnabled = enable;
		attackButton.isEnabled = enable;
		focusButton.isEnabled = enable;
		selectLeft.isEnabled = enable;
		selectRight.isEnabled = enable;
		
		if (enable)
		{
			
			
			// Withdraw is blocked at the limit (unless infinite withdraw is set) or while any
			// living enemy is at proximity 0.
			if ((_currWithDraw >= _withDrawLimit && !_infiniteWithDraw) || IsPlayerInCloseCombat() )
			{
				withdrawButton.UpdateColor(false,true);
				withdrawButton.isEnabled = false;
			}else{
				withdrawButton.UpdateColor(true,true);
				withdrawButton.isEnabled = true;
			}
			
			if ( IsPlayerInCloseCombat())
			{
				advanceButton.UpdateColor(false,true);
				advanceButton.isEnabled = false;
			}else{
				advanceButton.UpdateColor(true,true);
				advanceButton.isEnabled = true;
			}
			
			// Attack is blocked on a dead selected enemy, or when a ranged weapon has neither a
			// loaded clip nor reserve ammo.
			if (enemyList[_currEnemyIndex].wounds <= 0 || ( !_thePlayer.GetCurrWeapon().IsMelee() && _thePlayer.GetCurrWeapon().CurrClip() <= 0 && _thePlayer.GetCurrWeapon().CurrAmmo() <= 0) )
			{
				attackButton.UpdateColor(false,true);
				attackButton.isEnabled = false;
			}
		}
		
		// Target arrows appear only in the player's round while action points remain, and each
		// arrow is hidden at its end of the list even when wrapping is on.
		if (_currInitRound == _thePlayer.initiative && _thePlayer.GetCurrAP() > 0)
		{

			if (_currEnemyIndex == 0)
			{
				selectLeft.gameObject.SetActive(false);
			}else{
				selectLeft.gameObject.SetActive(true);
			}
			
			if (_currEnemyIndex == enemyList.Count-1)
			{
				selectRight.gameObject.SetActive(false);
			}else{
				selectRight.gameObject.SetActive(true);
			}
			
			
		}else{
			selectLeft.gameObject.SetActive(false);
			selectRight.gameObject.SetActive(false);
		}
		updateCurrPlayer();
	}
	
	/// <summary>
	/// Steps to the previous weapon and refreshes both panels, because hit chance and damage depend
	/// on the weapon.
	/// </summary>
	public void SelectWeaponLeft()
	{
		_thePlayer.GetPrevWeapon();
		updateCurrPlayer();
		updateCurrEnemy(true);
		BBNotificationServer.instance.postNotification("GWWeaponSelected");
	}
	
	public void SelectWeaponRight()
	{
		_thePlayer.GetNextWeapon();
		updateCurrPlayer();	
		updateCurrEnemy(true);
		BBNotificationServer.instance.postNotification("GWWeaponSelected");
	}
	
	/// <summary>
	/// Behaves the same as SelectWeaponRight.
	/// </summary>
	public void ChangePlayerWeapon()
	{
		_thePlayer.GetNextWeapon();
		updateCurrPlayer();	
		updateCurrEnemy(true);
		BBNotificationServer.instance.postNotification("GWWeaponSelected");
	}
	
	
	public void ShowEnemyInfo()
	{
		BBNotificationServer.instance.postNotification("GWEnemyToggle",enemyList[_currEnemyIndex].gameObject);
	}
	
	public void HideEnemyInfo()
	{
	}
	
	/// <summary>
	/// Hides the combat buttons and tilts the camera; HidePlayerInfo reverses both.
	/// </summary>
	public void ShowPlayerInfo()
	{
		BBNotificationServer.instance.postNotification("GWHideCombatButtons");
		StartCoroutine("ZoomHorizon",true);
	}
	
	public void HidePlayerInfo()
	{
		BBNotificationServer.instance.postNotification("GWShowCombatButtons");
		StartCoroutine("ZoomHorizon",false);
	}
	
	/// <summary>
	/// Posts the selected enemy's info and moves every enemy to the slot that GetDisplayPointIndex
	/// now gives it. The false passed below marks a later placement, while initCombatants passes
	/// true on the first one.
	/// </summary>
	public void updateCurrEnemy(bool showInfo = true) 
	{
		GWCombatant currEnemy = enemyList[_currEnemyIndex];
        
		BBNotificationServer.instance.postNotification("GWEnemyInfoUpdate",currEnemy.gameObject);
		
		
		for (int i = 0; i < enemyList.Count; i++)
		{
			int targIndex= GetDisplayPointIndex(i, enemyList.Count);
				
			enemyList[i].UpdateDisplayProximity(displayPointList[targIndex].GetComponent<GWDisplayPoint>(),false);
			
		}
	}
	
	
	
	/// <summary>
	/// Slides the grid one DEFAULT_GRID_INC step along z, toward negative z on an advance and
	/// toward positive z on a withdraw.
	/// </summary>
	IEnumerator MoveGrid(bool advance) 
	{
		clickScreen.SetActive(true);
		float fStartTime = Time.time;
		float fLerpLength = ACTION_DELAY;
		float fCurrLerp = (Time.time-fStartTime)/fLerpLength;
		
		// The destination is taken from the position when the slide starts, so a slide started
		// mid-slide measures from that point.
		Vector3 destination = modelGrid.transform.position;
		if (advance)
		{
			destination-= new Vector3 (0,0,DEFAULT_GRID_INC);
		}else{
			destination+= new Vector3 (0,0,DEFAULT_GRID_INC);
		}
				
		while(fCurrLerp <= 1)
		{
			fCurrLerp = (Time.time-fStartTime)/fLerpLength;
			// Lerping from the current position with a growing t eases the motion out.
			// Vector3.Lerp clamps t, so the frame where t passes 1 lands exactly on the
			// destination.
			modelGrid.transform.position = Vector3.Lerp(modelGrid.transform.position, destination, fCurrLerp);
			yield return null;
		}
		clickScreen.SetActive(false);
	}
	
	/// <summary>
	/// Selects the given enemy and slides the grid by the change in index. Going from 3 to 1 passes
	/// 2, which moves _gridX by 1.2.
	/// </summary>
	public void ShiftGridTo(int index) 
	{
		int totalMove = _currEnemyIndex-index;
		_currEnemyIndex = index;
		StopCoroutine("ShiftGrid");
		StartCoroutine("ShiftGrid",totalMove);
	}
	
	/// <summary>
	/// Slides the grid sideways by 0.6 for each step in dirCount. SelectLeft passes 1 and
	/// SelectRight passes -1. The camera re-aims at the selected enemy both when the slide starts
	/// and when it ends.
	/// </summary>
	IEnumerator ShiftGrid(int dirCount) 
	{
		StopCoroutine("ShiftCamAngle");
		StartCoroutine("ShiftCamAngle");
		
		float fStartTime = Time.time;
		float fLerpLength = ACTION_DELAY;
		float fCurrLerp = (Time.time-fStartTime)/fLerpLength;
		
		Vector3 destination = modelGrid.transform.position;
		
		// Measured from where the last slide was headed, so a slide stopped midway leaves no drift.
		_gridX += dirCount*0.6f;
		destination.x = _gridX;
		
		while(fCurrLerp <= 1)
		{
			fCurrLerp = (Time.time-fStartTime)/fLerpLength;
			modelGrid.transform.position = Vector3.Lerp(modelGrid.transform.position, destination, fCurrLerp);
			yield return null;
		}
		 
		StopCoroutine("ShiftCamAngle");
		StartCoroutine("ShiftCamAngle");
		
	}
	
	 /// <summary>
	 /// Turns the camera toward the selected enemy's head over ACTION_DELAY seconds.
	 /// </summary>
	 IEnumerator ShiftCamAngle()
    {
		float fStartTime = Time.time;
		float fLerpLength = ACTION_DELAY;
		float fCurrLerp = (Time.time-fStartTime)/fLerpLength;
		
		Quaternion lookDir = Quaternion.LookRotation(enemyList[_currEnemyIndex].GetHead().position - modelCamera.transform.position);
		// Zeroing the y and z parts leaves a rotation about the x axis only, so the camera tilts
		// toward the head's height without turning sideways.
		lookDir.z = 0;
		lookDir.y = 0;
		while(fCurrLerp <= 1)
		{
			fCurrLerp = (Time.time-fStartTime)/fLerpLength;
			modelCamera.transform.rotation  = Quaternion.Slerp(modelCamera.transform.rotation, lookDir, fCurrLerp);
			yield return null;
		}
        
        
    }
	
	/// <summary>
	/// Moving closer lerps the camera to an offset from the selected enemy. Moving back lets the
	/// orientation mover interpolate the camera back as t runs from 0 to 1.
	/// </summary>
	IEnumerator ZoomEnemy(bool closer) 
	{
		clickScreen.SetActive(true);
		
		float fStartTime = Time.time;
		float fLerpLength = ACTION_DELAY;
		float fCurrLerp = (Time.time-fStartTime)/fLerpLength;
		
		if (closer)
		{
			
			Vector3 destination = enemyList[_currEnemyIndex].gameObject.transform.position;
			// Adds the mover's local position plus a fixed offset of (0, -0.2, -0.5) to the
			// enemy's position.
			destination+= modelCamera.GetComponent<BBOrientationMover>().transform.localPosition + new Vector3 (0,-0.2f,-0.5f);
		
			while(fCurrLerp <= 1)
			{
				fCurrLerp = (Time.time-fStartTime)/fLerpLength;
				modelCamera.transform.position = Vector3.Lerp(modelCamera.transform.position, destination, fCurrLerp);
				yield return null;
			}
		}else{
			
			modelCamera.GetComponent<BBOrientationMover>().orientationWillChange();
			
			while(fCurrLerp <= 1)
			{
				fCurrLerp = (Time.time-fStartTime)/fLerpLength;
				modelCamera.GetComponent<BBOrientationMover>().moveToLerp(fCurrLerp);
				yield return null;
			}
		}
		
		clickScreen.SetActive(false);
	}
	
	
	/// <summary>
	/// Slerps the camera's local rotation from its start rotation to a pitch of -15 when moving
	/// toward the horizon, or +15 when moving away. The start is captured once, so t alone sets the
	/// progress.
	/// </summary>
	IEnumerator ZoomHorizon(bool towards) 
	{
		clickScreen.SetActive(true);
		
		float fStartTime = Time.time;
		float fLerpLength = ACTION_DELAY;
		float fCurrLerp = (Time.time-fStartTime)/fLerpLength;
		
		Vector3 start = modelCamera.transform.localEulerAngles;
		
		Vector3 destination;
		if (towards)
		{
			
			destination = new Vector3(-15,0,0);
		}else{
			
			destination = new Vector3(15,0,0);
		}
		while(fCurrLerp <= 1)
		{
			fCurrLerp = (Time.time-fStartTime)/fLerpLength;
			modelCamera.transform.localRotation = Quaternion.Slerp(Quaternion.Euler(start),Quaternion.Euler(destination), fCurrLerp);
			yield return null;
		}
		
		clickScreen.SetActive(false);
	}
	
	/// <summary>
	/// Redraws the player panel, honour meter, hit-chance text, weapon sprite, ammo text and attack
	/// button from the selected weapon and the selected enemy.
	/// </summary>
	public void updateCurrPlayer()
	{
		
		_thePlayer = playerCombatant.GetComponent<GWCombatant>();
		
		playerInfo.UpdatePlayerInfo(_thePlayer);
		honourMeter.fillAmount = _thePlayer.GetCurrHonour()/GWCombatant.MAX_HONOUR;
		
		GWWeapon currWeap =_thePlayer.GetCurrWeapon();
		weaponRangedSprite.enabled = false;
		weaponMeleeSprite.enabled = false;
		GWCombatant currEnemy = enemyList[_currEnemyIndex];
		// Rounds the chance to a whole percent. A chance of 0.666 with a damage of 3 reads "67%
		// chance to deal\n3 Wounds".
		string infoTxt = Mathf.Round(_thePlayer.CalcChanceToHit(currEnemy,GWAttackType.RELEVANT)*100) + "% chance to deal\n" +
			_thePlayer.CalcDamage(currEnemy,false,GWAttackType.RELEVANT) + " Wounds";
		
		currWeaponChance.text = infoTxt;
		
		if (_thePlayer.GetCurrHonour() >= GWCombatant.MAX_HONOUR)
		{
			honourParticles.SetActive(true);
		}else{
			honourParticles.SetActive(false);
		}
		
		// A shield cannot attack, so the chance text and the reload flash are turned off and
		// attack is disabled.
		if (currWeap.IsShield())
		{
			
			currWeaponChance.enabled = false;
			
			StopCoroutine("flashSprite");
			reloadLabel.alpha = 0;
				
			ammoLabel.enabled = false;
			weaponLabel.text = currWeap.weaponName;
			weaponMeleeSprite.spriteName = currWeap.GetWeaponSprite();
			weaponMeleeSprite.enabled = true;
			attackLabel.text = "SHIELD";
			// MakePixelPerfect runs first, so each refresh scales from the sprite's pixel size
			// rather than compounding the last scaling.
			weaponMeleeSprite.MakePixelPerfect();
			weaponMeleeSprite.transform.localScale = weaponMeleeSprite.transform.localScale * 0.25f;
			attackButton.UpdateColor(false,true);
			attackButton.isEnabled = false;
		}else if (!currWeap.IsMelee())
		{
			weaponLabel.text = currWeap.weaponName;
			weaponRangedSprite.spriteName = currWeap.GetWeaponSprite();
			weaponRangedSprite.enabled = true;
			ammoLabel.enabled = true;
			
			// With a clip size below 1, only the reserve is shown. Otherwise the text is clip over
			// reserve, such as "6 / \n40".
			if (currWeap.CurrClipSize() < 1)
			{
				ammoLabel.text = "\n" + currWeap.CurrAmmo();
			}else{
				ammoLabel.text =  currWeap.CurrClip() + " / \n" + currWeap.CurrAmmo();
			}
			
			if (currWeap.CurrClip() <= 0 && currWeap.CurrAmmo() <= 0)
			{
				
				currWeaponChance.enabled = false;
				attackLabel.text = "EMPTY!";
				reloadLabel.text = "EMPTY!";
				StopCoroutine("flashSprite");
				StartCoroutine("flashSprite", reloadLabel);
				attackButton.UpdateColor(false,true);
				attackButton.isEnabled = false;
			}else if (currWeap.CurrClip() > 0 || currWeap.CurrClipSize() < 1)
			{
				currWeaponChance.enabled = true;
				StopCoroutine("flashSprite");
				reloadLabel.alpha = 0;
				attackLabel.text = "FIRE!";
				
			}else{
				currWeaponChance.enabled = false;
				attackLabel.text = "RELOAD!";
				reloadLabel.text = "RELOAD!";
				StopCoroutine("flashSprite");
				StartCoroutine("flashSprite", reloadLabel);
			}
			
			
			weaponRangedSprite.MakePixelPerfect();
			weaponRangedSprite.transform.localScale = weaponRangedSprite.transform.localScale * 0.35f;
			// Attack is enabled only in the player's round, with action points left and ammo
			// somewhere.
			if (_currInitRound == _thePlayer.initiative && _thePlayer.GetCurrAP() > 0 && (currWeap.CurrAmmo() > 0 || currWeap.CurrClip() > 0))
			{
				attackButton.UpdateColor(true,true);
				attackButton.isEnabled = true;
			}
			
			
		}else{
			currWeaponChance.enabled = true;
			
			StopCoroutine("flashSprite");
			reloadLabel.alpha = 0;
				
			ammoLabel.enabled = false;
			weaponLabel.text = currWeap.weaponName;
			weaponMeleeSprite.spriteName = currWeap.GetWeaponSprite();
			weaponMeleeSprite.enabled = true;
			attackLabel.text = "ATTACK!";
			weaponMeleeSprite.MakePixelPerfect();
			weaponMeleeSprite.transform.localScale = weaponMeleeSprite.transform.localScale * 0.5f;
			// Melee attack needs the selected enemy at proximity 0.
			if (enemyList[_currEnemyIndex].proximity != 0)
			{
				attackButton.UpdateColor(false,true);
				attackButton.isEnabled = false;
			}else if (_currInitRound == _thePlayer.initiative && _thePlayer.GetCurrAP() > 0)
			{
				attackButton.UpdateColor(true,true);
				attackButton.isEnabled = true;
			}
		}
		
	}
	
	/// <summary>
	/// Finds the lowest proximity among living enemies, starting from 5. Close combat means that
	/// value is 0 or below. With no living enemies the value stays 5 and the result is false.
	/// </summary>
	public bool IsPlayerInCloseCombat()
	{
		int lowestProx = 5;
		for (int i =0; i < enemyList.Count; i++)
		{
			if (lowestProx > enemyList[i].proximity && enemyList[i].wounds > 0)
			{
				lowestProx = enemyList[i].proximity;
			}
		}
		if (lowestProx > 0)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Attacks the selected enemy, clears the focus bonuses, refreshes the UI and then hands back
	/// to the wait loop.
	/// </summary>
	public void UseAttack()
	{
		
		Debug.Log("ATTACK!");
		GWCombatant currEnemy = enemyList[_currEnemyIndex];
		
		AttackTarget(_thePlayer,currEnemy);
		
		
		_thePlayer.ResetBonuses(false);
		updateCurrEnemy(false);
		updateCurrPlayer();
		
		// Killing the assassination target has already shown the win popup: the battle goes no further.
		if (currEnemy.wounds == 0 && currEnemy.GetEnemyID() == _assassinTarget)
		{
			togglePlayerButtons(false);
			return;
		}
		setWaitForClick(WAIT_FOR_ACTION_DELAY);
	}
	
	/// <summary>
	/// Resolves one attack, posts its message and honour change, and spends the attacker's action.
	/// A null target falls back to the attacker's current target. A target already at 0 wounds
	/// returns at once without spending the action.
	/// </summary>
	public void AttackTarget(GWCombatant attacker, GWCombatant target)
	{
		if (target == null)
		{
			target = attacker.currTarget;
		}
		
		if (target.wounds == 0)
		{
			return;
		}
		GWAttackResult result;
		// Tutorial step 4 scripts the outcome by the player's action points. With 3 AP the attack
		// misses, with 2 it is shrugged off, and with 1 it hits, so the three attacks show each
		// result in turn.
		if (_currTute == 4 )
		{
			switch (_thePlayer.GetCurrAP())
			{
				case 3:
					result = GWAttackResult.MISS;
					break;
				case 2:
					result = GWAttackResult.SHRUG;
					break;
				case 1:
					result = GWAttackResult.HIT;
					break;
				default:
					result = GWAttackResult.HIT;
					break;
			}
		}else{
			result = attacker.AttemptToHit(target);
		}
		
		// The particles and the reload below use the player's current weapon.
		GWWeapon currWeap = _thePlayer.GetCurrWeapon();
		
		string attackString = string.Empty;
		
		switch (result)
		{
			case GWAttackResult.MISS:
					
					
					
					BBNotificationServer.instance.postNotification("BBPlayCombatWeapon",_thePlayer.gameObject);
					if (attacker.isPlayer())
					{
						target.gameObject.SendMessage("StartGWObjectShake", GWAttackResult.MISS);
						// A player attack takes its message from the "gwcombat enemy ..." keys,
						// while an enemy attack takes it from the "gwcombat player ..." keys.
						attackString = BBConfigManager.instance.stringForKey("gwcombat enemy missed").Replace("<enemy>",target.combatantName);
					}else{
						attackString = BBConfigManager.instance.stringForKey("gwcombat player missed").Replace("<enemy>",target.combatantName);
					}
					// Two DealDamage calls pass zero damage, one with the outcome particle and one
					// with the weapon's particle.
					target.DealDamage(0, GetWeaponParticle("Miss"));
					target.DealDamage(0, GetWeaponParticle(_thePlayer.GetCurrWeapon().WeaponID()));
				break;
				
			case GWAttackResult.SHRUG:
						BBNotificationServer.instance.postNotification("BBPlayCombatWeapon",_thePlayer.gameObject);
						if (attacker.isPlayer())
						{
							target.gameObject.SendMessage("StartGWObjectShake", GWAttackResult.SHRUG);
							attackString = BBConfigManager.instance.stringForKey("gwcombat enemy shrug").Replace("<enemy>",target.combatantName);
						}else{
							attackString = BBConfigManager.instance.stringForKey("gwcombat player shrug").Replace("<enemy>",target.combatantName);
							
						}
						target.DealDamage(0, GetWeaponParticle("Glance"));
						target.DealDamage(0, GetWeaponParticle(_thePlayer.GetCurrWeapon().WeaponID()));
						
				break;
			case GWAttackResult.ARMOUR:
					
					BBNotificationServer.instance.postNotification("BBPlayCombatWeapon",_thePlayer.gameObject);
						// Armour results take damage from CalcDamage with false, and full hits
						// below pass true. The plural "s" is added only above 1, so 0 and 1 read
						// as singular.
						int halfDamage = attacker.CalcDamage ( target,  false , GWAttackType.RELEVANT);
						if (attacker.isPlayer())
						{
							
							target.gameObject.SendMessage("StartGWObjectShake", GWAttackResult.ARMOUR);
							attackString = BBConfigManager.instance.stringForKey("gwcombat enemy hit").Replace("<enemy>",target.combatantName);
							attackString = attackString.Replace("<damage>", halfDamage.ToString());
							if (halfDamage > 1)
							{
								attackString = attackString.Replace("<plural>", "s");
							}else{
								attackString = attackString.Replace("<plural>", string.Empty);
							}
						}else{
							attackString = BBConfigManager.instance.stringForKey("gwcombat player hit").Replace("<enemy>",target.combatantName);
							attackString = attackString.Replace("<damage>", halfDamage.ToString());
							if (halfDamage > 1)
							{
								attackString = attackString.Replace("<plural>", "s");
							}else{
								attackString = attackString.Replace("<plural>", string.Empty);
							}
						}
						
						target.DealDamage(0, GetWeaponParticle("Hit"));
						target.DealDamage(halfDamage, GetWeaponParticle(_thePlayer.GetCurrWeapon().WeaponID()));
				break;
			case GWAttackResult.HIT:
				BBNotificationServer.instance.postNotification("BBPlayCombatWeapon",_thePlayer.gameObject);
						int damage = attacker.CalcDamage(target,true,GWAttackType.RELEVANT);
						if (attacker.isPlayer())
						{
							target.gameObject.SendMessage("StartGWObjectShake", GWAttackResult.HIT);
							attackString = BBConfigManager.instance.stringForKey("gwcombat enemy hit").Replace("<enemy>",target.combatantName);
							attackString = attackString.Replace("<damage>", damage.ToString());
							if (damage > 1)
							{
								attackString = attackString.Replace("<plural>","s");
							}else{
								attackString = attackString.Replace("<plural>", string.Empty);
							}
						}else{
							attackString = BBConfigManager.instance.stringForKey("gwcombat player hit").Replace("<enemy>",target.combatantName);
							attackString = attackString.Replace("<damage>", damage.ToString());
							if (damage > 1)
							{
								attackString = attackString.Replace("<plural>","s");
							}else{
								attackString = attackString.Replace("<plural>", string.Empty);
							}
						}
						// At full honour, the hit lands with the honour particle and sound instead
						// of the crit and weapon particles. The honour is then reset below.
						if (_thePlayer.GetCurrHonour() >= GWCombatant.MAX_HONOUR )
						{
							
							
							target.DealDamage(damage,GetWeaponParticle("HonourHit"));
							BBNotificationServer.instance.postNotification("BBPlayHonourUse");
						}else{
							target.DealDamage(0, GetWeaponParticle("Crit"));
							target.DealDamage(damage, GetWeaponParticle(_thePlayer.GetCurrWeapon().WeaponID()));
						}
						
						
				break;
			case GWAttackResult.ADVANCE:
				attackString =  attacker.combatantName + " advances on your position!";
				break;
			case GWAttackResult.WITHDRAW:
				Debug.LogError("WHY ARE YOU WITHDRAWING: " + attacker.name);
				break;
			case GWAttackResult.RELOAD:
				BBNotificationServer.instance.postNotification("BBPlayReload");
				// The result string depends on whether ReloadWeapon reports success.
				bool reloadWorked = currWeap.ReloadWeapon();
				if (reloadWorked)
				{
					attackString =  attacker.combatantName + " quickly Reloads!";
				}else{
					attackString =  attacker.combatantName + " tries to reload but has run out of ammunition!";
				}
			break;
		}
		
		// Reflects only this attack's target, and is read when ResolveEnemyActions starts.
		if (target.wounds == 0)
		{
			_enemyDied = true;
		}else{
			_enemyDied = false;
		}
		
		enemyActionInfo.text = attackString;
		enemyActionInfo.enabled = true;
		BBNotificationServer.instance.postNotification("GWHideEnemyInfoText");
		
		if (attacker.isPlayer())
		{
			// Full honour was spent on this attack, so it resets. Otherwise the result adds
			// honour, and reaching the maximum now plays the power-up sound and the peak particle.
			if (attacker.GetCurrHonour() >= GWCombatant.MAX_HONOUR )
			{
				attacker.ResetHonour();
			}else{
				attacker.UpdateHonour(result, false);
			}
			
			if (attacker.GetCurrHonour() >= GWCombatant.MAX_HONOUR)
			{
				BBNotificationServer.instance.postNotification("BBPlayHonourPowerup");
				GetWeaponParticle("HonourPeak").Play(true);
			}
		}
		
		// Killing the configured assassination target wins the battle at once: the popup is shown
		// here, and finalTap runs from its button.
		if (target.wounds == 0 && target.GetEnemyID() == _assassinTarget)
		{
			_storyLink.pickupLinkItem("WIN");
			combatPopup.setPopupContents(BBConfigManager.instance.stringForKey("gwcombat win result"));
			combatPopup.buttonCount = 1;
			combatPopup.setButtonLabel(0, BBConfigManager.instance.stringForKey("gwcombat win ok"));
			combatPopup.setButtonAction(0, "finalTap", base.gameObject);
			combatPopup.showPopup();
		}
		
		// The action is spent last, after the honour and assassination handling.
		attacker.ActionHasBeenTaken();
		
	}
	
	/// <summary>
	/// Moves every enemy one step closer and spends an action. While any living enemy is at
	/// proximity 0, it only restarts the wait and spends nothing.
	/// </summary>
	public void UseAdvance()
	{
		
		Debug.Log("ADVANCE!");
		for (int i =0; i < enemyList.Count; i++)
		{
			if (enemyList[i].GetCurrProximity() == 0 && enemyList[i].wounds > 0)
			{
				setWaitForClick(WAIT_FOR_ACTION_DELAY);
				return;
			}
		}
		
		for (int i =0; i < enemyList.Count; i++)
		{
			enemyList[i].Advance();
		}
		_thePlayer.ActionHasBeenTaken();
		
		// Advancing earns back a withdraw. With a limit of 5, five withdraws and then one advance
		// bring the count to 4, and withdraw is allowed again.
		_currWithDraw--;
		
		updateCurrEnemy(false);
		StartCoroutine("MoveGrid",true);
		updateCurrPlayer();
		
	
		setWaitForClick(WAIT_FOR_ACTION_DELAY);
	}
	
	/// <summary>
	/// Moves every enemy one step back and counts the withdraw. At the limit it shows a popup and
	/// returns without spending an action, and it does nothing while any living enemy is at
	/// proximity 0.
	/// </summary>
	public void UseWithdraw()
	{
		Debug.Log("WITHDRAW!");
		if (_currWithDraw >= _withDrawLimit && !_infiniteWithDraw)
		{
			combatPopup.setPopupContents(BBConfigManager.instance.stringForKey("gwcombat player withdraw limit"));
			combatPopup.buttonCount = 1;
			combatPopup.setButtonLabel(0, BBConfigManager.instance.stringForKey("gwcombat withdraw ok"));
			combatPopup.setButtonAction(0, "setWaitForClick", base.gameObject);
			combatPopup.showPopup();
			return;
		}
		
		for (int i =0; i < enemyList.Count; i++)
		{
			if (enemyList[i].GetCurrProximity() == 0 && enemyList[i].wounds > 0)
			{
				setWaitForClick(WAIT_FOR_ACTION_DELAY);
				return;
			}
		}
		
		for (int i =0; i < enemyList.Count; i++)
		{
			enemyList[i].Withdraw();
		}
		_thePlayer.ActionHasBeenTaken();
		
		_currWithDraw++;
		// Reaching the limit shows the popup, and this call still goes on to the wait below. The
		// popup's button restarts that wait through setWaitForClick.
		if (_currWithDraw >= _withDrawLimit && !_infiniteWithDraw)
		{
			combatPopup.setPopupContents(BBConfigManager.instance.stringForKey("gwcombat player withdraw limit"));
			combatPopup.buttonCount = 1;
			combatPopup.setButtonLabel(0, BBConfigManager.instance.stringForKey("gwcombat withdraw ok"));
			combatPopup.setButtonAction(0, "setWaitForClick", base.gameObject);
			combatPopup.showPopup();
		}
		updateCurrEnemy(false);
		StartCoroutine("MoveGrid",false);
		updateCurrPlayer();
		
		setWaitForClick(WAIT_FOR_ACTION_DELAY);
		
	}
	
	/// <summary>
	/// Gives the player all bonuses at level 1 for one action. ResetBonuses clears them after the
	/// next attack or when the player's round comes again.
	/// </summary>
	public void UseFocus()
	{
		Debug.Log("FOCUS!");
		
		
		
		_thePlayer.SetAllBonuses(1, true);
		_thePlayer.ActionHasBeenTaken();
		
		updateCurrEnemy(false);
		updateCurrPlayer();
		
		setWaitForClick(WAIT_FOR_ACTION_DELAY);
		
	}
	
	public void UseHonour()
	{
		Debug.Log("HONOUR!");
	}
	
	public void tapLeft()
	{
		SelectLeft();
	}
	
	/// <summary>
	/// Swipes map to the opposite direction from the taps: swiping left selects the next enemy to
	/// the right.
	/// </summary>
	public void swipeLeft()
	{
		
		SelectRight();
	}
	
	/// <summary>
	/// Steps the selection left. Below 0 it wraps to the last enemy, or without wrapping it undoes
	/// the step and returns before anything moves.
	/// </summary>
	public void SelectLeft()
	{
		
		_currEnemyIndex--;
		if (_currEnemyIndex < 0)
		{
			if (wrapEnemySelect)
			{
				_currEnemyIndex = enemyList.Count-1;
			}else{
				_currEnemyIndex++;
				return;
			}
		}
		
		// A positive step slides the grid toward +x. ShiftGrid is restarted so that its target
		// keeps accumulating from _gridX.
		StopCoroutine("ShiftGrid");
		StartCoroutine("ShiftGrid",1);
        updateCurrEnemy(true);
		updateCurrPlayer();
		if (_currEnemyIndex == 0)
		{
			selectLeft.gameObject.SetActive(false);
		}else{
			selectLeft.gameObject.SetActive(true);
		}
		
		if (_currEnemyIndex == enemyList.Count-1)
		{
			selectRight.gameObject.SetActive(false);
		}else{
			selectRight.gameObject.SetActive(true);
		}
		// A dead enemy can be selected, but it cannot be attacked.
		if (enemyList[_currEnemyIndex].wounds <= 0)
		{
			attackButton.UpdateColor(false,true);
			attackButton.isEnabled = false;
		}
		
		Debug.Log("LEFT!");
		
	}
	
	public void tapRight()
	{
		SelectRight();
	}
	
	public void swipeRight()
	{
		
		SelectLeft();
	}
	/// <summary>
	/// Mirror of SelectLeft: it wraps to the first enemy or undoes the step, and slides the grid
	/// toward -x.
	/// </summary>
	public void SelectRight()
	{
		
		_currEnemyIndex++;
		if (_currEnemyIndex > enemyList.Count-1)
		{
			if (wrapEnemySelect)
			{
				_currEnemyIndex = 0;
			}else{
				_currEnemyIndex--;
				return;
			}
		}
		StopCoroutine("ShiftGrid");
		StartCoroutine("ShiftGrid",-1);
        updateCurrEnemy(true);
		updateCurrPlayer();
		if (_currEnemyIndex == 0)
		{
			selectLeft.gameObject.SetActive(false);
		}else{
			selectLeft.gameObject.SetActive(true);
		}
		
		if (_currEnemyIndex == enemyList.Count-1)
		{
			selectRight.gameObject.SetActive(false);
		}else{
			selectRight.gameObject.SetActive(true);
		}
		if (enemyList[_currEnemyIndex].wounds <= 0)
		{
			attackButton.UpdateColor(false,true);
			attackButton.isEnabled = false;
		}
		Debug.Log("RIGHT!");
		
	}
	
	/// <summary>
	/// Plays the enemies in list order. Each living enemy acts repeatedly while it can act and
	/// holds initiative for this round. Each action selects and centres the enemy, waits, applies
	/// the AI's result to the player and waits again. The loops stop as soon as the player is left
	/// with fewer than 1 wound. The initiative round then advances, and control passes to the
	/// player, to the next round, or to the lose check.
	/// </summary>
	IEnumerator ResolveEnemyActions() 
	{
		// After a kill, one extra delay comes before any enemy acts.
		if (_enemyDied)
		{
			yield return new WaitForSeconds(WAIT_FOR_ACTION_DELAY);
		}
		_enemyDied = false;
		clickScreen.SetActive(true);
		Debug.Log("RESOLVE ENEMY");
		for (int j = 0; j < enemyList.Count;  j++)
		{
			if (enemyList[j].wounds > 0)
			{
				
				
				while(enemyList[j].CanTakeAction())
				{
					// An enemy without initiative this round stops acting, and its action points
					// are still reset below.
					if (!enemyList[j].HasInitiative(_currInitRound))
					{
						break;
					}
					// Moving the selection from 2 to enemy 0 passes 2, sliding the grid +1.2, the
					// same direction as two SelectLeft steps.
					int directionmove = _currEnemyIndex-j;
					_currEnemyIndex = j;
					
					StopCoroutine("ShiftGrid");
					StartCoroutine("ShiftGrid",directionmove);
					updateCurrEnemy(false);
					updateCurrPlayer();
					
					yield return new WaitForSeconds(WAIT_FOR_ACTION_DELAY);
					
					GWAttackResult result = enemyList[j].AIDrivenAction();
					
					// Only attack results play the attack animation and the weapon sound; advance,
					// withdraw and reload do not.
					if (result != GWAttackResult.ADVANCE && result != GWAttackResult.WITHDRAW && result != GWAttackResult.RELOAD)
					{
						enemyList[j].gameObject.SendMessage("StartGWAttack", enemyList[j].GetCurrWeapon().IsMelee());
					}
					
					string enemyResultText = string.Empty;
					
					if (result != GWAttackResult.ADVANCE && result != GWAttackResult.WITHDRAW && result != GWAttackResult.RELOAD)
					{
						BBNotificationServer.instance.postNotification("BBPlayCombatWeapon",enemyList[j].gameObject);
					}
					switch (result)
					{
						case GWAttackResult.MISS:
							enemyResultText +=BBConfigManager.instance.stringForKey("gwcombat player missed").Replace("<enemy>",enemyList[j].combatantName);
							
							GetWeaponParticle("Miss").Play(true);
						break;
						case GWAttackResult.SHRUG:
							enemyResultText +=BBConfigManager.instance.stringForKey("gwcombat player shrug").Replace("<enemy>",enemyList[j].combatantName);
							modelCamera.gameObject.SendMessage("StartGWObjectShake", GWAttackResult.SHRUG);
							GetWeaponParticle("Glance").Play(true);
						break;
						case GWAttackResult.ARMOUR:
							// The armour save message names the player's armour and the reduced
							// damage, and the player takes that damage.
							int halfDamage = enemyList[j].CalcDamage ( _thePlayer ,  false , GWAttackType.RELEVANT);
							enemyResultText +=BBConfigManager.instance.stringForKey("gwcombat player save").Replace("<enemy>",enemyList[j].combatantName);
							enemyResultText = enemyResultText.Replace("<armour>", _thePlayer.combatantArmour.armourName);
							enemyResultText = enemyResultText.Replace("<damage>", halfDamage.ToString());
							if (halfDamage > 1)
							{
								enemyResultText = enemyResultText.Replace("<plural>", "s");
							}else{
								enemyResultText = enemyResultText.Replace("<plural>", string.Empty);
							}
							modelCamera.gameObject.SendMessage("StartGWObjectShake", GWAttackResult.ARMOUR);
							_thePlayer.DealDamage(halfDamage);
							playerInfo.ShowDamage(halfDamage);
							GetWeaponParticle("Hit").Play(true);
						break;
						case GWAttackResult.HIT:
							int damage = enemyList[j].CalcDamage(_thePlayer, true, GWAttackType.RELEVANT);
							enemyResultText = BBConfigManager.instance.stringForKey("gwcombat player hit").Replace("<enemy>",enemyList[j].combatantName);
							enemyResultText = enemyResultText.Replace("<damage>", damage.ToString());
							if (damage > 1)
							{
								enemyResultText = enemyResultText.Replace("<plural>","s");
								
							}else{
								enemyResultText = enemyResultText.Replace("<plural>", string.Empty);
								
							}
							_thePlayer.DealDamage(damage);
							playerInfo.ShowDamage(damage);
							GetWeaponParticle("Crit").Play(true);
							modelCamera.gameObject.SendMessage("StartGWObjectShake", GWAttackResult.HIT);
						break;
						case GWAttackResult.ADVANCE:
							enemyResultText +=  enemyList[j].combatantName + " advances on your position!";
						break;
						default:	
						break;
					}
					// Every result except an advance plays a ranged or a close "attacked"
					// particle, chosen by the enemy's proximity.
					if (result != GWAttackResult.ADVANCE)
					{
						
						if (enemyList[j].GetCurrProximity() > 0)
						{
							GetWeaponParticle("AttackedRanged").Play(true);
						}else{
							GetWeaponParticle("AttackedClose").Play(true);
						}
					
					}
					// Damage can poison the player. Poison comes from melee enemies at proximity 0
					// and from ranged enemies beyond it, each only when its config flag is set.
					// nextCombatRound clears it when the player's turn ends.
					if (result == GWAttackResult.HIT || result == GWAttackResult.ARMOUR)
					{
						if (_poisonEnemyCC && enemyList[j].proximity == 0 )
						{
							_thePlayer.SetPoisoned(true);
							effectLabel.enabled = true;
						}else if (_poisonEnemyRC &&  enemyList[j].proximity > 0)
						{
							_thePlayer.SetPoisoned(true);
							effectLabel.enabled = true;
						}
					}
					
					enemyActionInfo.text = enemyResultText;
					enemyActionInfo.enabled = true;
					BBNotificationServer.instance.postNotification("GWHideEnemyInfoText");
					
					
					// Enemy results change the player's honour too, with true marking the player
					// as the one attacked.
					_thePlayer.UpdateHonour(result, true);
					updateCurrEnemy(false);
					if (_thePlayer.wounds < 1)
					{
						break;
					}
					
					yield return new WaitForSeconds(WAIT_FOR_ACTION_DELAY);
					
				}
				// Restores this enemy's action points for its next initiative round.
				enemyList[j].ResetCurrAP();
				
				if (_thePlayer.wounds < 1)
				{
					break;
				}
			}
		}
		// With a range of 0 to 2 the rounds run 0, 1, 2, 0, and each wrap back to the minimum
		// counts one full round for the round limit.
		_currInitRound++;
		if (_currInitRound > _maxInit)
		{
			_currInitRound = _minInit;
			_roundCount++;
		}
		Debug.Log("CURR:" + _currInitRound + " MIN:" + _minInit + " MAX: " + _maxInit);
		clickScreen.SetActive(false);
		
		
		// In the player's initiative round, the focus bonuses are cleared and tutorial steps 4 and
		// 10 advance here, with step 4 first selecting left. The wait then hands control back
		// through nextCombatRound.
		if (_currInitRound == _thePlayer.initiative)
		{
			_thePlayer.ResetBonuses(false);
			BBNotificationServer.instance.postNotification("GWInitPlayerInfo");
			if (_currTute == 4 || _currTute == 10)
			{
				if (_currTute == 4)
				{
					SelectLeft();
				}
				nextTute();
			}
			setWaitForClick(WAIT_FOR_ACTION_DELAY);
		}else if (_thePlayer.wounds > 0)
		{
			// Starts the next enemy round directly while the player still has wounds.
			nextCombatRound();
		}else{
			checkLose();
		}
	}
	
	
	/// <summary>
	/// Checks the end conditions that do not need every enemy dead. A dead assassination target is
	/// a win. Reaching the round limit with the player alive is a lose if the lose key is set, a
	/// draw if the draw key is set and no win was found, and a win otherwise. Returns false with no
	/// popup when neither applies.
	/// </summary>
	public bool checkExtraWin()
	{
		bool win = false;
		bool draw = false;
		bool lose = false;
			for (int i =0; i < enemyList.Count; i++)
			{
				if (enemyList[i].wounds > 0)
				{
					win = false;
				}
			}
			for (int i =0; i < enemyList.Count; i++)
			{
				if (enemyList[i].GetEnemyID() == _assassinTarget && enemyList[i].wounds == 0 )
				{
					win = true;
				}
			}
			
			// With a round limit of 3, the check passes once _roundCount reaches 3.
			if ( _roundLimit > 0 && _roundLimit <= _roundCount && _thePlayer.wounds > 0)
			{
				if (BBConfigManager.instance.boolForKey("gwcombat round limit lose"))
				{
					lose = true;
				}else if (BBConfigManager.instance.boolForKey("gwcombat round limit draw") && !win)
				{
					draw = true;
				}else{
					win = true;
				}
			}
			// Only one popup opens, and its link item follows the order win, then draw, then lose.
			if (!win && !lose && !draw)
			{
				return false;
			}
			
			if (win)
			{
				
				_storyLink.pickupLinkItem("WIN");
				combatPopup.setPopupContents(BBConfigManager.instance.stringForKey("gwcombat win result"));
				combatPopup.buttonCount = 1;
				combatPopup.setButtonLabel(0, BBConfigManager.instance.stringForKey("gwcombat win ok"));
				combatPopup.setButtonAction(0, "finalTap", base.gameObject);
			}else if (draw)
			{
				_storyLink.pickupLinkItem("DRAW");
				combatPopup.setPopupContents(BBConfigManager.instance.stringForKey("gwcombat draw result"));	
				combatPopup.buttonCount = 1;
				combatPopup.setButtonLabel(0, BBConfigManager.instance.stringForKey("gwcombat draw ok"));
				combatPopup.setButtonAction(0, "finalTap", base.gameObject);
			}else{
				_storyLink.pickupLinkItem("LOSE");
				combatPopup.setPopupContents(BBConfigManager.instance.stringForKey("gwcombat lose result"));
				combatPopup.buttonCount = 1;
				combatPopup.setButtonLabel(0, BBConfigManager.instance.stringForKey("gwcombat lose ok"));
				combatPopup.setButtonAction(0, "finalTap", base.gameObject);
			}
			
			combatPopup.showPopup();
			
			return true;
	}
	
	/// <summary>
	/// The special ending conditions are checked first. A normal win needs every enemy at 0 wounds
	/// or below, and any living enemy ends the check with false before a popup opens.
	/// </summary>
	public bool checkWin()
	{
		if (checkExtraWin())
		{
			return true;
		}
		
		bool closeCombatWin = false;
		for (int i =0; i < enemyList.Count; i++)
		{
			if (enemyList[i].wounds > 0)
			{
				return false;
			}
			if (enemyList[i].proximity == 0)
			{
				closeCombatWin = true;
			}
		}
		// The popup text names the selected enemy.
		combatPopup.setPopupContents(BBConfigManager.instance.stringForKey("combat win").Replace("<insert>",enemyList[_currEnemyIndex].combatantName));
		combatPopup.buttonCount = 1;
		combatPopup.setButtonLabel(0, BBConfigManager.instance.stringForKey("combat win ok"));
		combatPopup.setButtonAction(0, "finalTap", base.gameObject);
		combatPopup.showPopup();
		
		// A configured "round draw after" count that has been reached turns the win into a draw.
		// Otherwise, a win is recorded as a close-combat win when that option is set and any enemy
		// ended at proximity 0.
		if (BBConfigManager.instance.containsKey("gwcombat round draw after") && BBConfigManager.instance.intForKey("gwcombat round draw after") <= _roundCount)
		{
			_storyLink.pickupLinkItem("DRAW");
		}else if (_winInCloseCombat && closeCombatWin)
		{
			_storyLink.pickupLinkItem("WINCC");
		}else{
			_storyLink.pickupLinkItem("WIN");
		}
		return true;
	}
	
	/// <summary>
	/// The player loses at 0 wounds or fewer. The popup names the selected enemy and records LOSE
	/// on the story link.
	/// </summary>
	public bool checkLose()
	{
		if (_thePlayer.wounds > 0)
		{
			return false;
		}
		
		combatPopup.setPopupContents(BBConfigManager.instance.stringForKey("combat lose").Replace("<insert>",enemyList[_currEnemyIndex].combatantName));
		combatPopup.buttonCount = 1;
		combatPopup.setButtonLabel(0, BBConfigManager.instance.stringForKey("combat lose ok"));
		combatPopup.setButtonAction(0, "finalTap", base.gameObject);
		combatPopup.showPopup();
		
		
		_storyLink.pickupLinkItem("LOSE");
		
		return true;
		
	}
	
	
	/// <summary>
	/// Closes the battle. The results are written to the character before the master layout is told
	/// the roll is complete. The enemy models are destroyed and the list is cleared. finalTap2
	/// posts the close notifications half a second later.
	/// </summary>
	public void finalTap()
	{
		honourParticles.SetActive(false);
		base.SendMessage("hideCombatSheet",SendMessageOptions.DontRequireReceiver);
		// Needs an object tagged "masterLayout" in the scene.
		BBMasterLayout masterLayout = GameObject.FindGameObjectWithTag("masterLayout").GetComponent<BBMasterLayout>();
        
		applyResultsToCharacter();
		
        masterLayout.rollDidComplete();
		
		BBNotificationServer.instance.postNotification("BBCrossfadeToBackground");
		modelCamera.gameObject.SetActive(false);
		gameObject.GetComponent<BBUIPanelCrusher>().smash();
		BBNotificationServer.instance.removeObserver(base.gameObject,"BBItemWasUsedNotification");
		BBNotificationServer.instance.removeObserver(base.gameObject,"BBItemWillBeUsedNotification");
		
		for (int i =0; i < enemyList.Count; i++)
		{
			Destroy(enemyList[i].gameObject);
		}
		enemyList.Clear();
		
		Invoke("finalTap2",0.5f);
		
	}
	
	public void finalTap2()
	{
		
		BBNotificationServer.instance.postNotification("BBShowPageMarkerNotification");
		BBNotificationServer.instance.postNotification("BBCloseCombatNotification");
		BBNotificationServer.instance.postNotification("BBEnableNavButtons");
	}
	
	/// <summary>
	/// Copies the battle state into inventory. Wounds and honour are clamped at 0, with honour
	/// floored to an integer and the honour item created if missing. Each ranged weapon's ammo item
	/// is set to reserve plus clip, so unfired rounds return, and weapons without an ammo item are
	/// skipped.
	/// </summary>
	public void applyResultsToCharacter()
	{
		BBInventoryItem woundItem = _character.inventoryItem("wounds");
		woundItem.resetQuantity(_thePlayer.wounds);
		if (woundItem.quantity < 0)
		{
			woundItem.resetQuantity(0);
		}
		
		BBInventoryItem honourItem = _character.inventoryItem("Honour");
		if (honourItem == null)
		{
			_character.pickupItemWithID("Honour", Mathf.FloorToInt(_thePlayer.GetCurrHonour()));
		}else{
			honourItem.resetQuantity(Mathf.FloorToInt(_thePlayer.GetCurrHonour()));
			if ( honourItem.quantity < 0)
			{
				honourItem.resetQuantity(0);
			}
		}
		
		for (int i = 0; i < _thePlayer.rangeWeapList.Count; i++)
		{
			BBInventoryItem ammoItem = _character.inventoryItem(_thePlayer.rangeWeapList[i].AmmoID());
			if (ammoItem == null) continue;
			ammoItem.resetQuantity(_thePlayer.rangeWeapList[i].CurrAmmo() + _thePlayer.rangeWeapList[i].CurrClip());
			if (ammoItem.quantity < 0)
			{
				ammoItem.resetQuantity(0);
			}
		}
		
	}
	
	/// <summary>
	/// Returns the particles of the first entry whose ID list contains partID, after moving that
	/// entry 0.65 along world z from the camera. Returns null when no entry matches.
	/// </summary>
	public ParticleSystem GetWeaponParticle(string partID)
	{
		Debug.Log("PARTICLE:" + partID);
		foreach (GWCombatParticle combatPart in particleList)
		{
			foreach (string weaponID in combatPart.weaponIDList)
			{
				Debug.Log("LIST:" + weaponID);
				if (partID == weaponID)
				{
					
					combatPart.transform.position = modelCamera.transform.position + new Vector3(0,0,0.65f);
					return combatPart.GetParticles();
				}
			}
		}
		return null;
	}
	
	public void StartCombatTutorial()
	{
		launchTute();
	}
	
	/// <summary>
	/// Moves to the next tutorial step and opens it after half a second.
	/// </summary>
	public void nextTute()
	{
		
		_currTute++;
		Invoke("launchTute",0.5f);
	}
	
	/// <summary>
	/// A step with no config text ends the popups and starts the wait with no delay, while
	/// _currTute keeps its value for the checks in ResolveEnemyActions.
	/// </summary>
	public void launchTute()
	{
		
		if (!BBConfigManager.instance.containsKey("gwcombat tutorial " + _currTute))
		{
			setWaitForClick(0);
			
			return;
		}
		
		combatPopup.setPopupContents(BBConfigManager.instance.stringForKey("gwcombat tutorial " + _currTute));
		ShowTuteButton();
		combatPopup.buttonCount = 1;
		combatPopup.setButtonLabel(0, BBConfigManager.instance.stringForKey("gwcombat tutorial okay"));
		combatPopup.setButtonAction(0, "nextTute", base.gameObject);
		combatPopup.showPopup();
	}
	
	/// <summary>
	/// Stops all running flashes, disables the four action buttons, restores every highlighted
	/// widget to full alpha, and then starts the flash that belongs to the current step.
	/// StopCoroutine by name stops every instance with that name, so the two flashSprite instances
	/// at step 12 stop together.
	/// </summary>
	public void ShowTuteButton()
	{
		StopCoroutine("flashButton");
		StopCoroutine("flashObject");
		StopCoroutine("flashSprite");
		attackButton.isEnabled = false;
		advanceButton.isEnabled = false;
		withdrawButton.isEnabled = false;
		focusButton.isEnabled = false;
		
		playerInfo.avatar.alpha = 1;
		enemyTuteBox.alpha = 1;
		enemyTuteBox.gameObject.SetActive(false);
		honourMeter.alpha = 1;
		weaponMeleeSprite.alpha = 1;
		weaponRangedSprite.alpha = 1;
		
		weaponLabel.transform.parent.gameObject.SetActive(true);
		playerInfo.gameObject.transform.parent.gameObject.SetActive(true);
		
		switch (_currTute)
		{
			case 1:
			
				//unlock attack button
				StartCoroutine("flashButton", attackButton);
				break;
			case 2:
			
				//unlock focus button
				StartCoroutine("flashButton", focusButton);
				break;
			case 3:
				break;
			case 4:
				break;
			case 5:
				break;
			case 6:
			
				//unlock switch targets buttons
				StartCoroutine("flashButton", selectLeft);
				StartCoroutine("flashButton", selectRight);
				break;
			case 7:
			
				//unlock advance button
				StartCoroutine("flashButton", advanceButton);
				break;
			case 8:
			
				//unlock withdraw button
				StartCoroutine("flashButton", withdrawButton);
				break;
			case 9:
				break;
			case 10:
				break;
			case 11:
				break;
			case 12:
				
				Debug.Log("FLASH WEAPON");
				StartCoroutine("flashSprite", weaponMeleeSprite);
				StartCoroutine("flashSprite", weaponRangedSprite);
				break;
			case 13:
			
				Debug.Log("FLASH PLAYER");
				//unlock player info
				StartCoroutine("flashSprite", playerInfo.avatar);
				break;
			case 14:
				
				Debug.Log("FLASH ENEMY");
				//unlock enemy info
				enemyTuteBox.gameObject.SetActive(true);
				StartCoroutine("flashSprite", enemyTuteBox);
				break;
			case 15:
				//unlock honour meter
				StartCoroutine("flashSprite", honourMeter);
				break;
			case 16:
				break;
			default:	
				break;
		}
	}
	
	 /// <summary>
	 /// Toggles the button's enabled state every 0.25 seconds until stopped, so a flashing button
	 /// is pressable half the time.
	 /// </summary>
	 IEnumerator flashButton(UIButton button)
     {
		
        while(true)
        {
            button.isEnabled = !button.isEnabled;
            yield return new WaitForSeconds(0.25f);
        }
    }
	
	IEnumerator flashObject(GameObject obj)
     {
		
        while(true)
        {
            obj.SetActive(!obj.activeSelf);
            yield return new WaitForSeconds(0.25f);
        }
    }
	
	/// <summary>
	/// Fades the widget's alpha from 1 down to 0.25 and back, 0.5 seconds each way, until stopped
	/// by name. updateCurrPlayer also stops it, which ends any tutorial flash as well.
	/// </summary>
	IEnumerator flashSprite(UIWidget spr)
     {
		float fStartTime = Time.time;
		float fLerpLength = 0.5f; 
		float fCurrLerp = 0; 
		
        while(true)
        {
			
            fStartTime = Time.time;
			fCurrLerp = 0;
			while(fCurrLerp <= 1)
			{
				fCurrLerp = (Time.time-fStartTime)/fLerpLength;
				spr.alpha =  Mathf.Lerp(1,0.25f, fCurrLerp);
				
				yield return null;
			}
			
			fStartTime = Time.time;
			fCurrLerp = 0;
			while(fCurrLerp <= 1)
			{
				fCurrLerp = (Time.time-fStartTime)/fLerpLength;
				spr.alpha =  Mathf.Lerp(0.25f, 1, fCurrLerp);
				yield return null;
			}
        }
    }
}
