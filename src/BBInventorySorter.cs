/*
 * Selects and orders a character's inventory items for display. filteredList keeps items whose
 * type matches a requested category, plus equipped items when "equipped" is requested; hidden and
 * roll items are skipped, and the result is sorted by pickup order. specialItems returns every
 * item, hidden and roll items included, in that same order. InventoryItemComparer supplies the
 * ascending pickupOrder comparison.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BBInventorySorter
{
	BBHashTable sortedItems = new BBHashTable();
	protected InventoryItemComparer itemComparer = new InventoryItemComparer();
	
	static public BBArrayList filteredList(BBCharacter character, string[] categoryTypes)
	{
		BBArrayList allItems = new BBArrayList();
		allItems.AddRange(character.inventory.Values);
		
		BBArrayList filteredItems = new BBArrayList();
		foreach (BBInventoryItem item in allItems) {
			// The break after a match means each item is added at most once, even when several
			// categories fit it.
			foreach (string category in categoryTypes) {
				// Hidden and roll items fail this test for every category, so they never reach the
				// list.
				if (item.type == "hidden" || item.type == "roll") {
					continue;
				} else if (category == "equipped" && item.equipped) {
					filteredItems.Add(item);
					break;
				} else if (item.type == category) {
					filteredItems.Add(item);
					break;
				} else {
					continue;
				}	
			}
		}
		
		InventoryItemComparer itemComparer = new InventoryItemComparer();
		filteredItems.Sort(itemComparer);
		return filteredItems;
	}
	
	static public BBArrayList specialItems(BBCharacter character)
	{
		BBArrayList allItems = new BBArrayList();
		allItems.AddRange(character.inventory.Values);
		
		InventoryItemComparer itemComparer = new InventoryItemComparer();
		allItems.Sort(itemComparer);
		return allItems;
	}
	
	public BBArrayList itemsInCategory(string category)
	{
		return sortedItems[category] as BBArrayList;
	}
}

public class InventoryItemComparer : IComparer<object>
{
    // Compares by pickup order.
    public int Compare( object a, object b )
    {
    	BBInventoryItem itemA = (BBInventoryItem)a;
    	BBInventoryItem itemB = (BBInventoryItem)b;
        // Example: pickupOrder 3 against 5 gives -1, so the lower order sorts first. Equal orders
        // compare as 0.
        if (itemA.pickupOrder > itemB.pickupOrder)
        {
            return 1;
		
        }
		else if (itemA.pickupOrder < itemB.pickupOrder)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }
}
