/*
 * Fills the achievement wall once the late-load notification arrives. Buttons that already name an
 * achievement keep it. The other buttons receive the remaining achievements from
 * itemAchievementList in the order FindObjectsOfType returned them. Buttons left over are emptied
 * and deactivated. Enabling the object asks every child to refresh its display.
 */
using UnityEngine;

public class BBAchievementViewController : MonoBehaviour {
	BBArrayList achievementSprites=new BBArrayList();
	public void Start() {
		BBNotificationServer.instance.registerForLateLoad(gameObject);
	}
	
	public void lateLoad() {
		achievementSprites.AddRange(FindObjectsOfType(typeof(BBAchievementButton)));
		
		System.Collections.Generic.List<BBAchievement> allAchievements=new System.Collections.Generic.List<BBAchievement>();
		allAchievements.AddRange(BBAchievementController.instance.itemAchievementList());
		foreach(BBAchievementButton spriteButton in achievementSprites) {
			if (spriteButton.achievementID==null ||spriteButton.achievementID==string.Empty) {
				continue;	
			}
			BBAchievement achievement=BBAchievementController.instance.achievementWithGameID(spriteButton.achievementID);
			// Removes preassigned achievements so they are not handed out twice.
			allAchievements.Remove(achievement);
		}
		
		// Counts leftover achievements handed out. With 5 left and 7 empty buttons, the last 2
		// buttons are hidden.
		int i=0;
		foreach(BBAchievementButton spriteButton in achievementSprites) {
			if (spriteButton.achievementID!=null && spriteButton.achievementID!=string.Empty) {
				spriteButton.updateDisplay();
				continue;
			}
			if (allAchievements.Count>i) {
				spriteButton.achievementID=allAchievements[i].gameID;
				spriteButton.updateDisplay();
				i++;
			}
			else {
				spriteButton.achievementID=string.Empty;
				spriteButton.updateDisplay();
				spriteButton.gameObject.SetActive(false);
			}
		}
	}
	
	void OnEnable() {
		gameObject.BroadcastMessage("updateDisplay",SendMessageOptions.DontRequireReceiver);
	}
}
