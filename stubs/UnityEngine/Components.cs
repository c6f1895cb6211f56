// Stand-in for Unity's built-in components: Camera (orthographic, fixed screen), Collider/BoxCollider and
// Physics.RaycastAll, Renderer (a blank 1x1 quad: no art exists here), Material, Texture, ParticleSystem, Animator.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f, nearClipPlane = 0.3f;
		/// <summary>
		/// Read-only here and always the screen's width over height, whereas in Unity aspect can
		/// also be set.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Player.objects)
					if (!g.destroyed && g.CompareTag("MainCamera") && g.activeInHierarchy && g.Find(typeof(Camera)) is Camera c && c.enabled) return c;
				return null;
			}
		}

		Vector3 ViewToWorld(double vx, double vy, float z)
		{
			double h = orthographicSize, w = h * aspect, lx = (vx * 2 - 1) * w, ly = (vy * 2 - 1) * h;
			Vector3 p = transform.position;
			Transform.CosSin(transform.eulerAngles.z, out double c, out double s);
			return new Vector3((float)(p.x + c * lx - s * ly), (float)(p.y + s * lx + c * ly), p.z + z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) { return ViewToWorld(v.x, v.y, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 v) { return ViewToWorld((double)v.x / Screen.width, (double)v.y / Screen.height, v.z); }
		public Vector3 WorldToViewportPoint(Vector3 v)
		{
			Vector3 p = transform.position;
			Transform.CosSin(transform.eulerAngles.z, out double c, out double s);
			double dx = v.x - p.x, dy = v.y - p.y, h = orthographicSize, w = h * aspect;
			return new Vector3((float)(((c * dx + s * dy) / w + 1) / 2), (float)(((-s * dx + c * dy) / h + 1) / 2), v.z - p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 v) { Vector3 r = WorldToViewportPoint(v); return new Vector3(r.x * Screen.width, r.y * Screen.height, r.z); }
		/// <summary>An orthographic ray: from the screen point on the near plane, straight along +z.</summary>
		public Ray ScreenPointToRay(Vector3 v) { return new Ray(ScreenToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), Vector3.forward); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		/// <summary>Every enabled BoxCollider on an active object that the ray enters within maxDistance
		/// (rotation and scale of its transform included), nearest first. A ray starting inside a box misses it.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity)
		{
			var hits = new List<RaycastHit>();
			foreach (GameObject g in Player.objects)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.comps)
						if (c is BoxCollider b && b.enabled && !b.destroyed && Hit(b, ray, maxDistance, out RaycastHit h)) hits.Add(h);
			// Hits are sorted nearest first here; Unity's RaycastAll does not guarantee any order.
			return hits.OrderBy(h => h.distance).ToArray();
		}

		static bool Hit(BoxCollider b, Ray r, float max, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			if (!b.transform.World().Invert(out Transform.Affine m)) return false;
			Vector3 o = r.origin, d = r.direction;
			double[] lo = { m.a * o.x + m.b * o.y + m.tx, m.c * o.x + m.d * o.y + m.ty, m.sz * o.z + m.tz };
			double[] ld = { m.a * d.x + m.b * d.y, m.c * d.x + m.d * d.y, m.sz * d.z };
			double[] half = { Math.Abs(b.size.x) / 2, Math.Abs(b.size.y) / 2, Math.Abs(b.size.z) / 2 };
			double t0 = double.NegativeInfinity, t1 = double.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ld[i]) < 1e-12) { if (lo[i] < -half[i] - 1e-9 || lo[i] > half[i] + 1e-9) return false; continue; }
				double a = (-half[i] - lo[i]) / ld[i], z = (half[i] - lo[i]) / ld[i];
				t0 = Math.Max(t0, Math.Min(a, z));
				t1 = Math.Min(t1, Math.Max(a, z));
			}
			if (t0 > t1 + 1e-9 || t0 < 0 || t0 > max) return false;
			hit = new RaycastHit { collider = b, point = r.GetPoint((float)t0), distance = (float)t0 };
			return true;
		}
	}

	public class Texture : Object
	{
		internal int w = 1, h = 1;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { w = width; h = height; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Color color = Color.white;
		/// <summary>
		/// Unity's Material has no parameterless constructor and needs a shader or another
		/// material; this one starts white with a 1x1 main texture.
		/// </summary>
		public Material() { mainTexture = new Texture2D(1, 1); }
		public Material(Material source) { color = source.color; foreach (var kv in source.textures) textures[kv.Key] = kv.Value; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
	}

	public class Renderer : Component
	{
		Material shared;
		bool own;
		public Material sharedMaterial { get { return shared ?? (shared = new Material()); } set { shared = value; own = false; } }
		/// <summary>This renderer's own copy of the material (made on first use), as in Unity.</summary>
		public Material material { get { if (!own) { shared = new Material(sharedMaterial); own = true; } return shared; } set { shared = value; own = true; } }
		/// <summary>World bounds of a blank 1x1 quad centred on the transform (the art is missing here).</summary>
		public Bounds bounds
		{
			get
			{
				Transform.Affine m = transform.World();
				var b = new Bounds(m.Apply(new Vector3(-0.5f, -0.5f, 0)), Vector3.zero);
				b.Encapsulate(m.Apply(new Vector3(0.5f, -0.5f, 0)));
				b.Encapsulate(m.Apply(new Vector3(-0.5f, 0.5f, 0)));
				b.Encapsulate(m.Apply(new Vector3(0.5f, 0.5f, 0)));
				return b;
			}
		}
	}

	[RequireComponent(typeof(Renderer))]
	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		/// <summary>
		/// Does nothing in this stub; Unity's Play starts the system emitting particles.
		/// </summary>
		public void Play() { }
	}

	public class Animator : Behaviour
	{
		/// <summary>
		/// Does nothing in this stub; in Unity, Play switches the animator to the named state.
		/// </summary>
		public void Play(string stateName) { }
	}
}
