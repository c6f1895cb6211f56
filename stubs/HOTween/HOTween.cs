// Stands in for HOTween 1.x (Holoville.HOTween), the tween library of the Unity game: a small real
// tween engine advanced by the engine's frame loop (UnityEngine.Player.Step calls HOTween.Tick).
// Tweens Vector3, Vector2, Color and float fields or properties by name; start values are read when
// a tween first runs. Tweeners start at once; sequences wait for Play(), as in HOTween.
// Not here: LoopType (loops restart), per-tweener loops inside a sequence, the Core namespace.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// Only four of HOTween's ease types exist here. Real HOTween also has sine, cubic, elastic,
    /// bounce and other ease types, and code that names them does not compile against this stub.
    /// </summary>
    public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseOutBack }

    public static class HOTween
    {
        static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();

        public static Tweener To(object target, float duration, string propName, object endValue)
        {
            return To(target, duration, new TweenParms().Prop(propName, endValue));
        }

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            Tweener t = new Tweener(target, duration, parms ?? new TweenParms());
            tweens.Add(t);
            return t;
        }

        /// <summary>Kills the tweens and sequences with this id (string or int) or on this target.</summary>
        public static int Kill(object idOrTarget)
        {
            int n = 0;
            foreach (ABSTweenComponent t in Matching(idOrTarget)) { t.Kill(); n++; }
            return n;
        }

        /// <summary>Sends the matching tweens to their end and runs their OnComplete; infinite loops are left alone.</summary>
        public static int Complete(object idOrTarget)
        {
            int n = 0;
            foreach (ABSTweenComponent t in Matching(idOrTarget))
                if (t.loops >= 0) { t.Complete(); n++; }
            return n;
        }

        static List<ABSTweenComponent> Matching(object f)
        {
            List<ABSTweenComponent> list = new List<ABSTweenComponent>();
            if (f == null) return list;
            foreach (ABSTweenComponent t in tweens)
            {
                bool match = f is string || f is int
                    ? Equals(t.id, f) || (f is int && t.intId == (int)f)
                    : t.IsLinkedTo(f);
                if (match && !t.killed) list.Add(t);
            }
            return list;
        }

        internal static void Register(ABSTweenComponent t) { if (!tweens.Contains(t)) tweens.Add(t); }
        internal static void Unregister(ABSTweenComponent t) { tweens.Remove(t); }

        /// <summary>One frame of every playing tween (called by the engine's frame loop).</summary>
        internal static void Tick(float dt)
        {
            foreach (ABSTweenComponent t in tweens.ToArray())
            {
                if (t.killed || t.paused) continue;
                if (t.TargetsDestroyed()) { t.Kill(); continue; }
                t.Advance(dt);
            }
        }

        /// <summary>Drops every tween (a fresh world).</summary>
        internal static void Clear() { tweens.Clear(); }

        internal static bool Destroyed(object target)
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }
    }

    /// <summary>Common part of Tweener and Sequence: id, loops, OnComplete and the clock.</summary>
    public abstract class ABSTweenComponent
    {
        internal object id;
        internal int intId = -1;
        internal int loops = 1;
        internal Action onComplete;
        internal bool killed, paused;
        float elapsed;
        int lastLoop;

        internal abstract float Duration { get; }
        internal abstract void Apply(float time);
        internal abstract bool IsLinkedTo(object target);
        internal abstract bool TargetsDestroyed();

        internal void Advance(float dt)
        {
            elapsed += dt;
            float d = Duration;
            if (loops >= 0 && elapsed >= d * Math.Max(loops, 1)) { Complete(); return; }
            if (d <= 0f) return;
            int loop = (int)(elapsed / d);
            if (loop != lastLoop) { Apply(d); lastLoop = loop; }
            Apply(elapsed - loop * d);
        }

        internal void Complete()
        {
            if (killed) return;
            Apply(Duration);
            Kill();
            if (onComplete != null) onComplete();
        }

        public void Kill()
        {
            killed = true;
            HOTween.Unregister(this);
        }
    }

    public class Tweener : ABSTweenComponent
    {
        class PropTween { public MemberInfo member; public object start, end; }

        internal readonly object target;
        readonly float duration;
        readonly EaseType ease;
        readonly List<PropTween> props = new List<PropTween>();
        bool started;

        internal Tweener(object target, float duration, TweenParms p)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            ease = p.ease;
            loops = p.loops;
            foreach (KeyValuePair<string, object> kv in p.props)
            {
                Type type = target.GetType();
                MemberInfo m = (MemberInfo)type.GetProperty(kv.Key, BindingFlags.Public | BindingFlags.Instance)
                    ?? type.GetField(kv.Key, BindingFlags.Public | BindingFlags.Instance);
                if (m == null) Debug.LogError("HOTween: " + type.Name + " has no field or property " + kv.Key);
                else props.Add(new PropTween { member = m, end = kv.Value });
            }
        }

        internal override float Duration { get { return duration; } }
        internal override bool IsLinkedTo(object t) { return ReferenceEquals(t, target); }
        internal override bool TargetsDestroyed() { return HOTween.Destroyed(target); }

        internal override void Apply(float time)
        {
            if (HOTween.Destroyed(target)) return;
            if (!started)
            {
                started = true;
                foreach (PropTween p in props) p.start = Get(p.member);
            }
            float p01 = duration <= 0f ? 1f : Math.Min(1f, Math.Max(0f, time / duration));
            float e = Ease(ease, p01);
            foreach (PropTween p in props) Set(p.member, Lerp(p.start, p.end, e));
        }

        object Get(MemberInfo m)
        {
            PropertyInfo pi = m as PropertyInfo;
            return pi != null ? pi.GetValue(target) : ((FieldInfo)m).GetValue(target);
        }

        void Set(MemberInfo m, object v)
        {
            PropertyInfo pi = m as PropertyInfo;
            if (pi != null) pi.SetValue(target, v); else ((FieldInfo)m).SetValue(target, v);
        }

        static float Ease(EaseType ease, float p)
        {
            switch (ease)
            {
                case EaseType.Linear: return p;
                case EaseType.EaseInQuad: return p * p;
                case EaseType.EaseOutBack: { const float s = 1.70158f; p -= 1f; return p * p * ((s + 1f) * p + s) + 1f; }
                default: return -p * (p - 2f);
            }
        }

        static float L(float a, float b, float t) { return a * (1f - t) + b * t; }

        static object Lerp(object a, object b, float t)
        {
            if (a is float) return L((float)a, Convert.ToSingle(b), t);
            if (a is Color)
            {
                Color ca = (Color)a, cb = (Color)b;
                return new Color(L(ca.r, cb.r, t), L(ca.g, cb.g, t), L(ca.b, cb.b, t), L(ca.a, cb.a, t));
            }
            if (a is Vector3)
            {
                Vector3 va = (Vector3)a;
                Vector3 vb = b is Vector2 ? new Vector3(((Vector2)b).x, ((Vector2)b).y, va.z) : (Vector3)b;
                return new Vector3(L(va.x, vb.x, t), L(va.y, vb.y, t), L(va.z, vb.z, t));
            }
            if (a is Vector2)
            {
                Vector2 va = (Vector2)a;
                Vector2 vb = b is Vector3 ? new Vector2(((Vector3)b).x, ((Vector3)b).y) : (Vector2)b;
                return new Vector2(L(va.x, vb.x, t), L(va.y, vb.y, t));
            }
            // Real HOTween can also tween int, Quaternion, Rect and string values through its
            // plugins. This stub throws for any type other than float, Color, Vector3 and Vector2,
            // and it only does so on the first frame the tween runs, not when To is called.
            throw new NotSupportedException("HOTween stand-in cannot tween a " + a.GetType().Name);
        }
    }

    public class Sequence : ABSTweenComponent
    {
        class Item { public float start; public ABSTweenComponent tween; public bool fired; }

        readonly List<Item> items = new List<Item>();
        float duration;

        public Sequence() : this(new SequenceParms()) { }

        public Sequence(SequenceParms p)
        {
            id = p.id;
            intId = p.intId;
            loops = p.loops;
            onComplete = p.onComplete;
            paused = true;
            HOTween.Register(this);
        }

        public float Insert(float time, ABSTweenComponent tween)
        {
            HOTween.Unregister(tween);
            items.Add(new Item { start = time, tween = tween });
            items.Sort((x, y) => x.start.CompareTo(y.start));
            duration = Math.Max(duration, time + tween.Duration);
            return duration;
        }

        public float Append(ABSTweenComponent tween) { return Insert(duration, tween); }

        public float AppendInterval(float interval) { duration += interval; return duration; }

        public void Play() { if (!killed) { paused = false; HOTween.Register(this); } }

        internal override float Duration { get { return duration; } }

        internal override void Apply(float time)
        {
            foreach (Item i in items)
            {
                if (time < i.start) continue;
                i.tween.Apply(time - i.start);
                if (!i.fired && time >= i.start + i.tween.Duration)
                {
                    i.fired = true;
                    if (i.tween.onComplete != null) i.tween.onComplete();
                }
            }
        }

        internal override bool IsLinkedTo(object target)
        {
            foreach (Item i in items) if (i.tween.IsLinkedTo(target)) return true;
            return false;
        }

        internal override bool TargetsDestroyed()
        {
            if (items.Count == 0) return false;
            foreach (Item i in items) if (!i.tween.TargetsDestroyed()) return false;
            return true;
        }
    }

    /// <summary>
    /// Real TweenParms also offers OnComplete, Delay, Id and other settings. Here only Prop, Ease
    /// and Loops exist, so a Tweener built by To never has an OnComplete or id of its own, and Kill
    /// or Complete can only reach it through its target.
    /// </summary>
    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal int loops = 1;

        public TweenParms Prop(string name, object endValue) { props.Add(new KeyValuePair<string, object>(name, endValue)); return this; }
        public TweenParms Ease(EaseType e) { ease = e; return this; }
        /// <summary>-1 repeats forever (each loop restarts from the start value).</summary>
        public TweenParms Loops(int n) { loops = n; return this; }
    }

    public class SequenceParms
    {
        internal object id;
        internal int intId = -1;
        internal int loops = 1;
        internal Action onComplete;

        public SequenceParms Id(object value) { id = value; return this; }
        public SequenceParms IntId(int value) { intId = value; return this; }
        public SequenceParms Loops(int n) { loops = n; return this; }
        public SequenceParms OnComplete(Action callback) { onComplete = callback; return this; }
    }
}
