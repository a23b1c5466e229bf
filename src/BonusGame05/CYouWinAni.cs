/*
 * Plays the total-win banner. showTotalWinAni shows the object with an empty score and starts the
 * "Youwin" clip, and onTitleShowIn then counts the score up from 0 to the win over 1.5 s. When
 * counting ends, it fires the animator trigger "ScoreWashEnd" and calls the stored callback 1.2 s
 * later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

namespace BonusGame05
{
	public class CYouWinAni : MonoBehaviour  , Public.IBonusPause
	{
	
		[SerializeField] Animator m_aniYouWin;
		[SerializeField] UITools.UIModifiedCharGenerator m_uiMCGScore;

		private int m_iScore = 0;
		private int m_iWashScore = 0;

		private UnityAction m_uaEndCallback;

		[SerializeField] Canvas m_canvasBG;

		private Tween m_twWinAni;
		
		

		public void initWinAni()
		{
			this.gameObject.SetActive(false);
			m_aniYouWin.enabled = false;
			m_canvasBG.enabled = false;
		}

		public void showTotalWinAni(int _iWinScore, UnityAction _uaCallback)
		{
			m_uaEndCallback = _uaCallback;
			m_iWashScore = _iWinScore;
			m_aniYouWin.enabled = true;
			m_canvasBG.enabled = true;
			this.gameObject.SetActive(true);
			m_uiMCGScore.ShowWords("");
			m_aniYouWin.Play("Youwin" , 0 , 0);

		}

		public void onTitleShowIn()
		{
			m_iScore = 0;
			// DOTween.To writes each step into m_iScore and OnUpdate redraws it; e.g. 12345 shows
			// with group separators, as "12,345" in a culture that uses commas.
			m_twWinAni = DOTween.To(()=> m_iScore, x=> m_iScore = x, m_iWashScore, 1.5f)
						.OnUpdate(setScoreValue)
						.OnComplete(onWashScoreEnd);

		}

		void setScoreValue()
		{
			m_uiMCGScore.ShowWords(m_iScore.ToString("N0"));
		}

		void onWashScoreEnd()
		{
			m_aniYouWin.SetTrigger("ScoreWashEnd");
			// The third argument makes the 1.2 s wait ignore Time.timeScale.
			m_twWinAni = DOVirtual.DelayedCall(1.2f , doCallback , true);
		}

		void doCallback()
		{
			if(null != m_uaEndCallback)
			{
				m_uaEndCallback();
			}
		}

		void OnDestroy()
		{
			if(null != m_twWinAni)
			{
				m_twWinAni.Kill(false);
			}
		}

		public void pauseAnimation()
		{
			if ( null != m_twWinAni )
			{
				m_twWinAni.TogglePause();
			}
		}

		public void unPauseAnimation()
		{
			if ( null != m_twWinAni )
			{
				m_twWinAni.TogglePause();
			}
		}
	}
	
}
