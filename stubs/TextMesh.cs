// Stand-in for UnityEngine.TextMesh: holds the text and measures its box.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public float characterSize = 1f;

		// Per line size * characterSize * 0.1 high, per character 0.6 of that wide, times the lossy scale; hung from the upper left.
		internal Bounds textBounds()
		{
			Vector3 pos = transform.position;
			if (string.IsNullOrEmpty(text)) return new Bounds(pos, Vector3.zero);
			int size = fontSize != 0 ? fontSize : 13;
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = System.Math.Max(longest, line.Length);
			Vector3 s = transform.lossyScale;
			float unit = size * characterSize * 0.1f;
			float w = Mathf.Abs(longest * unit * 0.6f * s.x), h = Mathf.Abs(lines.Length * unit * s.y);
			Vector3 c = new Vector3(pos.x + w * 0.5f, pos.y - h * 0.5f, pos.z);
			return new Bounds(c, new Vector3(w, h, 0f));
		}
	}
}
