// Stand-in for Unity's audio API: AudioClip (a blank placeholder, one second long, loaded until UnloadAudioData),
// AudioSource (records and prints what it is told to play: "sound <- <clip name>"), and from
// UnityEngine.Audio the AudioMixer (keeps the floats set on it) and AudioMixerGroup.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Unloaded = 0,
        Loaded = 2,
    }

    /// <summary>A blank placeholder clip named after its path.</summary>
    public class AudioClip : Object
    {
        internal AudioClip(string name) { this.name = name; }

        /// <summary>Every placeholder clip lasts one second.</summary>
        public float length => 1f;

        public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;

        /// <summary>Loads the data at once, as Unity does for a clip not loaded in the background.</summary>
        public bool LoadAudioData()
        {
            loadState = AudioDataLoadState.Loaded;
            return true;
        }

        public bool UnloadAudioData()
        {
            loadState = AudioDataLoadState.Unloaded;
            return true;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>The clip names this source was told to play (Play and PlayOneShot), in order.</summary>
        [NotCopied] public readonly List<string> Played = new List<string>();

        [NotCopied] private float m_playingUntil = -1f;

        private AudioClip m_clip;

        /// <summary>Assigning another clip stops the one playing, as Unity does; it does not play the new one.</summary>
        public AudioClip clip
        {
            get => m_clip;
            set
            {
                if (value != m_clip) Stop();
                m_clip = value;
            }
        }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        /// <summary>Every source starts routed to a group of its own mixer, so reading it never gives null.</summary>
        public AudioMixerGroup outputAudioMixerGroup { get; } = new AudioMixerGroup(new AudioMixer());

        /// <summary>True from Play until Stop, or until the clip's length has passed when not looping.</summary>
        public bool isPlaying
        {
            get
            {
                if (m_playingUntil < 0f) return false;
                return loop || Time.time < m_playingUntil;
            }
        }

        public void Play()
        {
            m_playingUntil = Time.time + (clip != null ? clip.length : 0f);
            Record(clip);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale) => Record(clip);

        public void Stop()
        {
            m_playingUntil = -1f;
        }

        /// <summary>Notes and prints a clip played; with no clip nothing plays.</summary>
        private void Record(AudioClip played)
        {
            if (played == null) return;
            Played.Add(played.name);
            StdOut.Line("sound <- " + played.name);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            m_floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => m_floats.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup(AudioMixer mixer) { audioMixer = mixer; }

        public AudioMixer audioMixer { get; }
    }
}
