// Stand-in for the Unity engine (UnityEngine): a plain object model, frame loop and scene loader that let the
// game's scripts run outside Unity; not the engine. Host is the non-Unity side the example and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal int id = ++Host.ids;
		internal bool dead;
		string nm;
		public virtual string name { get => nm; set => nm = value; }
		public int GetInstanceID() => id;
		public static bool operator ==(Object a, Object b) => a is null || b is null ? (a is null || a.dead) && (b is null || b.dead) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().Name + ")";
		internal Object Dup() { var o = (Object)MemberwiseClone(); o.id = ++Host.ids; return o; }

		public static Object Instantiate(Object original) => Host.Clone(original, false, default, default);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Clone(original, true, position, rotation);
		/// <summary>
		/// Outside a Host frame a zero delay destroys at once, unlike Unity, which always delays
		/// destruction until after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj, float t = 0)
		{
			if (obj is null) return;
			if (t <= 0 && !Host.inFrame) Host.Kill(obj);
			else Host.dq.Add((obj, Time.time + t));
		}
		public static void DontDestroyOnLoad(Object o)
		{
			var g = o as GameObject ?? (o as Component)?.gameObject;
			if (g != null) g.transform.root.gameObject.kept = true;
		}
		public static T[] FindObjectsOfType<T>() where T : Object => Host.Live().SelectMany(g => g.comps).OfType<T>().ToArray();
		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool prefab, kept, act = true;
		public string tag = "Untagged";
		public int layer;
		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			tr = new Transform { gameObject = this };
			comps.Add(tr);
			Host.all.Add(this);
		}
		public Transform transform => tr;
		public bool activeSelf => act;
		public bool activeInHierarchy { get { for (var t = tr; t != null; t = t.par) if (!t.gameObject.act) return false; return true; } }
		internal bool IsPrefab { get { for (var t = tr; t != null; t = t.par) if (t.gameObject.prefab) return true; return false; } }
		/// <summary>
		/// No OnEnable or OnDisable message is sent, here or by any other part of this stub, unlike
		/// Unity; activating only runs Awake on behaviours not yet woken.
		/// </summary>
		public void SetActive(bool v) { act = v; if (v) Host.Wake(this); }
		public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
		public T[] GetComponentsInChildren<T>()
		{
			var l = new List<T>();
			void Walk(Transform t)
			{
				if (!t.gameObject.activeInHierarchy) return;
				l.AddRange(t.gameObject.comps.OfType<T>());
				foreach (var k in t.kids) Walk(k);
			}
			Walk(tr);
			return l.ToArray();
		}
		public T AddComponent<T>() where T : Component
		{
			var c = (T)Activator.CreateInstance(typeof(T), true);
			c.gameObject = this;
			if (c is RectTransform rt)
			{
				// It takes the place of the plain Transform, keeping parent and children.
				rt.lp = tr.lp; rt.lr = tr.lr; rt.ls = tr.ls; rt.par = tr.par; rt.kids = tr.kids;
				if (tr.par != null) tr.par.kids[tr.par.kids.IndexOf(tr)] = rt;
				foreach (var k in rt.kids) k.par = rt;
				comps[comps.IndexOf(tr)] = rt;
				tr.dead = true;
				tr = rt;
				return c;
			}
			comps.Add(c);
			if (c is MonoBehaviour b) Host.TryAwake(b);
			return c;
		}
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Live().Where(g => g.tag == tag).ToArray();
		public static GameObject Find(string name) => Host.Live().FirstOrDefault(g => g.name == name);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public bool CompareTag(string t) => gameObject.tag == t;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		internal virtual void Fix(Dictionary<object, object> map) { }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { b = this, e = routine };
			if (Host.Step(c)) Host.cos.Add(c);
			return c;
		}
		public void Invoke(string methodName, float time) => Host.invs.Add((this, methodName, Time.time + time));
		public bool IsInvoking(string methodName) => Host.invs.Any(i => i.b == this && i.m == methodName);
		public void CancelInvoke(string methodName) => Host.invs.RemoveAll(i => i.b == this && i.m == methodName);
		// Points references into the copied tree at the copy; arrays and lists are copied.
		internal override void Fix(Dictionary<object, object> map)
		{
			awoken = started = false;
			object M(object v) => v is Object o && map.TryGetValue(o, out var n) ? n : v;
			for (var t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var v = f.GetValue(this);
					if (v is Object) f.SetValue(this, M(v));
					else if (v is Array a)
					{
						a = (Array)a.Clone();
						for (int i = 0; i < a.Length; i++) a.SetValue(M(a.GetValue(i)), i);
						f.SetValue(this, a);
					}
					else if (v is IList l && v.GetType().IsGenericType)
					{
						var n = (IList)Activator.CreateInstance(v.GetType());
						foreach (var e in l) n.Add(M(e));
						f.SetValue(this, n);
					}
					else if (v is Events.UnityEvent u) f.SetValue(this, u.Copy(map));
				}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform par;
		internal List<Transform> kids = new List<Transform>();
		public Vector3 localPosition { get => lp; set => lp = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 position { get => par == null ? lp : par.TransformPoint(lp); set => lp = par == null ? value : par.InverseTransformPoint(value); }
		public Quaternion rotation { get => par == null ? lr : par.rotation * lr; set => lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		/// <summary>
		/// Unity's up setter sets the rotation to FromToRotation(Vector3.up, value) alone, while
		/// this stub turns the current rotation, so the turn about the new up axis is kept.
		/// </summary>
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(up, value) * rotation; }
		public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
		public Transform parent { get => par; set => SetParent(value); }
		public Transform root { get { var t = this; while (t.par != null) t = t.par; return t; } }
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 wp = position; Quaternion wr = rotation;
			par?.kids.Remove(this);
			par = p;
			p?.kids.Add(this);
			if (worldPositionStays) { position = wp; rotation = wr; }
			Host.Wake(gameObject);
		}
		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(ls, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(ls.x == 0 ? 0 : v.x / ls.x, ls.y == 0 ? 0 : v.y / ls.y, ls.z == 0 ? 0 : v.z / ls.z);
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Vector3 p) { if (p != position) rotation = Quaternion.LookRotation(p - position); }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get => lp; set => lp = new Vector3(value.x, value.y, lp.z); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float s;
		public WaitForSeconds(float seconds) { s = seconds; }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour b;
		internal IEnumerator e;
		internal object w;
		internal float until;
		internal int f;
		internal bool done;
	}
	public class AsyncOperation : YieldInstruction
	{
		internal int scene, f;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	// The non-Unity side: scenes, frames, prefabs and what the game asked of the outside world.
	public static class Host
	{
		internal static int ids, frame;
		internal static bool inFrame, building;
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
		internal static readonly List<(Object o, float t)> dq = new List<(Object, float)>();
		internal static readonly List<(MonoBehaviour b, string m, float t)> invs = new List<(MonoBehaviour, string, float)>();
		internal static readonly List<Coroutine> cos = new List<Coroutine>();
		internal static readonly List<AsyncOperation> ops = new List<AsyncOperation>();
		internal static int pend = -1;
		static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		static readonly Dictionary<(Type, string), MethodInfo> mc = new Dictionary<(Type, string), MethodInfo>();
		public static readonly List<string> OpenedURLs = new List<string>();
		public static readonly List<string> PlayedClips = new List<string>();

		public static void RegisterScene(int index, string name, Action build) => scenes[index] = (name, build);

		public static GameObject Prefab(GameObject go) { go.prefab = true; return go; }

		public static void Reset()
		{
			foreach (var g in all) { g.dead = true; foreach (var c in g.comps) c.dead = true; }
			all.Clear(); pending.Clear(); dq.Clear(); invs.Clear(); cos.Clear(); ops.Clear();
			pend = -1; inFrame = building = false;
			Time.time = Time.deltaTime = 0; Time.timeScale = 1;
			Input.SetMouse(false, 0, 0); Input.SetTouches();
			Application.platform = RuntimePlatform.WindowsEditor;
			Application.loadedLevel = -1; Application.loadedLevelName = "";
			Screen.width = 1280; Screen.height = 720;
			OpenedURLs.Clear(); PlayedClips.Clear();
			Soomla.Store.SoomlaStore.Reset();
		}

		public static void Frame(float seconds)
		{
			inFrame = true; frame++;
			Time.deltaTime = seconds * Time.timeScale; Time.time += Time.deltaTime;
			// Unlike Unity, a frame sends no FixedUpdate, so code placed in FixedUpdate never runs
			// here.
			foreach (var b in Behaviours()) if (!b.started && Ok(b)) { b.started = true; Send(b, "Start"); }
			Physics.Step();
			foreach (var b in Behaviours()) if (b.started && Ok(b)) Send(b, "Update");
			foreach (var i in invs.Where(i => i.t <= Time.time).OrderBy(i => i.t).ToList())
			{
				if (i.b.dead) { invs.Remove(i); continue; }
				if (!i.b.gameObject.activeInHierarchy || !invs.Remove(i)) continue;
				Send(i.b, i.m);
			}
			cos.RemoveAll(c => c.done || c.b.dead);
			foreach (var c in cos.ToList())
				if (!c.done && !c.b.dead && c.b.gameObject.activeInHierarchy && frame > c.f
					&& (c.w is WaitForSeconds ? Time.time >= c.until : !(c.w is AsyncOperation a) || a.isDone)
					&& !Step(c)) c.done = true;
			foreach (var b in Behaviours()) if (b.started && Ok(b)) Send(b, "LateUpdate");
			for (int i; (i = dq.FindIndex(d => d.t <= Time.time)) >= 0;) { var o = dq[i].o; dq.RemoveAt(i); Kill(o); }
			foreach (var op in ops.ToList())
				if (frame > op.f)
				{
					op.progress = 0.9f;
					if (!op.allowSceneActivation) continue;
					ops.Remove(op);
					Load(op.scene);
					op.progress = 1; op.isDone = true;
				}
			while (pend >= 0) { int p = pend; pend = -1; Load(p); }
			inFrame = false;
		}

		internal static IEnumerable<GameObject> Live() => all.Where(g => !g.dead && !g.IsPrefab && g.activeInHierarchy).ToList();
		static List<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.comps).OfType<MonoBehaviour>().ToList();
		static bool Ok(MonoBehaviour b) => !b.dead && b.enabled && b.awoken && b.gameObject.activeInHierarchy;

		internal static void Send(MonoBehaviour b, string msg, object arg = null)
		{
			var t = b.GetType();
			if (!mc.TryGetValue((t, msg), out var m))
			{
				for (var k = t; k != null && m == null; k = k.BaseType)
					m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == msg && x.GetParameters().Length <= 1);
				mc[(t, msg)] = m;
			}
			if (m == null) return;
			try
			{
				if (m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null) is IEnumerator e) b.StartCoroutine(e);
			}
			catch (TargetInvocationException x) { Console.Error.WriteLine(x.InnerException); }
		}

		// Sends a physics message to the behaviours of g while it stays alive and active.
		internal static void SendAll(GameObject g, string msg, object arg)
		{
			foreach (var b in g.comps.OfType<MonoBehaviour>().ToList())
				if (!g.dead && g.activeInHierarchy && !b.dead && b.enabled) Send(b, msg, arg);
		}

		internal static bool Step(Coroutine c)
		{
			try
			{
				if (!c.e.MoveNext()) return false;
			}
			catch (Exception x) { Console.Error.WriteLine(x); return false; }
			c.w = c.e.Current;
			if (c.w is WaitForSeconds s) c.until = Time.time + s.s;
			c.f = frame;
			return true;
		}

		internal static void TryAwake(MonoBehaviour b)
		{
			if (building) { pending.Add(b); return; }
			if (b.awoken || b.dead || b.gameObject.IsPrefab || !b.gameObject.activeInHierarchy) return;
			b.awoken = true;
			Send(b, "Awake");
		}

		internal static void Wake(GameObject g)
		{
			if (building || !g.activeInHierarchy) return;
			foreach (var b in g.GetComponentsInChildren<MonoBehaviour>()) TryAwake(b);
		}

		internal static Object Clone(Object o, bool at, Vector3 p, Quaternion r)
		{
			var src = o as GameObject ?? (o as Component)?.gameObject;
			if (src is null)
			{
				return o.Dup();
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var made = new List<Component>();
			GameObject Copy(GameObject s, Transform parent)
			{
				var g = (GameObject)s.Dup();
				g.prefab = g.kept = false; g.comps = new List<Component>();
				map[s] = g;
				foreach (var c in s.comps)
				{
					var k = (Component)c.Dup();
					k.gameObject = g;
					map[c] = k; g.comps.Add(k); made.Add(k);
					if (k is Transform t)
					{
						g.tr = t; t.par = parent; t.kids = new List<Transform>();
						parent?.kids.Add(t);
					}
				}
				all.Add(g);
				foreach (var ch in s.tr.kids) Copy(ch.gameObject, g.tr);
				return g;
			}
			var root = Copy(src, null);
			root.tr.lp = at ? p : src.tr.position;
			root.tr.lr = at ? r : src.tr.rotation;
			foreach (var c in made) c.Fix(map);
			foreach (var b in made.OfType<MonoBehaviour>()) TryAwake(b);
			return (Object)map[o];
		}

		internal static void Kill(Object o)
		{
			if (o.dead) return;
			if (o is Transform t) o = t.gameObject;
			if (o is GameObject g)
			{
				foreach (var b in g.comps.OfType<MonoBehaviour>().ToList()) if (b.awoken) Send(b, "OnDestroy");
				foreach (var k in g.tr.kids.ToList()) Kill(k.gameObject);
				g.dead = true;
				foreach (var c in g.comps) c.dead = true;
				g.tr.par?.kids.Remove(g.tr);
				all.Remove(g);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
				c.dead = true;
				c.gameObject.comps.Remove(c);
			}
			else o.dead = true;
		}

		internal static int Scene(string name)
		{
			foreach (var s in scenes) if (s.Value.name == name) return s.Key;
			throw new ArgumentException("Scene not registered: " + name);
		}

		internal static (string name, Action build) Get(int i) => scenes.TryGetValue(i, out var s) ? s : throw new ArgumentException("Scene not registered: " + i);

		internal static void Load(int i)
		{
			var s = Get(i);
			Application.loadedLevel = i; Application.loadedLevelName = s.name;
			foreach (var g in all.ToList()) if (!g.dead && g.tr.par == null && !g.kept) Kill(g);
			building = true;
			try { s.build(); }
			finally { building = false; }
			var p = pending.ToList();
			pending.Clear();
			foreach (var b in p) TryAwake(b);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
		public static int targetFrameRate { get; set; } = -1;
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// Records the URL in Host.OpenedURLs instead of opening it, as Unity would.
		/// </summary>
		public static void OpenURL(string url) => Host.OpenedURLs.Add(url);
		public static void LoadLevel(int index)
		{
			Host.Get(index);
			if (Host.inFrame) Host.pend = index;
			else Host.Load(index);
		}
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation { scene = Host.Scene(name), f = Host.frame };
			Host.ops.Add(op);
			return op;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public enum TouchPhase { Began, Moved, Ended = 3, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static bool m0;
		static float mx, my;
		static Touch[] ts = new Touch[0];
		public static void SetMouse(bool button0Held, float axisX, float axisY) { m0 = button0Held; mx = axisX; my = axisY; }
		public static void SetTouches(params Touch[] touches) { ts = touches; }
		public static bool GetMouseButton(int button) => button == 0 && m0;
		/// <summary>
		/// An unknown axis name gives 0 here, unlike Unity, which throws an ArgumentException for
		/// an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) => axisName == "Mouse X" ? mx : axisName == "Mouse Y" ? my : 0;
		public static int touchCount => ts.Length;
		public static Touch[] touches => (Touch[])ts.Clone();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default) { }
	}

	public static class Random
	{
		static System.Random r = new System.Random();
		public static void InitState(int seed) { r = new System.Random(seed); }
		public static int Range(int min, int max) => min < max ? r.Next(min, max) : min;
		/// <summary>
		/// NextDouble stays below 1, so max is never returned, unlike Unity's float Range, where
		/// max is inclusive.
		/// </summary>
		public static float Range(float min, float max) => min + (max - min) * (float)r.NextDouble();
		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1);
				return v;
			}
		}
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text, string name = "") { this.text = text; this.name = name; }
	}

	public static class Resources
	{
		static string P(string path) => Path.Combine(AppContext.BaseDirectory, "Resources", path);
		static TextAsset Read(string f) => new TextAsset(File.ReadAllText(f), Path.GetFileNameWithoutExtension(f));
		/// <summary>
		/// Only .txt files in a Resources folder beside the program are read, as TextAsset, and
		/// anything else gives null, unlike Unity, which loads any asset type from the project's
		/// Resources folders.
		/// </summary>
		public static Object Load(string path) => File.Exists(P(path) + ".txt") ? Read(P(path) + ".txt") : null;
		public static Object[] LoadAll(string path) => Directory.Exists(P(path))
			? Directory.GetFiles(P(path), "*.txt").OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal).Select(Read).ToArray<Object>()
			: new Object[0];
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for the life of the process, unlike Unity, which stores them
		/// on the device between runs.
		/// </summary>
		static readonly Dictionary<string, object> d = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) => d.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => d.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => d.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => d[key] = value;
		public static void SetString(string key, string value) => d[key] = value;
		public static void DeleteAll() => d.Clear();
	}

	public sealed class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public sealed class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public void Play() => Rec(clip);
		/// <summary>
		/// Play records only the clip name, and Stop, Pause and UnPause do nothing, unlike Unity's
		/// AudioSource, which drives real playback.
		/// </summary>
		public void Stop() { }
		public void Pause() { }
		public void UnPause() { }
		public void PlayOneShot(AudioClip clip) => Rec(clip);
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Rec(clip);
		static void Rec(AudioClip c) { if (c != null) Host.PlayedClips.Add(c.name); }
	}

	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		float t0;
		public bool applyRootMotion;
		// Host side: the state last played and the game time since.
		public string StateName { get; private set; }
		public float StateTime => Time.time - t0;
		public static int StringToHash(string name)
		{
			int h = -2128831035;
			foreach (char c in name) h = (h ^ c) * 16777619;
			names[h] = name;
			return h;
		}
		public void Play(int stateNameHash)
		{
			StateName = names.TryGetValue(stateNameHash, out var n) ? n : stateNameHash.ToString();
			t0 = Time.time;
		}
		public void Play(string stateName) => Play(StringToHash(stateName));
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main => Host.Live().Where(g => g.tag == "MainCamera").SelectMany(g => g.comps).OfType<Camera>().FirstOrDefault(c => c.enabled);
		float T => Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
		float A => (float)Screen.width / Screen.height;
		public Ray ViewportPointToRay(Vector3 v) => new Ray(transform.position, transform.rotation * new Vector3((2 * v.x - 1) * T * A, (2 * v.y - 1) * T, 1));
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			return new Vector3((l.x / (l.z * T * A) + 1) / 2 * Screen.width, (l.y / (l.z * T) + 1) / 2 * Screen.height, l.z);
		}
	}

	public enum NavMeshPathStatus { PathComplete, PathInvalid = 2 }

	public sealed class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		// A straight path: nothing here blocks the way.
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.corners = new[] { sourcePosition, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
	}
}
