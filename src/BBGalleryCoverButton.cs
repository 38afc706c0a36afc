/*
 * A cover thumbnail locked behind one achievement. Start swaps in the French texture when the
 * stored language is "fr" and waits for late load. Once the achievement is gained, the thumbnail
 * is shown at spriteSizeFactor of pixel size. Clicking it before that shows the achievement popup
 * as a hint. Clicking it afterwards opens the forced texture on "bigImage" with the chosen size
 * and backdrop.
 */
using UnityEngine;

public class BBGalleryCoverButton : MonoBehaviour {
	public UISprite mySprite;
	public string achievementID="111MckennaMasterpiece";
	public string thumbImageName="altCoverThumb~ipad";
	public bool didAchieve=false;
	public Texture forceBigTexture;
	public Texture forceBigTexture_fr;
	public Color backdropColor=Color.black;
	public float forceWidth=640.0f;
	public float forceHeight=960.0f;
	public float spriteSizeFactor=0.55f;
	public void Start() {
		string language=PlayerPrefs.GetString("au.com.privivel.language","en");
		if (language=="fr") {
			forceBigTexture=forceBigTexture_fr;
		}
		BBNotificationServer.instance.registerForLateLoad(gameObject);
	}
	
	public void lateLoad() {
		updateDisplay();	
	}
	
	public void updateDisplay() {
		if (achievementID.Length<1) {
			return;
		}
		if (BBAchievementController.instance.hasGainedAchievement(achievementID)) {
			if (mySprite==null) {
				return;	
			}
			mySprite.gameObject.SetActive(true);
			mySprite.spriteName=thumbImageName;
			// Resetting to pixel size first keeps repeated updates from compounding the size
			// factor.
			mySprite.MakePixelPerfect();
			mySprite.gameObject.transform.localScale=mySprite.gameObject.transform.localScale*spriteSizeFactor;
			didAchieve=true;
		}
	}
	
	public void OnClick() {
		if (!didAchieve) {
			BBAchievementPopup.popupWithAchievement(achievementID);
		}
		else {
			if (forceBigTexture!=null) {
						GameObject flag=GameObject.Find("bigImage");
				BBBigImage flagScript=(BBBigImage) flag.GetComponent("BBBigImage");
				flagScript.setFlagColor(backdropColor);
				flagScript.showTexture(forceBigTexture,forceWidth,forceHeight);
				return;
			}
			{
			GameObject flag=GameObject.Find("bigImage");
			BBBigImage flagScript=(BBBigImage) flag.GetComponent("BBBigImage");
			flagScript.setFlagColor(backdropColor);
			flagScript.showTexture(forceBigTexture,forceWidth,forceHeight);
			}
		}
	}
}
