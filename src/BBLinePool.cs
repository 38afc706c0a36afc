/*
 * A scene-wide pool of inactive line objects, found lazily and filled with preloadBufferSize lines
 * on first access. Lines are taken from the front and returned, cleared, to the back.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBLinePool : MonoBehaviour
{
	
	public GameObject itemPrefab;
	public GameObject placeholderPageLeftSide;
	public GameObject placeholderPageRightSide;
	public int preloadBufferSize = 100;
	
	public float lineWidth = 400.0f;
	public float pageHeight = 460f;
	public float lineSpacing = 1.0f;
	public float lineHeight = 33.0f;
	
	List<BBMultiPassLayoutLine> pool = new List<BBMultiPassLayoutLine>();
	
	private static BBLinePool sharedInstance = null;
	/// <summary>
	/// Logs and returns null when no BBLinePool is in the scene; preloading happens once, on the
	/// lookup that finds it.
	/// </summary>
	public static BBLinePool instance {
		get { if(sharedInstance == null) {
				sharedInstance = FindObjectOfType(typeof(BBLinePool)) as BBLinePool;
				if(sharedInstance == null) {
					Debug.Log("Could not locate a BBLinePool object. You have to have exactly one BBLinePool in the scene.");
					return null;
				}
				
				sharedInstance.preloadPool();
			}
			return sharedInstance;
		}
		
	}
	
	void preloadPool() {
		int i = 0;
		
		
		for(i = 0; i < preloadBufferSize; i++) {
			addNewItemToPool();	
		}
	}
	
	void addNewItemToPool() {
		GameObject item = (GameObject)GameObject.Instantiate(itemPrefab);
		item.transform.parent = transform;
	
		item.transform.localScale = Vector3.one;
		item.SetActive(false);
		
		BBMultiPassLayoutLine line = item.GetComponent<BBMultiPassLayoutLine>();
		
		pool.Add(line);
	}
	
	
	public BBMultiPassLayoutLine nextAvailableLine()
	{
		// An empty pool grows by ten lines at a time.
		if(pool.Count == 0) {
			
			int i = 0;
			for(i = 0; i < 10; i++) {
				 	addNewItemToPool();
			}
		}
		
		BBMultiPassLayoutLine item = pool[0];
		item.width = lineWidth;
		pool.RemoveAt(0);
		
		return item;
	}
	
	public void returnItemsToPool(List<BBMultiPassLayoutLine> lines)
	{
		foreach(BBMultiPassLayoutLine line in lines) {
			returnItemToPool(line);	
		}
	}
	public void returnItemToPool(BBMultiPassLayoutLine item)
	{
		// Returned lines are deactivated and cleared, so a reused line starts empty.
		item.gameObject.SetActive(false);
		item.clearLine();
		pool.Add(item);
	}
	
	
}
