// Stand-in for Unity's player loop (UnityEngine): a frame loop on a simulated clock that wakes scripts,
// calls their messages, runs coroutines and Invokes, loads scenes and takes keys. Nothing is drawn.
// EngineHost is the entry point for the host program and the tests; the game's scripts never call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>
		/// Every frame lasts exactly 1/60 s of simulated time, whatever targetFrameRate or real
		/// time says, whereas Unity's frame lengths vary.
		/// </summary>
		public const float FrameTime = 1f / 60f;
		public const float FixedStep = 0.02f;
		/// <summary>Where Debug output goes.</summary>
		public static TextWriter Log = Console.Out;
		/// <summary>Exceptions thrown by the game's scripts; like Unity, the loop logs them and goes on.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool QuitRequested { get; internal set; }
		public static string ActiveScene { get; private set; } = "";

		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static List<GameObject> objects = new List<GameObject>();
		static List<Component> components = new List<Component>();
		static List<Routine> routines = new List<Routine>();
		static List<Call> calls = new List<Call>();
		static List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool building;
		static string pendingScene;
		internal static double now, fixedNow;
		internal static long frame;
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

		class Routine { public MonoBehaviour owner; public IEnumerator body; public Coroutine handle; public Func<bool> ready; public long frame; }
		class Call { public MonoBehaviour owner; public string name; public double at; }

		/// <summary>Back to a new player: no objects, time 0, PlayerPrefs read again, services new.</summary>
		public static void Reset()
		{
			objects = new List<GameObject>(); components = new List<Component>(); routines = new List<Routine>();
			calls = new List<Call>(); doomed = new List<KeyValuePair<Object, double>>();
			now = fixedNow = 0; frame = 0; pendingScene = null; ActiveScene = ""; QuitRequested = false;
			held.Clear(); down.Clear(); up.Clear(); Errors.Clear();
			PlayerPrefs.Reload();
			Social.Active = null;
			GooglePlayGames.PlayGamesPlatform.instance = null;
			GoogleMobileAds.Api.RewardBasedVideoAd.instance = null;
		}

		public static void RegisterScene(string name, Action builder) { builders[name] = builder; }

		/// <summary>Runs a builder as a scene load does: what it makes wakes once it has finished.</summary>
		public static void Build(Action builder)
		{
			building = true;
			try { builder(); } finally { building = false; }
			foreach (var c in components.ToList()) if (IsLive(c)) Wake(c);
		}

		/// <summary>Takes a hierarchy out of the scene: it is never updated or found, only copied by Instantiate.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.prefab = true;
			objects.Remove(go);
			components.RemoveAll(c => c.owner == go);
			foreach (var child in go.transform.children.ToList()) Prefab(child.gameObject);
			return go;
		}

		public static IEnumerable<GameObject> Live() { return objects.Where(o => !o.destroyed); }

		public static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
		public static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }

		public static void RunSeconds(float seconds) { RunFrames((int)Math.Round(seconds / FrameTime)); }
		public static void RunFrames(int count) { for (int i = 0; i < count && !QuitRequested; i++) Frame(); }

		public static void Frame()
		{
			now += FrameTime;
			frame++;
			foreach (var c in Running()) if (c is AudioSource) c.Tick(FrameTime);
			foreach (var c in Running()) if (!c.started && c.awake && Runs(c)) { c.started = true; Send(c, "Start"); }
			while (fixedNow + FixedStep <= now + 1e-9)
			{
				fixedNow += FixedStep;
				foreach (var c in Running()) if (c.started && Runs(c)) Send(c, "FixedUpdate");
			}
			// No LateUpdate pass follows, so LateUpdate methods are never called, unlike Unity.
			foreach (var c in Running()) if (c.started && Runs(c)) Send(c, "Update");
			foreach (var call in calls.ToList())
				if (call.at <= now + 1e-9 && calls.Remove(call) && !call.owner.destroyed) Send(call.owner, call.name);
			foreach (var r in routines.ToList())
				if (routines.Contains(r) && r.frame < frame && !r.owner.destroyed && Safe(r.ready)) Step(r);
			foreach (var c in Running()) if (!(c is AudioSource) && Runs(c)) c.Tick(FrameTime);
			foreach (var d in doomed.ToList())
				if (d.Value <= now + 1e-9) { doomed.Remove(d); DestroyNow(d.Key); }
			down.Clear(); up.Clear();
			if (pendingScene != null) LoadPending();
		}

		/// <summary>What is active now; a pass checks again before each call, since scripts switch objects on and off.</summary>
		static List<Component> Running() { return components.Where(Runs).ToList(); }
		static bool Runs(Component c) { return !c.destroyed && c.owner.activeInHierarchy; }

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static void RegisterComponent(Component c) { if (!c.owner.prefab) components.Add(c); }

		internal static void LoadScene(string name) { pendingScene = name; }

		static void LoadPending()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (var go in objects.ToList()) if (go.transform.parent == null && !go.keep) DestroyNow(go);
			ActiveScene = name;
			if (builders.TryGetValue(name, out Action builder)) Build(builder);
			else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
		}

		static bool IsLive(Component c) { return !building && !c.owner.prefab && !c.destroyed && c.owner.activeInHierarchy; }

		static void Wake(Component c)
		{
			if (c.awake) return;
			c.awake = true;
			Send(c, "Awake");
			if (!c.destroyed && c.owner.activeInHierarchy) Enable(c);
		}

		static void Enable(Component c)
		{
			c.OnEngineEnable();
			Send(c, "OnEnable");
		}

		internal static void WakeAdded(Component c) { if (IsLive(c)) Wake(c); }
		internal static void WakeTree(GameObject go)
		{
			foreach (var c in Tree(go)) if (IsLive(c)) Wake(c);
		}

		static List<Component> Tree(GameObject go)
		{
			var list = new List<Component>(go.components);
			foreach (var child in go.transform.children) list.AddRange(Tree(child.gameObject));
			return list;
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.active == value) return;
			var before = Tree(go).Where(c => c.owner.activeInHierarchy).ToList();
			go.active = value;
			if (building || go.prefab) return;
			if (value)
			{
				foreach (var c in Tree(go))
					if (c.owner.activeInHierarchy && !c.destroyed) { if (!c.awake) Wake(c); else Enable(c); }
			}
			else
			{
				foreach (var c in before)
					if (c.awake) { Send(c, "OnDisable"); routines.RemoveAll(r => r.owner == c); }
			}
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (obj != null) doomed.Add(new KeyValuePair<Object, double>(obj, now + delay));
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToList()) DestroyNow(c);
				go.destroyed = true;
				go.transform.SetParent(null);
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c.awake && c.owner.activeInHierarchy) Send(c, "OnDisable");
				if (c.awake) Send(c, "OnDestroy");
				c.destroyed = true;
				c.owner.components.Remove(c);
				components.Remove(c);
				routines.RemoveAll(r => r.owner == c);
				calls.RemoveAll(r => r.owner == c);
			}
			else obj.destroyed = true;
		}

		static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			// Only parameterless methods match, so a script message that takes an argument, which
			// Unity would pass, is never found.
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
			return methods[(type, name)] = found;
		}

		/// <summary>Calls a script's message by name, as Unity does; an exception is logged and the loop goes on.</summary>
		internal static void Send(Component c, string message)
		{
			MethodInfo m = Method(c.GetType(), message);
			if (m == null) return;
			try { m.Invoke(c, null); }
			catch (TargetInvocationException e) { Fail(e.InnerException); }
		}

		static void Fail(Exception e)
		{
			Errors.Add(e);
			Debug.LogError(e.ToString());
		}

		static bool Safe(Func<bool> ready)
		{
			try { return ready(); } catch (Exception e) { Fail(e); return false; }
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var r = new Routine { owner = owner, body = body, handle = new Coroutine() };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				r.handle.done = true;
				return r.handle;
			}
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		static void Step(Routine r)
		{
			bool more;
			r.frame = frame;
			try { more = r.body.MoveNext(); }
			catch (Exception e) { Fail(e); more = false; }
			if (!more || !routines.Contains(r)) { routines.Remove(r); r.handle.done = true; return; }
			// A yielded IEnumerator is not run as a nested coroutine as Unity would run it; like
			// null or any other unlisted value, it only resumes the routine on the next frame.
			object wait = r.body.Current;
			if (wait is WaitForSeconds w) { double at = now + w.seconds; r.ready = () => now + 1e-9 >= at; }
			else if (wait is WaitUntil u) r.ready = u.predicate;
			else if (wait is AsyncOperation op) r.ready = () => op.isDone;
			else if (wait is Coroutine c) r.ready = () => c.done;
			else r.ready = () => true;
		}

		internal static void Invoke(MonoBehaviour owner, string name, float delay)
		{
			calls.Add(new Call { owner = owner, name = name, at = now + delay });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			calls.RemoveAll(c => c.owner == owner && c.name == name);
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { internal bool done; }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitUntil
	{
		internal readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
	}
	public class AsyncOperation : YieldInstruction
	{
		internal long doneAt;
		public bool isDone { get { return EngineHost.frame >= doneAt; } }
	}
}
