/*
 * Holds a scene-wide sound table and plays background music, one looping "roll" sound and one-shot
 * effects through the MusicPlayer and SoundPlayer helpers. Every clip is looked up by its index in
 * AllSounds through GetSound, and the static _instance is what the lookups read. Awake points the
 * static at the scene component, and OnDestroy stops playback and clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using ExtendLib;

namespace GameService014
{
    public class SoundMgr : MonoBehaviour
    {
        private SoundMgr() { }
        /// <summary>
        /// Shared reference read by GetInstance and GetSound. Awake sets it and OnDestroy resets it
        /// to null.
        /// </summary>
        private static SoundMgr _instance = null;

        /// <summary>
        /// Returns the stored component once Awake has run. It only constructs one with new while
        /// the static is still null.
        /// </summary>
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

        public AudioClip[] AllSounds;

        /// <summary>
        /// Overwrites any earlier reference, so the most recently awakened SoundMgr becomes the one
        /// every lookup uses.
        /// </summary>
        void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Returns null in three cases: no instance is registered, the index is outside AllSounds,
        /// or m_bPlaySound is false. Callers therefore get null instead of an exception. For
        /// example, with three clips, index 3 or -1 yields null.
        /// </summary>
        public AudioClip GetSound(int soundIndex)
        {
            if (_instance != null)
            {
                // AllSounds is read from the static instance, but m_bPlaySound is read from the
                // object this method is called on.
                if (soundIndex >= 0 && soundIndex < _instance.AllSounds.Length && m_bPlaySound)
                {
                    return _instance.AllSounds[soundIndex];
                }
            }

            return null;
        }

        private int m_iBGMusic = 0;

        /// <summary>
        /// Plays the clip at index m_iBGMusic (0) through MusicPlayer. While sound is off, GetSound
        /// hands null to the player.
        /// </summary>
        public void PlayBGMusic()
        {
            MusicPlayer.playMusicByClip(SoundMgr.GetInstance.GetSound(m_iBGMusic));
        }

        private int m_iRollMusic = 1;
        /// <summary>
        /// Read by GetSound, so setting it false makes every lookup return null.
        /// </summary>
        private bool m_bPlaySound = true;

        /// <summary>
        /// Filled through the ref argument of PlayLoopSound the first time the roll sound is
        /// enabled. It is kept afterwards so later calls pause and resume it instead of starting a
        /// second loop.
        /// </summary>
        AudioPlayer RollMusic;
        public void PlayRollMusic(bool bEnable, bool bReplay = false)
        {
            // The rewind happens before the enable or disable step. A replay request with bEnable
            // true therefore resumes from the start, and one with bEnable false leaves the player
            // paused at time 0.
            if (bReplay)
            {
                if (RollMusic != null)
                {
                    RollMusic.time = 0;
                }

            }

            // The first enable creates the looping player. Every later enable only unpauses the
            // existing one.
            if (bEnable)
            {
                if (RollMusic == null)
                {
                    SoundPlayer.PlayLoopSound(GetSound(m_iRollMusic), ref RollMusic, SoundPlayer.FadeType.None);
                }
                else
                {
                    RollMusic.UnPause();
                }

            }
            else
            {
                // The player is paused, not stopped or released, so the next enable continues from
                // the same position.
                if (RollMusic != null)
                {
                    RollMusic.Pause();
                }
            }
        }

        /// <summary>
        /// Both branches make the same SoundPlayer call with no fade, the Sound type, 30 and the
        /// given volume. The clip comes from GetSound, so it is null while sound is off or the
        /// index is out of range.
        /// </summary>
        public void PlaySound(int _iiIndex, bool _bLoop = false, float _fBgmFadeVolume = 1.0f)
        {
            if (_iiIndex == 3)
            {
                SoundPlayer.PlaySound(GetSound(_iiIndex), SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, _fBgmFadeVolume);
            }
            else
            {
                AudioPlayer player = SoundPlayer.PlaySound(GetSound(_iiIndex), SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, _fBgmFadeVolume);
            }
        }

        public void DestroyBGMusic()
        {
            MusicPlayer.Stop();
        }

        /// <summary>
        /// Stops the background music and the roll player, then drops the static reference so
        /// lookups no longer reach this destroyed component.
        /// </summary>
        void OnDestroy()
        {
            DestroyBGMusic();
            if (RollMusic != null)
            {
                RollMusic.Stop();
                RollMusic = null;
            }

            // After this, GetSound returns null until another SoundMgr runs Awake.
            _instance = null;
        }
    }
}
