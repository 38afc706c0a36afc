// Stand-in for NGUI's UIInput: selected by a click (OnSelect), it takes the label's typed text or clears
// the text the code put there; typed text then goes into the label until Enter or deselection; an empty
// input shows that text again.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	string mText = "";
	string mDefaultText;
	bool mSelected;

	public string text { get { return mText; } set { mText = value ?? ""; if (label != null) label.text = mText; } }

	public bool selected
	{
		get { return mSelected; }
		set
		{
			if (value == mSelected || !gameObject.activeInHierarchy) return;
			mSelected = value;
			if (value && label.text != mText) { mDefaultText = label.text; text = ""; }
			else if (!value && mText.Length == 0) label.text = mDefaultText;
		}
	}

	void OnSelect(bool isSelected)
	{
		selected = isSelected;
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
