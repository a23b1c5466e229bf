/*
 * Counts a score label up from zero to a target with an ease-in tween, reformatting each step with
 * thousands grouping, then waits half a second before calling back.
 */
namespace Bonus07
{
	using UITools;
	using DG.Tweening;
	using UnityEngine;

	public class ShowScore : MonoBehaviour
	{
		private int m_iScore;
		public delegate void ScoreAniEndCallBack();
		private ScoreAniEndCallBack m_CallBack;

		[SerializeField]
		private float m_fRunTime = 2f; //分數跑秒數

		[SerializeField]
		private UIModifiedCharGenerator m_uiWord;
		
		Tween m_AniTweener;

		void OnDestroy()
		{
			if (m_AniTweener != null)
			{
				m_AniTweener.Kill();
			}
		}

		public void initScoreAni()
		{
			this.m_uiWord.ShowWords (string.Empty);
		}

		public void resetScore(){
			this.m_iScore = 0;
			this.updateScore ();
		}

		public void playScoreAni(int _iScore, ScoreAniEndCallBack _CallBack)
		{
			this.m_CallBack = _CallBack;
			this.gameObject.SetActive (true);
			this.m_iScore = 0;
			// DOTween drives m_iScore from 0 to _iScore over m_fRunTime seconds, slow at first and
			// fast at the end; updateScore redraws on every tween update.
			m_AniTweener = DOTween.To (() => m_iScore, x => m_iScore = x, _iScore, m_fRunTime).SetEase(Ease.InCubic).OnUpdate(updateScore).OnComplete(delayCallback);
		}

		private void updateScore()
		{
			this.m_uiWord.ShowWords (m_iScore.ToString("N0"));
		}

		private void delayCallback()
		{
			// The delayed call replaces the finished tween in m_AniTweener, so OnDestroy kills
			// whichever one is still pending.
			m_AniTweener = DOVirtual.DelayedCall (.5f, onScoreAniEnd);
		}
			
		private void onScoreAniEnd()
		{
			if (this.m_CallBack != null)
			{
				this.m_CallBack ();
			};
		}
	}
}
