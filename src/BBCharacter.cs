/*
 * Tracks a player's state in a gamebook: the current section, the items held, and the items moved
 * aside into two stash tables. modifyWithSection is the main entry point. It clears temporary
 * items, applies the section's pickup, drop and stash instructions through pickupItemWithID and
 * dropItemWithID, records the visit as an item, and then calls refreshStats to recompute equipped
 * items and their stat and bonus effects. Item definitions come from the assigned book, and the
 * type lists come from BBConfigManager. Items marked persistent are also mirrored into PlayerPrefs
 * and picked up again whenever a character is constructed. State can be saved with
 * archiveRepresentation and restored with the archive constructor.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BBCharacter {
    /// <summary>
    /// The section the character is in now; it starts at 1. recentlyVisitedSection compares against
    /// it, and modifyWithSection updates it only after the section's effects have been applied.
    /// </summary>
    public int currentSectionID;
    /// <summary>
    /// A counter that pickupItem stamps onto each newly added item and then advances, so a larger
    /// pickupOrder means a later pickup. mostRecentItemOfType relies on this ordering.
    /// </summary>
    public int pickupIndex;
    /// <summary>
    /// Set on the first call to updateItems, so items are refreshed against the book only once per
    /// character instance.
    /// </summary>
    private bool didUpdateItems;
    /// <summary>
    /// The source of item definitions for pickupItemWithID and dropItemWithID. pickups fall back to
    /// hidden ad hoc items when it is null, and modifyWithSection refuses to run without it.
    /// </summary>
    public BBBook book;
	
    /// <summary>
    /// Loads the type lists from config and then restores persistent items, through the bool
    /// constructor.
    /// </summary>
    public BBCharacter () : this( true )
    {
    }

    /// <summary>
    /// The active items, keyed by gameID. Items with quantity 0 can stay in this table, so
    /// carryingItem is the check for actually holding something.
    /// </summary>
    public BBHashTable inventory = new BBHashTable(); 
    /// <summary>
    /// Items moved out by stash() and given back by unstash().
    /// </summary>
    public BBHashTable stashedInventory = new BBHashTable(); 
    /// <summary>
    /// Items moved out by superStash() and given back by superUnstash(); kept apart from
    /// stashedInventory so the two can be used independently.
    /// </summary>
    public BBHashTable superStashedInventory = new BBHashTable(); 
    /// <summary>
    /// A cache built by buildTypeMap that maps each type to its held items with non-zero quantity.
    /// Lookups use it only while it is non-empty, and items picked up after the last refreshStats
    /// are missing from it until the next rebuild.
    /// </summary>
    private BBHashTable typeMap = new BBHashTable();
    /// <summary>
    /// Items with a non-zero bonus that are not of an equip type, healing or buff. buildTypeMap
    /// fills it, and equippedItems merges it in.
    /// </summary>
    private BBArrayList bonusItems = new BBArrayList();

    /// <summary>
    /// Each entry is a type of which only the best item, by statValue, counts as equipped.
    /// </summary>
    public BBArrayList equipTypes = new BBArrayList();
    public BBArrayList stashTypes = new BBArrayList();
    public BBArrayList superStashTypes = new BBArrayList();
    /// <summary>
    /// Items of these types are removed on entering a section that was not just visited.
    /// </summary>
    public BBArrayList tempTypes = new BBArrayList();
	
    /// <summary>
    /// Passing false skips loading the type lists, which lets deepCopy copy them over instead.
    /// Persistent items are restored in either case, and book is still null at that point.
    /// </summary>
    public BBCharacter( bool loadArrays )
    {
        this.currentSectionID = 1;
        if( loadArrays )
        {
            this.loadTypeArrays();
        }
        this.loadPersistentItems();
    }

    /// <summary>
    /// Rebuilds a character from the table produced by archiveRepresentation. The inventory and
    /// stashedInventory keys must be present, while superStashedInventory may be absent. The type
    /// lists are reloaded from config rather than from the archive, and book is left unset.
    /// </summary>
    public BBCharacter(BBHashTable archive) {
        BBHashTable inventoryArchive = archive["inventory"] as BBHashTable;
        foreach (string name in inventoryArchive.Keys) {
            inventory[name] = new BBInventoryItem(inventoryArchive[name] as BBHashTable);
        }

        BBHashTable stashedInventoryArchive = archive["stashedInventory"] as BBHashTable;
        foreach (string name in stashedInventoryArchive.Keys) {
            stashedInventory[name] = new BBInventoryItem(stashedInventoryArchive[name] as BBHashTable);
        }

        BBHashTable superStashedInventoryArchive = archive["superStashedInventory"] as BBHashTable;
        if (superStashedInventoryArchive != null) {
            foreach (string name in superStashedInventoryArchive.Keys) {
                superStashedInventory[name] = new BBInventoryItem(superStashedInventoryArchive[name] as BBHashTable);
            }
        }  

        this.currentSectionID = BBSystemHelper.intFromHashObject(archive["sectionID"]);
        this.pickupIndex = BBSystemHelper.intFromHashObject(archive["pickupIndex"]);

        this.loadTypeArrays();
        this.loadPersistentItems();
    }

    /// <summary>
    /// The type lists are copied in rather than reloaded because the false constructor skips them.
    /// Items are copied one by one through their own deepCopy, so changing an item in the copy
    /// leaves the original alone, whereas book is the same shared reference.
    /// </summary>
    public BBCharacter deepCopy()  {
        BBCharacter copy = new BBCharacter(false);
        copy.book = book;

        copy.equipTypes.AddRange(equipTypes);
        copy.stashTypes.AddRange(stashTypes);
        copy.superStashTypes.AddRange(superStashTypes);
        copy.tempTypes.AddRange(tempTypes);

        copy.currentSectionID = this.currentSectionID;
        copy.pickupIndex = this.pickupIndex;

        foreach (string itemID in this.inventory.Keys) {
            BBInventoryItem item = ((BBInventoryItem) (this.inventory[itemID])).deepCopy();
            copy.inventory[itemID] = item;
        }

        foreach (string itemID in this.stashedInventory.Keys) {
            BBInventoryItem item = ((BBInventoryItem) (this.stashedInventory[itemID])).deepCopy();
            copy.stashedInventory[itemID] = item;
        }

        foreach (string itemID in this.superStashedInventory.Keys) {
            BBInventoryItem item = ((BBInventoryItem) (this.superStashedInventory[itemID])).deepCopy();
            copy.superStashedInventory[itemID] = item;
        }

        return copy;
    }

    /// <summary>
    /// Produces the table the archive constructor reads back. Only the section, the pickup counter
    /// and the three inventories are saved, and each item is turned into a table by its own
    /// archiveRepresentation.
    /// </summary>
    public BBHashTable archiveRepresentation() {
        BBHashTable result = new BBHashTable();
        result["sectionID"] = currentSectionID;
        result["inventory"] = archiveFromInventoryHash(inventory);   
        result["stashedInventory"] = archiveFromInventoryHash(stashedInventory);   
        result["superStashedInventory"] = archiveFromInventoryHash(superStashedInventory);   
        result["pickupIndex"] = this.pickupIndex;   
        return result;
    }

    /// <summary>
    /// Every value in the table is cast to BBInventoryItem, so a value of any other type would end
    /// up as null in this loop.
    /// </summary>
    public BBHashTable archiveFromInventoryHash(BBHashTable hash) {
        BBHashTable result = new BBHashTable();
        foreach (string name in hash.Keys) {
            BBInventoryItem item = hash[name] as BBInventoryItem;
            result[name] = item.archiveRepresentation();
        }
        return result;                
    }

    /// <summary>
    /// Each config value is a comma-separated list of type names; for example "melee,armour" adds
    /// two entries. Calling this twice would append the same entries a second time.
    /// </summary>
    public void loadTypeArrays() {
        string equipConfig = BBConfigManager.instance.stringForKey("equipTypes");
        equipTypes.AddRange(equipConfig.Split(new char[]{','}));
        string stashConfig = BBConfigManager.instance.stringForKey("stashTypes");
        stashTypes.AddRange(stashConfig.Split(new char[]{','}));
        string superStashConfig = BBConfigManager.instance.stringForKey("superStashTypes");
        superStashTypes.AddRange(superStashConfig.Split(new char[]{','}));
        string tempConfig = BBConfigManager.instance.stringForKey("tempTypes");
        tempTypes.AddRange(tempConfig.Split(new char[]{','}));        
    }

    /// <summary>
    /// Converts a save made by the older engine. Entries under "inventory" are either special IDs
    /// (the section, the player name, the difficulty) or ordinary items. Items whose type is roll
    /// are created directly, and the rest are looked up through pickupItemWithID. Entries under
    /// "stashed" are also picked up into the main inventory, not into stashedInventory.
    /// </summary>
    public void loadFromOldEngineFile(BBHashTable oldHash) {
        BBArrayList oldInventory = oldHash["inventory"] as BBArrayList;
        BBArrayList oldStashed = oldHash["stashed"] as BBArrayList;

        foreach (BBHashTable iv in oldInventory) {
            string thingID = iv["gameID"] as string;
            if (thingID == "currentSectionID") {
                // The section is stored as an inventory entry here; its "value" field holds the
                // ID, which is read into currentSectionID and not added as an item.
                this.currentSectionID = BBSystemHelper.intFromHashObject(iv["value"]);
            } else if (thingID == "playerName") {
                // The name is kept in the item's name field under the fixed key "playerName",
                // which is where name() looks for it.
                BBInventoryItem item = new BBInventoryItem(thingID, "playerName", iv["value"] as string, 1, 0);
                this.pickupItem(item);
            } else if (thingID == "DifficultyLevelNovice") {
                this.pickupItemWithID("DifficultyLevelCasual", 1, 0); // to "casual" as new requirement
            } else if (thingID == "DifficultyLevelBookworm") {
                this.pickupItemWithID("DifficultyLevelAdventurer", 1, 0); // to "adventurer" as new requirement
            } else if (thingID == "DifficultyLevelClassic") {
                this.pickupItemWithID("DifficultyLevelClassic", 1, 0);
            } else {
                // The qty and slots fields are read for every remaining entry, and then handed to
                // pickupItemWithID for book items.
                int quantity = BBSystemHelper.intFromHashObject(iv["qty"]);
                int slots = BBSystemHelper.intFromHashObject(iv["slots"]);
                if (iv["type"] as string == "roll") {
                    // A roll item uses its gameID as its name and skips the book lookup.
                    BBInventoryItem item = new BBInventoryItem(thingID, "roll", thingID, quantity, 0);
                    this.pickupItem(item);
                } else {
                    this.pickupItemWithID(thingID, quantity, slots);
                }
            }
        }

        // Stashed entries carry only an ID, a quantity and a slot count.
        foreach (BBHashTable sv in oldStashed) {
            string thingID = sv["gameID"] as string;
            int quantity = BBSystemHelper.intFromHashObject(sv["qty"]);
            int slots = BBSystemHelper.intFromHashObject(sv["slots"]);
            this.pickupItemWithID(thingID, quantity, slots);
        }

        // always give the following buttons
        this.pickupItemWithID("canUseBackButton", 1, 0);
        this.pickupItemWithID("canUseFreeChoiceButton", 1, 0);
        this.pickupItemWithID("canUseHealButton", 1, 0);
        this.pickupItemWithID("canHaveUnlimitedBookmarks", 1, 0);
    }


    /// <summary>
    /// Difficulty is recorded as a flag item with quantity 1.
    /// </summary>
    public void setNovice() {
        this.pickupItemWithID("DifficultyLevelNovice", 1);
    }

    public void setBookworm() {
        this.pickupItemWithID("DifficultyLevelBookworm", 1);
    }

    public void setClassic() {
        this.pickupItemWithID("DifficultyLevelClassic", 1);
    }

    public bool isNewPlayer() {
        // this means the user hasn't passed the name screen yet
        return ( ! this.carryingItem("CharacterFullyCreated"));
    }

    /// <summary>
    /// Death is recorded as the flag item BBCharacterIsDead, which isDead checks through
    /// carryingItem.
    /// </summary>
    public void die() {
        this.pickupItemWithID("BBCharacterIsDead", 1);
    }

    public bool isDead() {
        return this.carryingItem("BBCharacterIsDead");
    }

    /// <summary>
    /// The order of steps matters here. Temporary items are purged and the section is applied while
    /// currentSectionID still holds the previous section, so that recentlyVisitedSection can spot a
    /// repeat of the same section. Only after that is currentSectionID updated and refreshStats
    /// run, so the equipped items reflect the section's changes before listeners are notified.
    /// </summary>
    public void modifyWithSection(BBSection section) {
        if (this.book == null) {
            Debug.Log("BOOK IS NULL IN MODIFY SECTION! please set the book to something thanks!");
            return;
        }
        // Runs before the section's pickups, so temporary items granted by this section survive
        // until the next new section.
        this.purgeTemporaryItems(section.sectionID);
        if (!this.didUpdateItems) {
            // updateItems guards itself too; this check only saves the call.
            this.updateItems();
        }
        this.applySection(section);
        this.visitSection(section.sectionID);
        this.currentSectionID = section.sectionID;
        this.refreshStats();
        BBNotificationServer.instance.postNotification("BBCharacterDidUpdate");
    }

    /// <summary>
    /// Refreshes each held item against the book through updateWithBook, once per instance.
    /// </summary>
    private void updateItems() {
        if (this.didUpdateItems) {
            return;
        }
        this.didUpdateItems = true;
        foreach (string id in this.inventory.Keys) {
            BBInventoryItem item = inventory[id] as BBInventoryItem;
            item.updateWithBook(this.book);
        }
    }
	
    /// <summary>
    /// Walks the section's meta entries in order. A filter entry sets whether the entries after it
    /// are skipped, and that stays in force until the next filter entry. For example,
    /// filter(false), pickup, filter(true), drop applies the pickup and skips the drop. Entries of
    /// unknown types are ignored.
    /// </summary>
    private void applySection(BBSection theSection) {
        // section is valid
        if (this.recentlyVisitedSection(theSection.sectionID)) {
            // already visited section, don't bother doing anything
            this.visitSection(theSection.sectionID);
            return;
        }
        // whether we should ignore the upcoming logic
        bool shouldFilter = false;
        foreach (BBHashTable meta in theSection.metaList) {
            string type = meta["type"] as string;
            if (type == "filter") {
                // Each filter replaces the previous result rather than combining with it.
                shouldFilter = BBConfigManager.checkFilter(meta);
            } else {
                if (shouldFilter) {
                    continue;
                }
                if (type == "pickup") {
                    this.handleRaw(meta["value"] as BBHashTable, true);
                } else if (type == "drop") {
                    this.handleRaw(meta["value"] as BBHashTable, false);
                } else if (type == "plus") {
                    this.modItem(meta["value"] as BBHashTable, 1);
                } else if (type == "minus") {
                    this.modItem(meta["value"] as BBHashTable, -1);
                } else if (type == "gameEngineCommand") {
                    this.handleCommand(meta["value"] as string);
                } else if (type == "stash") {
                    this.stash();
                } else if (type == "unstash") {
                    this.unstash();
                } else if (type == "superStash") {
                    this.superStash();
                } else if (type == "superUnstash") {
                    this.superUnstash();
                }
            }
        }
    }

    /// <summary>
    /// The amount to add or remove comes from another item's quantity. For example, raw {gameID:
    /// "gold", modifierID: "bet"} with bet at 5 picks up 5 gold when the modifier is positive, and
    /// drops 5 when it is negative. Nothing happens if the modifier item is not held.
    /// </summary>
    public void modItem(BBHashTable raw, int modifier) {
        string gameID = raw["gameID"] as string;
        string modifierID = raw["modifierID"] as string;
        BBInventoryItem modifierItem = this.inventoryItem(modifierID);
        if (modifierItem == null) {
            return;
        }
        if (modifier < 0) {
            this.dropItemWithID(gameID, modifierItem.quantity, 0);
        } else {
            this.pickupItemWithID(gameID, modifierItem.quantity, 0);
        }
    }

    /// <summary>
    /// The qty field must be present and numeric, because int.Parse throws otherwise. A missing
    /// slots field goes through intFromHashObject instead.
    /// </summary>
    public void handleRaw(BBHashTable raw, bool pickup) {
        string gameID = raw["gameID"] as string;
        int qty = int.Parse("" + raw["qty"]);

        int slots = BBSystemHelper.intFromHashObject(raw["slots"]);
        Debug.Log("PICKUP gameID: " + gameID + " / " + qty);
        if (pickup) {
            this.pickupItemWithID(gameID, qty, slots);
        } else {
            this.dropItemWithID(gameID, qty, slots);
        }
    }

    /// <summary>
    /// Restores the gameIDs saved in PlayerPrefs by pickupItem. IDs already in the inventory are
    /// skipped, so existing quantities are not raised.
    /// </summary>
    private void loadPersistentItems() {
        string data = PlayerPrefs.GetString("BBPERSISTENT_DEFAULT_KEY", "");
        
        if (data == null || data.Length < 1) {
            return;
        }
        
        string[] allItems = data.Split(',');
        
        foreach (string gameID in allItems) {
            BBInventoryItem item = this.inventoryItem(gameID);
            if (item != null) {
                continue;
            }
            this.pickupItemWithID(gameID, 1);
        }
    }

    /// <summary>
    /// Adds an item or merges it with the one already held. A new gameID is stored as the item
    /// object itself and stamped with the next pickupIndex. A known gameID goes through
    /// incrementItem, so the held item's quantity and slots change and the passed item's other
    /// fields are dropped. The achievement controller is told in both cases.
    /// </summary>
    public void pickupItem(BBInventoryItem item) {
        // Persistent gameIDs are kept as a comma-separated list in PlayerPrefs. The list is
        // rebuilt through a table keyed by ID, so duplicates collapse. For example, stored "a,b"
        // plus item "b" stays as the two IDs a and b, but their order follows the table's
        // enumeration.
        if (item.type == "persistent") {
            string data = PlayerPrefs.GetString("BBPERSISTENT_DEFAULT_KEY", "");
            
            string[] allItems = data.Split(',');
            
            BBHashTable allGameIDsInSet = new BBHashTable();
            
            foreach (string gameID in allItems) {
                allGameIDsInSet[gameID] = gameID;
            }
            
            allGameIDsInSet[item.gameID] = item.gameID;
            
            string dataNew = "";
            
            foreach (string gameID in allGameIDsInSet.Values) {
                if (dataNew.Length > 0) {
                    dataNew = dataNew + "," + gameID;              
                } else {
                    dataNew = gameID;
                }
            }
            
            PlayerPrefs.SetString("BBPERSISTENT_DEFAULT_KEY", dataNew);
            
        }
        
        //Tell the Achievement controller
        BBAchievementController achievementController = BBAchievementController.instance;
        if (achievementController != null) {
            achievementController.didPickup(item, this);
        }
        
        // inventoryItem returns null for unknown keys, which decides between merging and adding.
        BBInventoryItem heldItem = this.inventoryItem(item.gameID);
        if (heldItem != null)
        {
            this.incrementItem(item);			
            return;
        }
        else
		{
		    // The post-increment hands this item the current counter value; for example, an index
		    // of 7 gives pickupOrder 7 and leaves the counter at 8.
		    item.pickupOrder = this.pickupIndex++;
            this.inventory[item.gameID] = item;
		}
    }

    /// <summary>
    /// A drop only changes the inventory when the item is held with a positive quantity.
    /// </summary>
    public void dropItem(BBInventoryItem item) {
        if (!this.carryingItem(item.gameID)) {
            return;
        }
        this.decrementItem(item);
    }

    public void pickupItemWithID(string itemID, int quantity) {
        this.pickupItemWithID(itemID, quantity, 0);
    }

    //Item that is not in the book.
    public void pickupAdHocItemWithID(string gameID, int quantity, int slots) {
        // Ad hoc items get type hidden and use their gameID as their name, with no stats.
        BBInventoryItem item = new BBInventoryItem(gameID,
                                            "hidden",
                                            gameID,
                                            quantity,
                                            slots);
        this.pickupItem(item);
    }
    
    /// <summary>
    /// Builds a fresh item from the book's definition and passes it to pickupItem. The gameID is
    /// replaced with the one stored in the book entry. Stat, attack, defend, base, dice and bonus
    /// fields are copied only when the entry has them, and each present value must parse as an int.
    /// </summary>
    public void pickupItemWithID(string gameID, int quantity, int slots) {
        if (this.book == null) {
            Debug.Log("NO BOOK ASSIGNED TO CHARACTER");
            this.pickupAdHocItemWithID(gameID, quantity, slots);
            return;
        }
        
        if (gameID == null) {
            Debug.Log("NO GAMEID TO PICKUP");
            return;
        }
        
        // An ID that the book does not know still becomes an item, as hidden ad hoc, rather than
        // being ignored.
        BBHashTable item = this.book.gameObjectWithID(gameID);
        if (item == null) {
            Debug.Log("CANNOT FIND GAME ID: " + gameID + ", creating AdHoc Item");
            this.pickupAdHocItemWithID(gameID, quantity, slots);
            return;
        }
        
        string itemType = item["type"] as string;
        string name = item["name"] as string;
        gameID = item["gameID"] as string;
        
        BBInventoryItem newItem = new BBInventoryItem(gameID,
                                                   itemType,
                                                   name,
                                                   quantity,
                                                   slots);
    // damageModifier goes through intFromHashObject, so it needs no presence check, unlike the
    // fields below.
    newItem.damageModifier = BBSystemHelper.intFromHashObject(item["damageModifier"]);
        if (item["statID"] != null) {
            newItem.statID = item["statID"] as string;
            newItem.statValue = int.Parse("" + item["statValue"]);
        }
        if (item["attackValue"] != null) {
            newItem.attackValue = int.Parse("" + item["attackValue"]);
        }
        if (item["defendValue"] != null) {
            newItem.defendValue = int.Parse("" + item["defendValue"]);
        }
        if (item["base"] != null) {
            newItem.baseValue = int.Parse("" + item["base"]);
        }
        if (item["dice"] != null) {
            newItem.diceValue = int.Parse("" + item["dice"]);
        }
        if (item["bonusID"] != null) {
            newItem.bonusID = item["bonusID"] as string;
            newItem.bonusValue = int.Parse("" + item["bonusValue"]);
        }
		
        this.pickupItem(newItem);
    }

    public void dropItemWithID(string itemID, int quantity) {
        this.dropItemWithID(itemID, quantity, 0);
    }

    /// <summary>
    /// Unlike pickups, unknown IDs are ignored here. Only the quantity and slots of the built item
    /// matter to decrementItem.
    /// </summary>
    public void dropItemWithID(string gameID, int quantity, int slots) {
        BBHashTable item = this.book.gameObjectWithID(gameID);
        if (item == null) {
            return;
        }
        
        string itemType = item["type"] as string;
        string name = item["name"] as string;
        
        BBInventoryItem newItem = new BBInventoryItem(gameID,
                                                   itemType,
                                                   name,
                                                   quantity,
                                                   slots);
        this.dropItem(newItem);
    }

    /// <summary>
    /// The special cases run before the carrying check, so they fire even when the item is not
    /// held. A held item then grants its bonusID in bonusValue units, loses one from its quantity,
    /// and stats are recomputed.
    /// </summary>
    public void useItem(BBInventoryItem item)
    {
        Debug.Log("use item " + item.gameID);
        this.useItemSpecialCases(item);
        
        if (!this.carryingItem(item.gameID))
		{
            return;
        }
        
        Debug.Log("use item2 " + item.bonusID + " " + item.bonusValue);
        this.pickupItemWithID(item.bonusID, item.bonusValue);
        // resetQuantity is called on the passed object. That object is the held one only when the
        // caller took it from the inventory.
        item.resetQuantity(item.quantity - 1);
        this.refreshStats();
    }

    /// <summary>
    /// When the item's gameID matches the configured fortune potion ID, the configured max-luck
    /// item is also picked up once.
    /// </summary>
    public void useItemSpecialCases(BBInventoryItem item)
    {
        string fortuneGameID = BBConfigManager.instance.stringForKey("ff potion of fortune gameID");
        
        if ((fortuneGameID != null) && (fortuneGameID == item.gameID))
        {
            string fortuneID = BBConfigManager.instance.stringForKey("ff potion of fortune max luck gameID");
            
            this.pickupItemWithID(fortuneID,1);
        }
    }
	
    /// <summary>
    /// Skipped when the section counts as recently visited, so re-entering the same section keeps
    /// the temporary items it granted.
    /// </summary>
    public void purgeTemporaryItems(int sectionID) {
        if (this.recentlyVisitedSection(sectionID)) {
            return;
        }
        
        // Keys are gathered first so the table is not changed while its keys are being enumerated.
        BBArrayList purgeKeys = new BBArrayList();
        foreach (string key in this.inventory.Keys) {
            BBInventoryItem item = this.inventory[key] as BBInventoryItem;
            if (tempTypes.Contains(item.type)) {
                purgeKeys.Add(key);
            }
        }
        
        foreach (string key in purgeKeys) {
            this.inventory.Remove(key);
        }
    }
	
    /// <summary>
    /// Moves every inventory item whose type is in superStashTypes into superStashedInventory under
    /// the same key, removing it from the inventory after the scan.
    /// </summary>
    public void superStash() {
        BBArrayList stashKeys = new BBArrayList();
        foreach (string key in this.inventory.Keys) {
            BBInventoryItem item = this.inventory[key] as BBInventoryItem;
            if (superStashTypes.Contains(item.type)) {
                stashKeys.Add(key);
            }
        }
        
        foreach (string key in stashKeys) {
            BBInventoryItem item = this.inventory[key] as BBInventoryItem;
            this.superStashedInventory[key] = item;
            this.inventory.Remove(key);
        }
    }

    /// <summary>
    /// Stashed entries overwrite inventory entries with the same key, so an item picked up since
    /// the stash is replaced by the stashed one. The stash is then emptied.
    /// </summary>
    public void superUnstash() {
        foreach (string key in this.superStashedInventory.Keys) {
            this.inventory[key] = this.superStashedInventory[key];
        }
        this.superStashedInventory.Clear();
    }

    /// <summary>
    /// Works the same way as superStash, but uses stashTypes and stashedInventory.
    /// </summary>
    public void stash() {
        BBArrayList stashKeys = new BBArrayList();
        foreach (string key in this.inventory.Keys) {
            BBInventoryItem item = this.inventory[key] as BBInventoryItem;
            if (stashTypes.Contains(item.type)) {
                stashKeys.Add(key);
            }
        }
        
        foreach (string key in stashKeys) {
            BBInventoryItem item = this.inventory[key] as BBInventoryItem;
            this.stashedInventory[key] = item;
            this.inventory.Remove(key);
        }
    }

    /// <summary>
    /// Works the same way as superUnstash; the returned items overwrite any inventory entry with
    /// the same key.
    /// </summary>
    public void unstash() {
        foreach (string key in this.stashedInventory.Keys) {
            this.inventory[key] = this.stashedInventory[key];
        }
        this.stashedInventory.Clear();
    }

    /// <summary>
    /// Collects the item objects of type bookmark; the list shares them with the inventory.
    /// </summary>
    public BBArrayList bookmarks() {
        BBArrayList bookmarks = new BBArrayList();
        
        foreach (BBInventoryItem item in this.inventory.Values) {
            if (item.type == "bookmark") {
                bookmarks.Add(item);
            }
        }

        return bookmarks;
    }        
    
    /// <summary>
    /// Builds the list first, so that removing entries does not disturb the inventory while it is
    /// being walked.
    /// </summary>
    public void clearBookmarks() {
        BBArrayList bookmarks = this.bookmarks();
        
        foreach (BBInventoryItem item in bookmarks) {
            this.inventory.Remove(item.gameID);
        }
    }

    /// <summary>
    /// Every item's equipped flag is cleared first, so only the current selection ends up flagged.
    /// For each equip type, the item with the highest statValue is chosen, and then the bonus items
    /// are added. The set keeps one copy of an item that is in both groups. Ailment and perk items
    /// are returned but not flagged.
    /// </summary>
    public BBArrayList equippedItems() {
        //First reset equip bits
        foreach (BBInventoryItem item in inventory.Values) {
            item.equipped = false;
        }

        // A set rather than a list, so an item that is both best of its type and a bonus item
        // appears once.
        BBMutableSet items = new BBMutableSet();

        foreach (string theType in equipTypes) {
            BBInventoryItem bestOfType = this.bestStatOfType(theType);

            if (bestOfType != null) {
                items.Add(bestOfType);
            }
        }

        // bonusItems is filled only by buildTypeMap, so this list is current only after
        // refreshStats.
        items.AddItemsFromBBArrayList(this.bonusItems);
        
        foreach (BBInventoryItem item in items.AllItems()) {
            if (item.type == "ailment") {
                continue;
            } else
            if (item.type == "perk") {
                continue;
            } else
            {
                item.equipped = true; //must be done after ailment and perks
      		}
        }
        
        return items.AllItems();
    }
	
    public BBArrayList __bonusItems() {
        return this.bonusItems;
    }

    /// <summary>
    /// Overwrites the target stat's quantity with the item's statValue rather than adding to it,
    /// with a floor of 1. For example, a statValue of 0 or −2 gives 1. The item must be held with a
    /// positive quantity and its statID must be in the inventory.
    /// </summary>
    public void applyStatForItem(BBInventoryItem item) {
        if (item.statID != null && item.quantity > 0) {
            BBInventoryItem stat = this.inventoryItem(item.statID);
            if (stat == null) {
                Debug.Log("CANNOT FIND STAT: " + item.statID);
                return;
            }
            stat.quantity = item.statValue;
            if (stat.quantity <= 0) {
                stat.quantity = 1;
            }
        }
    }

    /// <summary>
    /// Adds bonusValue × quantity to the target item. Example: 2 items with a bonus of 3 add 6. A
    /// target not in the inventory is skipped, as in applyStatForItem. The result is floored at 0.
    /// </summary>
    public void applyBonusForItem(BBInventoryItem item) {
        if (item.bonusID != null && item.quantity > 0) {
            BBInventoryItem bonus = this.inventoryItem(item.bonusID);
            if (bonus == null) {
                return;
            }
            bonus.quantity += item.bonusValue * item.quantity;
            if (bonus.quantity <= 0) {
                bonus.quantity = 0;
            }
			//If the bonus stat is something that the character already needs, but does not have
			//force default value.
			if (BBConfigManager.instance.boolForKey("GAStyleInventory")) {
				if (bonus.quantity == 0 && item.type == "attackStat") {
					bonus.quantity = 1;
				}
				if (bonus.quantity == 0 && item.type == "rangedAttackStat") {
					bonus.quantity = 1;
				}
				if (bonus.quantity == 0 && item.type == "defendStat") {
					bonus.quantity = 1;
				}
			}
        }
    }

    /// <summary>
    /// Recomputes derived stats from scratch. Bonuses are cleared and the type map is rebuilt. In
    /// GA style, the best attack, defend and ranged stats are reset to 1 before equipment is
    /// applied. Stat overrides are then applied before additive bonuses, so a bonus adds on top of
    /// the overridden value. Finally, attack and defend are capped at their slots.
    /// </summary>
    public void refreshStats() {
        //Reset to default Bonus Applied
        foreach (BBInventoryItem item in inventory.Values) {
            item.setNoBonus();
        }
        
        this.buildTypeMap();

        BBInventoryItem preStatValue = null; 
        BBInventoryItem preDefendValue = null; 
        BBInventoryItem preRangedValue = null; 
        // Resetting to 1 gives the bonuses below a fixed base each time, instead of adding to the
        // result of the last refresh.
        if(BBConfigManager.instance.boolForKey("GAStyleInventory")) {
            preStatValue = bestStatOfType("attackStat");
            if (preStatValue != null) {
                preStatValue.quantity = 1;
            }
            preDefendValue = bestStatOfType("defendStat");
            if (preDefendValue != null) {
                preDefendValue.quantity = 1;
            }
			
            preRangedValue = bestStatOfType("rangedAttackStat");
            if (preRangedValue != null) {
                preRangedValue.quantity = 1;
            }
        }
        // Called after buildTypeMap, because equippedItems reads the fresh type map and bonus
        // list.
        BBArrayList items = equippedItems();

        foreach (BBInventoryItem item in items) {
            if (item.statValue != 0) {
                this.applyStatForItem(item);
            }
        }
        
        // A separate pass after all overrides; otherwise a later stat override could wipe out a
        // bonus already added.
        foreach (BBInventoryItem item in items) {
            if (item.bonusValue != 0) {
                this.applyBonusForItem(item);
            }
        }

        //Hard coded to ensure that players unarmed damage does not exceed maximum value 
        if (preStatValue != null) {
            // For example, an attack of 1 plus bonuses of 4, with 3 slots, is lowered to 3.
            if (preStatValue.quantity > preStatValue.slots) {
                preStatValue.quantity = preStatValue.slots;
            }
        }
        if (preDefendValue != null) {
            if (preDefendValue.quantity > preDefendValue.slots) {
                preDefendValue.quantity = preDefendValue.slots;
            }
        }
    }

    /// <summary>
    /// Calling equippedItems resets and recomputes every item's equipped flag. When nothing of the
    /// type is equipped, the melee, armour and ranged types get a new default item whose ID comes
    /// from config. These defaults are not added to the inventory, and other types return null.
    /// </summary>
    public BBInventoryItem equippedItemOfType(string itemType) {
        BBArrayList items = equippedItems();
        foreach (BBInventoryItem item in items) {
            if (item.type == itemType) {
                return item;
            }
        }
        
        //if nothing is found use default
        if (itemType == "melee") {
            string gameId = BBConfigManager.instance.stringForKey("default no weapon");
            BBInventoryItem item = new BBInventoryItem(gameId, "melee", gameId, 1, 0);
            return item;
        } else if (itemType == "armour") {
            string gameId = BBConfigManager.instance.stringForKey("default no armour");
            BBInventoryItem item = new BBInventoryItem(gameId, "armour", gameId, 1, 0);
            return item;
        } else if (itemType == "rangedAttackStat") {
            string gameId = BBConfigManager.instance.stringForKey("default no ranged");
            BBInventoryItem item = new BBInventoryItem(gameId, "rangedAttackStat", gameId, 1, 0);
            return item;
        }
        
        return null;
    }

    //types => string from config manager eg) "damage,damageRanged"
    public List<BBInventoryItem> allItemsWithTypes(List<string> types) {
        // Results are concatenated in the order of the types list, so an item can appear twice if
        // its type is listed twice.
        List<BBInventoryItem> items = new List<BBInventoryItem>();
        
        foreach (string itemType in types ) {
            List<BBInventoryItem> theseItems = this.allItemsOfType(itemType);
            if (theseItems != null && theseItems.Count > 0) {
                items.AddRange(theseItems);
            }
        }
        
        return items;        
    }

    /// <summary>
    /// With a built type map, items with quantity 0 are left out. The inventory scan used when the
    /// map is empty keeps them, so results can differ before and after the first refreshStats.
    /// </summary>
    public List<BBInventoryItem> allItemsOfType(string itemType) {
        List<BBInventoryItem> items = new List<BBInventoryItem>();

        // The map is empty until buildTypeMap first runs, and it is also empty if no item had a
        // non-zero quantity.
        if (this.typeMap.Count > 0) {         
            if ((BBArrayList) this.typeMap[itemType] == null) {
                //no items of requested type
                return items;
            }

            foreach (BBInventoryItem item in (BBArrayList) this.typeMap[itemType]) {
                if (item == null) {
                    continue;
                }
                if (item.quantity == 0) {
                    continue;
                }
                items.Add(item);
            }
            return items;
        }

        foreach (string name in this.inventory.Keys) {
            BBInventoryItem item = this.inventory[name] as BBInventoryItem;
            if (item == null) {
                continue;
            }
            if (item.type == itemType) {
                items.Add(item);
            }
        }
        return items;
    }


    //Item equality based on pickup order.
    public BBInventoryItem mostRecentItemOfType(string itemType) {

        // Returns the item with the highest pickupOrder, or null when there are none.
        List<BBInventoryItem> items = this.allItemsOfType(itemType);

        if (items.Count == 0)
            return null;

		// Sorts ascending by pickupOrder, so the last element is the latest pickup.
		items.Sort(compareItemsByPickupOrder);

        return items[items.Count-1];
    }


    /// <summary>
    /// A null entry sorts before any item. Otherwise items are ordered by pickupOrder; for example,
    /// orders 3 and 5 compare as −1.
    /// </summary>
    static int compareItemsByPickupOrder(BBInventoryItem a, BBInventoryItem b)
	{
		if( a == null )
		{
			if (b == null)
				return 0;
			return -1;
		}
	
		if( b == null )
			return 1;
		
		if (a.pickupOrder > b.pickupOrder)
			return 1;
		else if (a.pickupOrder == b.pickupOrder)
			return 0;
		
		return -1;
	}



    public BBInventoryItem firstItemOfType(string itemType) {
        //Will look at type map and return requested type
        if (this.typeMap.Count > 0) {
            // Within the mapped list, lifeStat items are returned even with quantity 0, while
            // other items need a non-zero quantity.
            if (this.typeMap[itemType] != null) {
                foreach (BBInventoryItem item in (BBArrayList) this.typeMap[itemType]) {
                    if (item == null) {
                        continue;
                    }

                    // Lifestat exceptions
                    if (item.type == "lifeStat")
                        return item;

                    if (item.quantity == 0) {
                        continue;
                    }
                    return item;
                }
            }
        }
        //if type map didnt work... look through actual inventory
        foreach (string name in this.inventory.Keys) {
            // In this scan, the first lifeStat item met is returned whatever type was asked for,
            // and an item of the requested type is returned regardless of its quantity.
            BBInventoryItem item = this.inventory[name] as BBInventoryItem;
            if (item == null) {
                continue;
            }
            if (item.type == "lifeStat") {
                return item;
            }
            if (item.type == itemType) {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Both caches are rebuilt from the inventory, skipping items with quantity 0. An item enters
    /// bonusItems only if its bonus is non-zero and its type is not an equip type, healing or buff.
    /// Equip-type items reach equippedItems through bestStatOfType instead.
    /// </summary>
    private void buildTypeMap() {
        this.typeMap.Clear();
        this.bonusItems.Clear();
        foreach (string key in this.inventory.Keys) {
            BBInventoryItem item = this.inventory[key] as BBInventoryItem;
            if (item == null) {
                continue;
            }
            if (item.quantity == 0) {
                continue;
            }
            // Lists are created lazily per type, so typeMap has no entry for a type with no held
            // items.
            if (! this.typeMap.ContainsKey(item.type)) {
                this.typeMap[item.type] = new BBArrayList();
            }
            ((BBArrayList)this.typeMap[item.type]).Add(item);
            if (item.bonusValue == 0) {
                continue;
            }
            if (this.equipTypes.Contains(item.type)) {
                continue;
            }
            if (item.type == "healing" || item.type == "buff") {
                continue;
            }
            if (item.bonusValue != 0) {
                this.bonusItems.Add(item);
            }
        }
    }

    /// <summary>
    /// Returns the held item with the highest statValue for the type. With maxValue starting at −1,
    /// only items with a statValue of 0 or more can be chosen. The strict comparison keeps the
    /// first item found when two are tied. The map is used when it has been built, and the
    /// inventory is scanned otherwise.
    /// </summary>
    public BBInventoryItem bestStatOfType(string itemType) {
        int maxValue = -1;        
        BBInventoryItem maxItem = null;
        
        if (this.typeMap.Count > 0) {
			BBArrayList list = (BBArrayList) this.typeMap[itemType];
			if (list == null)
			{
				return maxItem;
			}
            foreach (BBInventoryItem item in list) {
                if (item == null) {
                    continue;
                }
                if (item.quantity == 0) {
                    continue;
                }
                if (maxValue < item.statValue) {
                    maxValue = item.statValue;
                    maxItem = item;
                }
            }
            return maxItem;
        }
        
        foreach (string name in this.inventory.Keys) {
            BBInventoryItem item = this.inventory[name] as BBInventoryItem;
            if (item == null) {
                continue;
            }
            if (item.quantity == 0) {
                continue;
            }
            if ( item.type == itemType && maxValue < item.statValue) {
                maxValue = item.statValue;
                maxItem = item;
            }
        }
        return maxItem;
    }

    /// <summary>
    /// For example, section 12 gives the key "_sv12". visitSection stores it as both the gameID and
    /// the name of a section item.
    /// </summary>
    public string visitedSectionKey(int sectionID) {
        return "_sv" + sectionID;
    }

    public bool visitedSection(int sectionID) {
        string theKey = this.visitedSectionKey(sectionID);
        return this.carryingItem(theKey);
    }

    /// <summary>
    /// Section 1 is treated as recent only if the last section item picked up is section 1's own. A
    /// repeat visit to a held section increments the old item rather than adding a new one, so its
    /// pickupOrder stays the same. Every other section is recent only when it equals
    /// currentSectionID.
    /// </summary>
    public bool recentlyVisitedSection(int sectionID) {
        if (sectionID == 1) {
            BBInventoryItem mostRecentVisited = this.mostRecentItemOfType("section");
            if (mostRecentVisited == null) {
                return false;
            }
            if (mostRecentVisited.name == visitedSectionKey(sectionID)) {
                return true;
            }
            return false;
        }
        if (currentSectionID == sectionID) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The name goes into the item's name field under the fixed key "playerName".
    /// </summary>
    public void setName(string newName) {
        BBInventoryItem item = new BBInventoryItem("playerName", "playerName", newName, 1, 0);
        this.pickupItem(item);
    }

    // Player Name
    public string name() {
        // Falls back to the configured default name when no playerName item has been picked up.
        BBInventoryItem player = this.mostRecentItemOfType("playerName");
        if (player == null) {
            return BBConfigManager.instance.stringForKey("default name");
        }
        return player.name;
    }

    /// <summary>
    /// The first visit adds a section item with quantity 1, and later visits increment it through
    /// pickupItem.
    /// </summary>
    public void visitSection(int sectionID) {
        string theKey = this.visitedSectionKey(sectionID);
        BBInventoryItem item = new BBInventoryItem(theKey, "section", theKey, 1, 0);
        this.pickupItem(item);
    }

    /// <summary>
    /// Returns null both for a null ID and for an ID that is not in the inventory.
    /// </summary>
    public BBInventoryItem inventoryItem(string gameID) {
        if (gameID == null) {
            return null;
        }
        return this.inventory[gameID] as BBInventoryItem;
    }

    /// <summary>
    /// Items kept with a quantity of 0 or less count as not carried.
    /// </summary>
    public bool carryingItem(string gameID) {
        BBInventoryItem item = this.inventoryItem(gameID);
        if (item == null) {
            return false;
        }
        if (item.quantity <= 0) {
            return false;
        }
        return true;
    }

    public int inventoryItemQuantity(string gameID) {
        BBInventoryItem item = this.inventoryItem(gameID);
        if (item == null) {
            return 0;
        }
        return item.quantity;
    }

    /// <summary>
    /// Adds to the held item's pre-bonus quantity, so bonuses applied by refreshStats are not
    /// counted twice. The slots are added first, and a positive slot total caps the quantity. A
    /// held "max_" item with a positive quantity caps it again. For example, 3 held plus 4 with 5
    /// slots gives 5, and a max item of 4 lowers that to 4.
    /// </summary>
    public void incrementItem(BBInventoryItem newItem) {
        BBInventoryItem item = this.inventory[newItem.gameID] as BBInventoryItem;
        int quantity = item.preBonusQuantity + newItem.quantity;
        item.slots += newItem.slots;
        if (item.slots > 0 && quantity > item.slots) {
            quantity = item.slots;
        }
        
        string maxItemID = this.maxItemGameIDforGameID(newItem.gameID);
        int itemMaxQuantity = this.inventoryItemQuantity(maxItemID);
        if (itemMaxQuantity > 0 && quantity > itemMaxQuantity) {
            quantity = itemMaxQuantity;
        }
        
        item.resetQuantity(quantity);
    }

    public string maxItemGameIDforGameID(string gameID) {
        string maxItemID = "max_" + gameID;
        return maxItemID;
    }

    /// <summary>
    /// Subtracts from the pre-bonus quantity and slots. The result is capped at positive slots and
    /// floored at 0. For example, 5 held minus 7 gives 0, and the item stays in the inventory.
    /// </summary>
    public void decrementItem(BBInventoryItem newItem) {
        BBInventoryItem item = this.inventory[newItem.gameID] as BBInventoryItem;
        int quantity = item.preBonusQuantity - newItem.quantity;
        item.slots -= newItem.slots;
        if (item.slots > 0 && quantity > item.slots) {
            quantity = item.slots;
        }
        
        if (quantity < 0) {
            quantity = 0;
        }
        
        item.resetQuantity(quantity);
    }

    /// <summary>
    /// Logs each item's description, an EQUIPPED tag for flagged items, and its pickupOrder.
    /// </summary>
    public void dumpInventory() {
        string equipmentString = null;
        
        foreach (string name in this.inventory.Keys) {
            BBInventoryItem item = this.inventory[name] as BBInventoryItem;
            if (item == null) {
                continue;
            }
            if (item.equipped) {
                equipmentString = "(EQUIPPED)";
            } else {
                equipmentString = "";
            }
            Debug.Log("-->" + item.inventoryDescription() + equipmentString + " (" + item.pickupOrder + ")");
        }
    }

    /// <summary>
    /// Returns the position of the first exact match, or −1 when there is no match or no list.
    /// bestDamage uses it to pair IDs with a parallel config array.
    /// </summary>
    public int indexOfItem(string item, string[] itemList) {
        int result = 0;
        
        if (itemList == null) {
            return -1;
        }
        
        foreach (string theItem in itemList) {
            if (theItem == item) {
                return result;
            }
            result++;
        }
        return -1;
    }
    
    /// <summary>
    /// Picks the held damage item with the highest dice × 6 + base. For example, dice 2 and base 3
    /// score 15. An item listed in damageIDsThatRequireAmmo is skipped unless the ammo at the same
    /// position in damageAmmo is held. A strict comparison keeps the first item met when two are
    /// tied.
    /// </summary>
    public BBInventoryItem bestDamage() {
    	string[] ammoReqs = BBConfigManager.instance.stringArrayForKey("damageIDsThatRequireAmmo");
    	string[] ammoTypes = BBConfigManager.instance.stringArrayForKey("damageAmmo");
    	
        int maxValue = -1;        
        BBInventoryItem maxItem = null;
        foreach (string name in this.inventory.Keys) {
            BBInventoryItem item = this.inventory[name] as BBInventoryItem;
            if (item == null) {
                continue;
            }
            if (item.quantity == 0) {
                continue;
            }
            if (item.type == "damage") {
                int candidate = item.diceValue * 6 + item.baseValue;

            	int reqIndex = indexOfItem(item.gameID, ammoReqs);
            	if (reqIndex >= 0)
            	{
                	//requires ammo. Make sure ammo
                	string neededAmmoID = ammoTypes[reqIndex];
                	if (inventoryItemQuantity(neededAmmoID) < 1)
                	{
                		continue;
                	}
            	}
            	
                if (candidate > maxValue) {
                    maxItem = item;
                    maxValue = candidate;
                }
            }
        }
        return maxItem;
    }

    public void handleCommand(string raw) {
    }

    /// <summary>
    /// The unlimited-bookmarks item wins first. Otherwise, the count of unused bookmarks stored in
    /// PlayerPrefs must be positive.
    /// </summary>
    public bool hasBookmarks() {
        
        if (this.inventoryItemQuantity("canHaveUnlimitedBookmarks") > 0) {
            return true;
        }
        
        if (PlayerPrefs.GetInt("BBUnusedBookmarkCount",0) > 0)
        {
        	return true;
        }

        return false;
    }

    /// <summary>
    /// Since repeat visits increment an existing section item, this counts distinct sections
    /// visited, not total moves.
    /// </summary>
    public int stepNumber() {

        int stepCount = 0;
        
        foreach (BBInventoryItem item in this.inventory.Values) {
            if (item.type == "section") {
                stepCount++;
            }
        }
        
        return stepCount;
    }
}
