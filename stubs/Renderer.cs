// Stand-in for UnityEngine.Renderer and MeshRenderer: bounds are the text box of a TextMesh, else a unit box scaled at the position.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material _material;

		public Material material { get { if (_material == null) _material = new Material(); return _material; } set { _material = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }

		public Bounds bounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				if (text != null) return text.textBounds();
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
