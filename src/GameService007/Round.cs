/*
 * Shows or hides a round counter by toggling this object's Image and driving whichever NumShow
 * FindObjectOfType returns.
 */
using UnityEngine;
using UnityEngine.UI;
using ShowNum;

namespace GameService007
{
	public class Round : MonoBehaviour {
 
		Image	m_ImgRound;
		NumShow m_NumShow;

		void Awake ()
		{
			m_ImgRound 	= GetComponent<Image>();

			m_NumShow = (NumShow)FindObjectOfType( typeof(NumShow)) as NumShow;
		}
		
		public void ShowRound(int _iRound)
		{
			m_ImgRound.enabled = true;
			m_NumShow.ShowNum( _iRound );
		}

		public void Hide()
		{
			m_ImgRound.enabled = false;
			m_NumShow.Hide();
		}
	}
}
