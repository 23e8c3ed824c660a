// Stand-in for Unity's UnityEngine built-in components and curves the game uses: Camera (identity
// screen mapping), Canvas, Animation (records the clips it was told to play), ParticleSystem with its
// MainModule and MinMaxGradient, Gradient and AnimationCurve (linear between keys).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first active camera on an object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Scene.AllObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        /// <summary>World and screen coordinates are taken to be the same.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }

        public int sortingOrder { get; set; }
    }

    /// <summary>Legacy animation player. Clips have no data here; each counts as playing for one second of game time.</summary>
    public sealed class Animation : Behaviour
    {
        private const float ClipLength = 1f;

        /// <summary>The clip names Play was called with, in order ("" for the default clip).</summary>
        [NotCopied] public readonly List<string> Played = new List<string>();

        [NotCopied] private float m_playingUntil = -1f;

        public bool isPlaying => m_playingUntil >= 0f && Time.time < m_playingUntil;

        public bool Play() => Play("");

        public bool Play(string animation)
        {
            Played.Add(animation ?? "");
            m_playingUntil = Time.time + ClipLength;
            return true;
        }

        public void Stop() { m_playingUntil = -1f; }

        /// <summary>Rewinds to the start; clips have no frames here, so nothing changes.</summary>
        public void Rewind() { }
    }

    public enum ParticleSystemGradientMode
    {
        Color = 0,
        Gradient = 1,
        TwoColors = 2,
        TwoGradients = 3,
    }

    [Serializable]
    public class Gradient
    {
    }

    public sealed class ParticleSystem : Component
    {
        [NotCopied] private MinMaxGradient m_startColor;

        /// <summary>A view onto this system's settings: writes go straight to the particle system.</summary>
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            private readonly ParticleSystem m_system;

            internal MainModule(ParticleSystem system) { m_system = system; }

            public MinMaxGradient startColor
            {
                get => m_system.m_startColor;
                set => m_system.m_startColor = value;
            }
        }

        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get; set; }
            public Gradient gradientMin { get; set; }
            public Gradient gradientMax { get; set; }
        }
    }

    /// <summary>Keys sorted by time; Evaluate interpolates linearly and holds the end values outside them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        private readonly List<(float time, float value)> m_keys = new List<(float, float)>();

        /// <summary>Adds a key; returns its index, or -1 when a key already sits at that time.</summary>
        public int AddKey(float time, float value)
        {
            int i = 0;
            while (i < m_keys.Count && m_keys[i].time < time) i++;
            if (i < m_keys.Count && m_keys[i].time == time) return -1;
            m_keys.Insert(i, (time, value));
            return i;
        }

        /// <summary>Tangents do not shape a linear curve, so this changes nothing.</summary>
        public void SmoothTangents(int index, float weight) { }

        public float Evaluate(float time)
        {
            if (m_keys.Count == 0) return 0f;
            if (time <= m_keys[0].time) return m_keys[0].value;
            for (int i = 1; i < m_keys.Count; i++)
            {
                if (time <= m_keys[i].time)
                {
                    var a = m_keys[i - 1];
                    var b = m_keys[i];
                    float t = (time - a.time) / (b.time - a.time);
                    return a.value + (b.value - a.value) * t;
                }
            }
            return m_keys[m_keys.Count - 1].value;
        }
    }
}
