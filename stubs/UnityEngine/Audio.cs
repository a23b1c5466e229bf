// Stand-in for Unity's audio: AudioSource (plays a clip for its length on the loop, nothing is heard), AudioClip, and
// UnityEngine.Audio's AudioMixer and AudioMixerGroup (they keep their values).
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>A placeholder clip: no samples, only a length (settable by the host, 1 s unless set).</summary>
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
        public float length { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_clip;
        [SerializeField] float m_volume = 1f, m_pitch = 1f;
        [SerializeField] bool m_mute, m_loop, m_playOnAwake = true;
        [SerializeField] AudioMixerGroup m_output;
        [NonSerialized] bool m_playing, m_paused;
        [NonSerialized] float m_time;
        [NonSerialized] readonly List<float> m_oneShots = new List<float>();   // seconds left of each one-shot

        public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_pitch; } set { m_pitch = value; } }
        public bool mute { get { return m_mute; } set { m_mute = value; } }
        public bool loop { get { return m_loop; } set { m_loop = value; } }
        public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }
        public AudioMixerGroup outputAudioMixerGroup { get { return m_output; } set { m_output = value; } }
        public bool isPlaying { get { return m_playing && !m_paused || m_oneShots.Count > 0; } }
        public float time
        {
            get { return m_time; }
            set { m_time = m_clip == null ? 0f : Mathf.Clamp(value, 0f, m_clip.length); }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (m_clip == null) return;
            m_playing = true; m_paused = false; m_time = 0f;
            Ticker.Add(this, Tick);
        }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        /// <summary>
        /// The volumeScale argument is ignored in this stub, whereas Unity scales the one-shot's
        /// loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            m_oneShots.Add(clip.length);
            Ticker.Add(this, Tick);
        }
        public void Stop() { m_playing = m_paused = false; m_time = 0f; m_oneShots.Clear(); }
        public void Pause() { if (m_playing) m_paused = true; }
        public void UnPause() { m_paused = false; }

        void OnEnable() { if (m_playOnAwake) Play(); }
        void OnDisable() { Stop(); }

        void Tick()
        {
            float dt = Time.unscaledDeltaTime * Math.Abs(m_pitch);
            for (int i = m_oneShots.Count - 1; i >= 0; i--) if ((m_oneShots[i] -= dt) <= 0f) m_oneShots.RemoveAt(i);
            if (!m_playing || m_paused) return;
            float len = m_clip == null ? 0f : m_clip.length;
            m_time += dt;
            if (m_time < len) return;
            if (m_loop && len > 0f) m_time %= len;
            else { m_playing = false; m_time = 0f; }
        }
    }
}

namespace UnityEngine.Audio
{
    public sealed class AudioMixerGroup : Object { internal AudioMixerGroup() { } }

    /// <summary>A placeholder mixer: exposed parameters keep the values set; a group is made (and kept) for each path asked for.</summary>
    public sealed class AudioMixer : Object
    {
        internal AudioMixer() { }
        [NonSerialized] readonly Dictionary<string, float> m_values = new Dictionary<string, float>();
        [NonSerialized] readonly Dictionary<string, AudioMixerGroup> m_groups = new Dictionary<string, AudioMixerGroup>();

        /// <summary>
        /// This stub accepts any name and returns true, whereas Unity returns false for a parameter
        /// the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { m_values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return m_values.TryGetValue(name, out value); }
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            // Any path gets a group made here, whereas Unity returns only the existing groups that
            // match.
            if (!m_groups.TryGetValue(subPath, out AudioMixerGroup g)) m_groups[subPath] = g = new AudioMixerGroup { name = subPath };
            return new[] { g };
        }
    }
}
