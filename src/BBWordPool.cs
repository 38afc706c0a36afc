/*
 * Keeps a pool of inactive word objects for text layout, so words are reused instead of created
 * per layout. The first access to instance finds the scene's pool, preloads preloadBufferSize
 * words and selects the normal font. nextAvailableWord takes the oldest pooled word and sets its
 * font, size and text. returnWordToPool deactivates a word, moves it back under the pool and
 * queues it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBWordPool : MonoBehaviour
{
	public GameObject wordPrefab;
	public int preloadBufferSize = 100;
	public Font currentFont;
	public float fontSize = 20;
	
	private List<BBLayoutWord> pool = new List<BBLayoutWord>();
	
	/// <summary>
	/// Filled on first access, which is the only time preloading happens.
	/// </summary>
	static private BBWordPool sharedInstance = null;
	
	static public BBWordPool instance
	{
		get {
			if (sharedInstance == null) {
				// When the scene has no BBWordPool, null is returned and the search repeats on the
				// next access.
				sharedInstance = FindObjectOfType(typeof(BBWordPool)) as BBWordPool;
				
				if (sharedInstance == null)
				{
					Debug.Log ("Could not locate a BBWordPool object. You have to have exactly one BBWordPool in the scene.");
					return null;
				} else {
					sharedInstance.preloadPool();
				}
			}
			return sharedInstance;
		}
	}
	
	public void changeFont(BBTextStyle newStyle)
	{
		// Any other style leaves the current font unchanged.
		if (newStyle == BBTextStyle.NORMAL) {
			currentFont = BBFontController.instance.regularTextFont();
		} else if (newStyle == BBTextStyle.BOLD) {
			currentFont = BBFontController.instance.boldTextFont();
		} else if (newStyle == BBTextStyle.ITALIC) {
			currentFont = BBFontController.instance.italicTextFont();
		}
	}
	
	void preloadPool()
	{
		int count = 0;
		while (count < preloadBufferSize) {
			addNewWordToPool();		
			count = count+1;
		}
		// Runs after preloading, so the normal font replaces whatever currentFont held before.
		changeFont(BBTextStyle.NORMAL);
	}
	
	void addNewWordToPool()
	{
		GameObject w = (GameObject)Instantiate(wordPrefab);
		w.transform.parent = transform;
		w.SetActive(false);
		
		BBLayoutWord b = w.GetComponent<BBLayoutWord>();
		// The prefab must carry a BBLayoutWord; its mesh is cached once here, while the object is
		// inactive.
		b.cacheMesh();
		pool.Add(b);
	}
	
	public BBLayoutWord nextAvailableWord(string word)
	{
		// An empty pool grows by ten words, not by preloadBufferSize.
		if (pool.Count == 0) {
			int count = 0;
			while (count < 10) {
				addNewWordToPool();		
				count = count+1;
			}
		}
		
		// Words are taken from the front and returned to the back, so they are reused in the order
		// they came back.
		BBLayoutWord item = pool[0];
		pool.RemoveAt(0);
		
		// Each word gets currentFont and fontSize as they are now; a later changeFont does not
		// touch words already handed out.
		item.setMeshFont(currentFont);
		item.name = word;
		item.setFontSize(fontSize);
		item.setContent(word);
		
		return item;	
	}
	
	public void returnWordsToPool(List<BBLayoutItem> words)
	{
		foreach (BBLayoutItem word in words) {
			returnWordToPool(word);
		}
	}
	
	public void returnWordToPool(BBLayoutItem word)
	{
		// Non-word layout items are ignored and left where they are.
		if (!word.isWord) {
			return;
		}
		
		word.gameObject.SetActive(false);
		word.gameObject.transform.parent = transform;
		pool.Add(word as BBLayoutWord);
	}
}
