/*
 * Holds one combatant weapon's stats, filled from an inventory item and its book record by
 * setMeleeWeapon or setRangedWeapon, with setWeaponBonuses adding the sprite, fire sound, weapon
 * type and a single stat bonus. Ranged ammunition is split between the loaded clip and the reserve
 * total; a negative clip size means shots come straight from the total. Shields hold bonuses but
 * report zero from the bonus getters unless force is passed.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GWWeapon {
	
	public string	weaponName;
	public float	damage;
	public int		strength;
	public GWWeaponSubType subType;
	public bool 	damageIsMulitplier;
	public bool 	disabled;
	
	public string fireSound;
	
	//Ranged only
	private int		_ammoTotal;
	private int		_clipSize;
	private int		_currClipAmmo;
	private string _ammunitionID;
	
	private string _spriteName;
	private GWWeaponType 	_weapType;
	private string 			_weaponID;
	
	private int _strengthBonus;
	private int _toughBonus;
	private int _armourBonus;
	private int _weaponBonus;
	
	static Dictionary<string, int> pd;
	
	public bool IsMelee()
	{
		if (subType == GWWeaponSubType.MELEE)
		{
			return true;
		}
		
		return false;
	}
	
	public bool IsShield()
	{
		if (subType == GWWeaponSubType.SHIELD)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Shields return 0 here unless forced, which is why the shield display passes true to show the
	/// shield's own toughness and armour.
	/// </summary>
	public int StrengthBonus(bool force = false)
	{
		if (!IsShield() || force)
		{
			return _strengthBonus;
		}
		
		return 0;
	}
	
	public int ToughBonus(bool force = false)
	{
		if (!IsShield() || force)
		{
			return _toughBonus;
		}
		
		return 0;
	}
	
	public int ArmourBonus(bool force = false)
	{
		if (!IsShield() || force)
		{
			return _armourBonus;
		}
		
		return 0;
	}
	
	
	public int WeaponBonus(bool force = false)
	{
		if (!IsShield() || force)
		{
			return _weaponBonus;
		}
		
		return 0;
	}
	
	public string GetWeaponSprite()
	{	
		return _spriteName;
	}
	
	public bool FireWeapon ()
	{
		// A negative total is not 0 and only falls further, so a clipless weapon set up with ammo
		// -1 always fires.
		if (_clipSize < 0)
		{
			if (_ammoTotal == 0)
				return false;
			
			_ammoTotal--;
			return true;
		}
		
		if (_currClipAmmo == 0)
			return false;
		
		_currClipAmmo--;
		return true;

    }
	
	public bool ReloadWeapon()
	{
		// Returns false only when the total is zero; a weapon with no clips (clip size -1) fires
		// straight from its total, so there is nothing to move into a clip.
		if (_ammoTotal == 0)
			return false;
		
		if (_clipSize < 0)
			return true;
		
		// Example: clip 6 with 4 in reserve gives a total of -2, so the clip is loaded with 6 + -2
		// = 4 and the reserve becomes 0.
		_ammoTotal -= _clipSize;
		if (_ammoTotal < 0)
		{
			//Negative ammototal now tells us how much is missing from the clip
			_currClipAmmo = _clipSize + _ammoTotal;
			_ammoTotal = 0;
		}
		else
			_currClipAmmo = _clipSize;
		
		return true;
	}
	
	public string	AmmoID()
	{
		return _ammunitionID;
	}
	
	public string	WeaponID()
	{
		return  _weaponID;
	}
	
	public int CurrAmmo()
	{
		return _ammoTotal;
	}
	public int CurrClip()
	{
		return _currClipAmmo;
	}
	public int CurrClipSize()
	{
		return _clipSize;
	}
	
	public void setMeleeWeapon(BBInventoryItem meleeItem)
	{
		// No item means unarmed: damage 1, unmodified and not disabled.
		if (meleeItem == null)
		{
			weaponName = "none";
			damage = 1;
			strength = 0;
			subType = GWWeaponSubType.MELEE;
			damageIsMulitplier = false;
			disabled = false;
		}
		else
		{
			weaponName = meleeItem.name;
			damage = meleeItem.statValue;
			_weaponID = meleeItem.gameID;
			
			//multiplier
			if (meleeItem.statID == "damageMulti")
			{
				// Multiplier weapons store half their stat value, e.g. statValue 3 becomes 1.5.
				damage /= 2.0f;
				damageIsMulitplier = true;
			} else
			{
				damageIsMulitplier = false;
			}
			
			//shield
			if (meleeItem.statID == "shield")
			{
				subType = GWWeaponSubType.SHIELD;
				// Shield bonuses are fixed here; setWeaponBonuses returns before its bonus switch
				// for shields, so the book cannot replace them.
				_toughBonus = 1;
				_armourBonus = -1;
			} else
			{
				subType = GWWeaponSubType.MELEE;
			}
			
			//Find bonuses by looking it up in the book
			disabled = false;
			
			// Without a loaded book, the sprite, sound, type and bonuses keep their previous
			// values.
			if (BBGameController.instance.book == null)
				return;
			
			BBHashTable record = BBGameController.instance.book.gameObjectWithID(meleeItem.gameID);
			setWeaponBonuses(record);
		}	
	}
	
	public void setRangedWeapon(BBInventoryItem rangedItem, string ammoID = "infinite", int ammo = -1, int clip = -1)
	{
		if (rangedItem == null)
		{
			weaponName = "noneRanged";
			damage = 0;
			strength = 0;
			subType = GWWeaponSubType.RANGED;
			damageIsMulitplier = false;
			disabled = true;
			
			_ammoTotal 			= 0;
			_clipSize 			= 0;
			_currClipAmmo 		= 0;
			_ammunitionID 		= string.Empty;
			_weaponID			= string.Empty;
		}
		else
		{
			_ammunitionID = ammoID;
			_weaponID = rangedItem.gameID;
			
			if (ammo >0 && clip > 0)
			{
				//Curr ammo, start whole, then get the reminder. If there is no remainder, we are full
				_currClipAmmo 	= ammo % clip;
				if (_currClipAmmo == 0)
					_currClipAmmo = clip;
				
				//Remove the full clips
				_ammoTotal	= ammo - _currClipAmmo;
				
				_clipSize = clip;
			}
			else
			{
				//Limited shots, we count ammo and not clips
				_ammoTotal		= ammo;
				_clipSize		= clip;
				_currClipAmmo 	= 0;
			}
			
			if (BBGameController.instance.book == null)
				return;
			
			
			BBHashTable record = BBGameController.instance.book.gameObjectWithID(rangedItem.gameID);
			Debug.Log("RANGED STRENGTH:" + record.ContainsKey("statID").ToString());
			
			// Ranged strength comes from the record, which therefore must hold a strengthValue
			// entry.
			strength = BBSystemHelper.intFromHashObject(record["strengthValue"]);

			
			weaponName = rangedItem.name;
			damage = rangedItem.statValue;
			
			damageIsMulitplier = false;
			subType = GWWeaponSubType.RANGED;
			disabled = false;
			
			setWeaponBonuses(record);
			
			
			Debug.Log("Ranged:" + weaponName +" = " + _currClipAmmo + " / " + _ammoTotal);
		}
	}
	
	/// <summary>
	/// Reads the sprite, fire sound (Bolter when absent) and weapon type, then at most one bonus
	/// named by wepBonusID. Bonus fields that no record sets keep their earlier values.
	/// </summary>
	public void setWeaponBonuses(BBHashTable record)
	{
		//Bonuses
		if (record == null)
			return;
		
		_spriteName 			= record["wepSprite"] as string;
		
		if (record.ContainsKey("wepSFX"))
		{
			fireSound = record["wepSFX"] as string;
		} else
		{
			//Default bolter
			fireSound = "Bolter";
		}
		
		if (record.ContainsKey("wepType"))
		{
			// The uppercased value must name a GWWeaponType member, or Enum.Parse throws.
			_weapType		= (GWWeaponType)System.Enum.Parse(typeof(GWWeaponType), ((record["wepType"] as string).ToUpper()));
		}
		
		
		//weapon bonus
		if (!record.ContainsKey("wepBonusID") || ! record.ContainsKey("wepBonusValue") )
			return;
		
		if (IsShield())
		{
			return;
		}
		
		//valid mods
		switch(record["wepBonusID"] as string)
		{
			case "strength" : 
				_strengthBonus = BBSystemHelper.intFromHashObject(record["wepBonusValue"]);
			break;
			
			
			case "toughness" : 
				_toughBonus = BBSystemHelper.intFromHashObject(record["wepBonusValue"]);
			break;
				
			case "armourID" : 
				_armourBonus = BBSystemHelper.intFromHashObject(record["wepBonusValue"]);
			break;
			
			case "weaponsskill" : 
				_weaponBonus = BBSystemHelper.intFromHashObject(record["wepBonusValue"]);
			break;
				
			default:
				Debug.LogError("Weapon Bonus '" + (record["wepBonusID"] as string) + "' does not match any handled bonuses!");
				break;
		}
	}
	
	
}
