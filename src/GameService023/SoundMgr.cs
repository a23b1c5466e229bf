/*
 * Plays sound effects, background music and looping roll music, each clip picked by index from the
 * serialized clip array; an out-of-range index yields a null clip.
 */
using UnityEngine;

namespace GameService023
{
    public class SoundMgr : MonoBehaviour
    {
        [SerializeField]
        private AudioClip[] m_AryAllSounds;
        /// <summary>
        /// Index of the roll-loop clip in m_AryAllSounds; m_RollMusic holds the player that was
        /// started, so that it can be stopped later.
        /// </summary>
        private int m_iRollMusic = 2;
        private AudioPlayer m_RollMusic;

        public void PlaySound(int _iIndex, bool _bLoop = false, float _fBgmFadeVolume = 1)
        {
            SoundPlayer.PlaySound(GetSound(_iIndex), SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, _fBgmFadeVolume);
        }

        public void PlayBGMusic(int _iIndex)
        {
            MusicPlayer.playMusicByClip(GetSound(_iIndex));
        }

        public void PlayRollMusic(bool _bEnable)
        {
            if (_bEnable)
            {
                SoundPlayer.PlayLoopSound(GetSound(m_iRollMusic), ref m_RollMusic, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1f);
            }
            else if (m_RollMusic != null)
            {
                m_RollMusic.Stop();
                m_RollMusic = null;
            }
        }

        /// <summary>
        /// Both bounds are checked, so -1 or Length returns null instead of throwing.
        /// </summary>
        private AudioClip GetSound(int _iIndex)
        {
            if (_iIndex >= 0 && _iIndex < m_AryAllSounds.Length)
                return m_AryAllSounds[_iIndex];
            return null;
        }
    }
}
