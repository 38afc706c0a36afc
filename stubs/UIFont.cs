// Stand-in for NGUI's UIFont: measures text with a fixed width per character.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle { None, Uncolored, Colored }

	// As NGUI 2 does, the size is in font units (one line high): longest line * 0.6 wide, one per line high.
	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		string[] lines = text.Split('\n');
		int longest = 0;
		foreach (string line in lines) longest = System.Math.Max(longest, line.Length);
		return new Vector2(longest * 0.6f, lines.Length);
	}
}
