// Stand-in for UnityEngine.Collider and BoxCollider (world box from position, center and lossy scale).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 box = Vector3.Scale(size, s);
				return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(Mathf.Abs(box.x), Mathf.Abs(box.y), Mathf.Abs(box.z)));
			}
		}
	}
}
