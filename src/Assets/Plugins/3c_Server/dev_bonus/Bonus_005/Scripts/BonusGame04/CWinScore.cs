/*
 * Shows a bonus win amount as a counting number and then flies it away. playScoreAni tweens
 * m_iScore from zero to the target, redraws it through updateScore each frame, and calls the
 * stored callback at the end. moveScoreToTarget later waits, fires the callback, then moves,
 * shrinks and fades the number toward m_tfMoveTarget before hiding it. Both methods write the same
 * m_CallBack, and both tweens are kept in fields so pause, resume and OnDestroy can reach them.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;
using DG.Tweening;
using Public;

namespace BonusGame04
{
	public class CWinScore : MonoBehaviour , IBonusPause
	{
		public delegate void ScoreAniEndCallBack();

		[SerializeField]
		private RectTransform m_rtfScore;
		[SerializeField]
		private Transform m_tfMoveTarget;
		[SerializeField]
		private UIModifiedCharGenerator m_UIWord;
		[SerializeField]
		private float m_fRunTime = 2; //數字跑到最終的時間
		[SerializeField]
		private float m_fMoveTime = 1; //移動到wallet的時間
		[SerializeField]
		private float m_fMoveDelay = 0.5f;	//移動到wallet前的delay時間
		[SerializeField]
		private CanvasGroup m_cg;
		[SerializeField]
		BonusSoundMgr	m_SoundMgr;
		private int m_iScore;
		/// <summary>
		/// Shared by playScoreAni and moveScoreToTarget, so the later call replaces the earlier
		/// callback.
		/// </summary>
		private ScoreAniEndCallBack m_CallBack;

		private DG.Tweening.Tweener m_AniTweener;
		private Sequence m_seqMoveAndScale;

		void OnDestroy()
		{
			if( m_AniTweener != null )
			{
                m_AniTweener.Kill();
			}
			if(m_seqMoveAndScale != null)
			{
                m_seqMoveAndScale.Kill();
			}
		}

		//unity 中，itween中對rect trans操作時，當rect的y為0時，信會落在trans中心
		//但是要改到uityRect的中心時，設為零範圍會超過渲染的canvas大小
		//所以理論上要對rect高度取半在加上或減去中心點的位置
		//但是第一版直接把y設成畫面高度的一半，改設到頂端即可
		public void setPositionY(float _fPosY)
		{
			m_rtfScore.anchoredPosition = new Vector2(0 , _fPosY);
		}

		public void initScoreAni()
		{
			updateScore();
		}

		public void resetScore()
		{
			m_iScore = 0;
			updateScore();
		}

		public void playScoreAni(int _iScore , ScoreAniEndCallBack _CallBack)
		{
			m_CallBack = _CallBack;
			gameObject.SetActive(true);
			m_iScore = 0;
			// Animates the int through the getter/setter pair; InCubic makes the count start
			// slowly and speed up near the end.
			m_AniTweener = DG.Tweening.DOTween.To(()=>m_iScore, _x=>m_iScore = _x, _iScore, m_fRunTime)
				.SetEase(Ease.InCubic)
				.OnUpdate(updateScore)
				.OnComplete(onScoreAniEnd);
		}

		void updateScore()
		{
			// Skips the redraw and the counting sound while the game time scale is stopped.
			if( Time.timeScale <= 0 )
				return;

			m_SoundMgr.playSound( "ngCounting",false,false, 1);
			// Zero shows as blank; other values get thousands separators, e.g. 12345 shows as
			// 12,345 under an English culture.
			if( m_iScore != 0 )
				m_UIWord.ShowWords( m_iScore.ToString("N0") );
			else
				m_UIWord.ShowWords(string.Empty);
		}

		public void moveScoreToTarget(ScoreAniEndCallBack _CallBack)
		{
			m_CallBack = _CallBack;

			m_seqMoveAndScale = DOTween.Sequence();
			// The callback fires once the delay ends, as the fly-out starts, not when it finishes.
			m_seqMoveAndScale.AppendInterval( m_fMoveDelay )
				.AppendCallback( onScoreAniEnd )
				.Append( m_rtfScore.DOLocalMove( transform.parent.InverseTransformPoint( m_tfMoveTarget.position ) , m_fMoveTime , false))
				.Join( m_rtfScore.DOScale( 0 , m_fMoveTime ).SetEase(Ease.InCubic))
				.Join( m_cg.DOFade( 0 , m_fMoveTime ).SetEase( Ease.InQuad ))
				.AppendCallback(() =>{
					// Alpha and scale are restored after hiding, so the next playScoreAni starts
					// fully visible at normal size.
					gameObject.SetActive(false);
					m_cg.alpha = 1;
					m_rtfScore.localScale = Vector3.one;
				});
		}

		void onScoreAniEnd()
		{
			if( m_CallBack != null )
				m_CallBack();
		}

		public void pauseAnimation()
		{
			if( m_AniTweener != null )
			{
				m_AniTweener.Pause();
			}
			if( m_seqMoveAndScale != null )
			{
				m_seqMoveAndScale.Pause();
			}
		}

		public void unPauseAnimation()
		{
			if( m_AniTweener != null )
			{
				// TogglePause resumes only a tween that pauseAnimation paused first, so the two
				// calls must come in pairs.
				m_AniTweener.TogglePause();
			}
			if( m_seqMoveAndScale != null )
			{
				m_seqMoveAndScale.TogglePause();
			}
		}
	}
}
