/*
 * Plays one of several opening animations with sound. Awake hides every animation object and hooks
 * each one's AnimationEndCallBack, so a shoot event plays the shoot clip and the end plays the
 * boom clip and then notifies the registered end delegate. setPlay(iCount) shows only the
 * animation at that index and plays the cherub clip. An index outside the array hides them all and
 * plays nothing.
 */
using UnityEngine;

public class CValentineGiftOpenView : CAbstractGiftOpenView 
{
	[SerializeField]
	private GameObject[] m_aryPrefabAni;
	[SerializeField]
	private AudioClip[] m_aryAudioClip;
	private Delegate_AniEnd m_onEventCherubPlayEnd;

	/// <summary>
	/// CHERUB, SHOOT and BOOM map to m_aryAudioClip indices 0, 1 and 2.
	/// </summary>
	private enum E_SOUND{ CHERUB,SHOOT,BOOM}

	private void Awake()
	{
		for (int i = 0; i < m_aryPrefabAni.Length; i++) 
		{
			m_aryPrefabAni [i].gameObject.SetActive (false);
			m_aryPrefabAni [i].gameObject.GetComponent<AnimationEndCallBack> ().setEndCallBack ( onAniEndCallback ,onAniShoot );
		}
	}
	private void onAniEndCallback()
	{
		playSound (E_SOUND.BOOM);
		if (m_onEventCherubPlayEnd != null) 
		{
			m_onEventCherubPlayEnd ();
		}
	}
	private void onAniShoot()
	{
		playSound (E_SOUND.SHOOT);
	}
	private AudioClip getAudioClipResource( E_SOUND eSound )
	{
		AudioClip aduio = null;
		if (eSound == E_SOUND.CHERUB) 
		{
			aduio = m_aryAudioClip [0];
		} 
		else if (eSound == E_SOUND.SHOOT) 
		{
			aduio = m_aryAudioClip [1];
		} 
		else if (eSound == E_SOUND.BOOM) 
		{
			aduio = m_aryAudioClip [2];
		}
		return aduio;
	}
	private void playSound( E_SOUND eSound )
	{

		AudioClip aduio = getAudioClipResource ( eSound );
		// A null clip slot is skipped silently instead of being passed to the player.
		if (null != aduio) 
		{
			AudioPlayer sound = SoundPlayer.PlaySound (aduio, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 0.5f);
		}
	}

	public override 	void setPlay( int iCount )
	{
		for (int i = 0; i < m_aryPrefabAni.Length; i++) 
		{
			if ( iCount == i) 
			{
				playSound(E_SOUND.CHERUB);
				m_aryPrefabAni [i].gameObject.SetActive (true);
			} else 
			{
				m_aryPrefabAni [i].gameObject.SetActive (false);
			}
		}
	}

	public override 	void AddDelegateAniEndCall(Delegate_AniEnd _event)
	{
		// Removing first keeps a repeated registration of the same handler from firing twice.
		m_onEventCherubPlayEnd -= _event;
		m_onEventCherubPlayEnd += _event;
	}

	public override 	void setObjectActive( bool b )
	{
		this.gameObject.SetActive( b );
	}
}
