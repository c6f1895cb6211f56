// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform (a real 2D
// hierarchy: position, scale and rotation about z), coroutine yield types, attributes and the enums the game uses.
// The frame loop and the lifecycle calls live in Player.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal readonly int id = ++nextId;
		internal bool destroyed;
		string objName = "";

		internal virtual Object NameHolder { get { return this; } }
		// A field named "name" in a script (ModeItem) hides this; the stand-in always reads it through Object.
		public string name { get { return NameHolder.objName; } set { NameHolder.objName = value ?? ""; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroys at the end of the current frame (Unity's timing).</summary>
		public static void Destroy(Object obj) { if (!ReferenceEquals(obj, null)) Player.QueueDestroy(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject g = obj as GameObject ?? (obj as Component)?.gameObject;
			// Unity's DontDestroyOnLoad works only on a root object (or a component on one) and
			// warns for a child. This stub instead marks the topmost root above the given object,
			// so a child passed here survives a scene load together with its whole hierarchy.
			if (!ReferenceEquals(g, null)) g.transform.root.gameObject.keep = true;
		}

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object x ? this == x : o == null && IsNull(this); }
		public override int GetHashCode() { return id; }
	}

	public class Component : Object
	{
		internal GameObject go;
		internal override Object NameHolder { get { return (Object)go ?? this; } }
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		bool en = true;
		internal bool awoken, on, started;
		public bool enabled { get { return en; } set { if (en == value) return; en = value; Player.Refresh(this); } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Player.StopCoroutines(this, c => c.root == routine); }
		public void Invoke(string methodName, float time) { Player.invokes.Add(new Player.PendingInvoke { behaviour = this, method = methodName, at = Time.timeD + time }); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true, keep, placeholder, blank;
		readonly Transform tr;
		string tg = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			tr = new Transform { go = this };
			comps.Add(tr);
			Player.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Unity throws when a tag that is not defined in the project is assigned, and its
		/// CompareTag logs an error for such a tag. This stub accepts any string and turns null
		/// into Untagged. CompareTag below is a plain string comparison.
		/// </summary>
		public string tag { get { return tg; } set { tg = value ?? "Untagged"; } }
		public bool CompareTag(string tag) { return tg == tag; }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && !destroyed && (tr.parentTransform == null || tr.parentTransform.go.activeInHierarchy); } }
		public void SetActive(bool value) { if (self == value) return; self = value; Player.Changed(this); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return tr;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && Find(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			Player.Added(c);
			return c;
		}

		internal Component Find(Type type) { return comps.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

		/// <summary>On a blank placeholder object (a child the game reached by Find, or made for a GameObject
		/// field) a missing engine or tk2d component is added on first use, as the scene would have had it.</summary>
		public Component GetComponent(Type type)
		{
			Component c = Find(type);
			if (c == null && blank && typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly)
			{
				if (type == typeof(Collider)) type = typeof(BoxCollider);
				if (!type.IsAbstract) c = AddComponent(type);
			}
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public bool TryGetComponent<T>(out T component) { component = (T)(object)Find(typeof(T)); return component != null; }
		public T[] GetComponents<T>() { return comps.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var r = new List<T>();
			Collect(this, includeInactive, r);
			return r.ToArray();
		}
		static void Collect<T>(GameObject g, bool inactive, List<T> r)
		{
			if (!inactive && !g.activeInHierarchy) return;
			r.AddRange(g.GetComponents<T>());
			foreach (Transform k in g.tr.kids) Collect(k.go, inactive, r);
		}
	}

	/// <summary>A real hierarchy: each transform is a 2D affine map (rotation about z and x/y scale, mirrored
	/// included) plus z scale and offset. World rotation is the sum of the local z angles, as Unity composes
	/// rotations; setting the parent keeps the world position, rotation and scale.</summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> kids = new List<Transform>();
		Vector3 lp, ls = Vector3.one, le;

		internal struct Affine
		{
			public double a, b, c, d, tx, ty, sz, tz;
			public static Affine operator *(Affine A, Affine B)
			{
				return new Affine
				{
					a = A.a * B.a + A.b * B.c, b = A.a * B.b + A.b * B.d, c = A.c * B.a + A.d * B.c, d = A.c * B.b + A.d * B.d,
					tx = A.a * B.tx + A.b * B.ty + A.tx, ty = A.c * B.tx + A.d * B.ty + A.ty, sz = A.sz * B.sz, tz = A.sz * B.tz + A.tz
				};
			}
			public Vector3 Apply(Vector3 v) { return new Vector3((float)(a * v.x + b * v.y + tx), (float)(c * v.x + d * v.y + ty), (float)(sz * v.z + tz)); }
			public bool Invert(out Affine r)
			{
				double det = a * d - b * c;
				r = default(Affine);
				if (Math.Abs(det) < 1e-12 || Math.Abs(sz) < 1e-12) return false;
				r.a = d / det; r.b = -b / det; r.c = -c / det; r.d = a / det;
				r.tx = -(r.a * tx + r.b * ty); r.ty = -(r.c * tx + r.d * ty);
				r.sz = 1 / sz; r.tz = -tz / sz;
				return true;
			}
			public static readonly Affine Identity = new Affine { a = 1, d = 1, sz = 1 };
		}

		internal static void CosSin(double deg, out double c, out double s)
		{
			double r = deg % 360; if (r < 0) r += 360;
			if (r % 90 == 0) { int q = (int)(r / 90); c = q == 0 ? 1 : q == 2 ? -1 : 0; s = q == 1 ? 1 : q == 3 ? -1 : 0; }
			else { c = Math.Cos(r * Math.PI / 180); s = Math.Sin(r * Math.PI / 180); }
		}
		static float Norm(double a) { a %= 360; if (a < 0) a += 360; return a >= 360 ? 0 : (float)a; }

		internal Affine Local()
		{
			CosSin(le.z, out double c, out double s);
			return new Affine { a = c * ls.x, b = -s * ls.y, c = s * ls.x, d = c * ls.y, tx = lp.x, ty = lp.y, sz = ls.z, tz = lp.z };
		}
		internal Affine World() { Affine m = Local(); for (Transform t = parentTransform; t != null; t = t.parentTransform) m = t.Local() * m; return m; }
		Vector3 WorldEuler() { Vector3 e = le; for (Transform t = parentTransform; t != null; t = t.parentTransform) e += t.le; return e; }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return new Vector3(Norm(le.x), Norm(le.y), Norm(le.z)); } set { le = value; } }
		public Vector3 eulerAngles
		{
			get { Vector3 e = WorldEuler(); return new Vector3(Norm(e.x), Norm(e.y), Norm(e.z)); }
			set { le = parentTransform == null ? value : value - parentTransform.WorldEuler(); }
		}
		public Vector3 position
		{
			get { Affine m = World(); return new Vector3((float)m.tx, (float)m.ty, (float)m.tz); }
			set { lp = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Vector3 InverseTransformPoint(Vector3 v)
		{
			Affine m = World();
			if (m.Invert(out Affine inv)) return inv.Apply(v);
			return new Vector3(v.x - (float)m.tx, v.y - (float)m.ty, v.z - (float)m.tz);
		}

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, parentTransform)) return;
			for (Transform t = parent; t != null; t = t.parentTransform) if (t == this) { Debug.LogError("Can't parent " + name + " under its own child"); return; }
			Affine w = World();
			Vector3 we = WorldEuler();
			if (parentTransform != null) parentTransform.kids.RemoveAll(k => ReferenceEquals(k, this));
			parentTransform = parent;
			if (parentTransform != null) parentTransform.kids.Add(this);
			if (worldPositionStays && (parentTransform == null || parentTransform.World().Invert(out Affine _)))
			{
				Affine inv = Affine.Identity;
				if (parentTransform != null) parentTransform.World().Invert(out inv);
				Affine l = inv * w;
				le = parentTransform == null ? we : we - parentTransform.WorldEuler();
				CosSin(-le.z, out double c, out double s);
				lp = new Vector3((float)l.tx, (float)l.ty, (float)l.tz);
				ls = new Vector3((float)(c * l.a - s * l.c), (float)(s * l.b + c * l.d), (float)l.sz);
			}
			Player.Changed(go);
		}

		public Transform root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
		public int childCount { get { return kids.Count; } }
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
		/// throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return kids[index]; }
		public IEnumerator GetEnumerator() { return kids.ToList().GetEnumerator(); }

		/// <summary>Finds a child by name or path. On a placeholder (no scene file exists) a missing child is made
		/// blank on first use.</summary>
		public Transform Find(string path) { return FindChild(path, go.placeholder); }
		internal Transform FindChild(string path, bool make)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform k = t.kids.FirstOrDefault(x => x.name == part);
				if (k == null)
				{
					if (!make) return null;
					var g = new GameObject(part) { placeholder = true, blank = true };
					g.transform.SetParent(t, false);
					k = g.transform;
				}
				t = k;
			}
			return t;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal double until;
		internal int frame;
		internal Coroutine wait;
		internal bool done;
	}
	public class AsyncOperation : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type type) { m_Type0 = type; }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		/// <summary>
		/// Unity names the value 18 (Hungarian), but here 18 has no member, so a cast of 18 prints
		/// as the bare number. The explicit 19 keeps Icelandic and every later value equal to
		/// Unity's.
		/// </summary>
		Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, LeftShift = 304, LeftControl = 306,
		Mouse0 = 323, Mouse1, Mouse2
	}
}
