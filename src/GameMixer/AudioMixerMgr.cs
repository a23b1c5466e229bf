/*
 * Loads an AudioMixer asset once through the resource manager and looks up three output groups in
 * it by name. It then turns 0–1 volume values into decibels on the mixer's exposed parameters for
 * music, sound and the duck send. A single instance is created on first access. If the asset fails
 * to load, the volume calls do nothing and every cached group stays null.
 */
using UnityEngine;
using UnityEngine.Audio;


namespace GameMixer
{
	public class AudioMixerMgr
	{
		public enum EMixerGroupOutput :int {
			MUSIC	= 0,
			SOUND	= 1,
			SOUND_DUCK = 2,
			COUNT
		}

		static private string        MIXER_GAME;
		private AudioMixer           m_mixerGameMixer			= null;
		/// <summary>
		/// Indexed by EMixerGroupOutput, with COUNT as the size. A slot stays null when its group
		/// name finds no match.
		/// </summary>
		private AudioMixerGroup[]    m_mixerGroupOutput        = new AudioMixerGroup[(int)EMixerGroupOutput.COUNT];

		public AudioMixerMgr()
		{
            //-- this method is load form bar bundle name. if you change the location, you can change code in this part.
            
            m_mixerGameMixer = Utility.ResourceManager.getInstance().GetObject("UITOOL_BAR", "GameAudioMixer") as AudioMixer;
            //-- end
            if(null != m_mixerGameMixer)
            {
                AudioMixerGroup[] mixerGroupOutputlist = null;

                //Music
                mixerGroupOutputlist = m_mixerGameMixer.FindMatchingGroups("MusicOutput");
                // When several groups match, only the first one returned is kept.
                if (null != mixerGroupOutputlist && 0 != mixerGroupOutputlist.Length)
                {
                    m_mixerGroupOutput[(int)EMixerGroupOutput.MUSIC] = mixerGroupOutputlist[0];
                }
                mixerGroupOutputlist = m_mixerGameMixer.FindMatchingGroups("SoundOutput"); 
                if (null != mixerGroupOutputlist && 0 != mixerGroupOutputlist.Length)
                {
                    m_mixerGroupOutput[(int)EMixerGroupOutput.SOUND] = mixerGroupOutputlist[0];
                }
                //Sound
                mixerGroupOutputlist = m_mixerGameMixer.FindMatchingGroups("SoundDuckSend");
                if (null != mixerGroupOutputlist && 0 != mixerGroupOutputlist.Length)
                {
                    m_mixerGroupOutput[(int)EMixerGroupOutput.SOUND_DUCK] = mixerGroupOutputlist[0];
                }
            }
		}
		private static AudioMixerMgr m_Instance = null;
		/// <summary>
		/// The instance is built on first access, so the asset load runs at that moment rather than
		/// at startup.
		/// </summary>
		public static AudioMixerMgr Instance
		{
			get
			{
			    if(m_Instance == null)
			    {	
			    	m_Instance = new AudioMixerMgr();
			    }	
		    	return m_Instance;
			}
		}

		public void setVolume(SoundPlayer.SoundType _eSoundType,float _fVolume)
		{
			if(null != m_mixerGameMixer)
			{
				// The value is converted once and shared by every parameter set below, so all of
				// them get the same decibel level.
				float fVolumeToDB = getVolumeToDB(_fVolume);
                
                switch (_eSoundType)
				{
				case SoundPlayer.SoundType.Music:
					bool m_bSetMusic = m_mixerGameMixer.SetFloat("MusicVolume", fVolumeToDB);
					break;
				// Every type other than Music writes both the normal and the ducked sound
				// parameter, so the two paths stay at the same level.
				default:
					bool m_bSetValueMusic = m_mixerGameMixer.SetFloat("SoundVolume", fVolumeToDB); 
					
					m_bSetValueMusic = m_mixerGameMixer.SetFloat("SoundVolumeDuck", fVolumeToDB);
					break;
				}
			}
		}

        public void setMusicFadeVolume(float _fVolumn)
        {
            if (null != m_mixerGameMixer)
            {
                // The input is inverted. A fade of 0 gives volume 1, which sets the duck send to 0
                // dB. A fade of 1 gives -80 dB.
                float m_fVolumn = 1 - _fVolumn;
                float fDbVolume = 0.0f;
                 fDbVolume = getVolumeToDB(m_fVolumn);
                bool m_bSetMusic = m_mixerGameMixer.SetFloat("DuckSendLevel", fDbVolume);
            }
        }

        private float getVolumeToDB(float  _fVolume)
        {
            // Maps linearly in decibels. For 0.5, InverseLerp gives 0.5 and Lerp gives -40 dB.
            // InverseLerp clamps, so 1.5 gives 0 dB and -1 gives -80 dB.
            return Mathf.Lerp(-80, 0, Mathf.InverseLerp(0, 1, _fVolume));
        }

        public AudioMixerGroup getMixerGroup(EMixerGroupOutput _eOutputType)
        {
            // Returns null when the group was not found or the mixer did not load.
            return m_mixerGroupOutput[(int)_eOutputType];
        }
	}
}
