// Stand-in for the LeanTween library (not its code): real tweens of position, scale, colour and size
// advanced every frame with the easing each setEase names, completion callbacks and cancel.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LTDescr
{
    static int s_NextId;
    public readonly int uniqueId = ++s_NextId;
    public int id { get { return uniqueId; } }

    internal GameObject m_Target;
    internal float m_Time, m_Elapsed;
    internal Func<Vector4> m_Get;
    internal Action<Vector4> m_Set;
    internal Vector4 m_From, m_To;
    internal bool m_Started;
    internal Func<float, float> m_Ease = t => t;
    internal Action m_OnComplete;

    public LTDescr setOnComplete(Action onComplete) { m_OnComplete = onComplete; return this; }
    public LTDescr setEaseInQuad() { return Ease(t => t * t); }
    public LTDescr setEaseOutQuad() { return Ease(t => t * (2 - t)); }
    public LTDescr setEaseOutCubic() { return Ease(t => 1 - Mathf.Pow(1 - t, 3)); }
    public LTDescr setEaseInSine() { return Ease(t => 1 - (float)Math.Cos(t * Math.PI / 2)); }
    public LTDescr setEaseInExpo() { return Ease(t => t == 0 ? 0 : Mathf.Pow(2, 10 * (t - 1))); }
    public LTDescr setEaseOutExpo() { return Ease(t => t == 1 ? 1 : 1 - Mathf.Pow(2, -10 * t)); }
    public LTDescr setEaseOutCirc() { return Ease(t => Mathf.Sqrt(1 - (t - 1) * (t - 1))); }
    public LTDescr setEaseInBack() { return Ease(t => t * t * (2.70158f * t - 1.70158f)); }
    public LTDescr setEaseOutBack() { return Ease(t => 1 + (t - 1) * (t - 1) * (2.70158f * (t - 1) + 1.70158f)); }

    /// <summary>A damped spring that overshoots and settles on the target.</summary>
    public LTDescr setEaseSpring()
    {
        return Ease(t => t >= 1 ? 1 : (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1 - t, 2.2f) + t) * (1 + 1.2f * (1 - t)));
    }

    LTDescr Ease(Func<float, float> ease) { m_Ease = ease; return this; }

    /// <summary>Returns true when the tween has ended.</summary>
    internal bool Update(float dt)
    {
        if (!ReferenceEquals(m_Target, null) && !m_Target) return true;
        if (!m_Started && m_Get != null) m_From = m_Get();
        m_Started = true;
        m_Elapsed += dt;
        float ratio = m_Time <= 0 ? 1 : Mathf.Min(1, m_Elapsed / m_Time);
        if (m_Set != null) m_Set(Vector4.LerpUnclamped(m_From, m_To, ratio >= 1 ? 1 : m_Ease(ratio)));
        if (ratio < 1) return false;
        if (m_OnComplete != null) Engine.Guard(m_OnComplete);
        return true;
    }
}

/// <summary>Four floats, enough for a position, a scale, a size or a colour.</summary>
internal struct Vector4
{
    public float x, y, z, w;
    public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0); }
    public static implicit operator Vector3(Vector4 v) { return new Vector3(v.x, v.y, v.z); }
    public static Vector4 From(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }
    public Color ToColor() { return new Color(x, y, z, w); }
    public static Vector4 LerpUnclamped(Vector4 a, Vector4 b, float t)
    {
        return new Vector4(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> s_Tweens = new List<LTDescr>();

    internal static void Reset() { s_Tweens.Clear(); }

    /// <summary>
    /// Tweens advance once per frame, after LateUpdate, from Engine.RunFrame. LeanTween proper
    /// advances them from its own component's Update.
    /// </summary>
    internal static void Update(float dt)
    {
        foreach (LTDescr d in s_Tweens.ToArray())
            if (s_Tweens.Contains(d) && d.Update(dt)) s_Tweens.Remove(d);
    }

    static LTDescr Add(GameObject target, float time, Func<Vector4> get, Action<Vector4> set, Vector4 to)
    {
        LTDescr d = new LTDescr { m_Target = target, m_Time = time, m_Get = get, m_Set = set, m_To = to };
        s_Tweens.Add(d);
        return d;
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () => go.transform.position, v => go.transform.position = v, to);
    }

    public static LTDescr move(RectTransform rt, Vector3 to, float time)
    {
        return Add(rt.gameObject, time, () => rt.anchoredPosition3D, v => rt.anchoredPosition3D = v, to);
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () => go.transform.localPosition, v => go.transform.localPosition = v, to);
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () => go.transform.localScale, v => go.transform.localScale = v, to);
    }

    public static LTDescr scale(RectTransform rt, Vector3 to, float time) { return scale(rt.gameObject, to, time); }

    public static LTDescr size(RectTransform rt, Vector2 to, float time)
    {
        return Add(rt.gameObject, time, () => (Vector3)rt.sizeDelta, v => rt.sizeDelta = (Vector3)v, (Vector3)to);
    }

    public static LTDescr color(GameObject go, Color to, float time)
    {
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (sr != null) return Add(go, time, () => Vector4.From(sr.color), v => sr.color = v.ToColor(), Vector4.From(to));
        Graphic g = go.GetComponent<Graphic>();
        if (g != null) return Add(go, time, () => Vector4.From(g.color), v => g.color = v.ToColor(), Vector4.From(to));
        TextMesh tm = go.GetComponent<TextMesh>();
        return Add(go, time, () => Vector4.From(tm.color), v => tm.color = v.ToColor(), Vector4.From(to));
    }

    public static LTDescr color(RectTransform rt, Color to, float time) { return color(rt.gameObject, to, time); }

    public static LTDescr delayedCall(float delay, Action callback) { return delayedCall(null, delay, callback); }

    public static LTDescr delayedCall(GameObject go, float delay, Action callback)
    {
        return Add(go, delay, null, null, default(Vector4)).setOnComplete(callback);
    }

    public static void cancel(GameObject go) { s_Tweens.RemoveAll(d => ReferenceEquals(d.m_Target, go)); }
    public static void cancel(RectTransform rt) { if (rt != null) cancel(rt.gameObject); }
    public static void cancel(int uniqueId) { s_Tweens.RemoveAll(d => d.uniqueId == uniqueId); }
    public static bool isTweening(int uniqueId) { return s_Tweens.Any(d => d.uniqueId == uniqueId); }
    public static bool isTweening(GameObject go) { return s_Tweens.Any(d => ReferenceEquals(d.m_Target, go)); }
}
