/*
 * Plays background music, a looping roll sound and one-shot effects, picking each clip by index
 * from an inspector-assigned array. Awake registers the scene object as the shared instance that
 * GetInstance returns. GetSound turns an index into a clip, or into null when the index is out of
 * range or sound is switched off. The handle of the roll loop is kept so the loop can be stopped
 * or replaced.
 */
namespace GameService007
{
    using GameRule_Setting;
    using UnityEngine;

    public class SoundMgr : MonoBehaviour
    {
        // Fields
        [SerializeField]
        private AudioClip[] m_AryAllSounds;
        /// <summary>
        /// Handle of the running roll loop, or null when none is playing.
        /// </summary>
        private AudioPlayer m_RollMusic;
        /// <summary>
        /// Clip indices: normal background 0, bonus background 1, roll loop 2.
        /// </summary>
        private int m_iBGMusic;
        private int m_iBonusBGMusic = 1;
        private int m_iRollMusic = 2;
        private bool m_bPlaySound = true;
        private static SoundMgr _instance = null;

        private SoundMgr()
        {
        }

        // Methods
        private void Awake()
        {
            _instance = this;
        }

        public void DestroyBGMusic()
        {
            MusicPlayer.Stop();
        }

        private AudioClip GetSound(int soundIndex)
        {
            // The index is checked against the shared instance's array, while the sound switch is
            // read from this object.
            if (((_instance != null) && (soundIndex >= 0)) && ((soundIndex < _instance.m_AryAllSounds.Length) && this.m_bPlaySound))
            {
                return _instance.m_AryAllSounds[soundIndex];
            }
            return null;
        }

        public void LowBGMVolume(bool bLow)
        {
        }

        private void OnDestroy()
        {
            // Stops the music and clears the shared instance, so GetInstance stops returning this
            // destroyed object.
            this.DestroyBGMusic();
            _instance = null;
        }

        public void PlayBGMusic(int iType)
        {
            // Type 0 plays the normal background clip and type 1 plays the bonus one; any other
            // value does nothing.
            if (iType == 0)
            {
                MusicPlayer.playMusicByClip(GetInstance.GetSound(this.m_iBGMusic));
            }
            else if (iType == 1)
            {
                MusicPlayer.playMusicByClip(GetInstance.GetSound(this.m_iBonusBGMusic));
            }
        }

        public void PlayRollMusic(bool bEnable)
        {
            if (bEnable)
            {
                // Any existing loop is stopped first so that only one roll loop plays;
                // PlayLoopSound writes the new handle back through ref.
                if (this.m_RollMusic != null)
                {
                    this.m_RollMusic.Stop();
                    this.m_RollMusic = null;
                }
                SoundPlayer.PlayLoopSound(this.GetSound(this.m_iRollMusic), ref this.m_RollMusic, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1f);
            }
            else if (this.m_RollMusic != null)
            {
                this.m_RollMusic.Stop();
                this.m_RollMusic = null;
            }
        }

        public void PlaySound(int _iiIndex, bool _bLoop = false, float _fBgmFadeVolume = 1f)
        {
            AudioClip sound = this.GetSound(_iiIndex);
            float num3 = _fBgmFadeVolume;
            AudioPlayer player = SoundPlayer.PlaySound(sound, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, num3);
        }

        public void PlayWinSound(int _iRound)
        {
            this.LowBGMVolume(true);
            // Rounds 0 to 2 play clip 5, rounds 3 and 4 play clip 6, and round 5 and above play
            // clip 7; negative rounds play nothing.
            if ((_iRound >= 0) && (_iRound < 3))
            {
                this.PlaySound(5, false, 1f);
            }
            else if ((_iRound >= 3) && (_iRound < 5))
            {
                this.PlaySound(6, false, 1f);
            }
            else if (_iRound >= 5)
            {
                this.PlaySound(7, false, 1f);
            }
        }

        // Nested types
        public enum eSOUND
        {
            /// <summary>
            /// Index into m_AryAllSounds.
            /// </summary>
            Slot_WheelStop = 3,
        }

        // Properties
        public static SoundMgr GetInstance
        {
            get
            {
                // Falls back to a plain new object when no scene instance has run Awake.
                if (_instance == null)
                {
                    _instance = new SoundMgr();
                }
                return _instance;
            }
        }
    }
}
