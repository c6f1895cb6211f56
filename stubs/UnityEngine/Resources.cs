// Stand-in for Unity's Resources.Load of prefabs. No scene or prefab files exist here, so each call builds a
// fresh placeholder: a GameObject named for the prefab, carrying the script of that name (X or XHandler) with its
// null serialized fields wired the way the scenes wire them (Fill below gives the rules).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>A fresh placeholder GameObject for the prefab (the game asks for GameObjects only).</summary>
		public static T Load<T>(string path) where T : Object
		{
			return (T)(Object)Placeholder(path);
		}

		/// <summary>Builds the placeholder; Awake/OnEnable run once every field is set, as after Instantiate.</summary>
		public static GameObject Placeholder(string path)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			GameObject root = null;
			Player.Build(() =>
			{
				Type t = Script(name);
				root = new GameObject(name) { placeholder = true, blank = t == null };
				if (t != null) Fill((MonoBehaviour)root.AddComponent(t));
			});
			return root;
		}

		/// <summary>Fills the null serialized fields of a script and, in turn, of the scripts it brings:
		/// Camera/tk2dCamera -> the scene camera; a name already made in this prefab by this script or one above it -> that object;
		/// GameObject, Transform or game-script field -> a child named after the field; another component ->
		/// the script's own object when it is its only field of that type, else a child named after the field.
		/// Null arrays (but those in ArrayLengths) and lists become empty and null strings "", as Unity deserializes them.</summary>
		public static void Fill(MonoBehaviour script)
		{
			var made = new Dictionary<string, GameObject>();
			var queue = new Queue<MonoBehaviour>();
			queue.Enqueue(script);
			while (queue.Count > 0)
			{
				MonoBehaviour s = queue.Dequeue();
				List<FieldInfo> fields = Fields(s.GetType());
				foreach (FieldInfo f in fields)
				{
					Type ft = f.FieldType;
					object v = f.GetValue(s);
					if (v != null && !(v is Object o && o == null)) continue;
					if (ft == typeof(string)) f.SetValue(s, "");
					else if (ft.IsArray) f.SetValue(s, Elements(s, f.Name, ft.GetElementType(), queue));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(s, Activator.CreateInstance(ft));
					else if (typeof(Texture).IsAssignableFrom(ft)) f.SetValue(s, new Texture2D(1, 1));
					else if (ft == typeof(Material)) f.SetValue(s, new Material());
					else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
						f.SetValue(s, Resolve(s, f.Name, ft, fields.Count(x => x.FieldType == ft), made, queue));
				}
			}
		}

		static Object Resolve(MonoBehaviour s, string field, Type ft, int sameType, Dictionary<string, GameObject> made, Queue<MonoBehaviour> queue)
		{
			Camera cam = Camera.main;
			if (cam != null && (typeof(Camera).IsAssignableFrom(ft) || ft.Name == "tk2dCamera")) return Part(cam.gameObject, ft, queue);
			if (!made.TryGetValue(field, out GameObject g) || !Above(g.transform.parent, s.transform))
			{
				bool child = ft == typeof(GameObject) || ft == typeof(Transform) || IsScript(ft) || sameType > 1;
				if (!child) return Part(s.gameObject, ft, queue);
				g = new GameObject(field) { placeholder = true, blank = !IsScript(ft) };
				g.transform.SetParent(s.transform, false);
				made[field] = g;
			}
			return Part(g, ft, queue);
		}

		/// <summary>A same-named object is shared only when it was made by this script or one above it (PuzzleCtrl's
		/// curtain is its scene's), not by a sibling (the editor's draw view has its own boardBg beside the puzzle's).</summary>
		static bool Above(Transform maker, Transform t)
		{
			for (; t != null; t = t.parent) if (t == maker) return true;
			return false;
		}

		/// <summary>Lengths of the serialized arrays that a scene fills, "Script.field" -> length (the host's scene
		/// list sets them); each element is a child named after the field. Other arrays are empty.</summary>
		public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();

		static Array Elements(MonoBehaviour s, string field, Type et, Queue<MonoBehaviour> queue)
		{
			ArrayLengths.TryGetValue(s.GetType().Name + "." + field, out int n);
			Array a = Array.CreateInstance(et, n);
			for (int i = 0; i < n; i++)
			{
				var g = new GameObject(field) { placeholder = true, blank = !IsScript(et) };
				g.transform.SetParent(s.transform, false);
				a.SetValue(Part(g, et, queue), i);
			}
			return a;
		}

		static Object Part(GameObject g, Type ft, Queue<MonoBehaviour> queue)
		{
			if (ft == typeof(GameObject)) return g;
			Component c = g.Find(ft);
			if (c != null) return c;
			Type t = ft == typeof(Collider) ? typeof(BoxCollider) : ft;
			if (t.IsAbstract) return null;
			c = g.AddComponent(t);
			if (IsScript(t)) queue.Enqueue((MonoBehaviour)c);
			return c;
		}

		static bool IsScript(Type t) { return typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != typeof(Object).Assembly; }

		/// <summary>Serialized fields (public or [SerializeField], not static or readonly), base class first.</summary>
		static List<FieldInfo> Fields(Type type)
		{
			var levels = new List<FieldInfo[]>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				levels.Insert(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly).ToArray());
			return levels.SelectMany(x => x).ToList();
		}

		static Dictionary<string, Type> scripts;
		static int assemblies;
		/// <summary>The MonoBehaviour type named name (any loaded assembly; the global namespace wins a tie).</summary>
		internal static Type Script(string name)
		{
			if (scripts == null) try { Assembly.Load("Game"); } catch (Exception) { }
			Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
			if (scripts == null || all.Length != assemblies)
			{
				assemblies = all.Length;
				scripts = new Dictionary<string, Type>();
				foreach (Assembly a in all)
				{
					if (a.IsDynamic) continue;
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
					foreach (Type t in types)
						if (t.IsSubclassOf(typeof(MonoBehaviour)) && !t.IsAbstract && !t.IsGenericTypeDefinition
							&& (!scripts.TryGetValue(t.Name, out Type old) || (old.Namespace != null && t.Namespace == null)))
							scripts[t.Name] = t;
				}
			}
			return scripts.TryGetValue(name, out Type r) || scripts.TryGetValue(name + "Handler", out r) ? r : null;
		}
	}
}
