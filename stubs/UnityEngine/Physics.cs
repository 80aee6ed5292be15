// Stand-ins for Unity's Physics (ray picking against box colliders), Collider, BoxCollider, MeshCollider and Rigidbody, written from src/'s calls.
using System;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit { distance = distance };
			bool found = false;
			// Only box colliders are hit, as world-aligned boxes ignoring rotation; Unity tests
			// every collider shape with its rotation.
			foreach (BoxCollider c in Object.FindObjectsOfType(typeof(BoxCollider)))
			{
				if (!c.enabled || !c.gameObject.activeInHierarchy)
					continue;
				Vector3 scale = c.transform.lossyScale;
				Vector3 center = c.transform.position + Vector3.Scale(c.center, scale);
				Vector3 half = Vector3.Scale(c.size, scale) * 0.5f;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				int axis = 0;
				for (int i = 0; i < 3; i++)
				{
					float o = Get(ray.origin, i), d = Get(ray.direction, i), lo = Get(center, i) - Math.Abs(Get(half, i)), hi = Get(center, i) + Math.Abs(Get(half, i));
					if (Math.Abs(d) < 1e-9f)
					{
						if (o < lo || o > hi)
							tmax = float.NegativeInfinity;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					if (t1 > t2)
						(t1, t2) = (t2, t1);
					if (t1 > tmin)
					{
						tmin = t1;
						axis = i;
					}
					tmax = Math.Min(tmax, t2);
				}
				if (tmin > tmax || tmin < 0 || tmin > hit.distance)
					continue;
				Vector3 n = Vector3.zero;
				if (axis == 0) n.x = -Math.Sign(ray.direction.x); else if (axis == 1) n.y = -Math.Sign(ray.direction.y); else n.z = -Math.Sign(ray.direction.z);
				hit = new RaycastHit { point = ray.GetPoint(tmin), normal = n, distance = tmin, collider = c };
				found = true;
			}
			return found;
		}

		static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;

		/// <summary>
		/// The rotation is set at once; Unity applies it at the next physics step.
		/// </summary>
		public void MoveRotation(Quaternion rot) { rotation = rot; }
	}
}
