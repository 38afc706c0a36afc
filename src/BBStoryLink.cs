using UnityEngine;

/// <summary>
/// Base link. It turns a story record into link words, a target section and conditions, and decides
/// whether the link is shown active or blocked.
/// </summary>
public class BBStoryLink {
	public BBHashTable record;

	public BBLinkType type;
	
	public int sectionID;
	public bool active;
	
	public string pickupGameID;
	public int pickupQty;
	
	public BBArrayList linkWords = new BBArrayList();
	
	private BBArrayList conditions = new BBArrayList();
	
	public string delegateAction = string.Empty;
	/*
	 * This is a class that should never be directly instantiated because it has
	 * no implementation for doPopup and isActive for that could easily throw
	 * NFReferences
	 */
	
	public BBStoryLink(BBHashTable aRecord) {
		record = aRecord;
		
		// This calls the virtual from the base constructor, so subclass fields are not yet set and
		// the override must return a constant.
		type = activeLinkType();
		if(record["link"] != null) {
			string linkWords = record["link"] as string;
			// Splits on single spaces only, so double spaces leave empty words behind.
			string[] words = linkWords.Split(new char[] {' '});
			this.linkWords.AddRange(words);
		}
		if(record["conditions"] != null) {
			conditions.AddRange(record["conditions"] as BBArrayList);
		}
		if(record["sectionID"] != null) {
			// A double section ID is cut down to an int, and a string is parsed and throws if it
			// is not a number.
			if(record["sectionID"].GetType() == typeof(double)) {
				double sectionID = (double)record["sectionID"];
				this.sectionID = (int)sectionID;
			}
			else {
				this.sectionID = int.Parse(record["sectionID"] as string);
			}
		}
		if(record["gameID"] != null)
			pickupGameID = record["gameID"] as string;
		if(record["qty"] != null)
			pickupQty = BBSystemHelper.intFromHashObject(record["qty"]);
	}
	
	virtual public BBLinkType activeLinkType() {
		return BBLinkType.ARROW;
	}
	
	public bool isBlock() {
		if(type == BBLinkType.BLOCK)
			return true;
		return false;
	}
	
	public void updateStateForCharacter(BBCharacter character) {
		bool freeRead = false;
		// Free-read mode from either player prefs or config makes every link active whatever its
		// conditions.
		if(PlayerPrefs.GetInt("BBFreeReadActive", 0) == 1)
			freeRead = true;
		
		if(BBConfigManager.instance.boolForKey("freeReadModeActive"))
			freeRead = true;
		
		if(isActiveFor(character) || freeRead) {
			type = activeLinkType();
			active = true;
		}
		else {
			// A blocked link shows as BLOCK and keeps active false until the next update.
			type = BBLinkType.BLOCK;
			active = false;
		}
	}
	
	virtual public bool isActiveFor(BBCharacter character) {
		if(character == null)
			return false;
		// A link with no conditions is always active for a character that is not null.
		if(conditions.Count == 0)
			return true;
		// range and required conditions must all hold, prohibited conditions are
		// treated as ORs, so at least one of them has to hold.
        BBArrayList assertionList = new BBArrayList();
        bool conditionTruthValue;
		// Range and required conditions stop at the first failure. Only one key is read per
		// condition in the order range, required, prohibited, and conditions with none of these
		// are ignored.
		foreach(BBHashTable condition in conditions) {
			if(condition["range"] != null) {
				conditionTruthValue = checkRange(condition["range"] as BBArrayList, character);
                if(!conditionTruthValue)
                    return false;
			}
			else if(condition["required"] != null) {
				conditionTruthValue = checkRequired(condition["required"] as BBArrayList, character);
                if(!conditionTruthValue)
                    return false;
			}
			else if(condition["prohibited"] != null) {
				conditionTruthValue = checkProhibited(condition["prohibited"] as BBArrayList, character);
                assertionList.Add(conditionTruthValue);
                
			}
		}
		// Fails only when every prohibited check failed, i.e. some prohibited item was held each
		// time. One clean prohibited check is enough to pass.
		if (assertionList.Count > 0)
            {
            bool truthOfAssertionList = true;
            //OR operator
            foreach (bool assertion in assertionList)
            {
                if (assertion)
                {
                    truthOfAssertionList = false;
                }
            }
            if (truthOfAssertionList)
            {
                return false;
            }
        }
		return true;
	}
	
