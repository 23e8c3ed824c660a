// Stand-in for the LeanTween tween library (global namespace): LeanTween.init, move along an
// LTBezierPath, moveX, moveY, delayedCall; LTDescr.setOnComplete, setEaseOutQuad, setEaseInQuad;
// LTBezierPath. Tweens run on the frame clock (EngineLoop.Step advances them) and fire their
// callbacks once their duration has passed; a zero-length tween completes at the next step.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween
{
    private static readonly List<LTDescr> s_tweens = new List<LTDescr>();

    /// <summary>Reserves room for that many tweens at once; there is no limit here.</summary>
    public static void init(int maxSimultaneousTweens) { }

    /// <summary>Moves the object's position along the path (start to end) in the given time.</summary>
    public static LTDescr move(GameObject gameObject, LTBezierPath path, float time) =>
        Add(new LTDescr(gameObject, time, (tr, from, ratio) => tr.position = path.point(ratio)));

    /// <summary>Moves the object's position on x from where it is when the tween starts to the value given.</summary>
    public static LTDescr moveX(GameObject gameObject, float to, float time) =>
        Add(new LTDescr(gameObject, time, (tr, from, ratio) =>
        {
            Vector3 p = tr.position;
            p.x = from.x + (to - from.x) * ratio;
            tr.position = p;
        }));

    /// <summary>Moves the object's position on y from where it is when the tween starts to the value given.</summary>
    public static LTDescr moveY(GameObject gameObject, float to, float time) =>
        Add(new LTDescr(gameObject, time, (tr, from, ratio) =>
        {
            Vector3 p = tr.position;
            p.y = from.y + (to - from.y) * ratio;
            tr.position = p;
        }));

    /// <summary>Calls back after the given game time.</summary>
    public static LTDescr delayedCall(float delayTime, Action callback) =>
        Add(new LTDescr(null, delayTime, null).setOnComplete(callback));

    private static LTDescr Add(LTDescr tween)
    {
        s_tweens.Add(tween);
        return tween;
    }

    /// <summary>Advances every tween by one frame (called by EngineLoop.Step).</summary>
    internal static void StepAll(float deltaTime)
    {
        foreach (LTDescr tween in s_tweens.ToArray())
        {
            if (tween.Step(deltaTime)) s_tweens.Remove(tween);
        }
    }
}

/// <summary>One tween: what it moves, for how long, its easing and its completion callback.</summary>
public class LTDescr
{
    private readonly GameObject m_target;
    private readonly bool m_hasTarget;
    private readonly float m_time;
    private readonly Action<Transform, Vector3, float> m_apply;
    private Func<float, float> m_ease = t => t;
    private Action m_onComplete;
    private float m_passed;
    private bool m_started;
    private Vector3 m_from;
    private readonly int m_createdFrame;

    internal LTDescr(GameObject target, float time, Action<Transform, Vector3, float> apply)
    {
        m_createdFrame = Time.frameCount;
        m_target = target;
        m_hasTarget = !ReferenceEquals(target, null);
        m_time = time;
        m_apply = apply;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        m_onComplete = onComplete;
        return this;
    }

    /// <summary>Decelerating: 1 - (1 - t)^2.</summary>
    public LTDescr setEaseOutQuad()
    {
        m_ease = t => 1f - (1f - t) * (1f - t);
        return this;
    }

    /// <summary>Accelerating: t^2.</summary>
    public LTDescr setEaseInQuad()
    {
        m_ease = t => t * t;
        return this;
    }

    /// <summary>
    /// Advances the tween; true when it is over (finished, or its object was destroyed). A tween
    /// starts at the first step after the one it was made in, from where its object is then.
    /// </summary>
    internal bool Step(float deltaTime)
    {
        if (m_hasTarget && m_target == null) return true;
        if (Time.frameCount == m_createdFrame) return false;
        if (!m_started)
        {
            m_started = true;
            if (m_hasTarget) m_from = m_target.transform.position;
        }
        m_passed += deltaTime;
        bool done = m_passed >= m_time - 1e-5f;
        float ratio = done ? 1f : m_passed / m_time;
        if (m_apply != null && m_hasTarget)
        {
            try
            {
                m_apply(m_target.transform, m_from, m_ease(ratio));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        if (!done) return false;
        if (m_onComplete != null)
        {
            try
            {
                m_onComplete();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        return true;
    }
}

/// <summary>
/// One or more cubic bezier curves, four points each: start, first control, second control, end.
/// </summary>
public class LTBezierPath
{
    private readonly Vector3[] m_points;

    public LTBezierPath(Vector3[] pts)
    {
        m_points = pts ?? new Vector3[0];
    }

    /// <summary>The point at ratio (0..1) along the whole path, each curve taking an equal share.</summary>
    internal Vector3 point(float ratio)
    {
        int curves = m_points.Length / 4;
        if (curves == 0) return m_points.Length > 0 ? m_points[0] : Vector3.zero;
        ratio = Mathf.Clamp01(ratio);
        float scaled = ratio * curves;
        int index = Math.Min((int)scaled, curves - 1);
        float t = scaled - index;
        Vector3 p0 = m_points[index * 4], p1 = m_points[index * 4 + 1], p2 = m_points[index * 4 + 2], p3 = m_points[index * 4 + 3];
        float u = 1f - t;
        return p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
    }
}
