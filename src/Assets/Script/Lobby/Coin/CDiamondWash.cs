/*
 * Plays the diamond wash on the toolbar's game point display. The icon fades out and in twice, and
 * the shown count jumps to the new total while the icon is hidden. The end callbacks fire once
 * both the DOTween sequence and the Animator side report done. init must run first, since it sets
 * the shared end callback and finds the CanvasGroup. A wash started while another is running
 * finishes the old one at once and stacks the new reward on its total.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Lobby{
	public class CDiamondWash:MonoBehaviour
	{
		[SerializeField]
		private Animator m_aniDiamond;
		[SerializeField]
		private float m_fWashDiamondTime = 1.5f;
		private CanvasGroup m_canvasGroup;

		private Sequence m_seqAniDiamondWash;

		private uint m_iStartDiamond;
		private uint m_iTargetDiamond;
		/// <summary>
		/// The wash ends only when both flags are false; each finishing path clears its own flag
		/// and checks the other.
		/// </summary>
		private bool m_bAnimationIsPlaying = false;
		private bool m_bTweenPlaying = false;

		private TweenCallback<CWashInfoMission> m_twEndCallback;
		private TweenCallback m_twAllEndCallback;
		private CWashInfoMission m_washMission;


		void Awake()
		{
			CCoinAniMgr.Instance.onDiamondWashAniAwake(this);
		}

		[ContextMenu("測試播放")]
		void testPlay()
		{
			showDiamondWash(CGameMgr._instacne._playerMgr._iGamePoint + 5, null, null);
		}

		public void init(TweenCallback _twAllEndCallback)
		{
			this.m_twAllEndCallback = _twAllEndCallback;
			// Finds the CanvasGroup by path under the toolbar; showDiamondWash fades this group,
			// so init must be called before it.
			m_canvasGroup = CGameMgr._instacne.UIMgr.m_gameToolbar.transform.Find("upBar/imageGamePoint").GetComponent(typeof(CanvasGroup)) as CanvasGroup;
		}

		public void showDiamondWash(uint _iRewardDiamond, CWashInfoMission _washMission, TweenCallback<CWashInfoMission> _twEndCallback)
		{
			// Interrupting a running wash: the old mission's callback fires, its tween is killed,
			// the display snaps to the old target, the icon is made opaque and the animator reset.
			// The new wash then counts on from the old target.
			if(m_bAnimationIsPlaying == true || m_bTweenPlaying){
				doEndCallback();
				if(m_seqAniDiamondWash != null){m_seqAniDiamondWash.Kill();}
				chengeDiamondValue();
				m_canvasGroup.alpha = 1.0f;
				m_aniDiamond.Play("Idel", 0, 0.0f);
				m_iStartDiamond = m_iTargetDiamond;
			}else{
				m_iStartDiamond = CGameMgr._instacne._playerMgr._iGamePoint;
			}

			this.m_washMission = _washMission;

			m_iTargetDiamond = m_iStartDiamond + _iRewardDiamond; //設定目的地的Diamond數量
			m_twEndCallback = _twEndCallback;
			// False for a zero reward or a uint wrap; in that case both callbacks run at once.
			if(m_iStartDiamond < m_iTargetDiamond){
				m_bAnimationIsPlaying = true;
				m_aniDiamond.SetTrigger("triWash"); //開始砸金動畫
				m_bTweenPlaying = true;
				m_seqAniDiamondWash = DOTween.Sequence();
				// Four fades, each a quarter of m_fWashDiamondTime: with 1.5 s that is 0.375 s per
				// fade. The value changes at 1.125 s while the icon is faded out, and
				// washDiamondEnd runs at 1.5 s.
				m_seqAniDiamondWash.Append(m_canvasGroup.DOFade(0.0f, m_fWashDiamondTime / 4.0f)) //淡出畫面
					.Append(m_canvasGroup.DOFade(1.0f, m_fWashDiamondTime / 4.0f)) //淡入
					.Append(m_canvasGroup.DOFade(0.0f, m_fWashDiamondTime / 4.0f)) //淡出
					.AppendCallback(chengeDiamondValue) //Delay一個時間之後開始更動撒的金額
					.Append(m_canvasGroup.DOFade(1.0f, m_fWashDiamondTime / 4.0f)) //淡入
					.AppendCallback(washDiamondEnd); //動畫結束之後，執行Callback通知外部
			}else{
				doEndCallback();
				doAllEndCallback();
			}
		}

		/**
		* 更新撒金動作顯示中間時，改變目前的撒金值
		*/
		private void chengeDiamondValue()
		{
			CLobbyGameToolbar.updateGameViewDiamond(m_iTargetDiamond);
		}

		/**
		* 當動畫結束，通知DiamondWash結束，如果動畫沒有結束則進行等待
		*/
		private void washDiamondEnd()
		{
			m_bTweenPlaying = false;
			if(m_bAnimationIsPlaying == false){
				doEndCallback();
				doAllEndCallback();
			}
		}

		/**
		* 在畫面上鑽石撒金動畫結束
		*/
		private void onDiamondShineEnd()
		{
			// Clears the Animator side; whichever of this and washDiamondEnd runs second fires the
			// callbacks.
			m_bAnimationIsPlaying = false;
			if(m_bTweenPlaying == false){
				doEndCallback();
				doAllEndCallback();
			}
		}

		/**
		* 通知CDiamondWash Item動畫全部結束
		*/
		private void doEndCallback()
		{
			if(m_twEndCallback != null){
				m_twEndCallback(m_washMission);
			}
		}

		/**
		* 通知鑽石動畫全部結束
		*/
		private void doAllEndCallback()
		{
			if(m_twAllEndCallback != null){
				m_twAllEndCallback();
			}
		}

		void OnDestroy()
		{
			// Kills the sequence so its callbacks do not run after this object is gone.
			if(m_seqAniDiamondWash != null){m_seqAniDiamondWash.Kill();}
		}
	}
}
