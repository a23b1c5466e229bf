/*
 * Wraps one AudioSource that SoundPlayer pools and reuses. play sets the clip, loop, sound type
 * and music-ducking ratio. Each Update then advances the fade by one step per frame and recomputes
 * the volume from the fade ratio, the type's master volume and, for music, the ducking factor from
 * SoundPlayer. fadeOut only sets a negative step; when the ratio reaches 0, Update stops the
 * source if asked and then runs the callback. SoundPlayer treats a player as free when it is
 * neither playing nor paused, so m_bPaused keeps a paused player from being handed out again.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 音效播放器：包一個 AudioSource，由 SoundPlayer 建立並放在池中重複使用，
/// 停止或播完(且沒有暫停)就回到池中，下一次 PlaySound 會拿來播別的音效。
/// 淡入淡出以幀計(每幀一階)，音量 = 淡入淡出比例 x 總音量(音樂/音效) x 音樂被音效壓低的比例。
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour
{
    private AudioSource m_audioSource;
    private float m_fFade = 1f;                 // 淡入淡出的音量比例
    private float m_fFadeStep = 0f;             // 每幀的淡入淡出量(正:淡入 負:淡出)
    private bool m_bStopOnFadeOut = false;      // 淡出完是否停止
    private UnityAction m_fadeOutCallback = null;
    private bool m_bPaused = false;

    internal SoundPlayer.SoundType m_eSoundType = SoundPlayer.SoundType.Sound;
    internal float m_fMusicVolumn = 1f;         // 播放期間背景音樂壓低到的比例(1:不壓低)

    public AudioClip clip { get { return m_audioSource.clip; } }
    public bool isPlaying { get { return m_audioSource.isPlaying; } }
    public bool IsPaused { get { return m_bPaused; } }
    public bool mute { get { return m_audioSource.mute; } }
    public float time { get { return m_audioSource.time; } set { m_audioSource.time = value; } }

    void Awake()
    {
        m_audioSource = GetComponent<AudioSource>();
        m_audioSource.playOnAwake = false;
    }

    void Update()
    {
        // A zero step means no fade is running, so the ratio stays where it is.
        if (m_fFadeStep != 0f)
        {
            // Clamping keeps the ratio in 0..1. With a 30-tick fade-in the step is 1/30, so the
            // ratio reaches 1 after about 30 frames.
            m_fFade = Mathf.Clamp01(m_fFade + m_fFadeStep);
            if (m_fFade >= 1f)
            {
                m_fFadeStep = 0f;
            }
            else if (m_fFade <= 0f)
            {
                m_fFadeStep = 0f;
                // The callback is taken and cleared before Stop, because Stop also clears
                // m_fadeOutCallback and would otherwise drop it before it runs.
                UnityAction callback = m_fadeOutCallback;
                m_fadeOutCallback = null;
                if (m_bStopOnFadeOut)
                {
                    Stop();
                }
                if (callback != null)
                {
                    callback();
                }
            }
        }
        // Volume is refreshed every frame even without a fade, so changes to the master volumes or
        // to ducking by other players apply at once.
        updateVolumn();
    }

    /// <summary>
    /// 由 SoundPlayer 呼叫：設定並播放
    /// </summary>
    internal void play(AudioClip _clip, bool _bLoop, SoundPlayer.FadeType _eFadeType, SoundPlayer.SoundType _eSoundType, int _iFadeTick, float _fMusicVolumn)
    {
        m_eSoundType = _eSoundType;
        m_fMusicVolumn = _fMusicVolumn;
        m_fFade = _eFadeType == SoundPlayer.FadeType.In ? 0f : 1f;
        // A fade-in starts at 0 and climbs by 1/_iFadeTick per frame; any other fade type plays at
        // the full ratio with no step.
        m_fFadeStep = _eFadeType == SoundPlayer.FadeType.In ? 1f / _iFadeTick : 0f;
        // Drops any fade-out callback left over from the clip this player played before.
        m_fadeOutCallback = null;
        m_audioSource.clip = _clip;
        m_audioSource.loop = _bLoop;
        updateVolumn();
        Play();
    }

    /// <summary>
    /// 由 SoundPlayer 呼叫：從目前音量淡出，_iFadeTick 幀降到 0
    /// </summary>
    internal void fadeOut(int _iFadeTick, bool _bStop, UnityAction _callback)
    {
        m_fFadeStep = -1f / _iFadeTick;
        m_bStopOnFadeOut = _bStop;
        m_fadeOutCallback = _callback;
    }

    private void updateVolumn()
    {
        float fVolumn = SoundPlayer.getVolumn(m_eSoundType);
        m_audioSource.mute = fVolumn <= 0f;
        if (m_eSoundType == SoundPlayer.SoundType.Music)
        {
            fVolumn *= SoundPlayer.getMusicFadeVolumn();
        }
        // E.g. fade 0.5 with music volume 0.8 and ducking 0.5 gives 0.5 x 0.8 x 0.5 = 0.2.
        m_audioSource.volume = m_fFade * fVolumn;
    }

    public void Play()
    {
        m_bPaused = false;
        m_audioSource.Play();
    }

    public void Stop()
    {
        m_bPaused = false;
        m_fFadeStep = 0f;
        m_fadeOutCallback = null;
        m_audioSource.Stop();
    }

    public void Pause()
    {
        // Only a playing source is paused, so a stopped player is never flagged as paused and
        // stays reusable by SoundPlayer.
        if (m_audioSource.isPlaying)
        {
            m_audioSource.Pause();
            m_bPaused = true;
        }
    }

    public void UnPause()
    {
        m_bPaused = false;
        m_audioSource.UnPause();
    }
}
