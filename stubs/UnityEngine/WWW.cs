// Stand-in for UnityEngine.WWW: reads file:// addresses and loopback http:// addresses for real (any other host answers
// "network unreachable in this build"); the request completes on a later frame of the loop.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly int m_startFrame;
        Task<(byte[], string)> m_task;
        byte[] m_bytes;
        string m_error;
        bool m_done;
        Texture2D m_texture;

        public WWW(string url)
        {
            this.url = url;
            m_startFrame = Time.frameCount;
            m_task = Start(url, null);
        }
        /// <summary>A POST of the form's fields.</summary>
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            m_startFrame = Time.frameCount;
            m_task = Start(url, form);
        }

        public string url { get; private set; }
        /// <summary>
        /// Stored but never read in this stub, whereas Unity uses this value as the priority of the
        /// thread that loads the request in the background.
        /// </summary>
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        public override bool keepWaiting { get { return !isDone; } }
        /// <summary>Done from the frame after the request began, once the answer is in (waited for there, so runs stay reproducible).</summary>
        public bool isDone
        {
            get
            {
                if (m_done) return true;
                if (Time.frameCount <= m_startFrame) return false;
                if (!m_task.Wait(TimeSpan.FromSeconds(30))) { m_error = "Request timeout"; m_bytes = new byte[0]; }
                else (m_bytes, m_error) = m_task.Result;
                m_done = true;
                return true;
            }
        }
        /// <summary>
        /// Progress jumps straight from 0 to 1 in this stub, unlike Unity, which reports fractions
        /// between them while the download runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? m_error : null; } }
        public byte[] bytes { get { return isDone ? m_bytes : new byte[0]; } }
        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        /// <summary>A texture of the size the PNG or JPEG header gives (8x8 when the bytes are no image); its pixels stay blank.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_texture != null || !isDone) return m_texture;
                Vector2 size = ImageSize(m_bytes);
                return m_texture = new Texture2D((int)size.x, (int)size.y) { name = Path.GetFileNameWithoutExtension(url) };
            }
        }
        /// <summary>A placeholder clip named after the file (its length is the placeholder's, not read from the bytes).</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            return new AudioClip { name = Path.GetFileNameWithoutExtension(url) };
        }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, where Dispose aborts a request that is still
        /// running and frees its resources.
        /// </summary>
        public void Dispose() { }

        static async Task<(byte[], string)> Start(string url, WWWForm form)
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    string path = uri.LocalPath;
                    return File.Exists(path) ? (await File.ReadAllBytesAsync(path).ConfigureAwait(false), null) : (new byte[0], "Couldn't open file " + path);
                }
                if (uri.Scheme != "http" && uri.Scheme != "https") return (new byte[0], "Unsupported protocol " + uri.Scheme);
                if (!uri.IsLoopback) return (new byte[0], "Cannot resolve destination host: network unreachable in this build");
                using (HttpResponseMessage r = form == null ? await s_http.GetAsync(uri).ConfigureAwait(false)
                    : await s_http.PostAsync(uri, new FormUrlEncodedContent(form.m_fields)).ConfigureAwait(false))
                {
                    byte[] body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    return (body, r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase);
                }
            }
            catch (Exception e) { return (new byte[0], e is UriFormatException ? "Malformed URL" : e.Message); }
        }

        static Vector2 ImageSize(byte[] b)
        {
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                return new Vector2(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
                for (int i = 2; i + 9 < b.Length && b[i] == 0xFF;)
                {
                    int marker = b[i + 1], len = b[i + 2] << 8 | b[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return new Vector2(b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6]);
                    i += 2 + len;
                }
            return new Vector2(8, 8);
        }
    }

    public class WWWForm
    {
        internal readonly System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> m_fields = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { m_fields.Add(new System.Collections.Generic.KeyValuePair<string, string>(fieldName, value)); }
    }
}
