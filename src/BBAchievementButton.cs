/*
 * Shows one achievement, looked up by its game ID, as a labelled sprite. updateDisplay fills the
 * label with the short name and reveals the wall image once the controller reports the achievement
 * gained. A click opens the achievement popup and posts the BBPlayBoxCheck notification.
 */
using UnityEngine;

public class BBAchievementButton : MonoBehaviour {


    public UISprite mySprite;
    public UILabel myLabel;
    public string achievementID=string.Empty;
    public bool turnOffTextWhenAchieved=true;

    // Use this for initialization
    void Start()
    {
        mySprite.MakePixelPerfect();
        // Multiplies the pixel-perfect scale by the controller's shared factor, the same step
        // updateDisplay repeats after it swaps the sprite.
        mySprite.gameObject.transform.localScale = mySprite.gameObject.transform.localScale * BBAchievementController.instance.achievementSpriteScaleFactor;
    }

    void OnDrawGizmos()
    {
    }

    public void updateDisplay()
    {
        // An empty ID marks an unused slot, so the sprite is hidden and the label blanked.
        if(achievementID.Length<1)
        {
            mySprite.gameObject.SetActive(false);
            if(myLabel!=null)
            {
                myLabel.text=string.Empty;
            }
            return;
        }

        BBAchievement anAchievement=BBAchievementController.instance.achievementWithGameID(this.achievementID);
        if(anAchievement==null)
        {
            Debug.Log("CANNOT FIND ACHIEVEMENT: " + achievementID);
            return;
        }

        if(myLabel!=null)
        {
            myLabel.text=anAchievement.shortName();
        }

        // When the achievement is not gained, the sprite and label are left as they were.
        if(BBAchievementController.instance.hasGainedAchievement(achievementID))
        {
            mySprite.gameObject.SetActive(true);
            // Sprite names are the thumbnail file names without .png, so "medal.png" becomes
            // "medal".
            mySprite.spriteName=anAchievement.wallImage.Replace(".png",string.Empty);
            mySprite.MakePixelPerfect();
            mySprite.gameObject.transform.localScale = mySprite.gameObject.transform.localScale * BBAchievementController.instance.achievementSpriteScaleFactor;


            if(this.turnOffTextWhenAchieved && myLabel!=null)
            myLabel.gameObject.SetActive(false);

            return;
        }

        


    }

    public virtual void OnClick()
    {
        BBAchievementPopup.popupWithAchievement(this.achievementID);
        BBNotificationServer.instance.postNotification("BBPlayBoxCheck");
    }

    public void scaleSprite(float scaleFactor)
    {
        mySprite.MakePixelPerfect();
        mySprite.gameObject.transform.localScale = mySprite.gameObject.transform.localScale * scaleFactor;
        // When a collider is present, it takes the sprite's resulting scale as its size, so the
        // click area follows the sprite.
        BoxCollider bcollider = this.gameObject.GetComponent<BoxCollider>();

        if (bcollider == null) {return;}

        bcollider.size=mySprite.gameObject.transform.localScale;


    }

    
}
