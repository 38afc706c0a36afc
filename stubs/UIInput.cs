// Stand-in for NGUI's UIInput: selecting it takes the label's text (or clears the default text), typed
// text then goes into the label until Enter or deselection; an empty input shows the default text again.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	string mText = "";
	string mDefaultText;
	bool mSelected;

	public string defaultText
	{
		get { return mDefaultText; }
		set { if (label.text == mDefaultText) label.text = value; mDefaultText = value; }
	}

	public string text { get { return mText; } set { mText = value ?? ""; if (label != null) label.text = mText; } }

	public bool selected
	{
		get { return mSelected; }
		set
		{
			if (value == mSelected || !gameObject.activeInHierarchy) return;
			mSelected = value;
			if (mDefaultText == null) mDefaultText = label.text;
			if (value) text = label.text == mDefaultText ? "" : label.text;
			else label.text = mText.Length == 0 ? mDefaultText : mText;
		}
	}

	void OnDisable()
	{
		mSelected = false;
	}

	void Update()
	{
		if (!mSelected) return;
		string t = mText;
		foreach (char c in Input.inputString) {
			if (c == '\b') { if (t.Length > 0) t = t.Substring(0, t.Length - 1); }
			else if (c == '\n' || c == '\r') { text = t; selected = false; return; }
			else if (c >= ' ') t += c;
		}
		if (t != mText) text = t;
	}
}
