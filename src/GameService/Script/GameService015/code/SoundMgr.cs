/*
 * Plays the game's sound effects and background music from a clip array taken from
 * CGameService15ResourceMgr in Start. Each ESound value is cast to an index into that array, so
 * the enum order must match the array order. The manager stops the music and the pending delayed
 * sound when it is destroyed.
 */
using UnityEngine;
using DG.Tweening;

namespace GameService015
{
    public class SoundMgr : MonoBehaviour
    {
        public enum ESound
        {
            BOOM,
            ROLL,
            START,
            STOP,
            WIN,
            BONUS,
            BGM
        }
        private AudioClip[] m_acArySound;

        Tween m_twTimeCounter;

        // Use this for initialization
        void Start () 
        {
            m_acArySound = CGameService15ResourceMgr.Instance.m_acArySound;
        }

        void OnDestroy()
        {
            MusicPlayer.Stop();
            if (m_twTimeCounter != null)
            {
                m_twTimeCounter.Kill(false);
            }
        }

        /// <summary>
        /// A positive delay schedules the sound with DOVirtual.DelayedCall; only the latest delayed
        /// call is held in m_twTimeCounter.
        /// </summary>
        public void playSound(ESound _eSound, float _fDelay = 0f)
        {
            if (_fDelay > 0) {
                m_twTimeCounter = DOVirtual.DelayedCall (_fDelay, () => {
                    AudioPlayer oPlayer = SoundPlayer.PlaySound (m_acArySound [(int)_eSound], SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30);
                });	
            } else {
                AudioPlayer oPlayer = SoundPlayer.PlaySound (m_acArySound [(int)_eSound], SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30);
            }
        }

        public void playBGMSound()
        {
            MusicPlayer.playMusicByClip(m_acArySound[(int)ESound.BGM]);
        }

        public void pauseBGMSound()
        {
            MusicPlayer.Stop();
        }
    }
}
