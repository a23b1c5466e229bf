/*
 * Plays this game's clips by index into one inspector array: one-shot effects, a background track
 * through MusicPlayer, and a looping roll sound that can be started, optionally after a delay, and
 * later stopped. Every lookup goes through GetSound, which yields null for a bad index or when
 * sound is off.
 */
using UnityEngine;

namespace GameService009
{
    public class SoundMgr : MonoBehaviour
    {
        [SerializeField]
        private AudioClip[] m_AryAllSounds;
        /// <summary>
        /// Background clip index; it defaults to 0.
        /// </summary>
        private int m_iBGMusic;
        private int m_iRollMusic = 3;
        /// <summary>
        /// Holds the looping player filled in by PlayLoopSound through ref, so a later
        /// PlayRollMusic(false) can stop it.
        /// </summary>
        private AudioPlayer m_RollMusic;
        private bool m_bPlaySound = true;
        public void PlaySound(int _iiIndex, bool _bLoop = false, float _fBgmFadeVolume = 1)
        {
            AudioClip mlip = GetSound(_iiIndex);
            float value = _fBgmFadeVolume;
            AudioPlayer player = SoundPlayer.PlaySound(mlip,
                SoundPlayer.FadeType.None,
                SoundPlayer.SoundType.Sound,
                30,
                value);
        }

        public void PlayBGMusic()
        {
            MusicPlayer.playMusicByClip(GetSound(m_iBGMusic));
        }

        public void PlayRollMusic(bool bEnable,float _fDelay = 0)
        {
            if (bEnable)
            {
                if (_fDelay > 0)
                {
                    // With a positive delay the loop starts from a DOTween delayed call, so
                    // m_RollMusic is set only after the delay has passed.
                    DG.Tweening.DOVirtual.DelayedCall(_fDelay,delegate 
                    {
                        SoundPlayer.PlayLoopSound(GetSound(m_iRollMusic),
                           ref m_RollMusic,
                           SoundPlayer.FadeType.None,
                           SoundPlayer.SoundType.Sound,
                           30, 1f);
                    });
                }
                else {
                    SoundPlayer.PlayLoopSound(GetSound(m_iRollMusic),
                           ref m_RollMusic,
                           SoundPlayer.FadeType.None,
                           SoundPlayer.SoundType.Sound,
                           30, 1f);
                }
                
            }
            else if(m_RollMusic != null)
            {
                m_RollMusic.Stop();
                // Clearing the reference makes repeated disable calls do nothing.
                m_RollMusic = null;
            }
        }

        public void DestroyBGMusic()
        {
            MusicPlayer.Stop();
        }

        private AudioClip GetSound(int soundIndex)
        {
            // For example, index 3 with fewer than four clips, or any index while m_bPlaySound is
            // false, gives null.
            if (soundIndex >= 0 &&
                soundIndex < m_AryAllSounds.Length &&
                m_bPlaySound)
                return m_AryAllSounds[soundIndex];
            else
                return null;
        }
        private void OnDestroy()
        {
            // Background music stops when this object is destroyed.
            DestroyBGMusic();
        }
    }
}
