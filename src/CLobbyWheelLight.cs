/*
 * A single lobby wheel lamp: Awake hides the lamp at full alpha. setOpenLight shows it for a given
 * number of ticks. Each tick counts down and hides the lamp when the count reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class CLobbyWheelLight : MonoBehaviour {
	[SerializeField] private Image m_imgLight = null;
	
	private Color m_color;
	private int   m_iCount=0;
	
	void Awake()
	{
		m_color=m_imgLight.color;
		setLightAlpha(1.0f);
		m_imgLight.enabled = false;
	}

	public void setOpenLight(int iCount)
	{
		m_iCount = iCount;
		m_imgLight.enabled = true;
	}

	void setLightAlpha(float fAlpah)
	{
		m_color.a = fAlpah;
		m_imgLight.color = m_color;
	}

	void setFadOutLight()
	{
		if(m_color.a>0)
		{
			{
				m_color.a-=0.1f;
				if(m_color.a<0)
				{
					m_color.a=0;
				}
					
				m_imgLight.color=m_color;
			}
		}
	}
	
	void setCountdowncloseLight()
	{
		if (m_iCount>0)
		{
			m_iCount--;
			// With a count of 6 from setOpenLight, the sixth tick hides the lamp.
			if (m_iCount<=0)
			{
				m_imgLight.enabled=false;
			}
			
		}
	}

	public void tick()
	{
		setCountdowncloseLight();
	}
}
