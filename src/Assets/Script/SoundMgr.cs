/*
 * Plays sound effects, background music and a looping roll sound, picking each clip by index from
 * an array set in the Inspector and passing it to SoundPlayer or MusicPlayer. Switching background
 * music keeps the previous track's playback time. The roll loop is kept in a field and can start
 * after a DOTween delay; disabling it clears both the loop and any pending delayed start.
 */
using UnityEngine;
using DG.Tweening;


namespace GameService012
{
    public class SoundMgr : MonoBehaviour
    {
        [SerializeField]
        AudioClip[] m_AryAllSounds;

        AudioPlayer m_RollMusic;
        Tween m_twTimeCounter;
        /// <summary>
        /// Indices into m_AryAllSounds for the clips used by PlayBGMusic types 0 and 1 and by
        /// PlayRollMusic.
        /// </summary>
        private int m_iNBGMusic = 0;
        private int m_iFBGMusic = 1;
        private int m_iRollMusic = 2;
        private float m_fBgmTime;
        private bool m_bPlaySound = true;

        /// <summary> _iiIndex : clip的Index , _fBgmFadeVolume : BGM修改音量 </summary>
        public void PlaySound( int _iiIndex , float _fBgmFadeVolume = 1f )
        {
            AudioClip _AudioClip = GetSound( _iiIndex );
            float _fFadeVolume = _fBgmFadeVolume;
            SoundPlayer.PlaySound( _AudioClip , SoundPlayer.FadeType.None , SoundPlayer.SoundType.Sound , 30 , _fFadeVolume );
        }

        public void PlayBGMusic( int iType )
        {
            // The position is read before the switch and set again afterwards, so the new track
            // resumes at the same time; an iType other than 0 or 1 plays no new clip.
            m_fBgmTime = MusicPlayer.getMusicTime();
            if( iType == 0 )
            {
                MusicPlayer.playMusicByClip( GetSound( m_iNBGMusic ) );
            }
            else if( iType == 1 )
            {
                MusicPlayer.playMusicByClip( GetSound( m_iFBGMusic ) );
            }
            MusicPlayer.setMusicTime( m_fBgmTime );
        }

        public void PlayRollMusic( bool bEnable , float _fDelay = 0 )
        {
            if ( bEnable)
            {
                // Stopping the current loop first keeps only one roll sound playing.
                if ( null != m_RollMusic )
                {
                    m_RollMusic.Stop( );
                    m_RollMusic = null;
                }

                if ( _fDelay > 0 )
                {
                    // The final true makes the delay ignore Unity's time scale; m_RollMusic is
                    // passed by ref so the started player is stored for a later Stop.
                    m_twTimeCounter = DOVirtual.DelayedCall( _fDelay , ()=>{ SoundPlayer.PlayLoopSound( GetSound( m_iRollMusic ) , ref m_RollMusic , SoundPlayer.FadeType.None , SoundPlayer.SoundType.Sound , 30 , 1f ); } , true );
                }
                else{
                    SoundPlayer.PlayLoopSound( GetSound( m_iRollMusic ) , ref m_RollMusic , SoundPlayer.FadeType.None , SoundPlayer.SoundType.Sound , 30 , 1f );
                }

            }
            else
            {
                if ( null != m_twTimeCounter )
                {
                    // Killing the pending delay stops a loop that has not started yet from
                    // starting after the roll sound is disabled.
                    m_twTimeCounter.Kill( false );
                    m_twTimeCounter = null;
                }
                if ( null != m_RollMusic )
                {
                    m_RollMusic.Stop();
                    m_RollMusic = null;
                }
            }
        }

        public void DestroyBGMusic()
        {
            MusicPlayer.Stop();
        }

        private AudioClip GetSound( int soundIndex )
        {
            // Returns null for an out-of-range index or when m_bPlaySound is false.
            if( soundIndex >= 0 && soundIndex < m_AryAllSounds.Length && m_bPlaySound)
                return m_AryAllSounds[ soundIndex ];
            return null;
        }

        void OnDestroy()
        {
            DestroyBGMusic();
        }
    }
}
