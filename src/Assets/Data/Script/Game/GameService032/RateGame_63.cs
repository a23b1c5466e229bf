/*
 * Runs one round of the Big/Small double-up game. OpenRateGame shows the battle, enables the
 * choice buttons and plays video 1. A ChooseBig or ChooseSmall call sets the result sprite, and
 * ShowResult then stops that video and plays video 0. When video 0 finishes, PlayLightOver raises
 * m_RateFixMoney and shows either a win or a lose. A win waits for ShowTakeWin, which fades the
 * panel out. A lose fades the result image to gray and ends after 1.5 seconds. Either path ends in
 * RateGameOver, which resets the round count, alpha and button layout, then raises m_RateGameOver.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Lobby;
using UITools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UTimer_Test;
using Video_Play;

namespace GameService032
{
	public class RateGame_63 : MonoBehaviour, IRateGame
	{
		[SerializeField]
		private GameObject m_objBattle;
		[SerializeField]
		private Image m_ImgResult;
		[SerializeField]
		private Sprite[] m_SprResult;
		[SerializeField]
		private Material m_MatResult;
		[SerializeField]
		private GameObject m_ObjWin;
		[SerializeField]
		private UIModifiedCharGenerator m_UIWinScore;
		[SerializeField]
		private GameObject m_ObjLose;
		[SerializeField]
		private VideoPlay m_VideoPlay;
		[SerializeField]
		private UIModifiedCharGenerator m_uiRoundCount;
		[SerializeField]
		private Button m_btnBig;
		[SerializeField]
		private Button m_btnSmall;
		[SerializeField]
		private Button m_btnDoubleUp;
		[SerializeField]
		private Button m_btnTakeWin;
		[SerializeField]
		private CanvasGroup m_Result;
		private SoundMgr m_SoundMgr;
		private DelayTimer m_DelayTimer;
		private int m_iRound;
		private int m_iWinMoney;
		private bool m_bWin;
		/// <summary>
		/// Gray amount written to the result material. It starts at 1 and is tweened to 0 on a
		/// lose.
		/// </summary>
		private float m_fGray = 1f;
		private string m_sGrayValue = "_GrayValue";
		private int m_iGrayValue;
		private static int VIDEO_COLLISION_LOOP;
		private static int VIDEO_COLLISION;
		public event RateMgr.ActionEvent m_RateFixMoney;
		public event RateMgr.ActionEvent m_RateGameOver;
		/// <summary>
		/// Each button calls the handler passed in and also plays the click sound. The gray
		/// property ID is looked up once here and then reused by every later SetFloat call.
		/// </summary>
		public void Initial(SoundMgr _SoundMgr, UnityAction _ChooseBigEvent, UnityAction _ChooseSmallEvent, UnityAction _ChoosemDoubleUpEvent, UnityAction _ChooseTakeWinEvent)
		{
			this.m_SoundMgr = _SoundMgr;
			this.m_DelayTimer = (base.gameObject.AddComponent(typeof(DelayTimer)) as DelayTimer);
			this.m_btnBig.onClick.AddListener(_ChooseBigEvent);
			this.m_btnSmall.onClick.AddListener(_ChooseSmallEvent);
			this.m_btnDoubleUp.onClick.AddListener(_ChoosemDoubleUpEvent);
			this.m_btnTakeWin.onClick.AddListener(_ChooseTakeWinEvent);
			this.m_btnBig.onClick.AddListener(new UnityAction(this.PlayButtonSound));
			this.m_btnSmall.onClick.AddListener(new UnityAction(this.PlayButtonSound));
			this.m_btnDoubleUp.onClick.AddListener(new UnityAction(this.PlayButtonSound));
			this.m_btnTakeWin.onClick.AddListener(new UnityAction(this.PlayButtonSound));
			this.m_MatResult = this.m_ImgResult.material;
			this.m_iGrayValue = Shader.PropertyToID(this.m_sGrayValue);
			this.m_MatResult.SetFloat(this.m_iGrayValue, 1f);
		}
		public void InitVideoUrl(VideoSource[] _AryVideoSource)
		{
			this.m_VideoPlay.InitVideoUrl(_AryVideoSource);
		}
		public void PlayButtonSound()
		{
			this.m_SoundMgr.PlaySound(5, 1f);
		}
		public void OpenRateGame()
		{
			base.gameObject.SetActive(true);
			this.ShowBattle();
		}
		/// <summary>
		/// m_iRound counts OpenRateGame calls since the last RateGameOver. It is shown as plain
		/// digits.
		/// </summary>
		private void ShowBattle()
		{
			this.m_iRound++;
			this.m_uiRoundCount.ShowWords(this.m_iRound.ToString());
			this.ShoeBattleOver();
		}
		private void ShoeBattleOver()
		{
			this.m_objBattle.gameObject.SetActive(true);
			this.SetButtonActive(true);
			this.m_VideoPlay.PlayVideo(1, null, true, true, false, 0);
		}
		public void ChooseBig()
		{
			// Sprite 1 means Big and sprite 0 means Small. Disabling the buttons blocks a second
			// pick in the same round.
			this.m_ImgResult.sprite = this.m_SprResult[1];
			this.SetButtonActive(false);
		}
		public void ChooseSmall()
		{
			this.m_ImgResult.sprite = this.m_SprResult[0];
			this.SetButtonActive(false);
		}
		public void ShowResult(int _iResult, int _iWinMoney)
		{
			this.m_iWinMoney = _iWinMoney;
			// Only a result of 1 counts as a win.
			this.m_bWin = (_iResult == 1);
			this.PlayResult();
		}
		private void PlayResult()
		{
			this.m_VideoPlay.Stop(1);
			// PlayLightOver runs when video 0 finishes, so the win or lose display waits for that
			// video.
			this.m_VideoPlay.PlayVideo(0, new UnityAction(this.PlayLightOver), false, false, false, 0);
			this.m_objBattle.gameObject.SetActive(false);
		}
		private void PlayLightOver()
		{
			if (this.m_RateFixMoney != null)
			{
				this.m_RateFixMoney();
			}
			// Resets the gray to 1 before the result image becomes visible.
			this.m_MatResult.SetFloat(this.m_iGrayValue, 1f);
			this.m_ImgResult.enabled = true;
			if (this.m_bWin)
			{
				this.ShowWin();
			}
			else
			{
				this.ShowLose();
			}
		}
		private void ShowWin()
		{
			this.m_ObjWin.SetActive(true);
			// N0 adds group separators with no decimals. For example, 2000000 shows as "2,000,000"
			// under an English culture.
			this.m_UIWinScore.ShowWords(this.m_iWinMoney.ToString("N0"));
			// At 2,000,000 or more, double-up is hidden and take-win moves to the centre.
			// RateGameOver puts take-win back at x = 160 and shows double-up again.
			if (this.m_iWinMoney >= 2000000)
			{
				this.m_btnDoubleUp.gameObject.SetActive(false);
				this.m_btnTakeWin.transform.localPosition = new Vector3(0f, 0f, 0f);
			}
		}
		private void ShowLose()
		{
			this.m_fGray = 1f;
			this.m_ObjLose.SetActive(true);
			this.FadeGray();
		}
		public void ShowTakeWin(int _iNowMoney, UnityAction _CallBack)
		{
			// Coins are emitted while the result panel fades from its alpha to 0 over one second.
			// The round ends when the fade completes, and RateGameOver restores the alpha to 1.
			CCoinAniMgr.Instance.showGameCoinEmissionAni((uint)_iNowMoney, 0.5f, this.transform.localPosition, _CallBack);
			DOTween.To(() => this.m_Result.alpha, delegate(float x)
			{
				this.m_Result.alpha = x;
			}, 0f, 1f).OnComplete(delegate
			{
				this.RateGameOver();
			});
		}
		/// <summary>
		/// Only Big and Small are toggled. Double-up and take-win are left unchanged.
		/// </summary>
		private void SetButtonActive(bool _bEnable)
		{
			this.m_btnBig.enabled = _bEnable;
			this.m_btnSmall.enabled = _bEnable;
		}
		/// <summary>
		/// After a 0.5 second delay, m_fGray goes from 1 to 0 over one second. Each tween update
		/// writes it to the material.
		/// </summary>
		private void FadeGray()
		{
			DOTween.To(() => this.m_fGray, delegate(float x)
			{
				this.m_fGray = x;
			}, 0f, 1f).SetDelay(0.5f).OnUpdate(delegate
			{
				this.m_MatResult.SetFloat(this.m_iGrayValue, this.m_fGray);
			}).OnComplete(delegate
			{
				this.FadeGrayOver();
			});
		}
		private void FadeGrayOver()
		{
			this.m_ObjLose.SetActive(true);
			this.m_DelayTimer.DelayTimeToDo(1.5f, delegate
			{
				this.RateGameOver();
			});
		}
		public void CloseRateGame()
		{
			this.m_objBattle.SetActive(false);
			this.m_ImgResult.enabled = false;
			this.m_ObjWin.SetActive(false);
			this.m_ObjLose.SetActive(false);
			this.m_VideoPlay.Close();
		}
		/// <summary>
		/// Closes every result visual, then resets the round state so the next OpenRateGame starts
		/// again at round 1.
		/// </summary>
		public void RateGameOver()
		{
			CCoinAniMgr.Instance.setCoinDisplay(true);
			this.CloseRateGame();
			this.m_VideoPlay.Close();
			this.m_iRound = 0;
			this.m_Result.alpha = 1f;
			this.m_btnDoubleUp.gameObject.SetActive(true);
			this.m_btnTakeWin.transform.localPosition = new Vector3(160f, 0f, 0f);
			if (this.m_RateGameOver != null)
			{
				this.m_RateGameOver();
			}
		}
	}
}
