// Stand-in for UnityEngine.Font.
namespace UnityEngine
{
	public class Font : Object
	{
		public Material material = new Material();
	}
}
