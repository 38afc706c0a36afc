/*
 * Gathers the string names the engine shares: stored file and prefix names, record keys, item type
 * names, stat and item keys, a dice colour enum and result keys. Every member is const, so each
 * value is copied at compile time into the code that uses it, and that code must be rebuilt after
 * any change. The values are plain strings, so comparisons against them with == are
 * case-sensitive. Several distinct names hold the same value and cannot be told apart once
 * compared.
 */
using UnityEngine;

/// <summary>
/// Members are reached through the type name, for example BBConstants.BBGAMLKEY_TURNTO or
/// BBConstants.BBDICE_COLOR.
/// </summary>
public class BBConstants {
	/// <summary>
	/// Each of these names ends in UNITY. Changing one makes code look under the new name, so
	/// anything already stored under the old name is no longer found through it.
	/// </summary>
	public const string BBSAVEGAMES_PREFIX				= "savegamesUNITY";
	public const string BBACHIEVEMENTS_ALLITEMS			= "allItemsUNITY";
	public const string BBACHIEVEMENTS_ALLITEMS_WITHCOUNTS = "allItemsWithCountsUNITY";
	public const string BBFILENAME_BOOKMARKS 			= "bookmarksUNITY";
	public const string BBFILENAME_SAVEGAMES        	= "savegameNamesUNITY";

	public const string BB_AUTOSAVE_BOOKMARK_NAME_ENGINE2 = "BBAutosaveBookmarkNameKeyUNITY";
	
	/// <summary>
	/// BBGAMLKEY_GAMEID and BBGAMLKEY_GAME_ID hold the same string, so either reads the same entry;
	/// changing only one of them splits them apart.
	/// </summary>
	public const string BBGAMLKEY_GAMEID					= "gameID";
	public const string BBGAMLKEY_GAME_ID					= "gameID";
	public const string BBGAMLKEY_GAMECENTERID				= "gameCenterID";
	public const string BBGAMLKEY_PGSID						= "pgsID";
	public const string BBGAMLKEY_TYPE              		= "type";
	/// <summary>
	/// Same string as the literal BBConfigManager.checkFilter reads from a filter record, so the
	/// two must stay equal.
	/// </summary>
	public const string BBGAMLKEY_VALUE                		= "value";
	public const string BBGAMLKEY_NAME              		= "name";
	
	public const string BBGAMLKEY_BONUS_ID					= "bonusID";
	public const string BBGAMLKEY_MIN_STAT_ID 				= "minStatID";
	public const string BBGAMLKEY_MIN_STAT_VALUE 			= "minStatValue";
	public const string BBGAMLKEY_STAT_ID					= "statID";

	public const string BBGAMLKEY_BONUS_VALUE				= "bonusValue";
	public const string BBGAMLKEY_STAT_VALUE         		= "statValue";
	public const string BBGAMLKEY_DAMAGE_VALUE         		= "damageValue";
	public const string BBGAMLKEY_ATTACK_VALUE         		= "attackValue";
	public const string BBGAMLKEY_DEFEND_VALUE         		= "defendValue";
	public const string BBGAMLKEY_LIFE_VALUE         		= "lifeValue";
	
	public const string BBGAMLKEY_FILE						= "file";
	public const string BBGAMLKEY_THUMBNAIL					= "thumbnail";
	/// <summary>
	/// Holds the same value as BBGAMLKEY_REQUIRED further down, so both names reach one entry.
	/// </summary>
	public const string BBGAMLKEY_REQUIRED_ITEMS			= "required";
	public const string BBGAMLKEY_TWEET						= "tweet";
	public const string BBGAMLKEY_VERSION					= "version";
	
	public const string BBGAMLKEY_ENEMYID          			= "enemyID";
	public const string BBGAMLKEY_PROXIES	       			= "proxies";
	public const string BBGAMLKEY_COMMENT					= "comment";
	
	public const string BBGAMLKEY_PRE_LINK_TEXT				= "pre";
	public const string BBGAMLKEY_LINK_TEXT					= "link";
	public const string BBGAMLKEY_LINK_CONDITIONS			= "conditions";
	public const string BBGAMLKEY_DIFFICULTY_LINK			= "difficultyCheck";
	
