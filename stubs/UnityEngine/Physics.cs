// Part of the headless stand-in for the Unity engine (UnityEngine), not Unity's code:
// colliders, the raycast against BoxColliders, and cameras whose projections agree both ways.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		/// <summary>
		/// Only BoxCollider overrides this, so in this stub a ray never hits any other kind of
		/// collider, while Unity also hits sphere, capsule and mesh colliders.
		/// </summary>
		internal virtual bool Raycast(Ray ray, float maxDistance, out float distance) { distance = 0f; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 w = transform.TransformPoint(corner);
					min = Vector3.Min(min, w); max = Vector3.Max(max, w);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		// The ray is taken into the box's local space, where the box is axis-aligned; the ray
		// parameter stays the world distance because the local direction is the mapped unit step.
		internal override bool Raycast(Ray ray, float maxDistance, out float distance)
		{
			distance = 0f;
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float tNear = float.MinValue, tFar = float.MaxValue;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = o[axis], da = d[axis];
				if (Mathf.Abs(da) < 1e-9f)
				{
					if (oa < min[axis] || oa > max[axis]) return false;
					continue;
				}
				float t1 = (min[axis] - oa) / da, t2 = (max[axis] - oa) / da;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				tNear = Mathf.Max(tNear, t1); tFar = Mathf.Min(tFar, t2);
				if (tNear > tFar) return false;
			}
			if (tFar < 0f) return false;
			distance = Mathf.Max(tNear, 0f);
			return distance <= maxDistance;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (var g in Engine.SceneObjects())
			{
				if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
				foreach (var c in g.GetComponents<Collider>())
				{
					float d;
					if (c.enabled && c.Raycast(ray, distance, out d))
						hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d });
				}
			}
			// Hits come back sorted nearest first here, whereas Unity's RaycastAll makes no
			// promise about the order of its hits.
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}

	/// <summary>Orthographic or perspective; viewport and screen points map to the world and back the same way.</summary>
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public int cullingMask = ~0;

		public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
		/// <summary>
		/// Aspect always comes from the fixed screen size and cannot be assigned, whereas Unity's
		/// Camera.aspect can be set.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }

		private float HalfHeight(float z) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			if (h == 0f) return new Vector3(0.5f, 0.5f, l.z);
			return new Vector3(l.x / (h * aspect) * 0.5f + 0.5f, l.y / h * 0.5f + 0.5f, l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Vector3 l = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * l;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }

		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : origin - transform.position;
			return new Ray(origin, dir);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}
}
