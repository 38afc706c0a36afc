using UnityEngine;

/// <summary>
/// Tap handler on a link button: a plain link turns to its section, any other link asks the master
/// layout's object to run its delegateAction.
/// </summary>
public class BBStoryLinkAction : MonoBehaviour
{
	public BBStoryLink storyLink;
	public BBMasterLayout linkDelegate;
	
	void OnClick()
	{
		if(storyLink.isBlock()) {
			return;
		}
		
		if(storyLink.delegateAction == string.Empty) {
			linkDelegate.linkActionTo(storyLink.sectionID);
		} else {
			linkDelegate.gameObject.SendMessage(storyLink.delegateAction, storyLink, SendMessageOptions.DontRequireReceiver);
		}
	}
}