	/*
	 * This checks a character to see if they are in a "range" to activate a link.
	 * A range as an array is a list of "actionItems" if the character has any one of these items
	 * the link is active.  A range can also be a list of dictionaries if the actionItem is something
	 * with a range of possibilities. For instance if character has 100-120 coins they can go
	 * to a certain page and buy something because they are in a money range
	 * 
	 */
	public bool checkRange(BBArrayList items, BBCharacter character) {
		// Passes on the first match, so the entries of one range act as an OR.
		foreach(object actionItem in items) {
			if(actionItem.GetType() == typeof(string)) {
				if(character.carryingItem((string)actionItem))
					return true;
			}
			else if(actionItem.GetType() == typeof(BBHashTable)) {
				BBHashTable item = actionItem as BBHashTable;
				string gameID = item["gameID"] as string;
				string qtyRange = item["qtyRange"] as string;
				// The form is "low..high" with both ends included, e.g. "100..120" matches 100
				// through 120. A missing qtyRange throws.
				string[] ranges = qtyRange.Split(new string[] {".."}, System.StringSplitOptions.None);
				int lowerBounds = int.Parse(ranges[0]);
				int upperBounds = int.Parse(ranges[1]);
				if(character.inventoryItemQuantity(gameID) >= lowerBounds && character.inventoryItemQuantity(gameID) <= upperBounds)
					return true;
			}
			else {
				//this should really never happen, if it does the range is imporperly formed
			}
		}
		return false;
	}
	
	//
	// checkRequired handles all of our conditions that 
	// are reigstered as RequiredItems. This includes both
	// awarded items like characterName and game items like
	// six sided die
	//
	public bool checkRequired(BBArrayList items, BBCharacter character) {
	    // loop over all conditions
		foreach(object actionItem in items) {
			if(actionItem.GetType() == typeof(string)) {
				if(character.carryingItem((string)actionItem)) {
					// if we have the item then return true
					return true;
				}
			}
			else if(actionItem.GetType() == typeof(BBHashTable)) {
				BBHashTable item = actionItem as BBHashTable;
				string gameID = item["gameID"] as string;
                
                // check to see if the item has a quantity
                
                // if it does we need to make sure that we
                // have enough of that item.
				/*
				 * if quantity has a comparator that ignores the quantity and just checks to see if the characters value
				 * is equal to some other item use an = for a true equation and < for a less than comparison
				 */
				string qty = item["qty"] as string;
				// A string of more than two characters that starts with <, > or = compares against
				// another item's quantity, e.g. "<gold" passes when this item's count is under
				// gold's.
				if(qty != null && qty.Length > 2) {
					string comparator = qty.Substring(0, 1);
					if (comparator == "<" || comparator == ">" ||comparator == "=")
						if(checkComparison(gameID, comparator, qty.Substring(1), character))
							return true;
				}
				else {
					// Anything else is a minimum quantity, e.g. qty 3 needs at least 3. Any string
					// of three or more characters without a comparator never matches.
					int minimumQty = BBSystemHelper.intFromHashObject(item["qty"]);
					if(character.inventoryItemQuantity(gameID) >= minimumQty) {
						return true;
					}
				}
			}
			else {
				//this should really never happen, if it does the requirements are imporperly formed
			}
		}
        // return false because the character doesn't have the items
        // they need to go to this link.
		return false;
	}
	
	public bool checkComparison(string gameID, string comparator, string comparisonID, BBCharacter character) {
		int c1 = character.inventoryItemQuantity(gameID);
		int c2 = character.inventoryItemQuantity(comparisonID);
		if(comparator == "=" && c1 == c2)
			return true;
		if(comparator == "<" && c1 < c2)
			return true;
		if(comparator == ">" && c1 > c2)
			return true;
		return false;
	}
	
	/*
	 * This checks a character for prohibited items.  If the character carries any of the listed
	 * items, or at least the given quantity of an item, the check fails.
	 */
	public bool checkProhibited(BBArrayList items, BBCharacter character) {
		foreach(object actionItem in items) {
			if(actionItem.GetType() == typeof(string)) {
				if(character.carryingItem((string)actionItem)) {
					return false;
				}
			}
			else if(actionItem.GetType() == typeof(BBHashTable)) {
                
				BBHashTable item = actionItem as BBHashTable;
				string gameID = item["gameID"] as string;
                // Parsed from its text form, so a number or a string both work, and a missing qty
                // throws.
                int qty =  int.Parse(string.Empty + item["qty"]);
				// Holding at least qty of the item counts as holding a prohibited item.
				if(character.inventoryItemQuantity(gameID) >= qty) {
					return false;
				}
			}
			else {
				//this should really never happen, if it does the range is imporperly formed
			}
		}
		return true;
	}
	
	/*
	 * this will change the section number in the link words into the display section
	 * that number maps to
	 */
	public void setDisplaySectionWithMap(BBHashTable sectionMap) {
		string realSectionID = string.Empty + sectionID;
		// Each occurrence of the numeric section ID inside the link words is replaced with its
		// display label.
		string map = sectionMap[realSectionID] as string;
		if(map == null) // this is only true for end links;
			return;
        int i=0;
        for(i = 0; i<linkWords.Count; i++) {
			linkWords[i] = ((string)linkWords[i]).Replace(realSectionID, map);
		}
	}
}
