/*
 * Plays sound effects, background music and a looping roll sound, all from one serialized clip
 * array. Every clip passes through GetSound, which returns null for a bad index or when sound is
 * off. The roll loop is held in m_RollMusic and may start after a DOTween delay, and stopping it
 * cancels that delay first.
 */
using UnityEngine;
using Public;
using DG.Tweening;

namespace GameService006
{
    public class SoundMgr : MonoBehaviour
    {

        [SerializeField]
        private AudioClip[] m_AryAllSounds;

        private AudioPlayer m_RollMusic;

        /// <summary>
        /// Array slot used for the roll loop; m_iBGMusic is the slot for background music.
        /// </summary>
        private int m_iRollMusic = 2;

        private int m_iBGMusic = 0;

        /// <summary>
        /// When false, GetSound returns null for every index.
        /// </summary>
        private bool m_bPlaySound = true;

        public void PlaySound(int _iiIndex, bool _bLoop = false, float _fBgmFadeVolume = 1.0f)
        {
            AudioClip _audioClip = GetSound(_iiIndex);

            AudioPlayer _audioPlayer = SoundPlayer.PlaySound(_audioClip, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, _fBgmFadeVolume);
        }

        public void PlayBGMusic()
        {
            MusicPlayer.playMusicByClip(GetSound(m_iBGMusic));
        }

        private Tween m_twTimeCounter;

        /// <summary>
        /// Only one roll loop is kept: enabling stops any playing loop before starting a new one.
        /// </summary>
        public void PlayRollMusic(bool bEnable, float _fDelay = 0.0f)
        {
            if (bEnable)
            {
                if (null != m_RollMusic)
                {
                    m_RollMusic.Stop();
                    m_RollMusic = null;
                }

                if (_fDelay > 0.0f)
                {
                    // The final true makes the delay ignore Time.timeScale.
                    m_twTimeCounter = DOVirtual.DelayedCall(_fDelay, () =>
                     {
                         SoundPlayer.PlayLoopSound(GetSound(m_iRollMusic), ref m_RollMusic, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30);
                     }, true);
                }
                else
                {
                    SoundPlayer.PlayLoopSound(GetSound(m_iRollMusic), ref m_RollMusic, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30);
                }

            }
            else
            {
                // Killing the pending delayed call keeps a stopped roll loop from starting later.
                if (null != m_twTimeCounter)
                {
                    m_twTimeCounter.Kill(false);
                    m_twTimeCounter = null;
                }
                if (null != m_RollMusic)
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

        /// <summary>
        /// Returns null instead of throwing for an out-of-range index.
        /// </summary>
        private AudioClip GetSound(int soundIndex)
        {
            if (soundIndex >= 0 && soundIndex < m_AryAllSounds.Length)
            {
                if (m_bPlaySound)
                {
                    return m_AryAllSounds[soundIndex];
                }
            }
            return null;
        }

        /// <summary>
        /// Cancels any pending roll start and stops the background music when this object is
        /// destroyed.
        /// </summary>
        void OnDestroy()
        {
            if (null != m_twTimeCounter)
            {
                m_twTimeCounter.Kill(false);
            }
            DestroyBGMusic();
        }
    }
}
