/*
 * Sets, appends or reads the text of the UILabel on this object, or sets it to a config string
 * looked up by key.
 */
using UnityEngine;

/// <summary>
/// Writes text into the UILabel on this object.
/// </summary>
public class BBUILabelContent : MonoBehaviour
{
	public void setLabelContentKey(string key)
	{
		setLabelContent(BBConfigManager.instance.stringForKey(key));
	}
	
	public void appendContent(string content)
	{
		// Appending reads the current text and writes the joined string back through
		// setLabelContent.
		setLabelContent(labelContent() + content);
	}
	
	public void setLabelContent(string content)
	{
		UILabel label = GetComponent<UILabel>();
		label.text = content;
		label.MarkAsChanged();
	}
	
	string labelContent()
	{
		return GetComponent<UILabel>().text;
	}
}
