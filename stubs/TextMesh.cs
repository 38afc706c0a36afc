// Stand-in for UnityEngine.TextMesh, TextAnchor and TextAlignment: holds the text and measures its box.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum TextAlignment { Left, Center, Right }

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public float characterSize = 1f;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Color color = Color.white;

		// Per line size * characterSize * 0.1 high, per character 0.6 of that wide, times the lossy scale; placed by anchor.
		internal Bounds textBounds()
		{
			Vector3 pos = transform.position;
			if (string.IsNullOrEmpty(text)) return new Bounds(pos, Vector3.zero);
			int size = fontSize != 0 ? fontSize : (font != null && font.fontSize > 0 ? font.fontSize : 13);
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = System.Math.Max(longest, line.Length);
			Vector3 s = transform.lossyScale;
			float unit = size * characterSize * 0.1f;
			float w = Mathf.Abs(longest * unit * 0.6f * s.x), h = Mathf.Abs(lines.Length * unit * s.y);
			int col = (int)anchor % 3, row = (int)anchor / 3;
			Vector3 c = new Vector3(pos.x + (1 - col) * w * 0.5f, pos.y + (row - 1) * h * 0.5f, pos.z);
			return new Bounds(c, new Vector3(w, h, 0f));
		}
	}
}
