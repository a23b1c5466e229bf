/*
 * Keeps a bank of sound clips indexed by name, built in Awake, starts the background music in
 * Start, and plays, stops, pauses and resumes sounds by clip name. The last player started for
 * each name is tracked, and a paused-all flag makes sounds started while paused begin paused until
 * unPauseAllSound.
 */
using System.Collections.Generic;
using Bonus07;
using UnityEngine;

public class BonusSoundMgr : MonoBehaviour
{
    [SerializeField]
    private AudioClip m_audioClipBGM = null;

    [SerializeField]
    private AudioClip[] m_audioClipArySound = null;

    private Dictionary<string, AudioClip> m_dictionarySound;
    /// <summary>
    /// Last AudioPlayer started per clip name; stopSound and the pause methods act only on players
    /// held here.
    /// </summary>
    private Dictionary<string, AudioPlayer> m_dictionarySoundBuffer = new Dictionary<string, AudioPlayer>();
    private bool m_bPausedAll = false;

    private void Awake()
    {
        // With no clips assigned, m_dictionarySound stays null, so the lookups in getSoundLength
        // and playSound need at least one clip in the array.
        if (m_audioClipArySound != null && 0 < m_audioClipArySound.Length) // create sound bank
        {
            m_dictionarySound = new Dictionary<string, AudioClip>();
            AudioClip audioClip = null;
            for (int i = 0; i < m_audioClipArySound.Length; i++)
            {
                // On a duplicate name the first clip is kept and a warning is logged.
                if (!m_dictionarySound.TryGetValue(m_audioClipArySound[i].name, out audioClip))
                {
                    m_dictionarySound.Add(m_audioClipArySound[i].name, m_audioClipArySound[i]);
                }
                else
                {
                    Debug.LogWarning("AudioClip名稱重複");
                }
            }
        }
    }

    private void Start()
    {
        MusicPlayer.playMusicByClip(m_audioClipBGM);
    }

    public void stopBGM()
    {
        MusicPlayer.Stop();
    }

    public float getSoundLength(string _strSoundName)
    {
        float fResult = 0f;
        AudioClip audioClip = null;
        // An unknown name gives a length of 0 seconds.
        if (m_dictionarySound.TryGetValue(_strSoundName, out audioClip))
        {
            fResult = audioClip.length;
        }
        return fResult;
    }

    public void playSound(string _strSoundName, bool _bLoop = false, bool _bRecycleOnClear = false, float _fBGMFadeVolume = 1f)
    {
        AudioClip audioClip = null;
        if (m_dictionarySound.TryGetValue(_strSoundName, out audioClip))
        {
            SoundPlayer.SoundType soundType = SoundPlayer.SoundType.Sound;
            if (_bRecycleOnClear)
            {
                soundType = SoundPlayer.SoundType.RecycleOnClear;
            }
            // Removing first lets Add succeed when a name is played again; the earlier player is
            // dropped from tracking without being stopped.
            m_dictionarySoundBuffer.Remove(_strSoundName);
            if (_bLoop)
            {
                AudioPlayer player = null;
                SoundPlayer.PlayLoopSound(audioClip, ref player, SoundPlayer.FadeType.None, soundType, 30, 1f);
                m_dictionarySoundBuffer.Add(_strSoundName, player);
            }
            else
            {
                m_dictionarySoundBuffer.Add(_strSoundName, SoundPlayer.PlaySound(audioClip, SoundPlayer.FadeType.None, soundType, 30, 1f));
            }

            // A sound started while everything is paused is paused at once, so unPauseAllSound
            // resumes it with the rest.
            if (m_bPausedAll)
            {
                m_dictionarySoundBuffer[_strSoundName].Pause();
            }
        }
    }

    public void stopSound(string _strSoundName)
    {
        AudioPlayer audioPlayer = null;
        if (m_dictionarySoundBuffer.TryGetValue(_strSoundName, out audioPlayer))
        {
            // Stops only when the tracked player's clip still has this name; the entry is removed
            // in either case.
            if (_strSoundName.Equals(audioPlayer.clip.name))
            {
                audioPlayer.Stop();
            }
            m_dictionarySoundBuffer.Remove(_strSoundName);
        }
    }

    public void pauseAllSound()
    {
        m_bPausedAll = true;
        foreach (KeyValuePair<string, AudioPlayer> kvPair in m_dictionarySoundBuffer)
        {
            // Only playing players are paused, and unPauseAllSound resumes only those that report
            // IsPaused.
            if (kvPair.Value.isPlaying)
            {
                kvPair.Value.Pause();
            }
        }
    }

    public void unPauseAllSound()
    {
        foreach (KeyValuePair<string, AudioPlayer> kvPair in m_dictionarySoundBuffer)
        {
            if (kvPair.Value.IsPaused)
            {
                kvPair.Value.UnPause();
            }
        }
        m_bPausedAll = false;
    }
}
