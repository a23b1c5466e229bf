/*
 * Wraps a VideoPlayer added to a given GameObject, plays a URL into its target RenderTexture and
 * shows that texture on registered RawImages. Construction starts Prepare, and when preparation
 * completes Stop rewinds, pauses and hides the video. Play registers images, sets the end callback
 * for non-looping videos and enables the images before playback starts. At the loop point a
 * non-looping video rewinds, hides and invokes the callback. Hiding clears the image list, blanks
 * the RenderTexture with a black texture and detaches it, unless display-after-play-over is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Video;

namespace Video_Play
{
    // Video 撈取後的來源播放
    public class VideoSource
    {
        private VideoPlayer m_VideoPlayer = null;
        private string m_sUrl = string.Empty;
        private string m_sName = string.Empty;
        /// <summary>
        /// When true, DisPlay(false) does nothing, so the images stay enabled and keep the last
        /// frame after Stop or the end of playback.
        /// </summary>
        private bool m_isDisplayAfterPlayOver = false;
        private UnityAction m_Callback = null;
        private List<RawImage> m_listRawImage = new List<RawImage>();
        /// <summary>
        /// A 1x1 opaque black texture that ClearDraw stretches over the target to blank it.
        /// </summary>
        private Texture2D texture2dBlack = new Texture2D(1, 1);
        /// <summary>
        /// The wanted RenderTexture size, 1280x720 by default and changed by SetTextureSize;
        /// CheckSize compares it only in the single-image Play.
        /// </summary>
        private int m_iRenderWidth = 1280;
        private int m_iRenderHeight = 720;

        public VideoSource(string _sUrl, GameObject _go)
        {
            m_sUrl = _sUrl;

            m_VideoPlayer = _go.AddComponent(typeof(VideoPlayer)) as VideoPlayer;
            m_VideoPlayer.playOnAwake = false;
            m_VideoPlayer.waitForFirstFrame = false;
            m_VideoPlayer.url = _sUrl;

            // Prepare
            m_VideoPlayer.Prepare();
            // PrepareOver calls Stop, so a prepared video waits at time 0, paused and hidden,
            // until Play.
            m_VideoPlayer.prepareCompleted += PrepareOver;
            m_VideoPlayer.loopPointReached += PlayOver;

            // Black Texture
            texture2dBlack.SetPixel(0, 0, new Color32(0, 0, 0, 255));
            texture2dBlack.Apply();
        }

        // ========================= Get Set =============================================
        public string sUrl
        {
            get { return m_sUrl; }
        }

        public string sName
        {
            get { return m_sName; }
            // Null and empty values are ignored, and the previous name is kept.
            set { if (null != value) if (string.Empty != value) m_sName = value; }
        }

        public double time
        {
            get { return m_VideoPlayer.time; }
            set { m_VideoPlayer.time = value; }
        }

        public bool isPlaying
        {
            get { return m_VideoPlayer.isPlaying; }
        }

        public bool isPrepared
        {
            get { return m_VideoPlayer.isPrepared; }
        }

        public bool isLooping
        {
            get { return m_VideoPlayer.isLooping; }
            set { m_VideoPlayer.isLooping = value; }
        }

        public bool playOnAwake
        {
            get { return m_VideoPlayer.playOnAwake; }
            set { m_VideoPlayer.playOnAwake = value; }
        }

        public bool isDisplayAfterPlayOver
        {
            get { return m_isDisplayAfterPlayOver; }
            set { m_isDisplayAfterPlayOver = value; }
        }

        public ulong lFrameCount
        {
            get { return m_VideoPlayer.frameCount; }
        }

        public long lCurrentFrame
        {
            get { return m_VideoPlayer.frame; }
        }

        public RenderTexture targetTexture
        {
            get { return m_VideoPlayer.targetTexture; }
            set { m_VideoPlayer.targetTexture = value; }
        }

        // ========================= Public Methods ======================================
        public void Play(RawImage _RawImage, UnityAction _Callback)
        {
            // Only this overload resizes the target; the array overload skips CheckSize.
            CheckSize();

            // 影像處理
            AddPlayVideoImage(_RawImage);

            // 是否非循環影像
            if (isLooping == false)
            {
                // A looping video keeps whatever callback was set before, because PlayOver ignores
                // looping videos anyway.
                SetVideoOverCallback(_Callback);
            }

            // 播放影片
            PlayVideo();
        }

        public void Play(RawImage[] _RawImage, UnityAction _Callback)
        {
            // 影像處理
            AddPlayVideoImageGroup(_RawImage);

            // 是否非循環影像
            if (isLooping == false)
            {
                SetVideoOverCallback(_Callback);
            }

            // 播放影片
            PlayVideo();
        }

        public void Pause()
        {
            m_VideoPlayer.Pause();
        }

        public void Stop()
        {
            m_VideoPlayer.time = 0;
            m_VideoPlayer.Pause();
            DisPlay(false);
        }

        public void DisPlay(bool _bEnable)
        {
            // 開啟顯示
            if (_bEnable) setRawEnable(true);

            // 關閉顯示
            if (false == m_isDisplayAfterPlayOver && _bEnable == false)
            {
                setRawEnable(_bEnable);
                ClearPlayImage();

                // 清畫面
                ClearDraw(m_VideoPlayer);

                // After this, images added by AddPlayVideoImage get a null texture until a target
                // texture is assigned again.
                m_VideoPlayer.targetTexture = null;
            }
        }

        public void SetColor(Color _Color)
        {
            for (int i = 0; i < m_listRawImage.Count; i++)
                m_listRawImage[i].color = _Color;
        }

        public void SetVideoOverCallback(UnityAction _Callback)
        {
            m_Callback = _Callback;
        }

        public void AddPlayVideoImage(RawImage _RawImage)
        {
            m_listRawImage.Add(_RawImage);
            // The image takes the target texture as it is now; a later change to targetTexture
            // does not reach images already added.
            _RawImage.texture = m_VideoPlayer.targetTexture;
        }

        public void AddPlayVideoImageGroup(RawImage[] _AryRawImage)
        {
            for (int i = 0; i < _AryRawImage.Length; i++)
            {
                m_listRawImage.Add(_AryRawImage[i]);
                _AryRawImage[i].texture = m_VideoPlayer.targetTexture;
            }
        }

        public void ClearPlayImage()
        {
            m_listRawImage.Clear();
        }

        public void Reset()
        {
            Stop();
            isLooping = false;
            isDisplayAfterPlayOver = false;

            ClearDraw(m_VideoPlayer);
            ClearPlayImage();
        }

        /// <summary>
        /// Takes effect at the next single-image Play, through CheckSize.
        /// </summary>
        public void SetTextureSize(int _iWidth, int _iHeight)
        {
            m_iRenderWidth = _iWidth;
            m_iRenderHeight = _iHeight;
        }

        // ========================= Private Methods =====================================
        private void setRawEnable(bool _bEnable)
        {
            for (int i = 0; i < m_listRawImage.Count; i++)
                m_listRawImage[i].enabled = _bEnable;
        }

        private void ClearDraw(VideoPlayer player)
        {
            // Saves the active RenderTexture and restores it afterwards, so the blanking draw does
            // not change where other rendering goes.
            var lastActiveRT = RenderTexture.active;
            RenderTexture.active = player.targetTexture;
            // The rect is a fixed 1920x1080 in pixels, whatever size the target has.
            Graphics.DrawTexture(new Rect(0, 0, 1920, 1080), texture2dBlack);
            RenderTexture.active = lastActiveRT;
        }

        private void PlayVideo()
        {
            DisPlay(true);
            m_VideoPlayer.Play();
        }

        /// <summary>
        /// Subscribed to loopPointReached; a looping video passes through with no change.
        /// </summary>
        private void PlayOver(VideoPlayer player)
        {
            // 關掉影像
            if (false == isLooping)
            {
                m_VideoPlayer.time = 0;
                m_VideoPlayer.Pause();
                DisPlay(false);

                if (null != m_Callback)
                {
                    // The callback is not cleared after it runs, so it fires again at the next end
                    // unless it is replaced.
                    m_Callback();
                }
            }
        }

        private void PrepareOver(VideoPlayer player)
        {
            Stop();
        }

        private void CheckSize()
        {
            // 版本改變, 進行檢查. 檢查大小是否變化過(有可能會切換 PC/Mobile), 重製 RenderTexture
            RenderTexture rt = m_VideoPlayer.targetTexture;
            // A null target is skipped, so no RenderTexture is created here.
            if (null != rt)
            {
                if (rt.width != m_iRenderWidth ||
                   rt.height != m_iRenderHeight)
                {
                    // Release frees the GPU resource, so the new size applies when the texture is
                    // next created. For example, after SetTextureSize(1920, 1080), a 1280x720
                    // target is released, resized to 1920x1080 and then blanked.
                    rt.Release();
                    rt.width = m_iRenderWidth;
                    rt.height = m_iRenderHeight;
                    ClearDraw(m_VideoPlayer);
                }
            }
        }
    }

}
