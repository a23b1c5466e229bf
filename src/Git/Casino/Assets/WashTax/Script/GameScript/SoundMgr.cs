/*
 * Routes the game's sounds: one-shot effects go through SoundPlayer, the BGM through MusicPlayer,
 * and the reel rolling sound through a single looping source kept between spins. The Instance
 * getter finds the scene object on first use and OnDestroy clears it, so a reloaded scene finds
 * its new manager. PlayMusic and StopMusic act only on the BGM and rolling clips.
 */
using UnityEngine;

namespace GameService003
{
    public class SoundMgr : MonoBehaviour
    {
        static SoundMgr instance;
        public static SoundMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(SoundMgr)) as SoundMgr;
                }
                return instance;
            }
        }

        public AudioClip m_audioBGM;
        public AudioClip m_audioStart;
        public AudioClip m_audioRolling;
        public AudioClip m_audioStop;
        public AudioClip m_audioWild;
        public AudioClip m_audioWin;

        AudioPlayer m_sourceRolling;
        AudioPlayer m_sourceWin;

        public void PlaySound(AudioClip audio)
        {
            // Before a new win sound plays, a win sound still playing is stopped so the two don't
            // overlap.
            if (audio == m_audioWin && m_sourceWin != null)
            {
                if (m_sourceWin.clip == m_audioWin)
                {
                    if (m_sourceWin.isPlaying)
                    {
                        m_sourceWin.Stop();
                    }
                }
            }

            if (audio == m_audioWin)
            {
                // The win source is kept for the check above, and it passes 0.6 as the last
                // argument where other effects pass 1.
                m_sourceWin =SoundPlayer.PlaySound(audio, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 0.6f);
            }
            else
            {
                // Other effects are fire-and-forget; the returned source is not stored.
                AudioPlayer m_source = SoundPlayer.PlaySound(audio, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1f);           
            }          
        }

        public void PlayMusic(AudioClip audio)
        {
            if (audio == m_audioBGM)
            {
                MusicPlayer.playMusicByClip(audio);
            }
            else if (audio == m_audioRolling)
            {
                // The looping source is created on first use and replayed afterwards, so repeated
                // spins reuse one source.
                if (m_sourceRolling == null)
                {
                    SoundPlayer.PlayLoopSound(audio, ref m_sourceRolling, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1f);
                }
                else
                {
                    m_sourceRolling.Play();
                }
            }
        }

        public void StopMusic(AudioClip audio)
        {
            if (audio == m_audioBGM)
            {
                MusicPlayer.Stop();
            }
            else if (audio == m_audioRolling)
            {
                if (m_sourceRolling != null)
                {
                    // Pausing keeps m_sourceRolling alive, so the next PlayMusic call plays it
                    // again instead of creating another loop.
                    m_sourceRolling.Pause();//外面的Stop不知道為啥會卡，暫用這個
                }
            }
        }

        /// <summary>
        /// Stops the rolling loop and the BGM and clears the static instance so it is looked up
        /// again.
        /// </summary>
        void OnDestroy()
        {
            if (m_sourceRolling != null)
            {
                m_sourceRolling.Stop();
                m_sourceRolling = null;
            }
            MusicPlayer.Stop();
            instance = null;
        }
    }
}
