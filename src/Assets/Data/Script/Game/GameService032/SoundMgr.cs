/*
 * Plays clips from one indexed array. Index 0 is one background track and index 1 another. Index 2
 * is the looping roll sound, and other indices are one-shot effects. The background music is
 * stopped when the object is destroyed.
 */
using DG.Tweening;
using UnityEngine;

namespace GameService032
{
	public class SoundMgr : MonoBehaviour
	{
		[SerializeField]
		private AudioClip[] m_AryAllSounds;
		private AudioPlayer m_RollMusic;
		private int m_iNBGMusic;
		private int m_iDBGMusic = 1;
		private int m_iRollMusic = 2;
		private bool m_bPlaySound = true;
		/// <summary>
		/// _fBgmFadeVolume is passed on as the volume scale of the one-shot sound.
		/// </summary>
		public void PlaySound(int _iiIndex, float _fBgmFadeVolume = 1f)
		{
			AudioClip sound = this.GetSound(_iiIndex);
			float volumeScale = _fBgmFadeVolume;
			SoundPlayer.PlaySound(sound, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, volumeScale);
		}
		/// <summary>
		/// Type 0 plays clip 0 and type 1 plays clip 1. Other values do nothing.
		/// </summary>
		public void PlayBGMusic(int iType)
		{
			if (iType == 0)
			{
				MusicPlayer.playMusicByClip(this.GetSound(this.m_iNBGMusic));
			}
			else if (iType == 1)
			{
				MusicPlayer.playMusicByClip(this.GetSound(this.m_iDBGMusic));
			}
		}
		/// <summary>
		/// Any loop already running is stopped first, so only one roll loop is tracked in
		/// m_RollMusic. A positive delay starts the loop through a DOTween delayed call that
		/// ignores time scale.
		/// </summary>
		public void PlayRollMusic(bool bEnable, float _fDelay = 0f)
		{
			if (bEnable)
			{
				if (this.m_RollMusic != null)
				{
					this.m_RollMusic.Stop();
					this.m_RollMusic = null;
				}
				if (_fDelay > 0f)
				{
					DOVirtual.DelayedCall(_fDelay, delegate
					{
						SoundPlayer.PlayLoopSound(this.GetSound(this.m_iRollMusic), ref this.m_RollMusic, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1f);
					}, true);
					return;
				}
				SoundPlayer.PlayLoopSound(this.GetSound(this.m_iRollMusic), ref this.m_RollMusic, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1f);
			}
			else if (this.m_RollMusic != null)
			{
				this.m_RollMusic.Stop();
				this.m_RollMusic = null;
			}
		}
		public void DestroyBGMusic()
		{
			MusicPlayer.Stop();
		}
		/// <summary>
		/// Returns null when the index is out of range or sound is turned off.
		/// </summary>
		private AudioClip GetSound(int soundIndex)
		{
			if (soundIndex >= 0 && soundIndex < this.m_AryAllSounds.Length && this.m_bPlaySound)
			{
				return this.m_AryAllSounds[soundIndex];
			}
			return null;
		}
		private void OnDestroy()
		{
			this.DestroyBGMusic();
		}
	}
}
