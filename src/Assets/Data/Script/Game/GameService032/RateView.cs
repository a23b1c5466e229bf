/*
 * Connects the choice buttons and the chosen double-up game to the outer game. Initial picks one
 * of three IRateGame components by m_eGame and wires its buttons. It also relays the game's
 * m_RateFixMoney and m_RateGameOver events to this view's public delegates. The other public
 * methods forward straight to the selected game.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Video_Play;

namespace GameService032
{
	public class RateView : MonoBehaviour
	{
		private enum EGAMEID
		{
			GAME_61,
			GAME_62,
			GAME_63
		}
		[SerializeField]
		private GameObject m_objChoose;
		[SerializeField]
		private GameObject m_objRateGame;
		private IRateGame m_RateGame;
		[SerializeField]
		private Button m_btnDoubleUp;
		[SerializeField]
		private Button m_btnTakeWin;
		[SerializeField]
		private RateView.EGAMEID m_eGame;
		public RateMgr.ActionEvent m_RateFixMoney;
		public RateMgr.ActionEvent m_RateGameOver;
		/// <summary>
		/// These handlers must be set before Initial, because Initial passes their values at call
		/// time. Later assignments do not reach the buttons.
		/// </summary>
		public UnityAction _ChooseBigEvent;
		public UnityAction _ChooseSmallEvent;
		public UnityAction _ChoosemDoubleUpEvent;
		public UnityAction _ChooseTakeWinEvent;
		public void Initial(SoundMgr _SoundMgr)
		{
			// Puts the view at its parent's origin with unit scale.
			this.transform.localPosition = new Vector3(0f, 0f, 0f);
			this.transform.localScale = new Vector3(1f, 1f, 1f);
			// m_RateGame is set only when m_objRateGame is assigned and carries the component that
			// matches m_eGame.
			if (this.m_eGame == RateView.EGAMEID.GAME_61)
			{
				if (null != this.m_objRateGame)
				{
					this.m_RateGame = this.m_objRateGame.GetComponent<RateGame_61>();
				}
			}
			else if (this.m_eGame == RateView.EGAMEID.GAME_62)
			{
				if (null != this.m_objRateGame)
				{
					this.m_RateGame = this.m_objRateGame.GetComponent<RateGame_62>();
				}
			}
			else if (this.m_eGame == RateView.EGAMEID.GAME_63 && null != this.m_objRateGame)
			{
				this.m_RateGame = this.m_objRateGame.GetComponent<RateGame_63>();
			}
			// The double-up and take-win handlers are added here on this view's buttons. They are
			// also passed on to the rate game's own buttons.
			this.m_btnDoubleUp.onClick.AddListener(this._ChoosemDoubleUpEvent);
			this.m_btnTakeWin.onClick.AddListener(this._ChooseTakeWinEvent);
			this.m_RateGame.Initial(_SoundMgr, this._ChooseBigEvent, this._ChooseSmallEvent, this._ChoosemDoubleUpEvent, this._ChooseTakeWinEvent);
			this.m_RateGame.m_RateGameOver += new RateMgr.ActionEvent(this.RateOver);
			this.m_RateGame.m_RateFixMoney += new RateMgr.ActionEvent(this.FixMoney);
		}
		public void InitVideoUrl(VideoSource[] _AryVideoSource)
		{
			this.m_RateGame.InitVideoUrl(_AryVideoSource);
		}
		public void OpenChooseButton(bool _bActive)
		{
			this.m_objChoose.SetActive(_bActive);
		}
		public void OpenRateGame()
		{
			this.m_RateGame.OpenRateGame();
		}
		public void ShowResult(int _iResult, int _iWinMoney)
		{
			this.m_RateGame.ShowResult(_iResult, _iWinMoney);
		}
		public void ShowTakeWin(int _iNowMoney, UnityAction _CallBack)
		{
			this.m_RateGame.ShowTakeWin(_iNowMoney, _CallBack);
		}
		/// <summary>
		/// Relays the rate game's event. It does nothing while no listener is set.
		/// </summary>
		private void FixMoney()
		{
			if (this.m_RateFixMoney != null)
			{
				this.m_RateFixMoney();
			}
		}
		private void RateOver()
		{
			if (this.m_RateGameOver != null)
			{
				this.m_RateGameOver();
			}
		}
	}
}
