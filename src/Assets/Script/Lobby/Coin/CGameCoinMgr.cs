/*
 * Animates the coins for a game win. showGameCoinExplosionAni splits the win into 5, 15 or 30
 * pooled coins and throws them out from the win point to a fall plane. showGameCoinCollectAni and
 * showAllCoinOut then finish that same coin mission. Each coin reports back through onCoinShowOut
 * and onCoinEnd: the first fires the emission callback once every coin is out, the second adds
 * each coin's share to the toolbar money, and when the last coin arrives it returns the coins to
 * the pool and calls the end callback.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Lobby
{
	/// <summary>
	/// 遊戲中贏分的金幣：從贏分位置噴出並停在畫面上，之後收集到工具列(每顆到達時增加顯示的金額)或全部落出畫面，也可淡出淡入或隱藏
	/// </summary>
	public class CGameCoinMgr : MonoBehaviour
	{
		[SerializeField]
		private CCoinPool m_coinPool;
		[SerializeField]
		private AnimationCurve m_aniCurveXPath = new AnimationCurve();		//收集路線 - X
		[SerializeField]
		private AnimationCurve m_aniCurveYPath = new AnimationCurve();		//收集路線 - Y
		[SerializeField]
		private AnimationCurve m_aniCurveShowPath = new AnimationCurve();	//噴出路線
		[SerializeField]
		private AnimationCurve m_aniCurveShowScale = new AnimationCurve();	//噴出縮放
		[SerializeField]
		private AnimationCurve m_aniCurveOut = new AnimationCurve();		//落出路線
		[SerializeField]
		private float m_fCoinShowTime = 0.5f;		//每顆金幣噴出的時間
		[SerializeField]
		private float m_fSpreadWidth = 300f;		//金幣散開的寬度
		[SerializeField]
		private Sprite[] m_sprAryCoinAni;

		private CCoinMission m_coinMission = null;	//畫面上的金幣
		private UnityAction m_uaEndCallback;

		void Awake()
		{
			CCoinAniMgr.Instance.onGameCoinMgrAwake(this);
		}

		public void preCreateGameCoin()
		{
			// 30 is the largest count getCoinNum can return.
			m_coinPool.preCreateCoin(30);
		}

		/// <summary>
		/// 依贏分產生金幣，在 fEmissionTime 內從 v2WinTarget 噴出並落在 fFallPlane 高度，全部噴出後回呼
		/// </summary>
		public void showGameCoinExplosionAni(uint _iWinMoney, float _fEmissionTime, Vector2 _v2WinTarget, UnityAction<CWashInfoMission> _uaEmissionEnd, float _fFallPlane)
		{
			// Any coins still on screen go back to the pool before the new mission takes coins.
			freeCoins();

			CCoinMission coinMission = new CCoinMission();
			coinMission.iMissionCoinNum = getCoinNum(_iWinMoney);
			coinMission.aryMissionCoin = m_coinPool.getFreeCoin(coinMission.iMissionCoinNum);
			// Integer division: 25000 spread over 15 coins gives 1666 per coin.
			coinMission.iUpdateMoney = _iWinMoney / (uint)coinMission.iMissionCoinNum;
			coinMission.iShowCount = coinMission.iMissionCoinNum;
			coinMission.uaShowCallback = _uaEmissionEnd;
			coinMission.washMission = new CWashInfoMission();
			coinMission.targetPosition = _v2WinTarget;
			m_coinMission = coinMission;

			// Coin i starts emitting at i × fInterval, so the starts are spread evenly across the
			// emission time.
			float fInterval = _fEmissionTime / coinMission.iMissionCoinNum;
			CCoinMove[] coins = coinMission.aryMissionCoin;
			for (int i = 0; i < coins.Length; i++)
			{
				coins[i].init();
				coins[i].setCoinSprites(m_sprAryCoinAni);
				coins[i].setStartPosition(_v2WinTarget);
				// X lands at random within ±half the spread width, and Y is the fall plane's
				// height relative to the start point.
				coins[i].setMidPosition(new Vector2(Random.Range(-m_fSpreadWidth, m_fSpreadWidth) * 0.5f, _fFallPlane - _v2WinTarget.y));
				coins[i].setEmissionPath(m_aniCurveShowPath, m_aniCurveShowPath);
				coins[i].setCoinShowScaleCurve(m_aniCurveShowScale);
				coins[i].setCoinMoveTime(fInterval * i, m_fCoinShowTime, 0f, 0f);
				coins[i].setCallback(onCoinShowOut, onCoinEnd);
				coins[i].showCoinEmission(coinMission, false);
			}
		}

		/// <summary>
		/// 畫面上的金幣飛到工具列，每顆到達時增加顯示的金額，全部到達後回呼
		/// </summary>
		public void showGameCoinCollectAni(float _fCollectionTime, UnityAction _uaCallBack)
		{
			if (!beginEnd(_uaCallBack))
				return;

			CCoinMove[] coins = m_coinMission.aryMissionCoin;
			// Half the time spreads out the start times and half is each coin's flight. Example: T
			// = 2 with 5 coins gives starts at 0, 0.2 … 0.8, each flying 1, so the last arrives at
			// 1.8.
			float fInterval = _fCollectionTime * 0.5f / coins.Length;
			for (int i = 0; i < coins.Length; i++)
			{
				coins[i].setMovePath(m_aniCurveXPath, m_aniCurveYPath);
				coins[i].setCoinMoveTime(0f, 0f, fInterval * i, _fCollectionTime * 0.5f);
				coins[i].showCoinMove();
			}
		}

		/// <summary>
		/// 畫面上的金幣全部落出畫面(不加金額)，全部落出後回呼
		/// </summary>
		public void showAllCoinOut(float _fOutTime, UnityAction _uaCallBack)
		{
			if (!beginEnd(_uaCallBack))
				return;

			// With iUpdateMoney at 0, onCoinEnd adds nothing for coins that fall out.
			m_coinMission.iUpdateMoney = 0;
			CCoinMove[] coins = m_coinMission.aryMissionCoin;
			for (int i = 0; i < coins.Length; i++)
				coins[i].showCoinOut(_fOutTime * 0.5f * i / coins.Length, _fOutTime * 0.5f, m_aniCurveOut);
		}

		public void setCoinDisplay(bool _bDisplay)
		{
			if (m_coinMission != null)
			{
				for (int i = 0; i < m_coinMission.aryMissionCoin.Length; i++)
					m_coinMission.aryMissionCoin[i].setCoinAlpha(_bDisplay ? 1f : 0f);
			}
		}

		public void setCoinFadeOut()
		{
			setCoinFade(0f);
		}

		public void setCoinFadeIn()
		{
			setCoinFade(1f);
		}

		private void setCoinFade(float _fAlpha)
		{
			if (m_coinMission != null)
			{
				// The mission counts as faded for any alpha below 1.
				m_coinMission.bCoinFade = _fAlpha < 1f;
				for (int i = 0; i < m_coinMission.aryMissionCoin.Length; i++)
					m_coinMission.aryMissionCoin[i].setCoinFade(_fAlpha);
			}
		}

		// 開始收集或落出：沒有金幣時直接回呼
		private bool beginEnd(UnityAction _uaCallBack)
		{
			m_uaEndCallback = _uaCallBack;
			// With no coins on screen, the callback runs at once and the caller skips the
			// animation.
			if (m_coinMission == null)
			{
				endCallback();
				return false;
			}

			// The countdown that onCoinEnd uses to spot the last coin.
			m_coinMission.iMoveCount = m_coinMission.iMissionCoinNum;
			return true;
		}

		private void onCoinShowOut(CCoinMission _coinMission)
		{
			_coinMission.iShowCount--;
			if (_coinMission.iShowCount == 0 && _coinMission.uaShowCallback != null)
				_coinMission.uaShowCallback(_coinMission.washMission);
		}

		private void onCoinEnd(CCoinMission _coinMission)
		{
			// Coins from a mission that has already been freed or replaced are ignored.
			if (_coinMission != m_coinMission)
				return;

			_coinMission.iMoveCount--;
			if (_coinMission.iUpdateMoney > 0)
				CLobbyGameToolbar.updateGameViewMoney(CLobbyGameToolbar._iMoneyInView + _coinMission.iUpdateMoney);

			if (_coinMission.iMoveCount == 0)
			{
				freeCoins();
				endCallback();
			}
		}

		private void endCallback()
		{
			// The callback is cleared before it runs, so if it starts a new collect, the callback
			// it registers isn't wiped afterwards.
			UnityAction uaCallBack = m_uaEndCallback;
			m_uaEndCallback = null;
			if (uaCallBack != null)
				uaCallBack();
		}

		private void freeCoins()
		{
			if (m_coinMission != null)
			{
				m_coinPool.freeUnUseCoin(m_coinMission.aryMissionCoin);
				m_coinMission = null;
			}
		}

		//依照贏分決定金幣顆數
		private int getCoinNum(uint _iMoney)
		{
			// The number of decimal digits in money / 1000. Example: 25000 gives 25, which has 2
			// digits, so 15 coins; below 10000 gives 5 coins; 100000 and up gives 30.
			int iCount = (_iMoney / 1000).ToString().Length;
			if (iCount >= 3)
				return 30;
			else if (iCount >= 2)
				return 15;
			return 5;
		}
	}
}
