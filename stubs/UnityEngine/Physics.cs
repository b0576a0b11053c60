// Stand-in for UnityEngine.Physics, Collider, BoxCollider, Ray, RaycastHit and LayerMask (Unity
// engine): no collision response; shapes are boxes (unrotated) in world space, scaled by lossyScale;
// overlapping colliders get OnTriggerEnter/OnTriggerExit each frame; rays hit colliders on the mask's layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// Half extents of the shape's world box.
		internal virtual Vector3 Half { get { return Vector3.zero; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override Vector3 Half
		{
			get {
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
			}
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public float distance;
		public Collider collider;
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Walls", "Security", "Tiles" };
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int mask) { return new LayerMask { value = mask }; }

		public static int NameToLayer(string layerName)
		{
			int i = Array.IndexOf(names, layerName);
			return string.IsNullOrEmpty(layerName) ? -1 : i;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		struct Shape { public Collider c; public Vector3 centre, half; }

		static List<Shape> Shapes(int mask)
		{
			var list = new List<Shape>();
			foreach (GameObject go in Host.objects.ToArray()) {
				if (go.destroyed || !go.activeInHierarchy || (mask & (1 << go.layer)) == 0) continue;
				foreach (Component comp in go.components) {
					Collider c = comp as Collider;
					if (c != null && c.enabled && !c.destroyed)
						list.Add(new Shape { c = c, centre = c.transform.position, half = c.Half });
				}
			}
			return list;
		}

		static bool Overlap(Shape a, Shape b)
		{
			Vector3 d = b.centre - a.centre;
			return Math.Abs(d.x) < a.half.x + b.half.x && Math.Abs(d.y) < a.half.y + b.half.y && Math.Abs(d.z) < a.half.z + b.half.z;
		}

		// Sends OnTriggerEnter for pairs that began to overlap and OnTriggerExit for pairs that stopped,
		// to the behaviours of both objects.
		internal static void UpdateTriggers()
		{
			List<Shape> shapes = Shapes(-1);
			var now = new HashSet<(Collider, Collider)>();
			var entered = new List<(Collider, Collider)>();
			for (int i = 0; i < shapes.Count; i++)
				for (int j = i + 1; j < shapes.Count; j++) {
					Collider a = shapes[i].c, b = shapes[j].c;
					// Colliders of one object, or of an object and its parts, do not trigger each other.
					if (!Overlap(shapes[i], shapes[j]) || a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform)) continue;
					now.Add((a, b));
					now.Add((b, a));
					if (!touching.Contains((a, b))) entered.Add((a, b));
				}
			var exited = new List<(Collider, Collider)>();
			foreach (var p in touching)
				if (!now.Contains(p) && !exited.Contains((p.Item2, p.Item1))) exited.Add(p);
			touching = now;
			foreach (var p in entered) Tell(p.Item1, p.Item2, "OnTriggerEnter");
			foreach (var p in exited)
				if (Object.Alive(p.Item1) && Object.Alive(p.Item2) && p.Item1.go.activeInHierarchy && p.Item2.go.activeInHierarchy)
					Tell(p.Item1, p.Item2, "OnTriggerExit");
		}

		static void Tell(Collider a, Collider b, string message)
		{
			Send(a.go, b, message);
			Send(b.go, a, message);
		}

		static void Send(GameObject go, Collider other, string message)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && ((Behaviour)c).awoken && !c.destroyed) Host.Send((Behaviour)c, message, other);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (Shape s in Shapes(layerMask)) {
				float t;
				if (!Hit(ray, s, out t) || t > distance || (any && t >= hitInfo.distance)) continue;
				any = true;
				hitInfo = new RaycastHit { collider = s.c, distance = t };
			}
			return any;
		}

		// Distance along the ray to the shape's surface; a ray starting inside a shape does not hit it.
		static bool Hit(Ray ray, Shape s, out float t)
		{
			t = 0;
			Vector3 o = ray.origin - s.centre, d = ray.direction;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { s.half.x, s.half.y, s.half.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(ds[i]) < 1e-9f) {
					if (Math.Abs(os[i]) > hs[i]) return false;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > tmin) tmin = t1;
				tmax = Math.Min(tmax, t2);
			}
			if (tmin > tmax || tmin < 0) return false;
			t = tmin;
			return true;
		}
	}
}
