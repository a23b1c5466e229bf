/*
 * Plays this game's sounds from one Inspector-assigned clip array through the shared SoundPlayer
 * and MusicPlayer. It handles one-shot effects, a switch between two background tracks, and a
 * looping roll sound whose handle it keeps so it can be stopped.
 */
using UnityEngine;
using DG.Tweening;

namespace GameService017
{
    public class SoundMgr : MonoBehaviour
    {
        [SerializeField]
        AudioClip[] m_AryAllSounds;

        AudioPlayer m_RollMusic;
        private int m_iNBGMusic = 0;
        private int m_iFBGMusic = 1;
        private int m_iRollMusic = 3;
        private float m_fBgmTime;

        /// <summary> _iiIndex : clip的Index , _fBgmFadeVolume : BGM修改音量 </summary>
        public void PlaySound(int _iiIndex, bool _bLoop = false, float _fBgmFadeVolume = 1f)
        {
            AudioClip _AudioClip = GetSound(_iiIndex);
            SoundPlayer.PlaySound(_AudioClip, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, _fBgmFadeVolume);
        }

        public void PlayBGMusic(int iType)
        {
            // The playback position is read before the clip changes and written back after, so
            // switching tracks continues from the same time.
            m_fBgmTime = MusicPlayer.getMusicTime();
            // Any iType other than 0 or 1 changes no clip but still writes the current time back.
            if (iType == 0)
            {
                MusicPlayer.playMusicByClip(GetSound(m_iNBGMusic));
            }
            else if (iType == 1)
            {
                MusicPlayer.playMusicByClip(GetSound(m_iFBGMusic));
            }
            MusicPlayer.setMusicTime(m_fBgmTime);
        }

        public void PlayRollMusic(bool bEnable, float _fDelay = 0)
        {
            // Any running roll loop is stopped first. Calling with false therefore just stops it,
            // and calling with true replaces rather than adds a loop.
            if (null != m_RollMusic)
            {
                m_RollMusic.Stop();
                m_RollMusic = null;
            }
            if (bEnable)
            {
                if (_fDelay > 0)
                {
                    // With a delay, the loop starts later through a DOTween delayed call that
                    // ignores time scale. m_RollMusic is set only when that call fires.
                    DOVirtual.DelayedCall(_fDelay, () => { SoundPlayer.PlayLoopSound(GetSound(m_iRollMusic), ref m_RollMusic, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1f); }, true);
                }
                else
                {
                    SoundPlayer.PlayLoopSound(GetSound(m_iRollMusic), ref m_RollMusic, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1f);
                }
            }
        }

        /// <summary>
        /// Indices outside the array give null instead of throwing.
        /// </summary>
        private AudioClip GetSound(int soundIndex)
        {
            if (soundIndex >= 0 && soundIndex < m_AryAllSounds.Length)
                return m_AryAllSounds[soundIndex];
            return null;
        }
    }
}
