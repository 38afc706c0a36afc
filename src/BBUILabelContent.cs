using UnityEngine;

/// <summary>
/// Writes text into the UILabel on this object, or its TextMesh when there is no UILabel.
/// </summary>
public class BBUILabelContent : MonoBehaviour
{
	public void setLabelContentKey(string key)
	{
		setLabelContent(BBConfigManager.instance.stringForKey(key));
	}
	
	public void appendContent(string content)
	{
		setLabelContent(labelContent() + content);
	}
	
	public void setLabelContent(string content)
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null) {
			label.text = content;
			label.MarkAsChanged();
			return;
		}
		GetComponent<TextMesh>().text = content;
	}
	
	string labelContent()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null) {
			return label.text;
		}
		return GetComponent<TextMesh>().text;
	}
}
