/*
 * Pulses an image's alpha between 0 and 1, one step per tick, reversing direction whenever the
 * interpolator passes 1. The step is halved while the maximum is 1, so fading in takes two seconds
 * and fading out takes one.
 */
using UnityEngine;
using UnityEngine.UI;

public class CLobbyWheelLoopLightEffect : MonoBehaviour 
{
	[SerializeField] private Image  m_img=null;
	
	private Color m_color ;
	private float m_fMininum=0;
	private float m_fMaximum=1;
	private float m_fInterpolater=0;
	
	private float m_temp = 0;
	
	void Awake()
	{
		m_color=m_img.color;
	}

	public void tick()
	{
		m_color.a=Mathf.Lerp(m_fMininum,m_fMaximum,m_fInterpolater);
		m_img.color=m_color;
		
		if (m_fMaximum==1)
		{
			m_fInterpolater+=0.5f*Time.deltaTime;
		}
		else
		{
			m_fInterpolater+=1.0f*Time.deltaTime;
		}

		if (m_fInterpolater>1)
		{
			
			m_temp = m_fMaximum;
		    m_fMaximum = m_fMininum;
		    m_fMininum = m_temp;
		    m_fInterpolater=0;
		}
	}

}
