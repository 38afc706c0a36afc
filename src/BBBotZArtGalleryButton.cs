/*
 * A gallery thumbnail tied to one achievement. updateDisplay hides it when no ID is set and
 * otherwise labels it with the part of the description before the first colon. Once the
 * achievement is gained, it shows a sprite derived from the achievement's imageRequired. Clicking
 * a shown image passes its name, size and a backdrop colour to the "bigImage" object. shiftNow
 * works as an editor nudge.
 */
using UnityEngine;

public class BBBotZArtGalleryButton : MonoBehaviour {
	public string imageName;
	public UISprite mySprite;
	public UISprite[] extraSprites;
	public UILabel label;
	public string achievementID=string.Empty;
	public bool isColor=true;
	public string wallImageSuffix="_thumb";
	public string extensionToAdd=".png";
	public float imageWidth=768.0f;
	public float imageHeight=1024.0f;
	public bool shiftNow=false;
	/// <summary>
	/// Runs while gizmos are drawn. Ticking shiftNow nudges the object once by 2 units, and the
	/// flag then resets itself.
	/// </summary>
	void OnDrawGizmos() {
		if (!shiftNow) {
			return;	
		}
		shiftNow=false;
		shiftOver(2);
	}
	
	/// <summary>
	/// Objects whose name contains "retro" move left, and all others move right.
	/// </summary>
	public void shiftOver(int amount) {
		Vector3 pos=transform.localPosition;
		
		if (name.Contains("retro")) {
			pos.x-=amount;	
		}
		else {
			pos.x+=amount;
		}
		transform.localPosition=pos;
	}
	
	public void updateDisplay() {
		if (achievementID.Length<1) {
			mySprite.gameObject.SetActive(false);
			foreach (UISprite extraSprite in extraSprites) {
				extraSprite.gameObject.SetActive(false);
			}
			
			return;
		}
		BBAchievement achievement=BBAchievementController.instance.achievementWithGameID(achievementID);
		if (achievement==null) {
			Debug.Log("CANNOT FIND ACHIEVEMENT FOR ID "+achievementID);
			return;	
		}
		
		if (isColor && label!=null) {
			// For example, a description "Hero: beat the boss" gives "Hero".
			label.text=achievement.description.Split(":"[0])[0];
		}
		if (BBAchievementController.instance.hasGainedAchievement(achievementID)) {
			mySprite.gameObject.SetActive(true);
			foreach (UISprite extraSprite in extraSprites) {
				extraSprite.gameObject.SetActive(true);
			}
			if (achievement.wallImage==null) {
				Debug.Log("ACHEIVEMENT HAS NO WALL IMAGE: "+achievementID);	
			}
			// The sprite name swaps the suffix for the extension. With "pic_col_thumb": colour
			// gives "pic_col.png"; otherwise it gives "pic.png" and imageName becomes "pic_thumb".
			string extensionToUse=achievement.imageRequired.Replace(wallImageSuffix,extensionToAdd);
			imageName=achievement.imageRequired;
			
			
			if (!isColor) {
				extensionToUse=extensionToUse.Replace("_col",string.Empty);
				imageName=imageName.Replace("_col",string.Empty);
			}
			// MakePixelPerfect resizes to the sprite's pixels, so the scale is saved and put back
			// to keep the layout.
			Vector3 localScale=mySprite.gameObject.transform.localScale;
			Debug.Log("WALLIMAGE: "+extensionToUse);
			mySprite.spriteName = extensionToUse;
			mySprite.MakePixelPerfect();
			mySprite.gameObject.transform.localScale=localScale;
		}
	}
	
	public void OnClick() {
		
		// imageName is only filled once a gained image has been displayed, so clicks do nothing
		// until then.
		if (imageName==null || imageName.Length<1) {
			return;	
		}
		GameObject flag=GameObject.Find("bigImage");
		
		if (isColor) {
			flag.SendMessage("setFlagColor",Color.black,SendMessageOptions.DontRequireReceiver);
		}
		else {
			flag.SendMessage("setFlagColor",Color.white,SendMessageOptions.DontRequireReceiver);
		}
		BBBigImage flagScript=(BBBigImage) flag.GetComponent("BBBigImage");
		flagScript.defaultImageWidth=imageWidth;
		flagScript.defaultImageHeight=imageHeight;
		flag.SendMessage("showImageWithName",imageName,SendMessageOptions.DontRequireReceiver);
		BBNotificationServer.instance.postNotification("BBPlayBoxCheck");
	}
	
	/// <summary>
	/// Extra sprites are scaled from mySprite's scale before mySprite itself is rescaled. The
	/// collider is then matched to the final sprite scale.
	/// </summary>
	public void scaleSprite(float scaleFactor) {
		foreach (UISprite sprite in extraSprites) {
			sprite.MakePixelPerfect();
			sprite.gameObject.transform.localScale=mySprite.gameObject.transform.localScale*scaleFactor;
		}
		mySprite.MakePixelPerfect();
		mySprite.gameObject.transform.localScale=mySprite.gameObject.transform.localScale*scaleFactor;
		BoxCollider col=gameObject.GetComponent<BoxCollider>();
		if (col==null) {
			return;	
		}
		col.size=mySprite.gameObject.transform.localScale;
	}
}
