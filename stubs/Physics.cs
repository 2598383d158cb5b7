// Stand-in for the Unity engine: box colliders as axis-aligned boxes, triggers and ray casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal void WorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			Vector3 h = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			min = c - h;
			max = c + h;
		}
	}

	/// <summary>Marks an object that takes part in trigger checks.</summary>
	public class Rigidbody : Component { }

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class LayerMask
	{
		public static int NameToLayer(string layerName) { return Array.IndexOf(Host.layers, layerName); }
	}

	public static class Physics
	{
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		static List<BoxCollider> LiveColliders()
		{
			// Only box colliders take part in ray casts and triggers here; Unity handles every
			// collider shape.
			return Host.Live().SelectMany(g => g.components.OfType<BoxCollider>()).Where(c => c.enabled).ToList();
		}

		/// <summary>Nearest non-trigger collider on a layer of the mask hit by the ray, from outside.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			Vector3 d = direction.normalized;
			foreach (BoxCollider c in LiveColliders())
			{
				// Triggers are always skipped here; Unity's default settings let ray casts hit
				// triggers.
				if (c.isTrigger || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
				c.WorldBox(out Vector3 min, out Vector3 max);
				float t;
				if (!Slab(origin, d, min, max, out t) || t > maxDistance || (found && t >= hitInfo.distance)) continue;
				found = true;
				hitInfo = new RaycastHit { point = origin + d * t, distance = t, collider = c };
			}
			return found;
		}

		static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
		{
			float near = 0, far = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			bool inside = true;
			for (int i = 0; i < 3; i++)
			{
				if (os[i] < mins[i] || os[i] > maxs[i]) inside = false;
				if (Math.Abs(ds[i]) < 1e-8f)
				{
					if (os[i] < mins[i] || os[i] > maxs[i]) { t = 0; return false; }
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			t = near;
			return !inside && near <= far;
		}

		static bool HasBody(Component c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
				if (t.GetComponent<Rigidbody>() != null) return true;
			return false;
		}

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			a.WorldBox(out Vector3 amin, out Vector3 amax);
			b.WorldBox(out Vector3 bmin, out Vector3 bmax);
			return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
		}

		internal static void Reset() { touching.Clear(); }

		/// <summary>Sends OnTriggerEnter/OnTriggerExit for pairs that began or ended to overlap.</summary>
		internal static void CheckTriggers()
		{
			List<BoxCollider> cols = LiveColliders();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					BoxCollider a = cols[i], b = cols[j];
					if ((a.isTrigger || b.isTrigger) && (HasBody(a) || HasBody(b)) && Overlap(a, b)) now.Add((a, b));
				}
			// OnTriggerStay is never sent here; Unity sends it every physics step while a pair
			// overlaps.
			var begun = now.Where(p => !touching.Contains(p)).ToList();
			var ended = touching.Where(p => !now.Contains(p) && cols.Contains(p.Item1) && cols.Contains(p.Item2)).ToList();
			touching = now;
			foreach (var p in begun) Pair(p, "OnTriggerEnter");
			foreach (var p in ended) Pair(p, "OnTriggerExit");
		}

		static void Pair((BoxCollider, BoxCollider) p, string message)
		{
			Tell(p.Item1, p.Item2, message);
			Tell(p.Item2, p.Item1, message);
		}

		static void Tell(Collider self, Collider other, string message)
		{
			foreach (MonoBehaviour mb in self.gameObject.components.OfType<MonoBehaviour>().ToList())
				Host.Send(mb, message, other, true);
		}
	}
}
