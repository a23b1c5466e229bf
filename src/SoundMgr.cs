/*
 * Maps indices into the Inspector-assigned clip array to SoundPlayer and MusicPlayer calls.
 * Indices 0, 1 and 2 are the background, combo background and roll loop clips. GetSound yields
 * null for out-of-range indices or when m_bPlaySound is false; nothing here sets that flag to
 * false.
 */
using Public;
using UnityEngine;

namespace GameService018
{
    public class SoundMgr : MonoBehaviour
    {
        [SerializeField]//背景音樂
        private AudioClip[] m_AryAllSounds;
        private AudioPlayer m_RollMusic;
        private int m_iBGMusic = 0;
        private int m_iComboBGMusic = 1;
        private int m_iRollMusic = 2;
        private float m_fBgmTime;
        private bool m_bPlaySound = true;

        public void PlaySound(int _iiIndex, bool _bLoop = false, float _fBgmFadeVolume = 1f)
        {
            AudioClip clip = GetSound(_iiIndex);
            // The parameter named as a fade volume is passed as the sound's volume.
            var soundVolume = _fBgmFadeVolume;
            var player = SoundPlayer.PlaySound(clip, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, soundVolume);
            
            return ;
        }

        public void PlayBGMusic(int iType)
        {
            // Saves the current music position and restores it after the switch, so the new track
            // picks up at the same time. Types other than 0 and 1 only reapply that time to the
            // current track.
            m_fBgmTime = MusicPlayer.getMusicTime();
            if (iType == 0)
            {
                MusicPlayer.playMusicByClip(GetSound(m_iBGMusic));
            }
            else if (iType == 1)
            {
                MusicPlayer.playMusicByClip(GetSound(m_iComboBGMusic));
            }
            MusicPlayer.setMusicTime(m_fBgmTime);
        }

        public void PlayRollMusic(bool bEnable)
        {
            if (bEnable)
            {
                // The loop player comes back through the ref argument, so a later call with false
                // can stop it and clear the handle.
                SoundPlayer.PlayLoopSound(GetSound(m_iRollMusic), ref m_RollMusic);
            }
            else
            {
                if (m_RollMusic != null)
                {
                    m_RollMusic.Stop();
                    m_RollMusic = null;
                }
            }       
        }

        public void DestroyBGMusic()
        {
            MusicPlayer.Stop();
        }

        private AudioClip GetSound(int soundIndex)
        {
            AudioClip clip = null;

            if (soundIndex >= 0)
            {
                if (soundIndex < m_AryAllSounds.Length)
                {
                    if (m_bPlaySound)
                    {
                        clip = m_AryAllSounds[soundIndex];
                    }
                }
            }
            return clip;
        }

        /// <summary>
        /// Stops the background music when this component is destroyed.
        /// </summary>
        void OnDestroy()
        {
            DestroyBGMusic();
        }
    }
}
