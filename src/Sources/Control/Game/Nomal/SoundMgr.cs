/*
 * Plays sounds from m_audioSound, indexed by eSoundKind. Kind 0 is routed to MusicPlayer and every
 * other kind to SoundPlayer.
 */
using UnityEngine;

namespace GameService013
{
	public class SoundMgr : MonoBehaviour
	{
		public AudioClip[]	m_audioSound;

		private static SoundMgr m_SoundMgr = null;
		/// <summary>
		/// Before Awake runs, this looks the instance up by the GameObject name "SoundMgr" and
		/// returns null if none is found.
		/// </summary>
		public static SoundMgr _Instance
		{
			get
			{
				if (m_SoundMgr == null) 
				{
					GameObject go = GameObject.Find ("SoundMgr");
					if (go != null) {
						m_SoundMgr = go.GetComponent<SoundMgr>();
					}
				}
				return m_SoundMgr;
			}
		}

		void OnDestroy()
		{
			MusicPlayer.Stop();
			// Clearing the static lets the next access search the scene again.
			m_SoundMgr = null;
		}

		void Awake()
		{
			m_SoundMgr = this;
		}
		public void Play(eSoundKind kind)
		{
			int iKind = (int)kind;
			// An unassigned slot is silently skipped. The array still needs an entry at every
			// kind's index.
			if (m_audioSound[iKind] == null)
				return;
			// 기본 배경 음악
			if( iKind == 0 ) //BACKGROUND
			{
				MusicPlayer.playMusicByClip(m_audioSound[iKind]);
			}
			else
			{
				if( iKind == 3 ) // OPEN
				{
					// Differs from other effects only in the final argument, 0.2f instead of 1f.
					AudioPlayer player = SoundPlayer.PlaySound(m_audioSound[iKind], SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 0.2f);				
				}
				else
				{
					AudioPlayer player = SoundPlayer.PlaySound(m_audioSound[iKind], SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1f);				
				}
			}

		}
	}
}
