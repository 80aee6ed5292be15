// Stand-ins for Unity's Bounds, Ray, RaycastHit and Plane, written from src/'s calls.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 min, max;

		public Vector3 size { get { return max - min; } }
		public Vector3 center { get { return (min + max) * 0.5f; } }

		public void Encapsulate(Vector3 p)
		{
			min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
			max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;

		public Collider collider { get; internal set; }
		/// <summary>
		/// This is always the collider's transform here; Unity gives the attached Rigidbody's
		/// transform when the hit collider has one.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 normal, float d) { this.normal = normal.normalized; distance = d; }

		public bool Raycast(Ray ray, out float enter)
		{
			float v = Vector3.Dot(ray.direction, normal);
			if (Math.Abs(v) < 1e-6f)
			{
				enter = 0;
				return false;
			}
			enter = (-Vector3.Dot(ray.origin, normal) - distance) / v;
			return enter > 0;
		}
	}
}
