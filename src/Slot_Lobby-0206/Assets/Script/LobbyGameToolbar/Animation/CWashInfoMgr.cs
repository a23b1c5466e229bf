/*
 * A singleton that coordinates the toolbar's coin, diamond and game-coin animations. Scene
 * components register through the on...Awake methods, and the show methods use them, so the
 * registrations must come first. The wash sequence runs the coin and diamond animations together
 * and counts their completions twice. The per-call CWashInfoMission count hides the mask and fires
 * the caller's callback. m_iWashInfoCount unlocks the toolbar view.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

namespace Lobby {
	public class CCoinAniMgr {
		private CCoinMoveMgr m_coinMoveAni;
		private CDiamondWash m_diamondWashAni;
		private CGameCoinMgr m_gameCoinMgr;
		private Image m_imgMask;
		private int m_iWashInfoCount;

		/// <summary>
		/// The private constructor forces all access through Instance, which creates the single
		/// object on first use.
		/// </summary>
		private CCoinAniMgr() {}
		private static CCoinAniMgr m_Instance = null;
		public static CCoinAniMgr Instance {
			get {
				if (m_Instance == null) {
					m_Instance = new CCoinAniMgr();
				}
				return m_Instance;
			}
		}

		public void onCoinMoveMgrAwake (CCoinMoveMgr _coinMoveAni) {
			m_coinMoveAni = _coinMoveAni;
			// Completion of the coin-move animation feeds the view-lock counter, not the mission
			// counter.
			m_coinMoveAni.setAllCompleteCallback(onWashInfoEnd);
		}

		public void onGameCoinMgrAwake (CGameCoinMgr _gameCoinMgr) {
			m_gameCoinMgr = _gameCoinMgr;
		}

		public void onDiamondWashAniAwake (CDiamondWash _diamondWashAni) {
			m_diamondWashAni = _diamondWashAni;
			m_diamondWashAni.init (onWashInfoEnd);
		}

		public void onImgMaskAwake (Image _imgMask) {
			m_imgMask = _imgMask;
		}

		//  在LobbyGameToolbar的OnDestory要清掉
		public void onToolBarDestory() {
			m_coinMoveAni = null;
			m_imgMask = null;
			m_diamondWashAni = null;
		}

		//  在baseslotmachine 開始 slot 前preload coin & 預載
		public void preCreateRewardCoin() {
			if (m_coinMoveAni != null) {
				m_coinMoveAni.preCreateRewardCoin ();
			}
		}

		//  slot 索取金幣
		public void showWashInfoAni(uint _iRewardMoney, uint _iRewardDiamond, Transform _tfTarget, UnityAction _uaCallBack, Rect _rectStartRange = new Rect(), CEmissionSetting _emissionSetting = null) {
			m_coinMoveAni.gameObject.SetActive (true);
			CWashInfoMission washInfoMission = new CWashInfoMission ();
			washInfoMission.uaWashAniCallback = _uaCallBack;
			// 2 matches the two animations started below, and each reports back once through
			// onWashAniEnd.
			washInfoMission.iShowWashAniCount = 2;	//  共兩支動畫
			// This counter is an instance field reset on every call. It reaches 0 through
			// onWashInfoEnd, which the coin and diamond managers received at registration.
			m_iWashInfoCount = 2;
			CLobbyGameToolbar.changeLockViewStatus (true);
			m_imgMask.enabled = true;
			MainService.sendToServer255 ();

			m_coinMoveAni.showCoinWashAni (_iRewardMoney, _tfTarget, onWashAniEnd, washInfoMission, _rectStartRange, _emissionSetting);
			m_diamondWashAni.showDiamondWash (_iRewardDiamond, washInfoMission, onWashAniEnd);
		}

		//  兩個動畫同時播放，只有兩個都完成才執行callback
		private void onWashAniEnd(CWashInfoMission _washMission) {
			// For example, the coin finishing first brings the count to 1 and nothing happens; the
			// diamond finishing brings it to 0, which hides the mask and runs the callback.
			_washMission.iShowWashAniCount--;
			if (_washMission.iShowWashAniCount == 0) {
				m_imgMask.enabled = false;
				if (_washMission.uaWashAniCallback != null) {
					_washMission.uaWashAniCallback ();
				}
			}
		}

		private void onWashInfoEnd() {
			m_iWashInfoCount--;
			if (m_iWashInfoCount == 0) {
				CLobbyGameToolbar.changeLockViewStatus (false);
			}
		}

		//  以下是gameToolbar的金幣動畫
		public void preCreateGameCoin() {
			if (m_gameCoinMgr != null) {
				m_gameCoinMgr.preCreateGameCoin ();
			}
		}

		public void showLobbyCoinEmissionAni(uint _iWinMoney, float _fEmissionTime, Vector2 _v2WinTarget, float _fFallPlane, UnityAction _uaCallBack) {
			CLobbyGameToolbar.changeLockViewStatus (true);
			MainService.sendToServer255 ();

			m_imgMask.enabled = true;
			m_gameCoinMgr.gameObject.SetActive (true);
			// The lobby emission leaves the view locked and the mask on. Only
			// showLobbyCoinCollectAni releases them, so the two are meant to run in that order.
			m_gameCoinMgr.showGameCoinExplosionAni (_iWinMoney, _fEmissionTime, _v2WinTarget, (_washMission) =>
				{
					if (_uaCallBack != null) {
						_uaCallBack();
					}
			}, _fFallPlane);
		}

		public void showLobbyCoinCollectAni(float _fCollectionTime, UnityAction _uaCallBack) {
			m_gameCoinMgr.showGameCoinCollectAni (_fCollectionTime, () =>
				{
					CLobbyGameToolbar.changeLockViewStatus (false);
					m_imgMask.enabled = false;
					if (_uaCallBack != null) {
						_uaCallBack();
					}
				});
		}

		/// <summary>
		/// The in-game variant touches neither the view lock nor the mask, and passes a fixed fall
		/// plane.
		/// </summary>
		public void showGameCoinEmissionAni(uint _iWinMoney, float _fEmissionTime, Vector2 _v2WinTarget, UnityAction _uaCallBack) {
			m_gameCoinMgr.gameObject.SetActive (true);
			m_gameCoinMgr.showGameCoinExplosionAni (_iWinMoney, _fEmissionTime, _v2WinTarget, (_washMission) =>
				{
					if (_uaCallBack != null) {
						_uaCallBack();
					}
			}, -217f);
		}

		public void showGameCoinCollectAni(float _fCollectionTime, UnityAction _uaCallBack) {
			m_gameCoinMgr.showGameCoinCollectAni (_fCollectionTime, _uaCallBack);
		}

		public void showCoinAllOutAni(float _fOutTime, UnityAction _uaCallBack) {
			m_gameCoinMgr.showAllCoinOut (_fOutTime, _uaCallBack);
		}

		public void setCoinDisplay(bool _bDisplay) {
			m_gameCoinMgr.setCoinDisplay (_bDisplay);
		}

		public void setCoinFadeOut() {
			m_gameCoinMgr.setCoinFadeOut ();
		}

		public void setCoinFadeIn() {
			m_gameCoinMgr.setCoinFadeIn ();
		}
	}

	/// <summary>
	/// Per-call state shared by the two wash animations so that their completions can be counted
	/// together.
	/// </summary>
	public class CWashInfoMission {
		public UnityAction uaWashAniCallback;
		public int iShowWashAniCount;
	}
}
