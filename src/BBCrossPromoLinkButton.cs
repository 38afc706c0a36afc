using UnityEngine;

public class BBCrossPromoLinkButton : MonoBehaviour 
{
	public string linkURL = "";
	
	public void setExternalURL(string newURL)
	{
		linkURL = newURL;
	}
	// On Tap perform the following
	private void doTouchUp()
	{
		// Opens whatever linkURL holds at tap time, so setExternalURL can change the target first.
		Application.OpenURL(linkURL);
	}


}
