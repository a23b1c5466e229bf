/*
 * Plays this game's background music and sound effects by clip name, using a name-to-index map
 * built from the serialized clips in Awake. Effects played with the save flag keep their player in
 * a slot parallel to the clip array, and stopSound and pauseSound act on that slot; unsaved
 * effects are fire-and-forget. Background music goes through MusicPlayer and is stopped when this
 * object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace GameService029
{
    public class SoundMgr : MonoBehaviour
    {
        [SerializeField]
        private AudioClip[] m_acArySound;                                           //音效集
        /// <summary>
        /// Parallel to m_acArySound: slot i holds the saved player for clip i, or null.
        /// </summary>
        private AudioPlayer[] m_asPlayingSource;                                    //正在放的音效播放器

        private Dictionary<string, int> m_dicSoundName = new Dictionary<string, int>();          //使用字串來當音效名稱的字典

        public void Awake()
        {
            m_dicSoundName = new Dictionary<string, int>();
            m_asPlayingSource = new AudioPlayer[m_acArySound.Length];

            for (int i = 0; i < m_acArySound.Length; i++)
            {
                // Keys are clip names, so two clips with the same name make Dictionary.Add throw
                // during Awake.
                m_dicSoundName.Add(m_acArySound[i].name, i);
            }
        }

        public void playBGM()
        {
            int iIndex = 0;
            // Does nothing if no clip is named ngBgm.
            if (m_dicSoundName.TryGetValue("ngBgm", out iIndex))
            {
                MusicPlayer.playMusicByClip(m_acArySound[iIndex]);
            }
        }

        public void stopBGM()
        {
            MusicPlayer.Stop();
        }

        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="_sSoundName"></param>
        public void playSound(string _sSoundName, bool _bSaveAudio = false, bool _bLoop = false, float _fBgmFade = 1f)
        {
            int iIndex = 0;
            // Unknown names are ignored.
            if (m_dicSoundName.TryGetValue(_sSoundName, out iIndex))
            {
                if (_bSaveAudio)
                {
                    // Before a new player starts, the previous saved player for this clip is
                    // stopped when its clip name matches.
                    if (m_asPlayingSource[iIndex] != null)
                    {
                        string SoundName = m_asPlayingSource[iIndex].clip.name;
                        if (SoundName == _sSoundName)
                        {
                            m_asPlayingSource[iIndex].Stop();
                        }
                    }

                    if (_bLoop)
                    {
                        // The looping call fills the slot through its ref parameter; the one-shot
                        // branch stores the returned player instead.
                        SoundPlayer.PlayLoopSound(m_acArySound[iIndex], ref m_asPlayingSource[iIndex]
                            , SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, _fBgmFade);
                    }
                    else
                    {
                        m_asPlayingSource[iIndex] = SoundPlayer.PlaySound(m_acArySound[iIndex]
                            , SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, _fBgmFade);
                    }
                }
                else
                {
                    // Not stored, so stopSound and pauseSound cannot reach this player.
                    SoundPlayer.PlaySound(m_acArySound[iIndex]
                        , SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, _fBgmFade);
                }
            }
        }

        /// <summary>
        /// 停止音效
        /// </summary>
        /// <param name="_sSoundName"></param>
        public void stopSound(string _sSoundName)
        {
            int iIndex = 0;
            if (m_dicSoundName.TryGetValue(_sSoundName, out iIndex))
            {
                if (m_asPlayingSource[iIndex] != null)
                {
                    if (m_asPlayingSource[iIndex].clip.name == _sSoundName)
                    {
                        m_asPlayingSource[iIndex].Stop();
                        // Clearing the slot lets the next saved play start fresh; pauseSound, by
                        // contrast, keeps the player in its slot.
                        m_asPlayingSource[iIndex] = null;
                    }
                }
            }
        }

        public void pauseSound(string _sSoundName)
        {
            int iIndex = 0;
            if (m_dicSoundName.TryGetValue(_sSoundName, out iIndex))
            {
                if (m_asPlayingSource[iIndex] != null)
                {
                    m_asPlayingSource[iIndex].Pause();
                }
            }
        }

        private void OnDestroy()
        {
            stopBGM();
        }
    }
}
