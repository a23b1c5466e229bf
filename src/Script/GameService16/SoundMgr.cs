/*
 * Looks up clips by index and plays them through the shared sound and music players. GetSound
 * returns null when the index is out of range or sound is switched off. PlayBGMusic plays clip 1
 * as background music, and OnDestroy stops it.
 */
using UnityEngine;

namespace GameService016
{
	/// <summary> 聲音管理器 </summary>
	public class SoundMgr : MonoBehaviour
	{
		/// <summary>音效音樂庫</summary>
		public AudioClip[] AllSounds;
        private int musicIndex = 1;
        private bool m_bPlaySound = true;

		/// <summary> 取得音效 </summary>
		/// <param name="soundIndex">音效編號</param>
		/// <returns>音效</returns>
		public AudioClip GetSound(int soundIndex)
		{
			if (soundIndex >= 0 && soundIndex < AllSounds.Length && m_bPlaySound)
			{
				return AllSounds[soundIndex];
			}
			return null;
		}

        /// <summary>撥放音效</summary>
        /// <param name="_bLoop">是否重複</param>
        /// <param name="_fBgmFadeVolume">音量修正</param>
        public void PlaySound(int _iiIndex, bool _bLoop = false, float _fBgmFadeVolume = 1f)
        {
			AudioClip _ac = GetSound(_iiIndex);
			float _fVol = _fBgmFadeVolume;
            // The clip goes to the sound player as a sound effect with no fade, the value 30 and
            // the given volume.
            AudioPlayer _player = SoundPlayer.PlaySound(_ac, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, _fVol);
        }

        /// <summary>撥放背景音樂</summary>
        public void PlayBGMusic()
        {
            MusicPlayer.playMusicByClip(GetSound(musicIndex));
        }

        /// <summary> 停止背景音樂 </summary>
        public void DestroyBGMusic()
        {
            MusicPlayer.Stop();
        }

        private void OnDestroy()
        {
            // Stops the background music when this object is destroyed.
            DestroyBGMusic();
        }
    }
}
