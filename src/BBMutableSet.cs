/*
 * Keeps a set of objects as dictionary keys with a placeholder value, so adding a duplicate
 * changes nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBMutableSet {
	private Dictionary<object, int> backingStore = new Dictionary<object, int>();
	
	public BBMutableSet() {
		
	}

	public void AddItemsFromBBArrayList(BBArrayList newItems) {
		
		foreach(object newItem in newItems) {
			Add(newItem);
		}
	}

	public bool Contains(object item) {
		// Null is reported as absent, although Add(null) throws from the dictionary.
		if(item == null) {
			return false;
		}
		
		return backingStore.ContainsKey(item);
	}

	public void Add(object item) {
		backingStore[item] = 1;
	}

	public void Remove(object item) {
		backingStore.Remove(item);
	}

	/// <summary>
	/// Returns a fresh list, so changing it leaves the set unchanged.
	/// </summary>
	public BBArrayList AllItems() {
		BBArrayList tempArray = new BBArrayList();
		foreach(object key in backingStore.Keys) {
			tempArray.Add(key);
		}

		return tempArray;
	}
}