	public const string BBGAMLKEY_SECTION_ID				= "sectionID";
	public const string BBGAMLKEY_ITEM_ID					= "itemID";
	/// <summary>
	/// Shares its value with BBITEM_TYPE_SECTION. In the same way, BBGAMLKEY_ROLL_LINK matches
	/// BBITEM_TYPE_ROLL, and BBGAMLKEY_COMBAT_LINK matches BBITEM_TYPE_COMBAT. A single switch that
	/// used both names of such a pair as case labels would not compile.
	/// </summary>
	public const string BBGAMLKEY_SECTION					= "section";

	
	public const string BBGAMLKEY_PICKUP					= "pickup";
	public const string BBGAMLKEY_DROP						= "drop";
	
	public const string BBGAMLKEY_STASH						= "stash";
	
	//modify the random result
	public const string BBGAMLKEY_MODROLL_LINK				= "modRoll";
    /// <summary>
    /// These four keys belong with BBGAMLKEY_MODROLL_LINK just above.
    /// </summary>
    public const string BBGAMLKEY_PLUS						= "plus";
    public const string BBGAMLKEY_MINUS						= "minus";
    public const string BBGAMLKEY_MOD_ID					= "modID";
    public const string BBGAMLKEY_MULTIPLIER				= "multiplier";
	
	public const string BBGAMLKEY_UNSTASH					= "unstash";
	public const string BBGAMLKEY_QUANTITY					= "qty";
	public const string BBGAMLKEY_SLOTS						= "slots";
	public const string BBGAMLKEY_DICE_COUNT				= "dice";
	public const string BBGAMLKEY_BASE_VALUE				= "base";
	public const string BBGAMLKEY_COMBAT_ROUNDS				= "rounds";
	public const string BBGAMLKEY_COMBAT_NO_PLAYER			= "noPlayer";
	public const string BBGAMLKEY_COMBAT_ATTACK_ID			= "attackID";

	public const string BBGAMLKEY_REQUIRED_ID				= "requiredID";
	public const string BBGAMLKEY_REQUIRED_QUANTITY			= "requiredQty";
	public const string BBGAMLKEY_PURCHASED_ID				= "purchasedID";
	public const string BBGAMLKEY_PURCHASED_QUANTITY		= "purchasedQty";
	public const string BBGAMLKEY_TRADE_DESCRIPTION			= "description";
	public const string BBGAMLKEY_TRADE_MAX					= "maxAllowed";
	
	public const string BBGAMLKEY_PARABREAK					= "parabreak";
	public const string BBGAMLKEY_INDENT					= "indent";
	public const string BBGAMLKEY_LINEBREAK					= "linebreak";
	public const string BBGAMLKEY_CLEARLINE					= "clearline";

	//for adding/removing content via the body text (randomTables)
	public const string BBGAMLKEY_DISPLAYID					= "displayID";
	public const string BBGAMLKEY_FILTER					= "filter";
	public const string BBGAMLKEY_CONFIG					= "config";
	public const string BBGAMLKEY_CONFIG_KEY				= "configKey";
	public const string BBGAMLKEY_CONFIG_VALUE				= "configValue";
        
	public const string BBGAMLKEY_ZOMBIE_COMBAT_LINK		= "zombat";
	public const string BBGAMLKEY_FFCOMBAT_LINK				= "ffcombat";
	public const string BBGAMLKEY_ITEM_LINK					= "itemLink";
	public const string BBGAMLKEY_RIDDLE_LINK				= "riddle";
	public const string BBGAMLKEY_LINK_CLASS				= "linkClass";
	public const string BBGAMLKEY_INPUT_LINK				= "inputLink";
	
	public const string BBGAMLKEY_RIDDLE_QUESTION			= "riddleQuestion";
	public const string BBGAMLKEY_RIDDLE_ANSWERS			= "riddleAnswers";
	public const string BBGAMLKEY_RIDDLE_MAX_GUESSES		= "maxGuesses";
	
	/// <summary>
	/// Unlike the other keys, the hint keys contain spaces, capitals and a # sign, so they must be
	/// written exactly as shown to match.
	/// </summary>
	public const string BBGAMLKEY_RIDDLE_HINTS				= "Hint Count";
	
