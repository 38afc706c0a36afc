/*
 * Holds one inventory entry: its id, type, display name, quantity and slot count, along with stat,
 * bonus, combat and dice values. Items are built either from a saved hash table or from explicit
 * values, written back with archiveRepresentation and copied with deepCopy. preBonusQuantity keeps
 * the quantity from before any bonus, so setNoBonus can restore it, while resetQuantity sets both
 * values. inventoryDescription turns the item into display text, and updateWithBook refreshes
 * stat, attack, defend and bonus values from the book's record for this id.
 */
using UnityEngine;

public class BBInventoryItem
{
	public string gameID;
	public int quantity;
	
	public string type;
	public string name;
	public int slots;
	
	/// <summary>
	/// Sort key for InventoryItemComparer; lower values are listed first.
	/// </summary>
	public int pickupOrder;
	
	public string statID;
	public int statValue;
	
	/// <summary>
	/// archiveRepresentation does not write it, the hash-table constructor does not read it, and
	/// deepCopy does not carry it over. As a result it is false on every rebuilt or copied item.
	/// </summary>
	public bool equipped;
	
	public string bonusID;
	public int bonusValue;		
	
	public int attackValue;
	public int defendValue;
	
	public int preBonusQuantity;
	public int damageModifier;
	public int diceValue;
	public int baseValue;
	
	/// <summary>
	/// Numeric keys go through BBSystemHelper.intFromHashObject, and statID and bonusID stay null
	/// when their keys are absent. Unlike the other constructor, this one does not default a null
	/// type or name, and attack and defend values come from the archive instead of starting at 1.
	/// </summary>
	public BBInventoryItem(BBHashTable archive)
	{
		quantity = BBSystemHelper.intFromHashObject(archive["quantity"]);
		statValue = BBSystemHelper.intFromHashObject(archive["statValue"]);
		bonusValue = BBSystemHelper.intFromHashObject(archive["bonusValue"]);
		slots = BBSystemHelper.intFromHashObject(archive["slots"]);
		
		damageModifier = BBSystemHelper.intFromHashObject(archive["damageModifier"]);
		diceValue = BBSystemHelper.intFromHashObject(archive["diceValue"]);
		baseValue = BBSystemHelper.intFromHashObject(archive["baseValue"]);
		
		attackValue = BBSystemHelper.intFromHashObject(archive["attackValue"]);
		defendValue = BBSystemHelper.intFromHashObject(archive["defendValue"]);
		
		pickupOrder = BBSystemHelper.intFromHashObject(archive["pickupOrder"]);
		preBonusQuantity = BBSystemHelper.intFromHashObject(archive["preBonusQuantity"]);
		
		gameID = archive["gameID"] as string;
		type = archive["type"] as string;
		name = archive["name"] as string;		
		
		if (archive["statID"] != null) { statID = archive["statID"] as string; }
		if (archive["bonusID"] != null) { bonusID = archive["bonusID"] as string; }
	}
	
	/// <summary>
	/// Shortcut for quantity 1 and no slots.
	/// </summary>
	public BBInventoryItem(string anID, string aType, string aName) : this(anID, aType, aName, 1, 0) { }
	
	/// <summary>
	/// A null type becomes "hidden" and a null name falls back to the id. Attack and defend start
	/// at 1, preBonusQuantity starts equal to quantity, and everything else starts at zero, null or
	/// false.
	/// </summary>
	public BBInventoryItem(string anID, string aType, string aName, int qty, int newSlots)
	{
		gameID = anID;
		type = aType;
		if (type == null) {
			type = "hidden";
		}
		
		name = aName;
		if (name == null) {
			name = gameID;	
		}
		
		quantity = qty;
		preBonusQuantity = qty;
		slots = newSlots;
		
		statID = null;
		statValue = 0;
		
		bonusID = null;
		bonusValue = 0;
		damageModifier = 0;
		equipped = false;
		
		attackValue = 1;
		defendValue = 1;
		baseValue = 0;
		diceValue = 0;
		pickupOrder = 0;
	}
	
	public BBHashTable archiveRepresentation()
	{
		BBHashTable o = new BBHashTable();
		
		o["quantity"] = quantity;
		o["statValue"] = statValue;
		o["bonusValue"] = bonusValue;
		o["slots"] = slots;
		
		o["diceValue"] = diceValue;
		o["baseValue"] = baseValue;
		o["attackValue"] = attackValue;
		o["defendValue"] = defendValue;
		o["pickupOrder"] = pickupOrder;
		
		o["preBonusQuantity"] = preBonusQuantity;
		o["damageModifier"] = damageModifier;
		
		o["gameID"] = gameID;
		o["type"] = type;
		o["name"] = name;
		
		// The two ids are written only when set, which matches how the hash-table constructor
		// reads them back.
		if (statID != null) { o["statID"] = statID; }
		if (bonusID != null) { o["bonusID"] = bonusID; }
		
		return o;
	}
	
