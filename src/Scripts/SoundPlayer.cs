/*
 * Keeps a pool of AudioPlayer components under one root object, which is created on first use and
 * kept across scene loads. Each play request takes the first player that is neither playing nor
 * paused, or adds a new one, and hands it the clip, loop, fade and type. Players read the master
 * volumes and the music ducking factor back from here every frame, so volume changes reach every
 * player without being pushed to them. Players leave the pool only when the root is recreated; a
 * stopped player just becomes free again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 音效與音樂的播放：AudioPlayer 放在一個常駐(DontDestroyOnLoad)物件下重複使用，
/// 套用音樂/音效的總音量(設定頁的開關)，處理淡入淡出，離開遊戲時 ClearAllSounds 回收 RecycleOnClear 的音效。
/// </summary>
public static class SoundPlayer
{
    public enum FadeType
    {
        None,           // 直接播放
        In,             // 淡入
    }

    public enum SoundType
    {
        Sound,          // 一般音效(呼叫的人自己停止)
        Music,          // 背景音樂(音樂音量)
        RecycleOnClear, // 音效，ClearAllSounds 時停止並回收
    }

    private static GameObject m_goRoot = null;
    /// <summary>
    /// Every AudioPlayer made under the current root; getFreePlayer is the only place that adds to
    /// or clears it.
    /// </summary>
    private static List<AudioPlayer> m_listPlayer = new List<AudioPlayer>();
    private static float m_fMusicVolumn = 1f;
    private static float m_fSoundVolumn = 1f;

    /// <summary>
    /// 播放一次音效
    /// _volumn: 淡入的音量階數(每幀一階)
    /// _slienceLength: 此音效播放期間背景音樂壓低到的比例(1:不壓低 0:靜音)
    /// </summary>
    public static AudioPlayer PlaySound(AudioClip clip, FadeType fadeType = FadeType.None, SoundType soundType = SoundType.Sound, int _volumn = 30, float _slienceLength = 1f)
    {
        AudioPlayer player = getFreePlayer();
        player.play(clip, false, fadeType, soundType, _volumn, _slienceLength);
        return player;
    }

    /// <summary>
    /// 循環播放，player 為 null 時從池中取一個，否則用傳入的播放器重新播放
    /// </summary>
    public static void PlayLoopSound(AudioClip clip, ref AudioPlayer player, FadeType fadeType = FadeType.None, SoundType soundType = SoundType.Sound, int _volumn = 30, float _slienceLength = 1f)
    {
        // An existing player is replayed in place, so through the ref argument a caller keeps one
        // player for its loop across calls.
        if (player == null)
        {
            player = getFreePlayer();
        }
        player.play(clip, true, fadeType, soundType, _volumn, _slienceLength);
    }

    /// <summary>
    /// 淡出，_iFadeTick 幀降到 0，_bStop 淡出完停止(回收)，之後呼叫 _callback
    /// </summary>
    public static void PlaySoundFadeOut(AudioPlayer _player, int _iFadeTick, bool _bStop, UnityAction _callback)
    {
        _player.fadeOut(_iFadeTick, _bStop, _callback);
    }

    /// <summary>
    /// 停止並回收所有 RecycleOnClear 的音效
    /// </summary>
    public static void ClearAllSounds()
    {
        foreach (AudioPlayer player in m_listPlayer)
        {
            // Only RecycleOnClear players are stopped; Sound and Music players are left as they
            // are.
            if (player.m_eSoundType == SoundType.RecycleOnClear)
            {
                player.Stop();
            }
        }
    }

    public static void SetMusicVolumn(float _fVolumn)
    {
        m_fMusicVolumn = _fVolumn;
    }

    public static void SetSoundVolumn(float _fVolumn)
    {
        m_fSoundVolumn = _fVolumn;
    }

    internal static float getVolumn(SoundType _eSoundType)
    {
        // RecycleOnClear uses the sound volume too, since only Music is checked.
        return _eSoundType == SoundType.Music ? m_fMusicVolumn : m_fSoundVolumn;
    }

    /// <summary>
    /// 背景音樂被正在播放的音效壓低到的比例(取最低)
    /// </summary>
    internal static float getMusicFadeVolumn()
    {
        // E.g. two playing sounds with ratios 0.6 and 0.3 duck the music to 0.3; with no sound
        // playing it stays 1.
        float fVolumn = 1f;
        foreach (AudioPlayer player in m_listPlayer)
        {
            // Paused and stopped sounds do not duck the music, since only isPlaying is checked.
            if (player.m_eSoundType != SoundType.Music && player.isPlaying)
            {
                fVolumn = Mathf.Min(fVolumn, player.m_fMusicVolumn);
            }
        }
        return fVolumn;
    }

    /// <summary>
    /// 從池中取一個沒在播放也沒暫停的播放器，沒有就新建
    /// </summary>
    private static AudioPlayer getFreePlayer()
    {
        // A null root means the old players went with it, so the list is emptied before a new root
        // is made.
        if (m_goRoot == null)
        {
            m_goRoot = new GameObject("SoundPlayer");
            Object.DontDestroyOnLoad(m_goRoot);
            m_listPlayer.Clear();
        }
        foreach (AudioPlayer player in m_listPlayer)
        {
            // Paused players are skipped, so a later UnPause still finds its own clip loaded.
            if (!player.isPlaying && !player.IsPaused)
            {
                return player;
            }
        }
        GameObject go = new GameObject("AudioPlayer");
        go.transform.SetParent(m_goRoot.transform);
        AudioPlayer newPlayer = go.AddComponent<AudioPlayer>();
        m_listPlayer.Add(newPlayer);
        return newPlayer;
    }
}
