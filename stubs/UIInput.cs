// Stand-in for NGUI's UIInput: while selected, takes the typed text into its label.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public bool selected;
	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; if (label != null) label.text = mText; } }

	void Update()
	{
		if (!selected) return;
		string t = mText;
		foreach (char c in Input.inputString) {
			if (c == '\b') { if (t.Length > 0) t = t.Substring(0, t.Length - 1); }
			else if (c == '\n' || c == '\r') selected = false;
			else t += c;
		}
		if (t != mText) text = t;
	}
}
