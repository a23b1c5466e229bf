/*
 * Central sound access for the game: a lazily found singleton that plays one-shot effects through
 * SoundPlayer and background music through MusicPlayer. It keeps one looping rolling-sound handle
 * so that sound can be stopped later.
 */
using UnityEngine;

namespace GameService010
{
    public class SoundMgr : MonoBehaviour
    {
        #region Sprite Object
        private static SoundMgr instance;

        //通常遊戲背景音效
        public AudioClip m_clipNGBgm;
        //開始遊戲
        public AudioClip m_clipNGStart;
        //滾輪滾動音效
        public AudioClip m_clipNGRolling;
        //轉軸煞車音效(含上方箭頭提示音效)
        public AudioClip m_clipNGStop;
        //提示玩家是否可押注音效
        public AudioClip m_clipNGCast;
        //圖標閃爍音效
        public AudioClip m_clipNGIcon;
        //線獎
        public AudioClip m_clipNGLine;
        //FreeGame背景音效
        public AudioClip m_clipFGBgm;
        //FreeGame Icon音效
        public AudioClip m_clipFGIcon;
        //數字跳動
        public AudioClip m_clipNGWin;

        #endregion
        #region Private Variable

        /// <summary>
        /// Handle of the looping rolling sound; null means none is playing, which PlayMusic and
        /// StopMusic check before acting.
        /// </summary>
        private AudioPlayer m_audioRolling;
        /// <summary>
        /// m_fBgmTime is the music position read just before switching tracks, and m_iBGMType
        /// records the last chosen track, 0 for normal and 1 for free game.
        /// </summary>
        private float m_fBgmTime = 0.0f;
        private int m_iBGMType = 0;
        #endregion

        #region Public mention
        public static SoundMgr Instance
        {
            // Found by scene search on first use and cached until OnDestroy clears it.
            get { if (instance == null) instance = FindObjectOfType(typeof(SoundMgr)) as SoundMgr; return instance; }
        }

        /// <summary>
        /// 一般聲音 PlaySound
        /// _fBgmFadeVolume 如有需求降背景音量時可更改設定
        /// </summary>
        public void PlaySound(AudioClip audio, float _fBgmFadeVolume = 1.0f)
        {
            var audioPlayer = SoundPlayer.PlaySound(audio, SoundPlayer.FadeType.None,
                SoundPlayer.SoundType.Sound, 30, _fBgmFadeVolume);
        }

        /// <summary>
        /// 遊戲一般使用背景音樂獨立出來，避免轉換時間產生音躍
        /// </summary>
        public void PlayBGMusic()
        {
            // Reads the current position, switches to the normal track, and restores that position
            // only if the previous choice was already normal. Coming from free-game music, the
            // position is not restored and the type becomes 0.
            m_fBgmTime = MusicPlayer.getMusicTime();
            MusicPlayer.playMusicByClip(m_clipNGBgm);
            if(m_iBGMType == 0)
            {
                MusicPlayer.setMusicTime(m_fBgmTime);
            }
            else
            {
                m_iBGMType = 0;
            }
        }

        /// <summary>
        /// Mirror of PlayBGMusic for the free-game track, using type 1.
        /// </summary>
        public void PlayFGMusic()
        {
            m_fBgmTime = MusicPlayer.getMusicTime();
            MusicPlayer.playMusicByClip(m_clipFGBgm);
            if (m_iBGMType == 1)
            {
                MusicPlayer.setMusicTime(m_fBgmTime);
            }
            else
            {
                m_iBGMType = 1;
            }
            
        }

        /// <summary>
        /// 音樂停止，在離開畫面使用
        /// </summary>
        public void DestroyBGMusic()
        {
            MusicPlayer.Stop();
        }

        /// <summary>
        /// 播放音樂
        /// 主要為FG or NG 背景音樂和Rolling音樂
        /// </summary>
        public void PlayMusic(AudioClip audio)
        {
            // Only the two background clips and the rolling clip are handled; any other clip is
            // ignored.
            if(audio == m_clipNGBgm || audio == m_clipFGBgm)
            {
                MusicPlayer.playMusicByClip(audio);
            }
            else if(audio == m_clipNGRolling)
            {
                // The loop starts only when no rolling handle exists, so repeated spins do not
                // layer it.
                if (m_audioRolling == null)
                {
                    SoundPlayer.PlayLoopSound(audio, ref m_audioRolling, SoundPlayer.FadeType.None,
                        SoundPlayer.SoundType.Sound, 30, 1);
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// 停止音樂
        /// 主要為FG or NG 背景音樂和Rolling音樂
        /// </summary>
        public void StopMusic(AudioClip audio)
        {
            if (audio == m_clipNGBgm || audio == m_clipFGBgm)
            {
                MusicPlayer.Stop();
            }
            else if (audio == m_clipNGRolling)
            {
                if (m_audioRolling != null)
                {
                    m_audioRolling.Stop();
                    // Clearing the handle lets the next PlayMusic start the loop again.
                    m_audioRolling = null;
                }
            }
            else
            {
                return;
            }
        }

        void OnDestroy()
        {
            DestroyBGMusic();
            if (m_audioRolling != null)
            {
                m_audioRolling.Stop();
                m_audioRolling = null;
            }
            // Cleared so Instance searches the scene again after this object is gone.
            instance = null;
        }
        #endregion
    }
}