	public BBInventoryItem deepCopy()
	{
		// The constructor copies quantity into preBonusQuantity and sets equipped to false, so
		// preBonusQuantity is assigned again below to keep the source's value.
		BBInventoryItem anItem = new BBInventoryItem(gameID, type, name, quantity, slots);
		
		anItem.statValue = statValue;
		anItem.bonusValue = bonusValue;
		
		anItem.attackValue = attackValue;
		anItem.defendValue = defendValue;
		anItem.diceValue = diceValue;
		anItem.baseValue = baseValue;
		anItem.pickupOrder = pickupOrder;
		anItem.preBonusQuantity = preBonusQuantity;
		anItem.damageModifier = damageModifier;
		
		anItem.statID = statID;
		anItem.bonusID = bonusID;
		return anItem;
	}
	
	public void setNoBonus()
	{
		// Drops any bonus by restoring the quantity recorded before the bonus was applied.
		quantity = preBonusQuantity;
	}
	
	public void resetQuantity(int aQuantity)
	{
		// Sets a new base as well, so a later setNoBonus returns to this value and not to an older
		// one.
		quantity = aQuantity;
		preBonusQuantity = aQuantity;
	}
	
	public string damageDescription()
	{
		// Items without a stat value fall back to the plain inventory text.
		if (statValue == 0) {
			return inventoryDescription();	
		}
		// Example: name "Sword", statValue 2, damageModifier -1 gives "Sword 2d6-1", and 1 gives
		// "Sword 2d6+1".
		string s = name + " " + statValue + "d6";
		if (damageModifier != 0) {
			s += (damageModifier > 0 ? "+" : string.Empty) + damageModifier;
		}
		return s;
	}
	
	public string fillDescriptionTemplate(string template)
	{
		// A tag stays in the text when its value is not positive: <quantity> is replaced only
		// above 0, and <dice> only above 0. <base> is always replaced with a signed number.
		// Example: "<name> <dice><base>" with name "Axe", 2 dice and base -1 gives "Axe 2D6-1";
		// base 0 gives "Axe 2D6+0".
		string val = template;
		if (quantity > 0) {
			string q = string.Empty + quantity;
			val = val.Replace("<quantity>", q);
		}
		if (diceValue > 0) {
			string q = string.Empty + diceValue + "D6";
			val = val.Replace("<dice>", q);
		}
		if (baseValue > 0) {
			string q = "+" + baseValue;
			val = val.Replace("<base>", q);
		}
		if (baseValue < 0) {
			string q = string.Empty + baseValue;
			val = val.Replace("<base>", q);
		}
		if (baseValue == 0) {
			val = val.Replace("<base>", "+0");
		}
		val = val.Replace("<name>", name);
		return val;
	}
	
	public string inventoryDescription()
	{
		// The lookup goes in this order: a template for this exact gameID, then one for the type,
		// then built-in formats for the name, proxy and damage types, then slot or count formats,
		// and finally the bare name.
		string itemTemplate = BBConfigManager.instance.stringForKey("inventoryDisplay_" + gameID);
		if (itemTemplate != null) {
			return fillDescriptionTemplate(itemTemplate); 
		}
		
		itemTemplate = BBConfigManager.instance.stringForKey("inventoryDisplay_" + type);
		if (itemTemplate != null) {
			return fillDescriptionTemplate(itemTemplate);
		}
		
		if (type == "name") {
			return "Name:" + name;
		}
		if (type == "proxy") {
			return name + " VIT:" + quantity;
		}
		if (type == "damage") {
			// This branch is reached only when the same key returned null just above, so the
			// built-in "<name> <dice><base>" pattern is what gets filled.
			string desc = (BBConfigManager.instance.stringForKey("inventoryDisplay_" + type) ?? "<name> <dice><base>").Replace("<name>", name);
			desc = fillDescriptionTemplate(desc);
			return desc;
		}
		
		// Example: quantity 2 with 5 slots gives "Rope:2/5".
		if (slots > 0) {
			return name + ":" + quantity + "/" + slots;
		}
		if ((quantity > 1) && (slots > 0)) {
			return name + ":" + quantity + "/" + slots;	
		}
		// Example: quantity 3 with no slots gives "Arrow x3". A quantity of 0 or 1 without slots
		// shows only the name.
		if ((quantity > 1) && (slots == 0)) {
			return name + " x" + quantity;	
		}
		
		return name;
	}
		
	public void updateWithBook(BBBook theBook)
	{
		// Section and roll entries are never refreshed, and neither are ids the book has no record
		// for.
		if (type == "section") {
			return;	
		}
		if (type == "roll") {
			return;	
		}
		
		BBHashTable record = theBook.gameObjectWithID(gameID);
		if (record == null) {
			return;	
		}
		
		// A value is overwritten only when its key exists. Each paired value goes through
		// int.Parse on its text form, which throws if statValue or bonusValue is missing or not
		// numeric while its id is present.
		if (record["statID"] != null) { 
			statID = record["statID"] as string; 
			statValue = int.Parse(string.Empty + record["statValue"]);
		}
		if (record["attackValue"] != null) { 
			attackValue = int.Parse(string.Empty + record["attackValue"]); 
		}
		if (record["defendValue"] != null) { 
			defendValue = int.Parse(string.Empty + record["defendValue"]); 
		}
		
		if (record["bonusID"] != null) {
			bonusID = record["bonusID"] as string; 
			bonusValue = int.Parse(string.Empty + record["bonusValue"]);
		}
	}
}
