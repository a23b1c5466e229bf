/*
 * Shows the player's score with group separators. playWashPointAni blinks the score by fading its
 * CanvasGroup out and in m_iFadeTimes times, swapping in the new value before the last fade-in and
 * calling back after a further second.
 */
using UnityEngine;
using DG.Tweening;
using Utility;
using UnityEngine.UI;

namespace BonusGame05
{
	public class Score : MonoBehaviour , Public.IBonusPause
	{
	
	    [SerializeField] UITools.UIModifiedCharGenerator    m_textScoreValue = null;
	    
		private int m_iNewScore = 0;

	
		[SerializeField] CanvasGroup m_canvasGroupScore;
		[SerializeField] int m_iFadeTimes = 2;
		[SerializeField] float m_fFadeTime = 0.5f;

		Sequence m_seqScoreAni;

	    public void initScore( int _iInitScore )
	    {
            m_iNewScore = _iInitScore;
			updateScore();
	    }

		public void playWashPointAni(int _iScore , TweenCallback _CallBack)
		{
			m_iNewScore = _iScore;
			m_seqScoreAni = DOTween.Sequence();
			// E.g. with the defaults 2 and 0.5 s: out, in, out, update text, in, then a 1 s wait,
			// 3 s in all. With 0 the loop adds nothing, the text is not updated, and only the wait
			// runs.
			for(int i = 0 ; i < m_iFadeTimes ; i++)
			{
				m_seqScoreAni.Append(m_canvasGroupScore.DOFade(0 , m_fFadeTime).SetEase(Ease.InExpo));

				if(m_iFadeTimes == i+1)
				{
					m_seqScoreAni.AppendCallback(updateScore);
				}
				m_seqScoreAni.Append(m_canvasGroupScore.DOFade(1 , m_fFadeTime).SetEase(Ease.InExpo));
			}

			m_seqScoreAni.AppendInterval(1).AppendCallback(_CallBack);
			
		}

	    void updateScore() 
		{ 
			m_textScoreValue.ShowWords(m_iNewScore.ToString("N0"));
		} 

		void OnDestroy()
		{
			if(null != m_seqScoreAni)
			{
				m_seqScoreAni.Kill(false);
			}
		}

		public void pauseAnimation()
		{
			if ( null != m_seqScoreAni )
			{
				Sequence SQSScoreAni = m_seqScoreAni.Pause();
			}
		}

		public void unPauseAnimation()
		{
			if ( null != m_seqScoreAni )
			{
				m_seqScoreAni.TogglePause();
			}
		}
	}
	
}
