/*
 * Plays the lotto screen's sounds through one lazily created shared manager. init must run first:
 * it loads one clip per ESoundType into an array indexed by the enum. PlayMusic then routes each
 * clip by type, with background music to the music player, the roll sound as a loop whose handle
 * is kept, and the rest as one-shot sounds. StopMusic and doDestroy use that handle to stop the
 * loop. doDestroy also clears the shared instance, so the next access builds a new manager that
 * needs init again.
 */
using System;
using UnityEngine;

namespace Lobby
{
    public class CLottoSoundMgr
    {
        /// <summary>
        /// 實例
        /// </summary>
        /// <returns></returns>
        private static CLottoSoundMgr instance = null;

        /// <summary>
        /// 聲音的陣列
        /// </summary>
        /// <returns></returns>
        private AudioClip[] m_audioclipArrData;

        ///<summary>
        /// rolling聲音
        /// </summary>
        private AudioPlayer m_sourceRolling = null;

        /// <summary>
        /// 建構子
        /// </summary>
        private CLottoSoundMgr() { }

        /// <summary>
        /// 實例
        /// </summary>
        /// <returns></returns>
        public static CLottoSoundMgr _getInstance
        {
            get
            {
                // Created on first access; doDestroy resets this so a fresh manager is built next
                // time.
                if (instance == null)
                {
                    instance = new CLottoSoundMgr();
                }
                return instance;
            }
        }

        /// <summary>
        /// 播放音樂
        /// </summary>
        /// <param name="eSound"></param>
        public void PlayMusic(ESoundType eSound)
        {
            AudioClip audioClip = null;
            // If init has not run, the array is null and this throws; a clip that failed to load
            // is null and is skipped below.
            audioClip = m_audioclipArrData[(int)eSound];

            if (null != audioClip)
            {
                if (eSound == ESoundType.BGM)
                {//背景音樂
                    MusicPlayer.playMusicByClip(audioClip);
                }
                else if (eSound == ESoundType.ROLL)
                {
                    // The loop's player is written back through ref so StopMusic and doDestroy can
                    // stop it later.
                    SoundPlayer.PlayLoopSound(audioClip, ref m_sourceRolling, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1.0F);
                }
                else if (eSound == ESoundType.REWARD)
                {//提示證ticket
                    // The reward cue passes 0.2 where the other one-shot sounds pass 1.0.
                    SoundPlayer.PlaySound(audioClip, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 0.2F);
                }
                else
                {
                    SoundPlayer.PlaySound(audioClip, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1.0F);
                }
            }
        }

        /// <summary>
        /// 停止音樂
        /// </summary>
        /// <param name="eSound"></param>
        public void StopMusic(ESoundType eSound)
        {
            // Only BGM and ROLL can be stopped; the other types play once, and this call ignores
            // them.
            if (eSound == ESoundType.BGM)
            {//背景音樂
                MusicPlayer.Stop();
            }
            else if (eSound == ESoundType.ROLL)
            {
                if (null != m_sourceRolling)
                {
                    m_sourceRolling.Stop();
                    m_sourceRolling = null;
                }
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void init()
        {
            // Sized by the number of enum names (six), so each enum value has exactly one slot.
            m_audioclipArrData = new AudioClip[System.Enum.GetNames(typeof(ESoundType)).Length];
            // The as cast yields null for a missing or non-audio resource, and PlayMusic then
            // plays nothing for that type.
            m_audioclipArrData[(int)ESoundType.BGM] = CLottoViewMgr.getResource("ngBgm") as AudioClip;
            m_audioclipArrData[(int)ESoundType.STAERT] = CLottoViewMgr.getResource("ngStart") as AudioClip;
            m_audioclipArrData[(int)ESoundType.ROLL] = CLottoViewMgr.getResource("ngRoll") as AudioClip;
            m_audioclipArrData[(int)ESoundType.BOLL] = CLottoViewMgr.getResource("ngBoll") as AudioClip;
            m_audioclipArrData[(int)ESoundType.WIN] = CLottoViewMgr.getResource("ngWin") as AudioClip;
            m_audioclipArrData[(int)ESoundType.REWARD] = CLottoViewMgr.getResource("ngReward") as AudioClip;
        }

        /// <summary>
        /// 處置
        /// </summary>
        public void doDestroy()
        {
            if (null != m_sourceRolling)
            {
                m_sourceRolling.Stop();
                m_sourceRolling = null;    
            }
             
            // Cleared after stopping the loop, so no later instance inherits a running roll sound.
            instance = null;
        }

        private void PlaySound(AudioClip audio)
        {
            SoundPlayer.PlaySound(audio, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1.0F);
        }

        /// <summary>
        /// The order of these values is the index into the clip array; a new value needs its clip
        /// loaded in init.
        /// </summary>
        public enum ESoundType
        {
            BGM,

            STAERT,

            ROLL,

            BOLL,

            WIN,

            REWARD
        }
    }
}