	public const string BBGAMLKEY_RIDDLE_HINT1				= "Hint";
	public const string BBGAMLKEY_RIDDLE_HINT1_COUNT		= "HintGuess#";
	
	public const string BBGAMLKEY_RIDDLE_HINT2				= "Hint2";
	public const string BBGAMLKEY_RIDDLE_HINT2_COUNT		= "Hint2Guess#";
	
	public const string BBGAMLKEY_IMAGE						= "image";
	
	public const string BBGAMLKEY_FONT						= "font";
	public const string BBGAMLKEY_ALIGN						= "align";
	public const string BBGAMLKEY_CENTER					= "center";
	public const string BBGAMLKEY_JUSTIFY					= "justify";
	public const string BBGAMLKEY_LEFT						= "left";
	public const string BBGAMLKEY_TEXT						= "text";

	public const string BBGAMLKEY_ACHIEVEMENT_ID			= "achievementID";
	public const string BBGAMLKEY_FORCEBREAK				= "forcePagebreak";
	public const string BBGAMLKEY_PAGEBREAK					= "pagebreak";
	
	/// <summary>
	/// Same value as BBGAMLKEY_REQUIRED_ITEMS.
	/// </summary>
	public const string BBGAMLKEY_REQUIRED					= "required";
	public const string BBGAMLKEY_PROHIBITED				= "prohibited";
	
	public const string BBGAMLKEY_TURNTO					= "turnto";
	
	public const string BBGAMLKEY_ROLL_LINK					= "roll";
	public const string BBGAMLKEY_STATROLL_LINK				= "statRoll";
	public const string BBGAMLKEY_SKILL_LINK				= "skill";
	public const string BBGAMLKEY_LUCK_LINK					= "luck";
	public const string BBGAMLKEY_COMBAT_LINK				= "combat";
	public const string BBGAMLKEY_TRADE_LINK				= "trade";
		
	/*
	 * BBITEM Types
	 */
	public const string BBITEM_TYPE_NAME					= "playerName";
	/// <summary>
	/// The BBITEM_TYPE_ values are compared as exact strings, so a type written with other casing,
	/// such as Melee for melee, matches none of them.
	/// </summary>
	public const string BBITEM_TYPE_ATTACK					= "attackStat";
	public const string BBITEM_TYPE_DEFEND					= "defendStat";
	public const string BBITEM_TYPE_LIFE					= "lifeStat";
	public const string BBITEM_TYPE_TALENT					= "talentStat";
	public const string BBITEM_TYPE_SHIELD					= "shield";
	public const string BBITEM_TYPE_MISC					= "misc";
	public const string BBITEM_TYPE_HIDDEN					= "hidden";
	public const string BBITEM_TYPE_KNOWLEDGE				= "knowledge";
	public const string BBITEM_TYPE_STAT					= "stat";
	public const string BBITEM_TYPE_MELEE					= "melee";
	public const string BBITEM_TYPE_RANGED					= "ranged";
	public const string BBITEM_TYPE_ARMOUR					= "armour";
	public const string BBITEM_TYPE_HELMET					= "helmet";
	public const string BBITEM_TYPE_GLOVES					= "gloves";
	public const string BBITEM_TYPE_BOOTS					= "boots";
	public const string BBITEM_TYPE_LEGS					= "legArmour";
	public const string BBITEM_TYPE_RING					= "ring";
	public const string BBITEM_TYPE_TRINKET					= "trinket";
	public const string BBITEM_TYPE_PROXY					= "proxy";
	public const string BBITEM_TYPE_RANGED_ATTACK       	= "rangedAttackStat";
	public const string BBITEM_TYPE_AWARD					= "award";
	public const string BBITEM_TYPE_ROLL					= "roll";
	public const string BBITEM_TYPE_EXTRA					= "extra";
	public const string BBITEM_TYPE_SECTION					= "section";
	public const string BBITEM_TYPE_SKILLCHECK				= "skillcheck";
	public const string BBITEM_TYPE_COMBAT					= "combat";
	public const string BBITEM_TYPE_HEALING					= "healing";
	public const string BBITEM_TYPE_AILMENT					= "ailment";
	public const string BBITEM_TYPE_PERK					= "perk";
	public const string BBITEM_TYPE_CASH					= "currency";
	public const string BBITEM_TYPE_ENEMY					= "enemy";

