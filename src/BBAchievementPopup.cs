/*
 * Shows achievement announcements one at a time from a FIFO queue of gameIDs. The static entry
 * finds this object by name, enqueues an ID and starts the queue unless a popup is already
 * showing. Each entry becomes label text and is either slid in as a panel or lerp-popped and
 * closed by a timer, after which the next one follows. isPopped and currentlyPopped keep
 * overlapping calls from stacking popups or closing the wrong one.
 */
using UnityEngine;
using System.Collections;
public class BBAchievementPopup : MonoBehaviour {
	public UILabel achievementLabel;
	public string contentKey="achievement gained";
	bool isPopped=false;
	BBArrayList achievementQueue=new BBArrayList();
	string currentlyPopped=string.Empty;
	public bool isSlider=false;
	/// <summary>
	/// If no object carries that name, the announcement is dropped.
	/// </summary>
	public static void popupWithAchievement(string achievementID) {
		GameObject popObject=GameObject.Find("BBAchievementPopup");
		if (popObject==null) {
			return;	
		}
		BBAchievementPopup popupScript=popObject.GetComponent<BBAchievementPopup>();
		popupScript.addAchievementToQueue(achievementID);
		popupScript.startPopQueue();
	}
	
	void Start() {
		// Renamed so that the GameObject.Find call in popupWithAchievement can locate it.
		name="BBAchievementPopup";
	}
	
	void test() {
		popupWithAchievement("105EliteZombieKiller");
		popupWithAchievement("113BirthdayWarlock");
		popupWithAchievement("117PhoneJacker");
	}
	
	public void addAchievementToQueue(string achievementID) {
		achievementQueue.Add(achievementID);
	}
	
	/// <summary>
	/// Unknown IDs clear isPopped and move on to the next queued entry. Known ones replace
	/// "&lt;insert&gt;" in the configured text with the description.
	/// </summary>
	public void popupWithAchievementID(string achievementID) {
		BBAchievement achievement=BBAchievementController.instance.achievementWithGameID(achievementID);
		if (achievement==null) {
			Debug.Log("cannot find achievement! "+achievementID);
			isPopped=false;
			popNextAchievement();
			return;	
		}
		
		string content=BBConfigManager.instance.stringForKey(contentKey).Replace("<insert>",achievement.description);
		achievementLabel.text=content;
		currentlyPopped=achievementID;
		
		// The slider path starts no timer, and unPop on a slider does not advance the queue.
		if (isSlider) {
			Debug.Log("SLIDE IN");
			gameObject.GetComponent<BBPanelSlider>().BBSlidePanelIn(gameObject);
			isPopped=true;
			return;
		}
		
		BBPopupper.lerpPop(transform);
		StartCoroutine(checkUnpop(achievementID));
	}
	
	/// <summary>
	/// Bypasses the queue and shows arbitrary text with the same auto-close timer.
	/// </summary>
	public void popupWithPerpInfo(string content) {
		achievementLabel.text=content;
		currentlyPopped=content;
		
		
		isPopped=true;
		BBPopupper.lerpPop(transform);
		StartCoroutine(checkUnpop(content));
	}
	
	public void startPopQueue() {
		if (isPopped) {
			return;	
		}
		popNextAchievement();
	}
	
	public void popNextAchievement() {
		if (achievementQueue.Count==0) {
			return;
		}
		
		// Set before showing, so a startPopQueue call in between sees a popup in progress.
		isPopped=true;
		
		string achievementID=(string) achievementQueue[0];
		
		achievementQueue.RemoveAt(0);
		popupWithAchievementID(achievementID);
	}
	
	public void unPop() {
		if (!isPopped) {
			return;	
		}
		
		if (isSlider) {
			Debug.Log("SLIDE OUT");
			gameObject.GetComponent<BBPanelSlider>().BBSlidePanelOut(gameObject);
			isPopped=false;
			return;
		}
		
		BBPopupper.lerpUnpop(transform);
		// While more entries wait, isPopped stays true so new calls only enqueue. The next entry
		// is shown after 0.5 s.
		if (achievementQueue.Count==0) {
			isPopped=false;	
		}
		else {
			Invoke("popNextAchievement",0.5f);	
		}
		
	}
	
	
	/// <summary>
	/// Checks every 0.25 s for a total of 4 s (16 waits). It quits as soon as something else is
	/// being shown, so a stale timer cannot close a newer popup.
	/// </summary>
	IEnumerator checkUnpop(string achievementToUnpop) {
		float checkUnpopTime=4.0f;
		while (checkUnpopTime>0.0f) {
			if (achievementToUnpop!=currentlyPopped) {
				yield break;	
			}
			yield return new WaitForSeconds(0.25f);
			checkUnpopTime-=0.25f;
		}
		
		if (achievementToUnpop==currentlyPopped) {
			unPop();
		}
	}
}
