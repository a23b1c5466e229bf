// Stand-in for UnityEngine.Video's VideoPlayer: prepares on a following frame, plays for its length on the loop and reports
// the loop point; nothing is decoded or shown.
using System;
using System.IO;

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        const double FrameRate = 30.0;

        [SerializeField] string m_url = "";
        [SerializeField] bool m_playOnAwake = true, m_waitForFirstFrame = true, m_looping;
        [SerializeField] RenderTexture m_targetTexture;
        [NonSerialized] bool m_prepared, m_preparing, m_playing, m_autoPlay;
        [NonSerialized] int m_prepareFrame;
        [NonSerialized] double m_time;

        [field: NonSerialized] public event EventHandler prepareCompleted;
        [field: NonSerialized] public event EventHandler loopPointReached;

        /// <summary>The video's length in seconds: no file is read, so the host (or a test) sets it; 3 s unless set.</summary>
        public double length { get; set; } = 3.0;
        public string url { get { return m_url; } set { m_url = value ?? ""; m_prepared = m_preparing = m_playing = false; m_time = 0; } }
        public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }
        public bool waitForFirstFrame { get { return m_waitForFirstFrame; } set { m_waitForFirstFrame = value; } }
        public bool isLooping { get { return m_looping; } set { m_looping = value; } }
        public RenderTexture targetTexture { get { return m_targetTexture; } set { m_targetTexture = value; } }
        public bool isPrepared { get { return m_prepared; } }
        public bool isPlaying { get { return m_playing; } }
        public double time { get { return m_time; } set { m_time = Math.Max(0, Math.Min(value, length)); } }
        public long frame { get { return m_prepared ? (long)(m_time * FrameRate) : -1; } }
        public ulong frameCount { get { return m_prepared ? (ulong)(length * FrameRate) : 0; } }

        public void Prepare()
        {
            if (m_prepared || m_preparing) return;
            if (!Reachable()) return;
            m_preparing = true;
            m_prepareFrame = Time.frameCount;
            Ticker.Add(this, Tick);
        }
        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Cannot Play a disabled VideoPlayer"); return; }
            Prepare();
            if (m_prepared || m_preparing) m_playing = true;
        }
        public void Pause() { m_playing = false; Prepare(); }

        /// <summary>A local file (a path or file:// address) must exist; http(s) only reaches this machine.</summary>
        bool Reachable()
        {
            string error = null;
            if (m_url.Length == 0) error = "no url";
            else if (m_url.StartsWith("http://") || m_url.StartsWith("https://"))
            {
                string host = new Uri(m_url).Host;
                // Shows or hides the check graphic by switching it on or off. Unity's Toggle
                // instead cross-fades the graphic's alpha, briefly unless the change is instant,
                // and leaves the component enabled.
                if (host != "localhost" && host != "127.0.0.1") error = "network unreachable in this build";
            }
            else if (!File.Exists(m_url.StartsWith("file://") ? new Uri(m_url).LocalPath : m_url)) error = "file not found";
            if (error != null) Debug.LogError("VideoPlayer cannot play url " + m_url + ": " + error);
            return error == null;
        }

        void OnEnable() { if (m_playOnAwake) { m_autoPlay = true; Ticker.Add(this, Tick); } }
        void OnDisable() { m_playing = false; }

        void Tick()
        {
            if (m_autoPlay) { m_autoPlay = false; if (m_playOnAwake) Play(); }
            if (m_preparing && Time.frameCount > m_prepareFrame)
            {
                m_preparing = false;
                m_prepared = true;
                prepareCompleted?.Invoke(this);
                return;
            }
            if (!m_playing || !m_prepared) return;
            m_time += Time.unscaledDeltaTime;
            if (m_time < length) return;
            if (m_looping) m_time = length > 0 ? m_time % length : 0;
            else { m_time = length; m_playing = false; }
            loopPointReached?.Invoke(this);
        }
    }
}