	/// <summary>
	/// Like the other item types, these four are bare string values.
	/// </summary>
	public const string BBITEM_TYPE_BOOKMARK				= "bookmark";
	public const string BBITEM_TYPE_ACHIEVEMENT				= "achievement";
	public const string BBITEM_TYPE_IMAGE_ACHIEVEMENT		= "imageAchievement";
	public const string BBITEM_TYPE_PLACED_BOOKMARK			= "placedBookmark";
		
	public const string BBITEM_TYPE_BUFF					= "buff";
	public const string BBITEM_TYPE_DEBUFF					= "debuff";
	
	/// <summary>
	/// The names in this group begin BBGAML_ITEM_ID_, not BBGAMLKEY_ or BBITEM_TYPE_.
	/// </summary>
	public const string BBGAML_ITEM_ID_CHARACTER_CREATED	= "CharacterFullyCreated";
	public const string BBGAML_ITEM_ID_CHARACTER_DEAD		= "BBCharacterIsDead";
	
	public const string BBGAML_ITEM_ID_DIFFICULTY_NOVICE	= "DifficultyLevelNovice";
	public const string BBGAML_ITEM_ID_DIFFICULTY_BOOKWORM	= "DifficultyLevelBookworm";
	public const string BBGAML_ITEM_ID_DIFFICULTY_CLASSIC	= "DifficultyLevelClassic";
	
	public const string GW_STAT_WEAPONSSKILL				= "weaponsskill";
	public const string GW_STAT_STRENGTH					= "strength";
	public const string GW_STAT_TOUGHNESS					= "toughness";
	public const string GW_STAT_ACTIONS						= "actions";
	public const string GW_STAT_WOUNDS						= "wounds";
	/// <summary>
	/// Purity and Honour begin with a capital, while the other stat values in this group are
	/// lowercase.
	/// </summary>
	public const string GW_STAT_PURITY						= "Purity";
	public const string GW_STAT_SPEED						= "speed";
	public const string GW_STAT_INITIATIVE					= "initiative";
	public const string GW_STAT_HONOUR						= "Honour";
	/// <summary>
	/// The item values here end in ID, matching the Id naming of record keys such as
	/// BBGAMLKEY_ITEM_ID.
	/// </summary>
	public const string GW_ITEM_MELEE						= "meleeID";
	public const string GW_ITEM_RANGED						= "rangedID";
	public const string GW_ITEM_ARMOUR						= "armourID";
	public const string GW_ITEM_AMMO						= "ammoID";
	public const string GW_ITEM_XENOARCHIVE					= "xenosArchive";
	public const string GW_STAT_DAMAGE						= "damage";
	public const string GW_STAT_DAMAGEMULTI					= "damageMulti";
	public const string GW_STAT_STRENGTHRANGE				= "strengthValue";
	public const string GW_STAT_PROXIMITY					= "proximity";
	public const string GW_STAT_SAVEVALUE					= "saveValue";
	public const string GW_STAT_CLIPSIZE					= "clipSize";
	public const string GW_ENEMY_AI							= "enemyAI";
	public const string GW_WEAPBONUS_ID						= "wepBonusID";
	public const string GW_WEAPBONUS_VALUE					= "wepBonusValue";
	public const string GW_WEAPSPRITE						= "wepSprite";
	public const string GW_WEAPTYPE							= "wepType";
	public const string GW_WEAPSFX							= "wepSFX";
	
	//dice type
	public enum BBDICE_COLOR {
		      BBDICE_COLOR_ORANGE = 0,
		      BBDICE_COLOR_GREEN,
		      BBDICE_COLOR_BLUE,
		      BBDICE_COLOR_RED,
		      BBDICE_COLOR_BLACK
	}
	
	//results codes
	public const string BBROLL_SKILL_STATUS_KEY = "didPassSkillCheck";
	public const string BBROLL_COMBAT_STATUS_KEY = "didWinCombat";	
}
