// Stand-in for UnityEngine.Physics, Ray, RaycastHit and LayerMask: rays hit enabled BoxColliders on active objects.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		internal float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { LayerMask m; m.value = v; return m; }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, -1); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			// Only BoxColliders are tested in this stub, where Unity tests every collider type.
			foreach (BoxCollider c in Object.FindObjectsOfType(typeof(BoxCollider))) {
				if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float d;
				if (hitBox(c.bounds, ray, out d) && d <= distance && (!found || d < hitInfo.distance)) {
					found = true;
					hitInfo.collider = c;
					hitInfo.distance = d;
				}
			}
			return found;
		}

		static bool hitBox(Bounds b, Ray r, out float dist)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 lo = b.min, hi = b.max;
			for (int i = 0; i < 3; i++) {
				float o = i == 0 ? r.origin.x : (i == 1 ? r.origin.y : r.origin.z);
				float d = i == 0 ? r.direction.x : (i == 1 ? r.direction.y : r.direction.z);
				float l = i == 0 ? lo.x : (i == 1 ? lo.y : lo.z);
				float h = i == 0 ? hi.x : (i == 1 ? hi.y : hi.z);
				if (Mathf.Abs(d) < 1e-9f) {
					if (o < l || o > h) { dist = 0f; return false; }
					continue;
				}
				float t1 = (l - o) / d, t2 = (h - o) / d;
				tmin = System.Math.Max(tmin, System.Math.Min(t1, t2));
				tmax = System.Math.Min(tmax, System.Math.Max(t1, t2));
			}
			// A ray that starts inside a box hits it at distance 0 here, while Unity does not
			// detect a collider that contains the ray's origin.
			dist = System.Math.Max(tmin, 0f);
			return tmax >= dist;
		}
	}
}
