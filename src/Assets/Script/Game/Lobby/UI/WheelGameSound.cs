/*
 * Plays the wheel game's sounds from clips indexed by ESound. It can keep the returned player for
 * each sound so that sound can later be paused, resumed or stopped. A kept player stays in its
 * slot until stopSound clears it.
 */
using UnityEngine;
namespace Lobby
{
	public class CWheelGameSound : MonoBehaviour
	{
		public enum ESound
		{
			ROLL = 0,
			SPIN,
			WIN,
			START_DIAMOND,
			ROLL_DIAMOND,
			WIN_DIAMOND,
			COUNT
		}

		[SerializeField]
		private AudioClip[] m_acArySound;

		/// <summary>
		/// Holds one slot per ESound value, with COUNT setting the size. m_acArySound must
		/// therefore hold its clips in enum order.
		/// </summary>
		private AudioPlayer[] m_asPlayingSource = new AudioPlayer[(int)ESound.COUNT];

		public void playSound(ESound _eSound, bool _bSaveAudio = false, bool _bLoop = false)
		{
			// If a player is already kept for this sound, it is resumed instead of starting
			// another copy.
			if(m_asPlayingSource[(int)_eSound] == null)
			{
				if(_bSaveAudio)
				{
					if(_bLoop == true)
					{
						SoundPlayer.PlayLoopSound(
							m_acArySound[(int)_eSound] ,
							ref m_asPlayingSource[(int)_eSound] ,
							fadeType		: SoundPlayer.FadeType.None ,
							soundType		: SoundPlayer.SoundType.Sound ,
							_volumn			: 30 ,
							_slienceLength	: 1.0f	);
					}
					else
					{
						m_asPlayingSource[(int)_eSound] = SoundPlayer.PlaySound(
							clip			: m_acArySound[(int)_eSound] ,
							fadeType		: SoundPlayer.FadeType.None ,
							soundType		: SoundPlayer.SoundType.Sound ,
							_volumn			: 30 ,
							_slienceLength	: 1.0f	);
					}
				}
				else
				{
					// This playback is not stored, so stopSound and pauseSound cannot reach it.
					SoundPlayer.PlaySound(
						clip			: m_acArySound[(int)_eSound] ,
						fadeType		: SoundPlayer.FadeType.None ,
						soundType		: SoundPlayer.SoundType.Sound ,
						_volumn			: 30 ,
						_slienceLength	: 1.0f   );
				}
			}
			else
			{
				m_asPlayingSource[(int)_eSound].Play();
			}
		}

		public void stopSound(ESound _eSound)
		{
			if(m_asPlayingSource[(int)_eSound] != null)
			{
				m_asPlayingSource[(int)_eSound].Stop();
				// Clearing the slot lets the next playSound start a fresh player.
				m_asPlayingSource[(int)_eSound] = null;
			}
		}

		public void pauseSound(ESound _eSound)
		{
			if(m_asPlayingSource[(int)_eSound] != null)
			{
				m_asPlayingSource[(int)_eSound].Pause();
			}
		}

		void OnDestroy()
		{
		}
	}
}
