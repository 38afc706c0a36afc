/*
 * Wraps a Dictionary<string, object> so that reading an absent key gives null instead of throwing,
 * and resolves dotted paths through nested BBHashTable values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BBHashTable {
	private Dictionary<string, object> storageTable = new Dictionary<string, object>();
	
	public BBHashTable() {
		
	}
	
	public object this[string key] {
		get {
			if(!storageTable.ContainsKey(key)) {
				return null;
			}
			return storageTable[key];
		}
		
		set {
			storageTable[key] = value;
		}
	}
	
	/// <summary>
	/// Keys are cast with as string, so a non-string key becomes null, which the dictionary rejects
	/// with ArgumentNullException.
	/// </summary>
	public object this[object key] {
		get {
			if(!storageTable.ContainsKey(key as string)) {
				return null;
			}
			return storageTable[key as string];
		}
		
		set {
			storageTable[key as string] = value;
		}
	}
	
	public int Count {
		get {
			return storageTable.Keys.Count;
		}
	}

	public object valueForKeyPath(string keyPath) {
		List<string> tokens = new List<string>();
		tokens.AddRange(keyPath.Split(System.Convert.ToChar(".")));
		return valueForKeyPath(tokens, storageTable);
	}

	/// <summary>
	/// Example: the path "a.b.c" looks up a, requires a BBHashTable there, repeats the step for b,
	/// then returns the value of c. Any missing key or non-table step gives null, and tokens are
	/// removed from the passed list as the lookup descends.
	/// </summary>
	public object valueForKeyPath(List<string> pathTokens, Dictionary<string, object> table) {
		if(pathTokens.Count == 1) {
			if(table.ContainsKey(pathTokens[0])) {
				return table[pathTokens[0]];
			}
			return null;
		}

		string currentToken = pathTokens[0];

		if(table.ContainsKey(currentToken)) {
			BBHashTable newTable = table[currentToken] as BBHashTable;
			if(newTable == null) {
				return null;
			}
			pathTokens.RemoveAt(0);
			return valueForKeyPath(pathTokens, newTable.storageTable);
		}
		return null;
	}

	/// <summary>
	/// Keys and Values return copies, so the table can change while callers loop over them.
	/// </summary>
	public List<string> Keys {
		get {
			List<string> keysBackup = new List<string>();
			keysBackup.AddRange(storageTable.Keys);
			return keysBackup;
		}
	}
	
	public List<object> Values {
		get {
			List<object> valuesBackup = new List<object>();
			valuesBackup.AddRange(storageTable.Values);
			return valuesBackup;
		}
	}
	
	public bool ContainsKey(string key) {
		return storageTable.ContainsKey(key);
	}

	public bool Contains(string key) {
		return storageTable.ContainsKey(key);
	}

	/// <summary>
	/// Unlike Contains(string), this overload checks values, and a string key typed as object lands
	/// here.
	/// </summary>
	public bool Contains(object item) {
		return storageTable.ContainsValue(item);
	}
	
	public void Clear() {
		storageTable.Clear();
	}
	
	public void Remove(string key) {
		storageTable.Remove(key);
	}

	public void Remove(object key) {
		storageTable.Remove(key as string);
	}
	
	public IDictionaryEnumerator GetEnumerator() {
		return storageTable.GetEnumerator();
	}
}
