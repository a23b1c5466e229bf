/*
 * Drives the wheel lights each frame by ticking the loop glow. Every fifth frame it opens the next
 * lamp in the array for six ticks, wrapping to the first lamp. It then ticks every lamp, including
 * the one just opened.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lobby
{
public class CLobbyWheeEntranelLight : MonoBehaviour 
{
	[SerializeField] private CLobbyWheelLoopLightEffect m_loopLight = null;
	[SerializeField] private CLobbyWheelLight[]         m_aryImgLight = null;

	private int m_iLightIndex = 0;
	private int m_iCount=0;
	
    void Update () 
    {
        m_loopLight.tick();
        m_iCount ++;
        if (m_iCount>4)
        {
		    m_iCount=0;
            m_aryImgLight[m_iLightIndex].setOpenLight(6);
            m_iLightIndex++;
        
            if (m_iLightIndex>=m_aryImgLight.Length)
            {
                m_iLightIndex=0;
            }
        }
        
        for (int i=0;i<m_aryImgLight.Length;i++)
        {
            m_aryImgLight[i].tick();
        }
	}
}
}
