// Stand-in for the Unity engine's player loop. The host (the example, the tests) enters it here: it builds
// scenes, holds input and steps frames of 1/60 s. Each frame: Start, FixedUpdate, physics, Update,
// Invoke and coroutines, animation, LateUpdate, OnGUI, end-of-frame coroutines, destroys, level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		public const int Seed = 1234;
		/// <summary>
		/// Every frame lasts exactly this long, while Unity's frame time follows the real clock.
		/// </summary>
		public const float FrameTime = 1f / 60;
		public static TextWriter Out = Console.Out;
		/// <summary>Builds the named level (a name, or an index as text) when the game loads one.</summary>
		public static Action<string> SceneBuilder;
		public static bool QuitRequested { get; internal set; }
		public static RuntimePlatform Platform = RuntimePlatform.Android;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<(Object obj, float at)> destroys = new List<(Object, float)>();
		static List<(string level, bool additive, AsyncOperation op)> loads = new List<(string, bool, AsyncOperation)>();
		static List<Component> pendingAwake;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; }

		public static void Print(string tag, string text) => Out.WriteLine("[" + tag + "] " + text);

		/// <summary>Clears the scene and every engine state, as a fresh start of the player.</summary>
		public static void Reset()
		{
			foreach (Object o in objects.Concat<Object>(components)) o.destroyed = true;
			objects.Clear(); components.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear(); loads.Clear();
			pendingAwake = null;
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			PlayerPrefs.DeleteAll();
			Random.rng = new System.Random(Seed);
			Screen.width = 1024; Screen.height = 768;
			Physics.Reset();
			Platform = RuntimePlatform.Android;
			QuitRequested = false;
			ResetParts?.Invoke();
		}
		internal static event Action ResetParts;

		/// <summary>Builds a scene: components added inside get Awake/OnEnable only at the end, once their fields are set.</summary>
		public static void BuildScene(Action build)
		{
			bool outer = pendingAwake == null;
			if (outer) pendingAwake = new List<Component>();
			build();
			if (!outer) return;
			List<Component> list = pendingAwake;
			pendingAwake = null;
			foreach (Component c in list) if (Object.Alive(c) && c.gameObject.activeInHierarchy) Activate(c);
		}

		/// <summary>Makes the object a prefab: an inactive asset outside the scene, whose copies Instantiate makes live.</summary>
		public static GameObject Prefab(GameObject g)
		{
			g.SetActive(false);
			g.prefab = true;
			return g;
		}

		public static GameObject Find(string name) =>
			GameObject.Find(name) ?? objects.FirstOrDefault(g => Object.Alive(g) && g.name == name);

		internal static void Added(Component c)
		{
			components.Add(c);
			if (pendingAwake != null) pendingAwake.Add(c);
			else if (c.gameObject.activeInHierarchy) Activate(c);
		}

		internal static void Activate(Component c)
		{
			if (!c.awoken) { c.awoken = true; Call(c, "Awake", null); }
			if (c is Behaviour b && b.enabled && Object.Alive(c)) Call(c, "OnEnable", null);
		}

		internal static void Deactivate(Component c)
		{
			if (c.awoken && c is Behaviour b && b.enabled) Call(c, "OnDisable", null);
			coroutines.RemoveAll(r => r.owner == c);
		}

		static bool Runs(Component c) => Object.Alive(c) && c.awoken && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

		static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		/// <summary>Calls a message method by name, as Unity does; false when the component has none.</summary>
		internal static bool Call(Component c, string name, object arg)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return false;
			try
			{
				object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
				object result = m.Invoke(c, args);
				if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException ex)
			{
				Exception inner = ex.InnerException ?? ex;
				Debug.LogError(inner.GetType().Name + ": " + inner.Message + " (" + c.GetType().Name + "." + name + ")");
			}
			return true;
		}

		static void Each(string message)
		{
			foreach (Component c in components.ToList())
				if (Runs(c) && c is MonoBehaviour) Call(c, message, null);
		}

		static void StartPending()
		{
			foreach (Component c in components.ToList())
				if (Runs(c) && !c.started) { c.started = true; Call(c, "Start", null); }
		}

		/// <summary>Runs frames of 1/60 s.</summary>
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		static void Frame()
		{
			Time.Advance();
			StartPending();
			if (Time.deltaTime > 0)
			{
				// FixedUpdate runs exactly once in each frame whose deltaTime is above zero. In
				// Unity the fixed step (0.02 s by default) is separate from the frame and can run
				// zero or several times in one frame.
				Each("FixedUpdate");
				Physics.Step();
			}
			StartPending();
			Each("Update");
			RunInvokes();
			RunCoroutines(false);
			foreach (Component c in components.ToList()) if (Runs(c)) c.Advance();
			Each("LateUpdate");
			GUI.Frame(() => { foreach (Component c in components.ToList()) if (Runs(c) && c is MonoBehaviour) { GUI.Begin(c); Call(c, "OnGUI", null); } });
			RunCoroutines(true);
			RunDestroys();
			RunLoads();
			Input.EndFrame();
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.Where(i => i.due <= Time.time + 1e-5f).OrderBy(i => i.due).ToList())
			{
				if (!Object.Alive(inv.owner)) { invokes.Remove(inv); continue; }
				if (!inv.owner.gameObject.activeInHierarchy) continue;
				if (inv.repeat > 0) inv.due += inv.repeat; else invokes.Remove(inv);
				if (!Call(inv.owner, inv.method, null))
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			Resume(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void Resume(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Debug.LogError(ex.GetType().Name + ": " + ex.Message + " (coroutine of " + co.owner.GetType().Name + ")"); co.done = true; return; }
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				co.resumeAt = Time.time; co.endOfFrame = false; co.waitFor = null;
				switch (y)
				{
					case WaitForSeconds w: co.resumeAt = Time.time + w.seconds; break;
					case WaitForEndOfFrame _: co.endOfFrame = true; break;
					case IEnumerator inner: co.stack.Push(inner); continue;
					case Coroutine other: co.waitFor = () => other.done; break;
					case AsyncOperation op: co.waitFor = () => op.isDone; break;
					case WWW www: co.waitFor = () => www.isDone; break;
				}
				co.resumeFrame = Time.frameCount + 1;
				return;
			}
			co.done = true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || !Object.Alive(co.owner) || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
				if (co.endOfFrame != endOfFrame) continue;
				if (!endOfFrame && (Time.frameCount < co.resumeFrame || co.resumeAt > Time.time + 1e-5f || (co.waitFor != null && !co.waitFor()))) continue;
				Resume(co);
				if (co.done) coroutines.Remove(co);
			}
		}

		internal static void ScheduleDestroy(Object obj, float t) => destroys.Add((obj, Time.time + t));

		static void RunDestroys()
		{
			foreach (var d in destroys.Where(d => d.at <= Time.time + 1e-5f).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			// A Transform passed here reaches the last branch below, which only sets its destroyed
			// flag and leaves it on its object. Unity instead refuses to destroy a Transform and
			// logs an error.
			if (obj is GameObject go)
			{
				foreach (Transform t in go.transform.Tree().Reverse().ToList())
				{
					foreach (Component c in t.gameObject.components.ToList()) RemoveComponent(c);
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			}
			else if (obj is Component c && !(c is Transform)) RemoveComponent(c);
			else obj.destroyed = true;
		}

		static void RemoveComponent(Component c)
		{
			if (c.gameObject.activeInHierarchy) Deactivate(c);
			if (c.awoken) Call(c, "OnDestroy", null);
			c.destroyed = true;
			c.gameObject.components.Remove(c);
			components.Remove(c);
			invokes.RemoveAll(i => i.owner == c);
		}

		internal static AsyncOperation LoadLevel(string level, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			loads.Add((level, additive, op));
			return op;
		}

		static void RunLoads()
		{
			foreach (var l in loads.ToList())
			{
				loads.Remove(l);
				if (!l.additive)
				{
					foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
					destroys.Clear();
				}
				Print("level", l.level);
				BuildScene(() => SceneBuilder?.Invoke(l.level));
				l.op.isDone = true;
			}
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			// Assets such as materials or textures come back as the same object, not a copy.
			// Unity's Instantiate makes a new copy of them.
			if (!(original is GameObject) && !(original is Component)) return original;
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<(Component from, Component to)> pairs = new List<(Component, Component)>();
			GameObject root = null;
			BuildScene(() =>
			{
				root = CopyTree(source.transform, null, map, pairs);
				root.name = source.name + "(Clone)";
				if (source.prefab) root.activeSelfValue = true;
				root.layer = source.layer;
				Func<object, object> remap = v => Remap(v, map);
				foreach (var (from, to) in pairs) from.CopyTo(to, remap);
				if (position.HasValue) root.transform.position = position.Value;
				if (rotation.HasValue) root.transform.rotation = rotation.Value;
			});
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CopyTree(Transform from, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			GameObject go = new GameObject(from.name) { layer = from.gameObject.layer };
			go.activeSelfValue = from.gameObject.activeSelfValue;
			if (parent != null) { go.transform.parent = parent; }
			map[from.gameObject] = go;
			foreach (Component c in from.gameObject.components)
			{
				Component copy = c is Transform ? go.transform
					: go.components.FirstOrDefault(e => e.GetType() == c.GetType() && !map.ContainsValue(e)) ?? go.AddComponent(c.GetType());
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in from.children.ToList()) CopyTree(child, go.transform, map, pairs);
			return go;
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (map.TryGetValue(v, out object to)) return to;
			if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			return v;
		}
	}
}
