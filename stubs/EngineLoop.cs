// Stand-in for Unity's player loop, Time, coroutines (Coroutine, YieldInstruction, WaitForSeconds,
// AsyncOperation) and the event system's delivery of a tap. EngineLoop is the host-facing part:
// the host (or a test) calls Step once per frame, Tap for a person's tap.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static double s_fixedAccumulator;

        /// <summary>
        /// Advances one frame of game time: Start on behaviours that have not started, FixedUpdate as
        /// often as 50 a second of game time requires, Update, coroutines, LeanTween tweens,
        /// LateUpdate, OnGUI, then the destruction of what Destroy marked.
        /// </summary>
        public static void Step(float deltaTime)
        {
            if (deltaTime < 0f || float.IsNaN(deltaTime)) deltaTime = 0f;
            Time.s_frameCount++;
            Time.s_deltaTime = deltaTime;
            Time.s_time += deltaTime;
            Input.BeginFrame();
            AsyncOperation.CompletePending();

            RunStarts();

            bool fixedRan = false;
            s_fixedAccumulator += deltaTime;
            float fixedStep = Time.fixedDeltaTime;
            while (fixedStep > 0f && s_fixedAccumulator >= fixedStep - 1e-6)
            {
                s_fixedAccumulator -= fixedStep;
                Time.s_fixedTime += fixedStep;
                Time.s_inFixedStep = true;
                try
                {
                    Send("FixedUpdate");
                }
                finally
                {
                    Time.s_inFixedStep = false;
                }
                fixedRan = true;
                RunStarts();
            }

            Send("Update");
            Coroutines.StepAll();
            global::LeanTween.StepAll(deltaTime);
            RunStarts();
            Send("LateUpdate");
            Send("OnGUI");
            Scene.FlushDestroyed();
            Input.EndFrame(fixedRan);
        }

        /// <summary>
        /// The event system delivering a tap on an object: the click goes to the nearest object from
        /// it up through its parents that handles it (a Button's onClick runs through its click
        /// handler). Nothing happens unless the object is active in the hierarchy.
        /// </summary>
        public static void Tap(GameObject go)
        {
            if (Object.IsNull(go) || !go.activeInHierarchy) return;
            Vector3 pos = go.transform.position;
            Input.RecordTap(go, pos);
            var data = new PointerEventData(EventSystem.current)
            {
                position = pos,
                pressPosition = pos,
            };
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in Scene.ActiveBehaviours())
            {
                if (mb.m_started || !mb.m_awoken || !mb.m_enabled || mb.m_destroyed || !mb.m_gameObject.activeInHierarchy) continue;
                mb.m_started = true;
                if (Lifecycle.Send(mb, "Start") is IEnumerator routine && mb.isActiveAndEnabled) mb.StartCoroutine(routine);
            }
        }

        private static void Send(string message)
        {
            foreach (MonoBehaviour mb in Scene.ActiveBehaviours())
            {
                if (!mb.m_started || mb.m_destroyed || !mb.m_enabled || !mb.m_gameObject.activeInHierarchy) continue;
                if (Lifecycle.Defines(mb, message)) Lifecycle.Send(mb, message);
            }
        }
    }

    public static class Time
    {
        internal static float s_time;
        internal static float s_fixedTime;
        internal static float s_deltaTime;
        internal static int s_frameCount;
        internal static bool s_inFixedStep;

        /// <summary>The frame's duration; during FixedUpdate, the fixed step (as Unity reports it).</summary>
        public static float deltaTime => s_inFixedStep ? fixedDeltaTime : s_deltaTime;

        public static float fixedDeltaTime { get; } = 0.02f;

        /// <summary>Game time in seconds since the start (the fixed clock during FixedUpdate).</summary>
        public static float time => s_inFixedStep ? s_fixedTime : s_time;

        public static int frameCount => s_frameCount;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_waitingFor;
        internal int m_resumeFrame;
        internal float m_resumeTime;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal void Stop() { m_done = true; }
    }

    /// <summary>An operation a coroutine can wait on; done once isDone is true.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private static readonly List<(AsyncOperation op, int frame)> s_pending = new List<(AsyncOperation, int)>();
        private volatile bool m_isDone;

        public bool isDone => m_isDone;

        internal void MarkDone() { m_isDone = true; }

        /// <summary>Completes at the start of the next frame (Resources.LoadAsync).</summary>
        internal void CompleteNextFrame() { s_pending.Add((this, Time.frameCount)); }

        internal static void CompletePending()
        {
            for (int i = s_pending.Count - 1; i >= 0; i--)
            {
                if (s_pending[i].frame < Time.frameCount)
                {
                    s_pending[i].op.MarkDone();
                    s_pending.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>Runs coroutines the way Unity steps them, once a frame after Update.</summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            Advance(co, true);
            if (!co.m_done) s_running.Add(co);
            return co;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_running)
                if (ReferenceEquals(co.m_owner, owner)) co.m_done = true;
        }

        internal static void StepAll()
        {
            foreach (Coroutine co in s_running.ToArray())
            {
                if (co.m_done) continue;
                MonoBehaviour owner = co.m_owner;
                if (owner.m_destroyed || owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
                {
                    co.m_done = true;
                    continue;
                }
                Advance(co, false);
            }
            s_running.RemoveAll(c => c.m_done);
        }

        private static bool Ready(Coroutine co)
        {
            if (Time.frameCount < co.m_resumeFrame) return false;
            switch (co.m_waitingFor)
            {
                case WaitForSeconds _:
                    return Time.time >= co.m_resumeTime;
                case Coroutine other:
                    return other.m_done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        private static void Advance(Coroutine co, bool immediate)
        {
            while (!co.m_done)
            {
                if (!immediate && !Ready(co)) return;
                immediate = false;
                IEnumerator top = co.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_done = true;
                    return;
                }
                if (co.m_done) return;
                if (!more)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0)
                    {
                        co.m_done = true;
                        return;
                    }
                    immediate = true;
                    continue;
                }

                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    immediate = true;
                    continue;
                }
                co.m_waitingFor = yielded;
                co.m_resumeFrame = Time.frameCount + 1;
                if (yielded is WaitForSeconds w) co.m_resumeTime = Time.time + w.m_seconds;
                return;
            }
        }
    }
}
