// Stand-in for UnityEngine.Font and FontStyle.
namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class Font : Object
	{
		public Material material = new Material();
		public int fontSize;
	}
}
