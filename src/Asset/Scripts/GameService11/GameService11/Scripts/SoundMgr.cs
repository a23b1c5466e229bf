/*
 * Plays the game's sound effects and music from one clip array filled in the inspector, picking
 * each clip by index. Awake registers the scene component as the shared instance that GetInstance
 * returns and GetSound reads from, and OnDestroy stops the music and clears that instance.
 * One-shot effects go through SoundPlayer and the background track through MusicPlayer. The
 * looping roll sound is kept in m_RollMusic so a later call can stop it.
 */
using UnityEngine;

namespace GameService011
{
    public class SoundMgr : MonoBehaviour
    {
        // m_AryAllSounds 的音效位置: 0 爆炸, 1 背景音樂, 2 轉動, 3 開始, 4 停輪, 5-7 得分, 8 Bonus
        public enum EGameMusicType
        {
            START = 3,
        }

        [SerializeField]
        private AudioClip[] m_AryAllSounds;

        /// <summary>
        /// Holds the player of the looping roll sound between PlayRollMusic(true) and
        /// PlayRollMusic(false); it is null when nothing is looping.
        /// </summary>
        private AudioPlayer m_RollMusic;

        private int m_iBGMusic = 1;
        private int m_iRollMusic = 2;

        private bool m_bPlaySound = true;

        private SoundMgr() { }
        static SoundMgr _instance = null;
        public static SoundMgr GetInstance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new SoundMgr();
                }
                return _instance;
            }
        }

        void Awake()
        {
            _instance = this;
        }

        public void PlaySound(int _iiIndex, bool _bLoop = false, float _fBgmFadeVolume = 1f)
        {
            AudioClip audioClip = GetSound(_iiIndex);

            // The last parameter is passed straight on as the effect's volume; PlayWinSound passes
            // 0.5 for the score clips.
            float fVolume = _fBgmFadeVolume;
            var player = SoundPlayer.PlaySound(audioClip, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, fVolume);
        }

        public void PlayBGMusic()
        {
            MusicPlayer.playMusicByClip(GetInstance.GetSound(m_iBGMusic));
        }

        public void PlayRollMusic(bool bEnable)
        {
            if(true == bEnable)
                SoundPlayer.PlayLoopSound(GetSound(m_iRollMusic), ref m_RollMusic, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1f);
            else
            {
                // Because the field is cleared after stopping, a second PlayRollMusic(false) does
                // nothing.
                if(null != m_RollMusic)
                {
                    m_RollMusic.Stop();
                    m_RollMusic = null;
                }
            }
        }


        /// <summary>
        /// Maps the round count to one of the three score clips: 0 to 2 plays clip 5, 3 to 4 plays
        /// clip 6, and 5 or more plays clip 7. For example, 4 plays clip 6, and a negative count
        /// plays nothing.
        /// </summary>
        public void PlayWinSound(int _iRound)
        {
            if(_iRound >= 0 && _iRound < 3)
            {
                PlaySound(5, false, 0.5f);
            }
            else if ( _iRound >= 3 && _iRound < 5)
            {
                PlaySound(6, false, 0.5f);
            }
            else if (_iRound >= 5)
            {
                PlaySound(7, false, 0.5f);
            }
        }

        public void DestroyBGMusic()
        {
            MusicPlayer.Stop();
        }

        /// <summary>
        /// Returns null when no instance is registered, the index is outside the array, or
        /// m_bPlaySound is false, so in those cases the players receive a null clip.
        /// </summary>
        AudioClip GetSound(int soundIndex)
        {
            if (_instance != null)
            {
                if (soundIndex >= 0 && soundIndex < _instance.m_AryAllSounds.Length && m_bPlaySound == true)
                {
                    return _instance.m_AryAllSounds[soundIndex];
                }
            }
            return null;
        }

        void OnDestroy()
        {
            DestroyBGMusic();

            _instance = null;
        }
    }
}
