/*
 * Plays the game's clips by ESound index from the serialized array. BGM goes through the shared
 * MusicPlayer; every other sound goes through SoundPlayer. Only sounds played with _bSaveAudio set
 * are kept in m_asPlayingSource, so that stopSound can stop them later. A kept sound cannot be
 * played again until stopSound clears its slot. Stopping BGM stops the music player, and so does
 * destroying this object.
 */
using UnityEngine;
using Public;

namespace GameService004
{
    public class SoundMgr : MonoBehaviour
    {
        public enum ESound
        {
            // 0
            BGM,
            // 1
            START,
            // 2
            STOP,
            // 3
            WIN,
            // 4
            BONUS,
            // 5
            COUNT
        }

        [SerializeField]
        private AudioClip[]     m_acArySound = null;
        
        /// <summary>
        /// One slot per ESound value, sized by COUNT; playSound never fills the BGM slot.
        /// </summary>
        private AudioPlayer[]   m_asPlayingSource = new AudioPlayer[(int)ESound.COUNT];

        // 播放音樂
        public void playSound(ESound _eSound, bool _bSaveAudio = false, bool _bLoop = false, float _fFadeBGMVolume = 1)
        {
            // 等待機台有動作
            if (ESound.BGM == _eSound)
            {
                // 因為需要使用遠端連線 所以改為遠端播放
                MusicPlayer.playMusicByClip(m_acArySound[(int)ESound.BGM]);
            }
            // 等待機台結束動作
            else if (null == m_asPlayingSource[(int)_eSound])
            {
                // 需要保存真正聲音的音源
                if (_bSaveAudio)
                {
                    if (_bLoop)
                    {
                        // For looping sounds, the player is written into the slot through the ref
                        // argument.
                        SoundPlayer.PlayLoopSound(m_acArySound[(int)_eSound], ref m_asPlayingSource[(int)_eSound], SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, _fFadeBGMVolume);
                    }
                    else
                    {
                        m_asPlayingSource[(int)_eSound] = SoundPlayer.PlaySound(m_acArySound[(int)_eSound], SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, _fFadeBGMVolume);
                    }
                }
                // 不需保存真正聲音的音源
                else
                {
                    // This player is not kept, so stopSound cannot stop it and it never blocks a
                    // replay.
                    AudioPlayer player = SoundPlayer.PlaySound(m_acArySound[(int)_eSound], SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, _fFadeBGMVolume);
                }
            }
        }

        // 停止音樂
        public void stopSound(ESound _eSound)
        {
            // 等待機台有動作 如果使用BGM格式停止音樂 那麼將全部音樂停止
            if (ESound.BGM != _eSound)
            {
                if (null != m_asPlayingSource[(int)_eSound])
                {
                    m_asPlayingSource[(int)_eSound].Stop();
                    // Clearing the slot lets this sound be played again.
                    m_asPlayingSource[(int)_eSound] = null;
                }
            }
            else
            {
                MusicPlayer.Stop();
            }
        }

        private void OnDestroy()
        {
            // Destroying the manager also stops the shared background music.
            MusicPlayer.Stop();
        }
    }
}
