/*
 * Controls a button's shine effect: startShine activates it and plays StepB from the start,
 * stopShine deactivates it, and hideShine/unHindShine toggle the images and zero or restore the
 * scale of the particle objects without touching the animator.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BonusGame05
{
	public class CBtnShine : MonoBehaviour
	{
		[SerializeField]
		private Image[] m_imgAryShine;
		[SerializeField]
		private ParticleSystem[] m_psAryShine;

		[SerializeField]
		GameObject	m_goShine;
		[SerializeField]
		private Animator	m_aniShine;

		public void startShine()
		{
			m_goShine.SetActive( true );
			m_aniShine.enabled = true;
			m_aniShine.Play( "StepB" , 0 , 0.0f);
		}

		public void stopShine()
		{
			m_goShine.SetActive( false );
			m_aniShine.enabled = false;
		}

		public void hideShine()
		{
			for( int i = 0 ; i < m_imgAryShine.Length ; ++i )
			{
				m_imgAryShine[ i ].enabled = false;
			}

			for( int i = 0 ; i < m_psAryShine.Length ; ++i )
			{
				// Scaling to zero hides the particles without stopping or clearing the particle
				// systems.
				m_psAryShine[ i ].gameObject.transform.localScale = Vector3.zero;
			}
		}

		public void unHindShine()
		{
			for( int i = 0 ; i < m_imgAryShine.Length ; ++i )
			{
				m_imgAryShine[ i ].enabled = true;
			}

			for( int i = 0 ; i < m_psAryShine.Length ; ++i )
			{
				m_psAryShine[ i ].gameObject.transform.localScale = Vector3.one;
			}
		}
	}
}
