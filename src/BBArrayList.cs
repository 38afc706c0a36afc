/*
 * Wraps a List<object> as an untyped list whose members forward to the inner list, so indexes,
 * ordering and exceptions follow List<T>.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BBArrayList {

	private List<object> storageList = new List<object>();

	public BBArrayList() {
		
	}

	public BBArrayList(ICollection collection) {
		foreach(object item in collection) {
			storageList.Add(item);
		}
	}

	public object this[int key] {
		get {
			return storageList[key];
		}

		set {
			storageList[key] = value;
		}
	}

	public int Count {
		get {
			return storageList.Count;
		}
	}

	/// <summary>
	/// This lets foreach walk the items, as BBMutableSet does when it adds items from a list.
	/// </summary>
	public IEnumerator GetEnumerator() {
		return storageList.GetEnumerator();
	}

	public void Insert(int index, object objectToInsert) {
		storageList.Insert(index, objectToInsert);
	}

	public void Add(object objectToAdd) {
		storageList.Add(objectToAdd);
	}

	/// <summary>
	/// Object here resolves to UnityEngine.Object.
	/// </summary>
	public void AddRange(Object[] objectsToAdd) {
		storageList.AddRange(objectsToAdd);
	}

	public void AddRange(string[] objectsToAdd) {
		storageList.AddRange(objectsToAdd);
	}

	public void AddRange(List<string> objectsToAdd) {
		storageList.AddRange(objectsToAdd.ToArray());
	}

	public void AddRange(List<object> objectsToAdd) {
		storageList.AddRange(objectsToAdd);
	}

	public void AddRange(BBArrayList objectsToAdd) {
		storageList.AddRange(objectsToAdd.storageList);
	}

	public bool Contains(object item) {
		return storageList.Contains(item);
	}

	/// <summary>
	/// Uses the default comparer, so the items must be mutually comparable or List.Sort throws
	/// InvalidOperationException.
	/// </summary>
	public void Sort() {
		storageList.Sort();
	}

	public void Sort(IComparer<object>  comparer) {
		storageList.Sort(comparer);
	}

	public void Clear() {
		storageList.Clear();
	}

	public void RemoveAt(int index) {
		storageList.RemoveAt(index);
	}

	/// <summary>
	/// Removes only the first equal item; a missing item is ignored.
	/// </summary>
	public void Remove(object item) {
		storageList.Remove(item);
	}

	public void Reverse() {
		storageList.Reverse();
	}
}
