/*
 * Holds one fighter's stats, weapons, armour and status effects for turn-based dice combat, and
 * resolves its attacks against another combatant. A player is filled from a BBCharacter inventory
 * by setCharacter, and an enemy from a hash-table record by setEnemyRecord or setEnemyModel, which
 * also choose a child model and fade it in through ShowCombatant. Totals add base stats, temporary
 * bonuses, and bonuses from the current weapon and any shield, and AttemptToHit, CalcChanceToHit
 * and CalcDamage read those totals. Action points are spent by ActionHasBeenTaken and refilled by
 * ResetCurrAP, which also counts down stun. Proximity picks melee or ranged for enemies. Honour
 * grows from attack results and, at its cap, makes the player always hit and deal extra damage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Armour reduced to a name and a save value. AttemptToHit saves when a d6 roll is at least
/// saveValue, so lower is better, and the default 7 can never save.
/// </summary>
[System.Serializable]
public class GWArmour
{
    public string armourName = "None";
    public int saveValue = 7;
}

/// <summary>
/// PLAYER marks the player-controlled combatant. The other profiles set how likely AIDrivenAction
/// is to attack rather than advance while at range.
/// </summary>
public enum GWCombatAI
{
	PLAYER,
	BALANCED,
	MELEE_ONLY,
	MELEE_PREFERRED,
	RANGED_PREFERRED,
	RANGED_ONLY
}

public class GWCombatant : MonoBehaviour
{
	/// <summary>
	/// Fallbacks used when a record gives no speed or initiative. The player always gets
	/// DEFAULT_INIT, and enemies get DEFAULT_ENEMYINIT.
	/// </summary>
	public static int DEFAULT_SPEED = 1;
	public static int DEFAULT_INIT = 1;
	public static int DEFAULT_ENEMYINIT = 2;

	/// <summary>
	/// Cap that UpdateHonour clamps to. At this value the player always hits and deals 1.5x damage.
	/// </summary>
	public static float MAX_HONOUR = 100f;

	public string combatantName;

	public int weaponSkill = 4;
	public int strength = 4;
	public int toughness = 4;
	/// <summary>
	/// Current wounds, which DealDamage lowers; woundsTotal holds the maximum.
	/// </summary>
	public int wounds = 4;

	/// <summary>
	/// actionPoints is the per-round budget, and _currActionPoints holds what is left of it this
	/// round.
	/// </summary>
	public int actionPoints = 1;
	public int speed = 1;
	public int woundsTotal = 4;
	/// <summary>
	/// HasInitiative acts only on the round whose number equals this value exactly.
	/// </summary>
	public int initiative = 2;

	/// <summary>
	/// Temporary modifiers on top of the base stats. SetAllBonuses sets the first three together,
	/// and poison sets them to -1. The armour bonus changes only through SetArmourBonus.
	/// </summary>
	private int _bonusWeaponSkill, _bonusStrength, _bonusToughness, _bonusArmour;

	/// <summary>
	/// Enemies and CalculateThreat use these two directly. The player's choice comes from the
	/// lists, indexed by _currWeaponIndex.
	/// </summary>
	public GWWeapon currMeleeWeap, currRangedWeap;
	public List<GWWeapon> meleeWeapList, rangeWeapList;
	private int _currActionPoints = 1;
	/// <summary>
	/// Index into a combined list with ranged weapons first, then melee. -1 means no selection, and
	/// GetCurrWeapon then falls back on proximity.
	/// </summary>
	private int _currWeaponIndex = -1;

	public GWArmour combatantArmour;

	public GWCombatant currTarget; //  Should be the player if isPlayer == false
	private string _enemyID = string.Empty;

	private bool _isOffScreen = false;
	/// <summary>
	/// Distance to the target in steps, where 0 is melee range. Advance and SpeedAdvance floor it
	/// at 0.
	/// </summary>
	public int proximity = 0;

	public GWCombatAI profile;

	/// <summary>
	/// Kept within 0 to MAX_HONOUR by UpdateHonour.
	/// </summary>
	private float _currHonour = 0f;

	private bool _poisoned = false;
	/// <summary>
	/// Counted down by one in each ResetCurrAP call.
	/// </summary>
	private int _stunRounds = 0;

	/// <summary>
	/// Stops XenosSpin from starting a second spin while one is still running.
	/// </summary>
	private bool _isSpinning = false;

	/// <summary>
	/// _head is where hit effects are placed. _shader's "_Height" float is animated by
	/// ShowCombatant.
	/// </summary>
	private Transform _head;
	private Material _shader;

	/* methods */
	public string GetEnemyID()
	{
		return _enemyID;
	}

	public Transform GetHead()
	{
		return _head;
	}

	public bool isPlayer()
	{
		if(profile == GWCombatAI.PLAYER)
		{
			return true;
		}
		return false;
	}
	
	public int GetTotalStrength()
	{
		return _bonusStrength + strength;
	}
	
	/// <summary>
	/// Ranged strength comes from the weapon, not the combatant, plus the temporary bonus. Weapon
	/// and shield bonuses are not added.
	/// </summary>
	public int GetTotalRangedStrength()
	{
		return _bonusStrength + currRangedWeap.strength;
	}
	
	/// <summary>
	/// Melee weapons and shields add the combatant's own strength, while ranged weapons use their
	/// own. Example: strength 4, melee StrengthBonus 1, shield bonus 1 gives 6. A ranged weapon
	/// with strength 3 and the same bonuses gives 5.
	/// </summary>
	public int GetCurrWeaponTotalStrength()
	{
		GWWeapon weap = GetCurrWeapon();

		if(weap.IsMelee() || weap.IsShield())
		{
			return GetTotalStrength() + weap.StrengthBonus() + GetShieldBonus("strength");
		}
		
		return weap.strength + _bonusStrength + weap.StrengthBonus() + GetShieldBonus("strength");
	}
	
	/// <summary>
	/// The current weapon is always included, so a player with a ranged weapon selected gets that
	/// weapon's WeaponBonus.
	/// </summary>
	public int GetTotalWeaponSkill()
	{
		return _bonusWeaponSkill + weaponSkill + GetCurrWeapon().WeaponBonus() + GetShieldBonus("weaponsskill");
	}
	
	public int GetTotalToughness()
	{
		return _bonusToughness + toughness + GetCurrWeapon().ToughBonus() + GetShieldBonus("toughness");
	}
	
	/// <summary>
	/// Bonuses are added to the save value. Because lower saves are better, a positive bonus here
	/// makes the save harder to pass.
	/// </summary>
	public int GetArmourValue()
	{
		return _bonusArmour + combatantArmour.saveValue + GetCurrWeapon().ArmourBonus() + GetShieldBonus("saveValue");
	}

	/// <summary>
	/// statID must match one of the four case strings exactly. Any other string, or having no
	/// shield, yields 0.
	/// </summary>
	public int GetShieldBonus(string statID)
	{
		GWWeapon shield = GetShield();
		
		if(shield == null)
		{
			return 0;
		}

		int bonus = 0;

		switch(statID)
		{
			case "strength":
				bonus = shield.StrengthBonus(true);
				break;
			case "weaponsskill":
				bonus = shield.WeaponBonus(true);
				break;
			case "toughness":
				bonus = shield.ToughBonus(true);
				break;
			case "saveValue":
				bonus = shield.ArmourBonus(true);
				break;
			default:
				//  Do nothing
				break;
		}

		return bonus;
	}
	
	public void SetStrengthBonus(int bonus)
	{
		_bonusStrength = bonus;
	}
	
	public void SetWeaponSkillBonus(int bonus)
	{
		_bonusWeaponSkill = bonus;
	}
	
	public void SetToughnessBonus(int bonus)
	{
		_bonusToughness = bonus;
	}
	
	public void SetArmourBonus(int bonus)
	{
		_bonusArmour = bonus;
	}

	/// <summary>
	/// With inc the value is added to the current bonuses; without it they are overwritten. The
	/// armour bonus is never touched.
	/// </summary>
	public void SetAllBonuses(int bonus, bool inc = false)
	{
		if(inc)
		{
			_bonusStrength += bonus;
			_bonusWeaponSkill += bonus;
			_bonusToughness += bonus;
		}
		else
		{
			_bonusStrength = bonus;
			_bonusWeaponSkill = bonus;
			_bonusToughness = bonus;
		}
	}

	/// <summary>
	/// A poisoned combatant keeps its -1 penalty unless force is set. Forcing also clears the
	/// poison and zeroes the bonuses.
	/// </summary>
	public void ResetBonuses(bool force = false)
	{
		if(_poisoned && !force)
		{
			SetAllBonuses(-1);
		}
		else
		{
			_poisoned = false;
			SetAllBonuses(0);
		}
	}

	/// <summary>
	/// A positive count takes one AP away at once. ResetCurrAP then charges one AP per round until
	/// the count runs out. Zero or less restores full AP. The decrement can take AP below zero,
	/// which CanTakeAction treats as no AP.
	/// </summary>
	public void SetStunned(int rounds)
	{
		_stunRounds = rounds;
		if(_stunRounds > 0)
		{
			_currActionPoints--;
		}
		else
		{
			_currActionPoints = actionPoints;
		}
	}

	public bool IsStunned()
	{
		return (_stunRounds > 0);
	}

	/// <summary>
	/// Clearing poison zeroes the bonuses only if strength's bonus is negative, so positive bonuses
	/// set after the poison survive.
	/// </summary>
	public void SetPoisoned(bool poison)
	{
		_poisoned = poison;
		if(poison)
		{
			SetAllBonuses(-1);
		}
		else 
		{
			if(_bonusStrength < 0)
			{
				SetAllBonuses(0);
			}
		}
	}

	public bool IsPoisoned()
	{
		return _poisoned;
	}

	public void SetHonour(float hon)
	{
		_currHonour = hon;
	}

	public void ResetHonour()
	{
		_currHonour = 0f;
	}

	public float GetCurrHonour()
	{
		return _currHonour;
	}

	/// <summary>
	/// An attacker earns 3, 5 or 10 honour for SHRUG, ARMOUR or HIT, and a MISS earns nothing. When
	/// hasBeenAttacked is set the value is left unchanged. The result is then clamped, so 95 + 10
	/// becomes 100.
	/// </summary>
	public void UpdateHonour(GWAttackResult result, bool hasBeenAttacked = false)
	{
		switch(result)
		{
			case GWAttackResult.MISS:
				{
					_currHonour = _currHonour;
					break;
				}
			case GWAttackResult.SHRUG:
				{
					if(hasBeenAttacked)
						_currHonour = _currHonour;
					else
						_currHonour += 3f;
					break;
				}
			case GWAttackResult.ARMOUR:
				{
					if(hasBeenAttacked)
						_currHonour = _currHonour;
					else
						_currHonour += 5f;
					break;
				}
			case GWAttackResult.HIT:
				{
					if(hasBeenAttacked)
						_currHonour = _currHonour;
					else
						_currHonour += 10f;
					break;
				}
			default:
				{
					_currHonour = _currHonour;
					break;
				}
		}

		if(_currHonour >= MAX_HONOUR)
		{
			_currHonour = MAX_HONOUR;
		}
		else if(_currHonour < 0f)
		{
			_currHonour = 0f;
		}

	}

	/// <summary>
	/// Shared by every combatant, so the next enemy built can avoid repeating the previous enemy's
	/// model. -1 means none has been chosen yet.
	/// </summary>
	private static int _LAST_MESHINDEX = -1;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	public int GetCurrWeaponIndex()
	{
		return _currWeaponIndex;
	}
	
	public int GetTotalWeaponNumber()
	{
		return rangeWeapList.Count + meleeWeapList.Count;
	}
	
	/// <summary>
	/// Only the player cycles weapons, wrapping past the end. Example: 2 ranged and 1 melee, index
	/// 2 becomes 3, which exceeds 2, so it wraps to 0. Enemies just get GetCurrWeapon.
	/// </summary>
	public GWWeapon GetNextWeapon()
	{
		if(isPlayer()) 
		{
			//  Counting off the end of the list...
			_currWeaponIndex++;
			if(_currWeaponIndex > (meleeWeapList.Count + rangeWeapList.Count) - 1)
			{
				_currWeaponIndex = 0;
			}
		}

		return GetCurrWeapon();
	}
	
	/// <summary>
	/// Stepping back from 0 wraps to the last combined index.
	/// </summary>
	public GWWeapon GetPrevWeapon()
	{
		if(isPlayer())
		{
			//  Counting off the end of the list...
			_currWeaponIndex--;
			if(_currWeaponIndex < 0)
			{
				_currWeaponIndex = (meleeWeapList.Count + rangeWeapList.Count) - 1;
			}
		}

		return GetCurrWeapon();
	}

	/// <summary>
	/// Returns the first shield found in the melee list, or null if there is none.
	/// </summary>
	public GWWeapon GetShield()
	{
		for(int i = 0; i < meleeWeapList.Count; i++)
		{
			GWWeapon curr = meleeWeapList[i];
			if(curr.IsShield())
			{
				return curr;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// For a player with a selection, indices below the ranged count pick ranged; higher ones pick
	/// melee after subtracting that count. Example: 2 ranged, index 3 gives meleeWeapList[1].
	/// Otherwise a usable ranged weapon is chosen at range, and melee is chosen in any other case.
	/// </summary>
	public GWWeapon GetCurrWeapon()
	{
		if(isPlayer() && _currWeaponIndex != -1)
		{
			if(_currWeaponIndex > rangeWeapList.Count - 1)
			{
				return meleeWeapList[_currWeaponIndex - rangeWeapList.Count];
			}
			return rangeWeapList[_currWeaponIndex];
		}
		else if(proximity > 0 && !currRangedWeap.disabled)
		{
			return currRangedWeap;
		}
		else
		{
			return currMeleeWeap;
		}
	}

	/// <summary>
	/// Estimates danger from this combatant's stats against the target's toughness and armour. It
	/// uses the melee formula when the ranged weapon is disabled or the target is adjacent. Scores
	/// below 1.5, 3 and 4.5 map to LOW, MEDIUM and HIGH, and anything higher is EXTREME; for
	/// example, 2.0 is MEDIUM.
	/// </summary>
	public GWThreatLevel CalculateThreat()
	{
		float threat = 0f;

		if(currRangedWeap.disabled || proximity == 0)
		{
			threat = ((strength * currMeleeWeap.damage) / 2f) 
			         + ((1 - (Mathf.Abs(weaponSkill - 7) - 1) / 6))
				     * ((1 - (4 + (currTarget.toughness - strength) - 1) / 6))
					 * (((currTarget.GetArmourValue()) - 1) / 6) * 10;

		}
		else
		{
			threat = (currRangedWeap.damage / 2f) 
			         + ((1 - (Mathf.Abs(weaponSkill - 7) - 1) / 6))
					 * ((1 - (4 + (currTarget.toughness - currRangedWeap.strength) - 1) / 6))
					 * (((currTarget.GetArmourValue()) - 1) / 6) * 10;
		}

		if(threat < 1.5f)
		{
			return GWThreatLevel.LOW;
		}
		else if(threat < 3f)
		{
			return GWThreatLevel.MEDIUM;
		}
		else if(threat < 4.5f)
		{
			return GWThreatLevel.HIGH;
		}
		else
		{
			return GWThreatLevel.EXTREME;
		}
	}
	
	/// <summary>
	/// The player's own proximity is not moved by these methods, so the distance is read from its
	/// target.
	/// </summary>
	public int GetCurrProximity()
	{
		if(profile == GWCombatAI.PLAYER)
		{
			return currTarget.proximity;
		}
		return proximity;
	}
	
	/// <summary>
	/// Slides an enemy model to the proximity point matching its distance, with the index clamped
	/// into the list. Example: proximity 5 with 3 points uses index 2. An empty list uses the
	/// display point itself. Any running move is stopped first so two never fight over the
	/// position.
	/// </summary>
	public void UpdateDisplayProximity(GWDisplayPoint currDisplayPoint, bool instant = false)
	{
		if(isPlayer())
		{
			return;
		}

		if(currDisplayPoint == null)
		{
			return;
		}
		
		StopCoroutine("MoveDisplay");
		
		// Read by MoveDisplay; when instant is set, the model jumps straight to its destination.
		_isOffScreen = instant;
		
		if(currDisplayPoint.proximityPointList.Count == 0)
		{
			StartCoroutine("MoveDisplay", currDisplayPoint.transform.position);
			return;
		}

		int index = (proximity);
		if(index >= currDisplayPoint.proximityPointList.Count)
		{
			index = currDisplayPoint.proximityPointList.Count - 1;
		}
		if(index < 0)
		{
			index = 0;
		}
		
		StartCoroutine("MoveDisplay", currDisplayPoint.proximityPointList[index].transform.position);
	}

	/// <summary>
	/// Each frame lerps from the current position toward the destination by the fraction of
	/// ACTION_DELAY elapsed, so the motion eases out and lands once the fraction reaches 1.
	/// </summary>
	private IEnumerator MoveDisplay(Vector3 destination)
	{
		float fStartTime = Time.time;
		float fLerpLength = GWCombatController.ACTION_DELAY;
		float fCurrLerp = (Time.time - fStartTime) / fLerpLength;
		
		// The loop body is only the if/else below, since there are no braces.
		while (fCurrLerp <= 1)
			if(_isOffScreen == true)
			{
				transform.position = destination;
				break;
			}
			else
			{
				fCurrLerp = (Time.time - fStartTime) / fLerpLength;
				transform.position = Vector3.Lerp(transform.position, destination, fCurrLerp);
				yield return null;
			}
	}
	
	/// <summary>
	/// Closes by speed steps, floored at 0. Example: proximity 3 with speed 2 goes to 1, then to 0
	/// instead of -1.
	/// </summary>
	public void SpeedAdvance()
	{
		proximity -= speed;
		if(proximity < 0)
		{
			proximity = 0;
		}
	}
	
	public void Advance()
	{
		proximity -= 1;
		if(proximity < 0)
		{
			proximity = 0;
		}
	}
	
	/// <summary>
	/// There is no upper limit. UpdateDisplayProximity clamps to the last display point.
	/// </summary>
	public void Withdraw()
	{
		proximity += 1;
	}
	
	public int GetCurrAP()
	{
		return _currActionPoints;
	}
	
	/// <summary>
	/// Example: 2 actionPoints and stun 2 give two rounds of 1 AP, then full rounds.
	/// </summary>
	public void ResetCurrAP()
	{
		if(_stunRounds > 0)
		{
			//  Subtract one AP per round...
			_currActionPoints = actionPoints - 1;
			_stunRounds--;
		}
		else 
		{
			//  Regular reset...
			_currActionPoints = actionPoints;
		}
	}

	public bool HasInitiative(int initRound)
	{
		if(initRound != initiative)
		{
			return false;
		}
		return true;
	}

	public bool CanTakeAction()
	{
		if(_currActionPoints > 0)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Spends one AP and returns true. With no AP left it changes nothing and returns false.
	/// </summary>
	public bool ActionHasBeenTaken()
	{
		if(CanTakeAction())
		{
			_currActionPoints -= 1;
			return true;
		}
		return false;
	}

	/// <summary>
	/// At proximity 0 every profile attacks. At range the attack chance is 0, 0.25, 0.5, 0.75 or 1
	/// from MELEE_ONLY through RANGED_ONLY, and otherwise the enemy advances by its speed. A PLAYER
	/// profile logs an error and returns MISS without spending AP.
	/// </summary>
	public GWAttackResult AIDrivenAction()
	{
		float attackChance = 0f;
		
		switch(profile)
		{
			case GWCombatAI.PLAYER:
			{
				Debug.LogError("ERROR: Player Action should not be driven by GWCombatAI!");
				return GWAttackResult.MISS;
			}
			case GWCombatAI.MELEE_ONLY:
			{
				if(proximity == 0)
				{
					attackChance = 1f;
				}
				else
				{
					attackChance = 0f;
				}
				break;
			}
			case GWCombatAI.MELEE_PREFERRED:
			{
				if(proximity == 0)
				{
					attackChance = 1f;
				}
				else
				{
					attackChance = 0.25f;	
				}
				break;
			}
			case GWCombatAI.BALANCED:
			{
				if(proximity == 0)
				{
					attackChance = 1f;
				}
				else
				{
					attackChance = 0.5f;
				}
				break;
			}
			case GWCombatAI.RANGED_PREFERRED:
			{
				if(proximity == 0)
				{
					attackChance = 1f;
				}
				else
				{
					attackChance = 0.75f;
				}
				break;
			}
			case GWCombatAI.RANGED_ONLY:
			{
				if(proximity == 0)
				{
					attackChance = 1f;
				}
				else
				{
					attackChance = 1f;
				}
				break;
			}
		}
		
		ActionHasBeenTaken();
		// Random.Range with floats can return exactly 0, so a chance of 0 needs the extra check to
		// never attack.
		if(UnityEngine.Random.Range(0f, 1f) <= attackChance && attackChance != 0)
		{
			return AttemptToHit(currTarget);
		}
		else
		{
			SpeedAdvance();
			return GWAttackResult.ADVANCE;
		}
	}

	/// <summary>
	/// Moves the effect to the head, then calls ParticleSystem.Play with withChildren false for
	/// zero damage and true for real damage. Without an effect, only non-zero damage is applied.
	/// </summary>
	public void DealDamage(int damage, ParticleSystem fx)
	{
		if(fx == null)
		{
			if(damage != 0)
				DealDamage(damage);
		}
		else
		{
			fx.transform.position = _head.transform.position;
			if(damage == 0)
			{
				fx.Play(false);
			}
			else
			{
				fx.Play(true);
				DealDamage(damage);
			}
		}
	}
	
	/// <summary>
	/// Nothing caps wounds at woundsTotal. At zero or below, wounds are clamped to 0, AP is
	/// cleared, the disappear notification is posted and the model fades out.
	/// </summary>
	public void DealDamage(int damage)
	{
		wounds -= damage;
		if(isPlayer())
		{
			BBNotificationServer.instance.postNotification("GWPlayerHealthChange");
		}

		if(wounds <= 0)
		{
			wounds = 0;
			_currActionPoints = 0;
			BBNotificationServer.instance.postNotification("BBPlayEnemyDisappear");
			StopCoroutine("ShowCombatant");//  Don't care about collision!
			StartCoroutine("ShowCombatant", false);
		}
	}
	
	/// <summary>
	/// Builds the player from inventory quantities. The highest-damage melee and ranged weapons
	/// become current, the lowest armour statValue is worn, and the profile is set to PLAYER. With
	/// no melee or ranged items the matching current weapon stays null.
	/// </summary>
	public void setCharacter(BBCharacter aCharacter)
	{
		weaponSkill = aCharacter.inventoryItemQuantity("weaponsskill");
		strength = aCharacter.inventoryItemQuantity("strength");
		toughness = aCharacter.inventoryItemQuantity("toughness");
		wounds = aCharacter.inventoryItemQuantity("wounds");
		// The maximum comes from the item whose ID maxItemGameIDforGameID pairs with "wounds".
		woundsTotal = aCharacter.inventoryItemQuantity(aCharacter.maxItemGameIDforGameID("wounds"));
		Debug.Log("Weaponskill:" + weaponSkill);

		// The chained assignment starts the player with a full round of AP.
		_currActionPoints = actionPoints = aCharacter.inventoryItemQuantity("actions");
		initiative = DEFAULT_INIT;
		speed = DEFAULT_SPEED;
		_currHonour = float.Parse(aCharacter.inventoryItemQuantity("Honour").ToString());
		
		//  melee weapon construction:
		meleeWeapList = new List<GWWeapon>();
		List<BBInventoryItem> tempMeleeList = aCharacter.allItemsOfType("melee");
		GWWeapon highestDmgM = null;
		foreach(BBInventoryItem wepRecord in tempMeleeList)
		{
			GWWeapon currMeleeWep = new GWWeapon();
			currMeleeWep.setMeleeWeapon(wepRecord);
			meleeWeapList.Add(currMeleeWep);

			// Strict less-than keeps the first weapon listed when damage ties.
			if(highestDmgM == null || highestDmgM.damage < currMeleeWep.damage)
			{
				highestDmgM = currMeleeWep;
			}
		}
		currMeleeWeap = highestDmgM;
		
		//  ranged weapon construction:
		rangeWeapList = new List<GWWeapon>();
		List<BBInventoryItem> tempRangeList = aCharacter.allItemsOfType("ranged");
		GWWeapon highestDmgR = null;
		foreach(BBInventoryItem wepRecord in tempRangeList)
		{
			GWWeapon currRangeWep = new GWWeapon();

			int ammoCount = 0;
			int clipSize = 0;
			// Only weapons whose stats name an ammoID get ammo. The count is read from the
			// inventory, and the clip size defaults to 1 unless the ammo record gives clipSize.
			// Other weapons get "none", 0 and 0.
			BBHashTable weaponStats = BBGameController.instance.book.gameObjectWithID(wepRecord.gameID);
			string ammoGameID = "none";
			if(weaponStats.Contains("ammoID"))
			{
				clipSize = 1;
				ammoGameID = weaponStats["ammoID"].ToString();
				ammoCount = aCharacter.inventoryItemQuantity(ammoGameID);
				BBHashTable ammoStats = BBGameController.instance.book.gameObjectWithID(ammoGameID);
				if(ammoStats != null)
				{
					if(ammoStats.Contains("clipSize"))
					{
						clipSize = int.Parse(ammoStats["clipSize"].ToString());
					}
				}
			}
			Debug.Log(combatantName + " HAS: " + ammoCount + "/" + clipSize);

			currRangeWep.setRangedWeapon(wepRecord, ammoGameID, ammoCount, clipSize);
			rangeWeapList.Add(currRangeWep);
			if(highestDmgR == null || highestDmgR.damage < currRangeWep.damage)
			{
				highestDmgR = currRangeWep;
			}
		}
		currRangedWeap = highestDmgR;
		// Index 0 is the first ranged weapon, or the first melee weapon when there are no ranged
		// ones.
		_currWeaponIndex = 0;
		
		//  armour construction:
		List<BBInventoryItem> tempArmourList = aCharacter.allItemsOfType("armour");
		BBInventoryItem bestArmour = null;
		foreach(BBInventoryItem currArmourRecord in tempArmourList)
		{
			if(bestArmour == null || bestArmour.statValue > currArmourRecord.statValue) // Assumes lower is better
			{
				bestArmour = currArmourRecord;
			}
		}
		// Without armour items the defaults "None" and 7 remain.
		combatantArmour = new GWArmour();
		if(bestArmour != null)
		{
			combatantArmour.armourName = bestArmour.name;
			combatantArmour.saveValue = bestArmour.statValue;
		}
		
		combatantName = aCharacter.name();
		profile = GWCombatAI.PLAYER;
	}
	
	/// <summary>
	/// Fills an enemy from its record, reconfiguring the existing weapon and armour objects in
	/// place, so those must already be assigned. initiative, speed, rangedID, armourID and enemyAI
	/// are optional. The method also sets the target and proximity, picks a model and starts the
	/// fade-in.
	/// </summary>
	public void setEnemyRecord(BBHashTable enemyRecord, GWCombatant thePlayer)
	{
		_enemyID = enemyRecord["gameID"] as string;
		weaponSkill = BBSystemHelper.intFromHashObject(enemyRecord["attackValue"]);
		toughness = BBSystemHelper.intFromHashObject(enemyRecord["defendValue"]);
		wounds = BBSystemHelper.intFromHashObject(enemyRecord["lifeValue"]);
		woundsTotal = BBSystemHelper.intFromHashObject(enemyRecord["lifeValue"]);
		strength = BBSystemHelper.intFromHashObject(enemyRecord["strength"]);
		actionPoints = _currActionPoints = BBSystemHelper.intFromHashObject(enemyRecord["actions"]);
		if(enemyRecord.Contains("initiative"))
		{
			initiative = BBSystemHelper.intFromHashObject(enemyRecord["initiative"]);
		}
		else
		{
			initiative = DEFAULT_ENEMYINIT;
		}
		
		combatantName = enemyRecord["name"] as string;
		if(enemyRecord.Contains("speed"))
		{
			speed = BBSystemHelper.intFromHashObject(enemyRecord["speed"]);
		}
		else
		{
			speed = DEFAULT_SPEED;
		}
		_currHonour = 0f;

		BBInventoryItem meleeItem = new BBInventoryItem(BBGameController.instance.book.gameObjectWithID(enemyRecord["meleeID"] as string));
		currMeleeWeap.setMeleeWeapon(meleeItem);
		
		// A missing or non-string rangedID still configures the weapon, passing null as the item.
		if(enemyRecord["rangedID"] is string)
		{
			BBInventoryItem rangedItem = new BBInventoryItem(BBGameController.instance.book.gameObjectWithID(enemyRecord["rangedID"] as string));
			currRangedWeap.setRangedWeapon(rangedItem, "infinite", -1, -1);
		}
		else
		{
			currRangedWeap.setRangedWeapon(null, "infinite", -1, -1);
		}
		
		if(enemyRecord["armourID"] is string)
		{
			BBInventoryItem armourItem = new BBInventoryItem(BBGameController.instance.book.gameObjectWithID(enemyRecord["armourID"] as string));
			combatantArmour.armourName = armourItem.name;
			combatantArmour.saveValue = armourItem.statValue;
		}
		else
		{
			combatantArmour.armourName = "None";
			combatantArmour.saveValue = 7;
		}
		
		currTarget = thePlayer;
		proximity = BBSystemHelper.intFromHashObject(enemyRecord["proximity"]);

		if(enemyRecord.ContainsKey("enemyAI"))
		{
			// Enum.Parse needs an exact member name such as "RANGED_ONLY" and throws on any other
			// value.
			profile = (GWCombatAI) Enum.Parse(typeof(GWCombatAI), enemyRecord["enemyAI"] as string);
		}
		else
		{
			profile = GWCombatAI.MELEE_ONLY;
		}

		//  Model swap...
		#region MODEL_SWAP

		if(gameObject.renderer == null && gameObject.transform.childCount > 0)
		{
			// The root has no renderer of its own, so each child is one model variant. One variant
			// is kept and the rest are deactivated.
			int randIndex;
			// With this config flag, variants are taken in descending order, wrapping to the last.
			// Example: 3 children and a last index of -1 give 2, then 1, 0, 2.
			if(BBConfigManager.instance.boolForKey("gwcombat enemy order"))
			{
				randIndex = _LAST_MESHINDEX;
				randIndex -= 1;
				if(randIndex < 0 || randIndex >= gameObject.transform.childCount)
				{
					randIndex = gameObject.transform.childCount - 1;
				}
			}
			else
			{
				randIndex = UnityEngine.Random.Range(0, gameObject.transform.childCount);
				// A repeat of the last choice is stepped back one, wrapping to the last child.
				if(randIndex == _LAST_MESHINDEX)
				{
					//  Quick second rand for improved randomness...
					randIndex -= 1;
					if(randIndex < 0)
					{
						randIndex = gameObject.transform.childCount - 1;
					}
				}
			}
			// The head is the chosen variant's first child. _Height starts at 0 before the
			// fade-in.
			_head = gameObject.transform.GetChild(randIndex).GetChild(0);
			_shader = gameObject.transform.GetChild(randIndex).renderer.material;
			_shader.SetFloat("_Height", 0f);
			for(int i = 0; i < gameObject.transform.childCount; i++)
			{
				if(i != randIndex)
				{
					gameObject.transform.GetChild(i).gameObject.SetActive(false);
				}
			}
			_LAST_MESHINDEX = randIndex;
		}
		else 
		{
			// Here the root renders itself, and it must have at least one child to use as the
			// head.
			_head = gameObject.transform.GetChild(0);
			_shader = gameObject.transform.renderer.material;
			Debug.Log(gameObject.name + " / " + _shader.name);
			_shader.SetFloat("_Height", 0f);
		}

		#endregion

		// Any running fade is stopped so it cannot overwrite _Height while this one runs.
		StopCoroutine("ShowCombatant");
		StartCoroutine("ShowCombatant", true);
	}

	/// <summary>
	/// Lerps _Height from 0.2 to 0.8 over 2 seconds to show, or the reverse to hide. Example: after
	/// 1 second it is 0.5. Mathf.Lerp clamps t, so the last frame lands on the destination.
	/// </summary>
	private IEnumerator ShowCombatant(bool show)
	{
		float fStartTime = Time.time;
		float fLerpLength = 2f;									 //  The time to perfrom the lerping in seconds
		float fCurrLerp = (Time.time - fStartTime) / fLerpLength;//  the percentage of progress through the lerp time

		float destination = 0.8f;
		float source = 0.2f;

		if(!show)
		{
			source = 0.8f;
			destination = 0.2f;
		}

		while (fCurrLerp <= 1)//  while the lerp progress through time is <= 1 carry on with the movement
		{
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;
			if(_shader != null)
			{
				_shader.SetFloat("_Height", Mathf.Lerp(source, destination, fCurrLerp));
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Sets the same stats as setEnemyRecord but leaves target and proximity alone. It loads the
	/// main book if needed and always picks the model at random.
	/// </summary>
	public void setEnemyModel(BBHashTable enemyRecord, BBBook theBook)
	{
		_enemyID = enemyRecord["gameID"] as string;
		weaponSkill = BBSystemHelper.intFromHashObject(enemyRecord["attackValue"]);
		toughness = BBSystemHelper.intFromHashObject(enemyRecord["defendValue"]);
		wounds = BBSystemHelper.intFromHashObject(enemyRecord["lifeValue"]);
		woundsTotal = BBSystemHelper.intFromHashObject(enemyRecord["lifeValue"]);
		strength = BBSystemHelper.intFromHashObject(enemyRecord["strength"]);
		actionPoints = _currActionPoints = BBSystemHelper.intFromHashObject(enemyRecord["actions"]);
		if(enemyRecord.Contains("initiative"))
		{
			initiative = BBSystemHelper.intFromHashObject(enemyRecord["initiative"]);
		}
		else
		{
			initiative = DEFAULT_ENEMYINIT;
		}
		
		combatantName = enemyRecord["name"] as string;
		if(enemyRecord.Contains("speed"))
		{
			speed = BBSystemHelper.intFromHashObject(enemyRecord["speed"]);
		}
		else
		{
			speed = DEFAULT_SPEED;
		}
		_currHonour = 0f;
		
		if(BBGameController.instance.book == null)
		{
			BBGameController.loadMainBook();
		}

		BBInventoryItem meleeItem = new BBInventoryItem(BBGameController.instance.book.gameObjectWithID(enemyRecord["meleeID"] as string));
		currMeleeWeap.setMeleeWeapon(meleeItem);
		
		if(enemyRecord["rangedID"] is string)
		{
			BBInventoryItem rangedItem = new BBInventoryItem(BBGameController.instance.book.gameObjectWithID(enemyRecord["rangedID"] as string));
			currRangedWeap.setRangedWeapon(rangedItem, "infinite", -1, -1);
		}
		else
		{
			currRangedWeap.setRangedWeapon(null, "infinite", -1, -1);
		}
		
		if(enemyRecord["armourID"] is string)
		{
			BBInventoryItem armourItem = new BBInventoryItem(BBGameController.instance.book.gameObjectWithID(enemyRecord["armourID"] as string));
			combatantArmour.armourName = armourItem.name;
			combatantArmour.saveValue = armourItem.statValue;
		}
		else
		{
			combatantArmour.armourName = "None";
			combatantArmour.saveValue = 7;
		}
		
		//  Model swap...
		if(gameObject.renderer == null && gameObject.transform.childCount > 0)
		{
			int randIndex = UnityEngine.Random.Range(0, gameObject.transform.childCount);
			if(randIndex == _LAST_MESHINDEX)
			{
				//  Quick second rand for improved randomness...
				randIndex -= 1;
				if(randIndex < 0)
				{
					randIndex = gameObject.transform.childCount - 1;
				}
			}
			else if(randIndex >= gameObject.transform.childCount)
			{
				randIndex = 0;
			}
			_head = gameObject.transform.GetChild(randIndex).GetChild(0);
			_shader = gameObject.transform.GetChild(randIndex).renderer.material;
			
			Debug.Log(gameObject.name + " / " + _shader.name);
			_shader.SetFloat("_Height", 0f);
			for(int i = 0; i < gameObject.transform.childCount; i++)
			{
				if(i != randIndex)
				{
					gameObject.transform.GetChild(i).gameObject.SetActive(false);
				}
			}
			_LAST_MESHINDEX = randIndex;
		}
		else 
		{
			_head = gameObject.transform.GetChild(0);
			_shader = gameObject.transform.renderer.material;
			Debug.Log(gameObject.name + " / " + _shader.name);
			_shader.SetFloat("_Height", 0f);
		}

		if(enemyRecord.ContainsKey("enemyAI"))
		{
			profile = (GWCombatAI) Enum.Parse(typeof(GWCombatAI), enemyRecord["enemyAI"] as string);
		}
		else
		{
			profile = GWCombatAI.MELEE_ONLY;
		}

		StartCoroutine("ShowCombatant", true);
	}

	/// <summary>
	/// Multiplies a weapon-skill factor by a strength-versus-toughness factor and clamps the result
	/// to 0..1; the armour factor is fixed at 1. Example: weapon skill 4 gives 1 - (3 - 1) / 6 =
	/// 0.667, and toughness 4 against strength 4 gives 1 - 3/6 = 0.5, so the chance is 0.333.
	/// </summary>
	public float CalcChanceToHit(GWCombatant target, GWAttackType type = GWAttackType.RELEVANT)
	{
		if(target == null)
		{
			target = currTarget;
		}
		
		if(isPlayer() && _currHonour >= MAX_HONOUR)
		{
			return 1f;
		}
		
		// float.Parse of the int's text makes the division below use floats.
		float weaponSkillProb = 1f - (Mathf.Abs(float.Parse(GetTotalWeaponSkill().ToString()) - 7) - 1) / 6;
		
		float strategyProb = 0;
		if(type == GWAttackType.RELEVANT)
		{
			if(isPlayer())
			{
				strategyProb = 1f - (4 + float.Parse((target.GetTotalToughness() - GetCurrWeaponTotalStrength()).ToString()) - 1) / 6;
			}
			else
			{
				if(proximity > 0) //  Ranged
				{
					if(currRangedWeap.disabled)
					{
						return 0f;
					}
					strategyProb = 1f - (4 + float.Parse((target.GetTotalToughness() - GetTotalRangedStrength()).ToString()) - 1) / 6;
				}
				else  //  Melee
				{
					strategyProb = 1f - (4 + float.Parse((target.GetTotalToughness() - GetTotalStrength()).ToString()) - 1) / 6;
				}
			}
		}
		else if(type == GWAttackType.MELEE)
		{
			strategyProb = 1f - (4 + float.Parse((target.GetTotalToughness() - GetTotalStrength()).ToString()) - 1) / 6;
		}
		else if(type == GWAttackType.RANGED)
		{
			strategyProb = 1f - (4 + float.Parse((target.GetTotalToughness() - GetTotalRangedStrength()).ToString()) - 1) / 6;
		}
		else
		{
			strategyProb = 0;
		}
		
		float armourProb = 1f;
		
		return Mathf.Clamp(weaponSkillProb * strategyProb * armourProb, 0f, 1f);
	}
	
	public GWAttackResult AttemptToHit(GWCombatant target) //  Archaic note (for formula's sake): R (to hit) = 1/6 (if R + 7 = WS attack) and R (to wound) = 1/6 (if R + S > T)! Max 2/6! <- Above formula is more accurately represented by the following method:
	{
		if(target == null)
		{
			target = currTarget;
		}
		
		if(isPlayer() && _currHonour >= MAX_HONOUR)
		{
			return GWAttackResult.HIT;
		}
		
		// A player attacks with the selected weapon. An enemy attacks with ranged at distance and
		// melee when adjacent.
		GWWeapon theWeapon;
		if(!isPlayer())
		{
			if(proximity > 0)
			{
				if(currRangedWeap.disabled)
				{
					Debug.LogError("ERROR! Enemy has no ranged weapon yet is trying to fire!");
					return GWAttackResult.MISS;
				}
				theWeapon = currRangedWeap;
			}
			else
			{
				theWeapon = currMeleeWeap;
			}
		}
		else
		{
			theWeapon = GetCurrWeapon();
		}
		
		// Because of the && order, FireWeapon is only called for a player's non-melee weapon, and
		// a false result returns RELOAD before any dice roll.
		if(!theWeapon.IsMelee() && isPlayer() && !theWeapon.FireWeapon())
		{
			//  Notify player ranged weapon is empty...
			return GWAttackResult.RELOAD;
		}
		else if(UnityEngine.Random.Range(1, 7) < Mathf.Abs(GetTotalWeaponSkill() - 7))//1. Weapon Skill Chance
		{
			return GWAttackResult.MISS;
		}
		else if (UnityEngine.Random.Range(1, 7) < 4 + (target.GetTotalToughness() - GetCurrWeaponTotalStrength()))//2. Strength vs Toughness
		{
			return GWAttackResult.SHRUG;
		}
		else if(UnityEngine.Random.Range(1, 7) >= target.GetArmourValue())//3. Armour Save
		{
			return GWAttackResult.ARMOUR;
		}
				
		return GWAttackResult.HIT;
	}
	
	/// <summary>
	/// Melee damage is weapon damage times total strength, and ranged damage is the weapon damage
	/// alone. A capped-honour player gets ceil(1.5x), a crit deals full damage, and anything else
	/// is halved and rounded up. Example: damage 2 with strength 4 gives 8; that deals 4 normally
	/// and 12 at capped honour, and 5 would deal 3.
	/// </summary>
	public int CalcDamage(GWCombatant target, bool crit = false, GWAttackType type = GWAttackType.RELEVANT)
	{
		int dmg = 0;
		if(target == null)
		{
			target = currTarget;
		}
		if(type == GWAttackType.RELEVANT)
		{
			if(isPlayer())
			{
				GWWeapon currWeap = GetCurrWeapon();
				if(currWeap.IsMelee())
				{
					dmg = Mathf.FloorToInt(currWeap.damage * GetCurrWeaponTotalStrength());
				}
				else
				{
					dmg = Mathf.FloorToInt(currWeap.damage);
				}
			}
			else
			{
				if(proximity > 0)
				{
					//  Ranged
					if(currRangedWeap.disabled)
					{
						dmg = 0;
					}
					else
					{
						dmg = Mathf.FloorToInt(currRangedWeap.damage);
					}
				}
				else  //  Melee
				{
					dmg = Mathf.FloorToInt(currMeleeWeap.damage * GetTotalStrength());
				}
			}
		}
		else if(type == GWAttackType.MELEE)
		{
			dmg = Mathf.FloorToInt(currMeleeWeap.damage * GetTotalStrength());
		}
		else if(type == GWAttackType.RANGED)
		{
			dmg = Mathf.FloorToInt(currRangedWeap.damage);
		}
		else
		{
			dmg = 0;
		}

		//  Honour Checker:
		if(isPlayer() && _currHonour >= MAX_HONOUR)
		{
			return Mathf.CeilToInt(dmg * 1.5f);
		}
		else
		{
			if(crit)
				return dmg;
			
			return Mathf.CeilToInt(dmg / 2f);//  Based off of 2 forgiveness rolls to wound. Damage is not just a score...
		}
		
	}

	/// <summary>
	/// Does nothing while a spin is already running.
	/// </summary>
	public void XenosSpin()
	{
		if(_isSpinning)
		{
			return;
		}
		StartCoroutine("ModelSpin");
	}
	
	/// <summary>
	/// Turns the model just under one full turn about the Y axis over 5 seconds, then clears the
	/// spin flag.
	/// </summary>
	private IEnumerator ModelSpin()
	{
		float fStartTime = Time.time;
		float fLerpLength = 5f;									 //  The time to perfrom the lerping in seconds
		float fCurrLerp = (Time.time - fStartTime) / fLerpLength;//  the percentage of progress through the lerp time


		_isSpinning = true;
		Vector3 startRot = transform.eulerAngles;
		Vector3 endRot = transform.eulerAngles + new Vector3(0f, 359.99f, 0f);
		
		while (fCurrLerp <= 1)//  while the lerp progress through time is <= 1 carry on with the movement
		{
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;
			transform.eulerAngles = Vector3.Lerp(startRot, endRot, fCurrLerp);
			yield return null;
		}
		_isSpinning = false;
	}
}
