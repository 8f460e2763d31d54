// Stand-in for the Unity engine's physics (UnityEngine): sphere colliders, raycasts and a plain swept
// rigidbody step for running the game's scripts outside Unity; not the engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider != null ? collider.transform : null;
	}

	public class Collision
	{
		public GameObject gameObject { get; }
		public Collider collider { get; }
		internal Collision(GameObject g, Collider c) { gameObject = g; collider = c; }
	}

	// Every collider is a sphere; scale is ignored.
	public class Collider : Component
	{
		internal float r = 0.5f;
		internal Vector3 c;
		public bool isTrigger;
		public bool enabled = true;
		internal Vector3 W => transform.TransformPoint(c);
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Hit(ray.origin, ray.direction, maxDistance, out hitInfo);
		// A ray starting inside the sphere misses it.
		internal bool Hit(Vector3 o, Vector3 d, float max, out RaycastHit h)
		{
			h = default;
			Vector3 w = W, m = o - w;
			float cc = m.sqrMagnitude - r * r, b = Vector3.Dot(m, d), disc = b * b - cc;
			if (cc <= 0 || d == Vector3.zero || b > 0 || disc < 0) return false;
			float t = -b - Mathf.Sqrt(disc);
			if (t > max) return false;
			h.point = o + d * t; h.normal = (h.point - w).normalized; h.distance = t; h.collider = this;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius { get => r; set => r = value; }
		public Vector3 center { get => c; set => c = value; }
	}

	public class Rigidbody : Component
	{
		Vector3 v;
		bool rest, swept;
		HashSet<Collider> touch = new HashSet<Collider>();
		public bool isKinematic, useGravity = true;
		public Vector3 velocity { get => v; set { v = value; rest = false; } }
		internal override void Fix(Dictionary<object, object> map) { touch = new HashSet<Collider>(); swept = false; }

		internal void Move(float dt)
		{
			if (rest) return;
			if (useGravity) v.y -= 9.81f * dt;
			var me = GetComponent<SphereCollider>();
			float br = me != null && me.enabled ? me.r : 0, L = (v * dt).magnitude;
			Vector3 p0 = me != null ? me.W : transform.position, dir = v.normalized;
			var cols = Physics.All().Where(k => k != me && !Own(k)).ToList();
			if (!swept) { swept = true; foreach (var k in cols) if (Over(k, p0, br)) touch.Add(k); }
			var hits = new List<(float t, Collider k)>();
			foreach (var k in cols)
				if (!touch.Contains(k))
				{
					float t = Sweep(p0, dir, L, k.W, k.r + br);
					if (t >= 0) hits.Add((t, k));
				}
			// Moves first, to the end or to the first solid contact, then sends the messages in order.
			hits = hits.OrderBy(h => h.t).ToList();
			bool Trig(Collider k) => k.isTrigger || me != null && me.isTrigger;
			int stop = hits.FindIndex(h => !Trig(h.k));
			// A solid contact stops the body dead and leaves it at rest until velocity is set
			// again, with none of the bounce or slide Unity's solver gives.
			if (stop >= 0) { hits.RemoveRange(stop + 1, hits.Count - stop - 1); L = hits[stop].t; v = Vector3.zero; rest = true; }
			transform.position += dir * L;
			// Only the Enter messages are raised, while Unity also sends the Stay and Exit
			// messages.
			foreach (var (_, k) in hits)
			{
				if (dead || !gameObject.activeInHierarchy) break;
				if (k.dead || !k.enabled || !k.gameObject.activeInHierarchy) continue;
				touch.Add(k);
				bool tr = Trig(k);
				Host.SendAll(gameObject, tr ? "OnTriggerEnter" : "OnCollisionEnter", tr ? k : new Collision(k.gameObject, k));
				Host.SendAll(k.gameObject, tr ? "OnTriggerEnter" : "OnCollisionEnter", tr ? me : new Collision(gameObject, me));
			}
			Vector3 p1 = me != null ? me.W : transform.position;
			touch.RemoveWhere(k => k.dead || !Over(k, p1, br + 1e-3f));
		}

		bool Own(Collider k) { for (var t = k.transform; t != null; t = t.parent) if (t == transform) return true; return false; }
		static bool Over(Collider k, Vector3 p, float br) => (k.W - p).magnitude <= k.r + br;
		// First distance along the segment where the point comes within R of the centre, or -1.
		static float Sweep(Vector3 p, Vector3 d, float L, Vector3 c, float R)
		{
			Vector3 m = p - c;
			float cc = m.sqrMagnitude - R * R, b = Vector3.Dot(m, d), disc = b * b - cc;
			if (cc <= 0) return 0;
			if (L <= 0 || b > 0 || disc < 0) return -1;
			float t = -b - Mathf.Sqrt(disc);
			return t <= L ? t : -1;
		}
	}

	public static class Physics
	{
		internal static List<Collider> All() => Host.Live().SelectMany(g => g.comps).OfType<Collider>().Where(k => k.enabled).ToList();
		static bool In(Collider k, int mask) => (mask & 1 << k.gameObject.layer) != 0;

		/// <summary>
		/// The default mask of -1 includes every layer, whereas Unity's default,
		/// DefaultRaycastLayers, leaves out the Ignore Raycast layer.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			hitInfo = default;
			bool any = false;
			foreach (var k in All())
				if (In(k, layerMask) && k.Hit(ray.origin, ray.direction, maxDistance, out var h) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
			return any;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
			=> Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
			=> All().Where(k => In(k, layerMask) && (k.W - position).magnitude <= k.r + radius).ToArray();

		/// <summary>
		/// Runs once per frame with that frame's deltaTime, unlike Unity, which steps physics on a
		/// fixed timestep that can run several times or not at all in one frame.
		/// </summary>
		internal static void Step()
		{
			float dt = Time.deltaTime;
			if (dt <= 0) return;
			foreach (var b in Host.Live().SelectMany(g => g.comps).OfType<Rigidbody>().ToList())
				if (!b.dead && !b.isKinematic && b.gameObject.activeInHierarchy) b.Move(dt);
		}
	}
}
