// Stand-in for NGUI's UILabel: text, font and the text wrapped to lineWidth.
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = "";
	public UIFont font;
	public int lineWidth;

	// Word-wraps each line to lineWidth pixels, measured in font units as UIFont.CalculatePrintedSize does.
	public string processedText
	{
		get
		{
			if (font == null || lineWidth <= 0 || string.IsNullOrEmpty(text)) return text;
			float maxWidth = lineWidth / transform.localScale.x;
			StringBuilder result = new StringBuilder();
			foreach (string line in text.Split('\n')) {
				if (result.Length > 0) result.Append('\n');
				string current = "";
				foreach (string word in line.Split(' ')) {
					string next = current.Length == 0 ? word : current + " " + word;
					if (current.Length > 0 && font.CalculatePrintedSize(next, false, UIFont.SymbolStyle.None).x > maxWidth) {
						result.Append(current).Append('\n');
						current = word;
					} else {
						current = next;
					}
				}
				result.Append(current);
			}
			return result.ToString();
		}
	}
}
