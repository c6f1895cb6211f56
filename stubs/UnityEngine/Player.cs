// Stand-in for the Unity player loop (stand-in-only API): scenes, frames, the lifecycle calls found by
// reflection (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause/Quit),
// Invoke, coroutines and Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		internal class PendingInvoke { public MonoBehaviour behaviour; public string method; public double at; }
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<GameObject> built = new List<GameObject>();
		static int building;
		static bool inFrame, loading;
		static string pendingScene;

		/// <summary>The build's Unity scenes: name -> builds its objects (the host fills it).</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		/// <summary>Every Unity scene load, in order.</summary>
		public static readonly List<string> SceneHistory = new List<string>();
		public static bool HasQuit { get; private set; }
		/// <summary>Exceptions thrown by scripts (logged and swallowed, as Unity does).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Every live GameObject, in creation order (a copy).</summary>
		public static List<GameObject> Objects { get { return objects.Where(g => !g.destroyed).ToList(); } }

		/// <summary>A fresh world: every object gone at once (no callbacks), Time, Input, PlayerPrefs cache, invokes,
		/// coroutines, tweens and audio cleared, Random reseeded.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); invokes.Clear(); routines.Clear(); doomed.Clear(); built.Clear();
			building = 0; inFrame = loading = false; pendingScene = null; SceneHistory.Clear();
			HasQuit = false; Errors.Clear();
			Time.Reset(); Input.Reset(); PlayerPrefs.Reload(); Random.InitState(0);
			Holoville.HOTween.HOTween.Clear();
			AudioDevice.Clear();
		}

		/// <summary>One frame: Time advances, Start for new behaviours, Update, Invoke timers, coroutines, LateUpdate,
		/// tweens, then the destroys queued by Destroy and a pending scene load.</summary>
		public static void Step(float dt = 1f / 30f)
		{
			if (HasQuit) return;
			inFrame = true;
			try
			{
				Time.Advance(dt);
				foreach (MonoBehaviour b in behaviours.ToArray())
					if (b.on && !b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
				foreach (MonoBehaviour b in behaviours.ToArray())
					if (b.on && b.started && !b.destroyed) Call(b, "Update");
				foreach (PendingInvoke i in invokes.ToArray())
				{
					if (i.at > Time.timeD + 1e-6 || !invokes.Remove(i) || i.behaviour.destroyed) continue;
					if (!Call(i.behaviour, i.method)) Debug.LogError("Trying to Invoke method: " + i.behaviour.GetType().Name + "." + i.method + " couldn't be called.");
				}
				foreach (Coroutine c in routines.ToArray())
				{
					if (c.done) continue;
					if (c.owner.destroyed) { c.done = true; continue; }
					if (c.frame >= Time.frameCount || (c.wait != null && !c.wait.done) || c.until > Time.timeD + 1e-6) continue;
					Advance(c);
				}
				routines.RemoveAll(c => c.done);
				foreach (MonoBehaviour b in behaviours.ToArray())
					if (b.on && b.started && !b.destroyed) Call(b, "LateUpdate");
				try { Holoville.HOTween.HOTween.Tick(Time.deltaTime); } catch (Exception e) { Report(e, "HOTween"); }
				EndFrame();
			}
			finally { inFrame = false; }
			while (pendingScene != null) { string s = pendingScene; pendingScene = null; DoLoad(s); }
			Input.EndFrame();
			PlayerPrefs.Flush();
		}

		/// <summary>Steps frames until that much time has passed.</summary>
		public static void Run(float seconds, float dt = 1f / 30f)
		{
			double end = Time.timeD + seconds - 1e-6;
			while (Time.timeD < end && !HasQuit) Step(dt);
		}

		/// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause to all.</summary>
		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

		/// <summary>OnApplicationQuit to all, PlayerPrefs saved; no frames run after it.</summary>
		public static void Quit()
		{
			if (HasQuit) return;
			Debug.Log("[player] quit");
			Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
			HasQuit = true;
		}

		static void Broadcast(string method, params object[] args)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.go.activeInHierarchy) Call(b, method, args);
		}

		// ---- scenes ----
		internal static void LoadScene(string name)
		{
			if (!Scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in Player.Scenes"); return; }
			if (inFrame || loading) pendingScene = name; else DoLoad(name);
		}
		static void DoLoad(string name)
		{
			Debug.Log("[player] load scene " + name);
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.parentTransform == null && !g.keep) Kill(g);
			Purge();
			SceneHistory.Add(name);
			loading = true;
			try { Build(Scenes[name]); } finally { loading = false; }
		}

		/// <summary>Runs a builder with Awake/OnEnable held back until all its objects and fields are set, as
		/// Unity deserializes a scene or prefab before waking it.</summary>
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			catch (Exception e) { Report(e, "build"); }
			finally
			{
				if (--building == 0)
				{
					GameObject[] list = built.ToArray();
					built.Clear();
					foreach (GameObject g in list) RefreshTree(g);
				}
			}
		}

		// ---- lifecycle ----
		internal static void Register(GameObject g) { objects.Add(g); if (building > 0) built.Add(g); }
		internal static void Added(Component c)
		{
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			if (c is Behaviour b) { if (building > 0) built.Add(c.go); else Refresh(b); }
		}
		internal static void Changed(GameObject g) { if (building > 0) built.Add(g); else RefreshTree(g); }
		static void RefreshTree(GameObject g)
		{
			if (g.destroyed) return;
			foreach (Component c in g.comps.ToArray()) if (c is Behaviour b) Refresh(b);
			foreach (Transform k in g.transform.kids.ToArray()) RefreshTree(k.go);
		}
		internal static void Refresh(Behaviour b)
		{
			if (building > 0) { built.Add(b.go); return; }
			if (b.destroyed || b.go.destroyed) return;
			var mb = b as MonoBehaviour;
			if (b.go.activeInHierarchy && !b.awoken) { b.awoken = true; if (mb != null) Call(mb, "Awake"); }
			bool on = !b.destroyed && b.go.activeInHierarchy && b.enabled;
			if (on != b.on) { b.on = on; if (mb != null) Call(mb, on ? "OnEnable" : "OnDisable"); }
			if (mb != null && !b.go.activeInHierarchy) StopCoroutines(mb, c => true);
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object o) { if (!doomed.Contains(o)) doomed.Add(o); }
		static void EndFrame()
		{
			while (doomed.Count > 0)
			{
				Object[] list = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in list) DestroyNow(o, false);
			}
			Purge();
		}
		internal static void DestroyNow(Object o, bool purge = true)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject g) Kill(g);
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (o is Component c)
			{
				if (c is Behaviour b && b.on) { b.on = false; if (b is MonoBehaviour m) Call(m, "OnDisable"); }
				if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
				c.destroyed = true;
				c.go.comps.RemoveAll(x => ReferenceEquals(x, c));
			}
			else o.destroyed = true;
			if (purge) Purge();
		}
		static void Kill(GameObject g)
		{
			var all = new List<GameObject>();
			Gather(g, all);
			foreach (GameObject x in all)
				foreach (Component c in x.comps.ToArray())
					if (c is Behaviour b && b.on) { b.on = false; if (b is MonoBehaviour m) Call(m, "OnDisable"); }
			foreach (GameObject x in all)
				foreach (Component c in x.comps.ToArray())
					if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
			Transform t = g.transform;
			if (!ReferenceEquals(t.parentTransform, null)) t.parentTransform.kids.RemoveAll(k => ReferenceEquals(k, t));
			foreach (GameObject x in all) { x.destroyed = true; foreach (Component c in x.comps) c.destroyed = true; }
		}
		static void Gather(GameObject g, List<GameObject> all) { all.Add(g); foreach (Transform k in g.transform.kids) Gather(k.go, all); }
		static void Purge()
		{
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			invokes.RemoveAll(i => i.behaviour.destroyed);
			foreach (Coroutine c in routines) if (c.owner.destroyed) c.done = true;
		}

		// ---- reflection calls ----
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>The most derived method of that name taking argc arguments, private ones included.</summary>
		internal static MethodInfo Method(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(All).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
			return methods[key] = m;
		}

		/// <summary>Calls a message method on a behaviour; false when it has none. Exceptions are reported, not thrown.</summary>
		internal static bool Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = Method(b.GetType(), name, args.Length);
			if (m == null) return false;
			Invoke(b, m, args);
			return true;
		}
		static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(b, args);
				// Here any message that returns an IEnumerator, whether called by Call, Broadcast
				// or Invoke, is started as a coroutine. Unity does this for Start but reports an
				// error for an Awake or Update written as a coroutine.
				if (r is IEnumerator e && (m.Name == "Start" || m.ReturnType == typeof(IEnumerator))) StartCoroutine(b, e);
			}
			catch (TargetInvocationException e) { Report(e.InnerException, b.GetType().Name + "." + m.Name); }
		}
		internal static void Report(Exception e, string where)
		{
			Errors.Add(e);
			Debug.LogError("[exception] " + where + ": " + e);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator e)
		{
			if (e == null) throw new NullReferenceException("routine is null");
			var c = new Coroutine { owner = b, root = e };
			c.stack.Push(e);
			if (!b.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				c.done = true;
				return c;
			}
			routines.Add(c);
			Advance(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour b, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in routines) if (c.owner == b && which(c)) c.done = true;
		}
		static void Advance(Coroutine c)
		{
			c.wait = null; c.until = 0;
			while (!c.done)
			{
				if (c.stack.Count == 0) { c.done = true; return; }
				IEnumerator e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { c.done = true; Report(ex, "coroutine " + c.owner.GetType().Name); return; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
				if (y is Coroutine other) { if (other.done) continue; c.wait = other; }
				else if (y is WaitForSeconds w) c.until = Time.timeD + w.seconds;
				// Every other yielded value, including null and an AsyncOperation, resumes the
				// coroutine on the next frame. Unity holds a coroutine that yields an
				// AsyncOperation until that operation completes.
				c.frame = Time.frameCount;
				return;
			}
		}
	}
}
