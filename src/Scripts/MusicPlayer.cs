/*
 * Keeps one looping background-music track. Play picks a track by number and plays its cached clip
 * if there is one. Otherwise it queues a download of "musicNN.ogg", and the callback caches the
 * clip but starts it only if that number is still current. m_iCurrentMusicIndex is the shared
 * state: Play skips a request for the current number, and playMusicByClip and Stop reset it to 0.
 * Every switch fades the old AudioPlayer out and fades a new one in, using the same 30 fade
 * argument.
 */
using UnityEngine;
using Archive;
using Utility.Data;

public static class MusicPlayer
{
    public enum MUSIC
    {
        MAP_1 = 1,
        MAP_2 = 2,
        MAP_3 = 3,
        MAP_4 = 4,
        LOGIN = 10,     //登入梯次音效
        COUNT = 11,
    }

    public static bool IsPlaying()
    {
        // Muted playback counts as not playing.
        if (m_AudioSource != null && m_AudioSource.isPlaying && !m_AudioSource.mute)
            return true;
        return false;
    }

    static AudioPlayer m_AudioSource = null;

    static int m_iCurrentMusicIndex = 0;

    /// <summary>
    /// Indexed directly by track number, and a slot stays null until its download completes.
    /// </summary>
    static AudioClip[] m_audioClipAryDownload = new AudioClip[(int)MUSIC.COUNT];

    static void DownloadCallback(ADataConverterPackage<Utility.Data.CDownloadData.DataStructure, WWW>.Data data)
    {
        // A failed download leaves the slot null, so a later Play of that number downloads again
        // once the current number has changed.
        if (!string.IsNullOrEmpty(data.m_sError))
        {
            return;
        }
        AudioClip audioClip = data.m_result.m_www.GetAudioClip(true, true);
        audioClip.name = data.m_result.m_sFileName;

        string[] ary = data.m_result.m_sFileName.Split('.');
        // Recovers the track number from the name Play built: "music03.ogg" splits to "music03",
        // dropping the five-letter prefix leaves "03", and that parses as 3.
        ary[0] = ary[0].Substring(5);

        int nIndex = 0;
        if (int.TryParse(ary[0], out nIndex))
        {
            m_audioClipAryDownload[nIndex] = audioClip;

            // If Play moved to another track, or playMusicByClip or Stop reset the index while the
            // download ran, the clip is only cached and not played.
            if (nIndex == m_iCurrentMusicIndex)
            {
                if (m_AudioSource != null)
                {
                    SoundPlayer.PlaySoundFadeOut(m_AudioSource, 30, true, null); // 28次的淡出時間，足夠背景音樂下一次的循環足夠撥放.
                }
                AudioPlayer sourceNew = null;
                SoundPlayer.PlayLoopSound(audioClip, ref sourceNew, SoundPlayer.FadeType.In, SoundPlayer.SoundType.Music, 30, 1f);
                m_AudioSource = sourceNew;
            }
        }
    }

    /// <summary>
    /// 以 AudioClip 檔案撥放音樂
    /// 這包括了 Resources/Xxx.ogg 撥放音樂，
    /// 或者自訂下載後的 AudioClip 檔案。
    /// 此方式不支援切換音軌。
    /// </summary>
    public static void playMusicByClip(AudioClip _audioClip)
    {
        // Resetting to 0 means a later Play of any track is not skipped as a repeat, and a
        // download still pending will not start playing.
        m_iCurrentMusicIndex = 0;

        playMusic(_audioClip);
    }

    private static int FADE_TICK;

    static float MAX_FADE_TIME;

    static void playMusic(AudioClip _audioClip)
    {
        if (m_AudioSource != null)
        {
            // If the same clip is already playing, it keeps running and is not restarted.
            if (_audioClip.Equals(m_AudioSource.clip))
            {
                return;
            }
            SoundPlayer.PlaySoundFadeOut(m_AudioSource, 30, true, null); // 28次的淡出時間，足夠背景音樂下一次的循環足夠撥放.
        }
        AudioPlayer sourceNew = null;
        SoundPlayer.PlayLoopSound(_audioClip, ref sourceNew, SoundPlayer.FadeType.In, SoundPlayer.SoundType.Music, 30, 1f);
        m_AudioSource = sourceNew;
    }

    /// <summary>
    /// PlayMusic 依照音軌編號撥放
    /// </summary>
    public static void Play(MUSIC eMusic)
    {
        int iMusic = (int)eMusic;

        // The index is set before a download finishes, so repeated Play calls for a track that is
        // still downloading do not queue more downloads.
        if (iMusic == m_iCurrentMusicIndex)
        {
            return;
        }

        if (iMusic >= 1 && iMusic <= (int)MUSIC.COUNT)
        {
            m_iCurrentMusicIndex = iMusic;

            if (m_audioClipAryDownload[iMusic] != null)
            {
                playMusic(m_audioClipAryDownload[iMusic]);
                return;
            }

            string sFileName = "music" + iMusic.ToString("D2") + ".ogg";

            CDownloadData _CMusicData = new CDownloadData(sFileName, string.Empty, ThreadPriority.Low, false);
            _CMusicData._replyResult = DownloadCallback;

            CExcutionStatusManager._Instance.addData(_CMusicData, CExcutionStatusManager.ESceneType.OTHER);
            return;
        }
    }

    public static void setMusicTime(float _fTime)
    {
        if (m_AudioSource != null)
        {
            if (null != m_AudioSource.clip && m_AudioSource.clip.length > 0.01f)
            {
                // Clamped to just under the clip length: a 120 s clip accepts 0 to 119.99 s.
                m_AudioSource.time = Mathf.Clamp(_fTime, 0f, m_AudioSource.clip.length - 0.01f);
            }
        }
    }

    public static float getMusicTime()
    {
        if (m_AudioSource != null)
        {
            if (null != m_AudioSource.clip && m_AudioSource.time <= m_AudioSource.clip.length)
            {
                return m_AudioSource.time;
            }
        }
        return 0f;
    }

    public static void Stop()
    {
        if (m_AudioSource != null)
        {
            SoundPlayer.PlaySoundFadeOut(m_AudioSource, 30, true, null); // 28次的淡出時間，足夠背景音樂下一次的循環足夠撥放.
            // After this, IsPlaying returns false and getMusicTime returns 0.
            m_AudioSource = null;
        }
        m_iCurrentMusicIndex = 0;
    }
}
