// Stand-in for UnityEngine.Renderer and MeshRenderer: bounds are the text box of a TextMesh, else a unit box scaled at the position.
// As in Unity, a copy shares its original's material until its own `material` is first asked for.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material _material;
		[System.NonSerialized] bool ownMaterial;

		public Material material
		{
			get
			{
				if (!ownMaterial) { _material = _material == null ? new Material() : _material.copy(); ownMaterial = true; }
				return _material;
			}
			set { _material = value; ownMaterial = true; }
		}
		public Material sharedMaterial { get { return _material ?? material; } set { _material = value; } }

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
