/*
 * Turns a money reward into a burst of pooled coin sprites. The coins spray out around a point,
 * fly to the money display and add their share to the shown balance one coin at a time.
 * showCoinWashAni builds a CCoinMission, takes its coins from CCoinPool and launches them through
 * showCoinAni. Each coin then reports back through onCoinShowOut and onCoinShowEnd, which count
 * the mission down. Missions queue in a list, so a reward started while another is flying counts
 * on from the earlier target total, and the shared end callback fires only once that list drains.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

namespace Lobby{
	public class CCoinMoveMgr:MonoBehaviour
	{
		private static float MIN_RADIUS; //亂數最小半徑
		private static float MAX_RADIUS; //亂數最大半徑
		private static float EMISSION_ANGLE_START; //發射亂數角度 - 起
		private static float EMISSION_ANGLE_END; //發射亂數角度 - 終
		private static int UNIT_COIN_NUM; //每1000基本金幣數
		private static uint UNIT_COIN_BASE; //多少金額為增加5顆金幣的單位值
		private static int PRE_COIN; 


		[SerializeField]
		private CCoinPool m_coinPool;

		[SerializeField]
		private AnimationCurve m_aniCurveXPath = new AnimationCurve(); //金幣飛行路線 - X
		[SerializeField]
		private AnimationCurve m_aniCurveYPath = new AnimationCurve(); //金幣飛行路線 - Y
		[SerializeField]
		private AnimationCurve m_aniCurveShowPath = new AnimationCurve(); //金幣顯示路線
		[SerializeField]
		private AnimationCurve m_aniCurveShowScale = new AnimationCurve(); //金幣顯示縮放
		[SerializeField]
		private float m_fIntervalTime = 0.033f; //發射間隔1/30秒
		[SerializeField]
		private Animator m_aniCoinWash;
		private List<CCoinMission> m_cListCoinMission = new List<CCoinMission>(); //消去金幣任務


		[SerializeField]
		private float m_fCoinShowTime = 0.0f; //金幣顯示的時間
		[SerializeField]
		private float m_fCoinMoveTime = 0.0f; //金幣移動到目的位置的時間
		[SerializeField]
		Sprite[] m_sprAryCoinAni; //金幣圖
		[SerializeField]
		private AudioClip m_acScore;
		[SerializeField]
		private AudioClip m_acMoney;
		private AudioPlayer m_apScore;
		private UnityAction m_uaEndCallback;

		[SerializeField]
		private Transform m_tfTest;
		[SerializeField]
		private uint iTestMoney = 1000;

		/// <summary>
		/// Inspector test: if no target is set, it makes an empty transform 500 units below this
		/// object in the same parent, clears the shared end callback and plays iTestMoney.
		/// </summary>
		[ContextMenu("測試")]
		void showTest()
		{
			if(m_tfTest == null){
				GameObject go = new GameObject("TestTF");
				go.transform.SetParent(this.transform.parent);
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = new Vector3(0.0f, -500.0f, 0.0f);
				m_tfTest = go.transform;
			}

			setAllCompleteCallback(null);
			showCoinWashAni(iTestMoney, m_tfTest, null, null);
		}

		public void preCreateRewardCoin()
		{
			// Warms the pool with 60 coins, two missions of the largest 30-coin size, so the first
			// rewards can be served without instantiating.
			m_coinPool.preCreateCoin(60);
		}

		/// <summary>
		/// Shared by all missions; it is invoked when the mission list empties, or at once when a
		/// reward adds nothing.
		/// </summary>
		public void setAllCompleteCallback(UnityAction _uaEndCallback)
		{
			m_uaEndCallback = _uaEndCallback;
		}

		/**
		* 根據獎勵金額創建金幣任務
		*/
		public void showCoinWashAni(uint _iRewardMoney, Transform _tfTarget, UnityAction<CWashInfoMission> _uaShowEndCallback, CWashInfoMission _washMission, Rect _rectStartRange = new Rect(), CEmissionSetting _emissionSetting = null)
		{
			CCoinMission cCoinMission = new CCoinMission();
			cCoinMission.uaShowCallback = _uaShowEndCallback;
			cCoinMission.washMission = _washMission;
			cCoinMission.rectStartRange = _rectStartRange;
			// Default spray is a radius of 100 to 200 at 30 to 150 degrees, an arc above the
			// target since sine is positive over that range.
			if(_emissionSetting == null){
				_emissionSetting = new CEmissionSetting(100.0f, 200.0f, 30.0f, 150.0f);
			}
			cCoinMission.getMisPosAction = _emissionSetting.getRadomEmissionPosition;

			uint iCurrentMoney = CGameMgr._instacne._playerMgr._iMoney;
			// Chains from the newest queued mission's total so overlapping rewards stack: with a
			// pending mission aiming at 8000, a 2000 reward targets 10000 whatever the player's
			// money reads now.
			if(m_cListCoinMission.Count > 0){
				iCurrentMoney = m_cListCoinMission[m_cListCoinMission.Count - 1].iTargetMoney;
			}else{
				iCurrentMoney = CGameMgr._instacne._playerMgr._iMoney;
			}
			cCoinMission.iTargetMoney = iCurrentMoney + _iRewardMoney; //設定金幣目標金額

			cCoinMission.iMissionCoinNum = getCoinNum(_iRewardMoney); //取得產生金幣數量
			cCoinMission.aryMissionCoin = m_coinPool.getFreeCoin( cCoinMission.iMissionCoinNum ); //到金幣池取回給任務使用的金幣陣列
			// Integer division, so coins add only whole shares: 1003 over 5 coins adds 200 each,
			// 1000 in all.
			cCoinMission.iUpdateMoney = _iRewardMoney / ((uint)cCoinMission.iMissionCoinNum); //任務中的金幣主顯需要更新的金額(每顆金幣增加的金額)

			// False when the reward is zero or the uint sum wrapped past its maximum; then the
			// coins go straight back to the pool and both callbacks run without any animation.
			if(iCurrentMoney < cCoinMission.iTargetMoney){
				AudioPlayer audioPlayer = SoundPlayer.PlaySound(m_acMoney, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30);
				if(_tfTarget != null){
					// The target is converted into this object's local space; without a target
					// transform, the game toolbar's position is used.
					cCoinMission.targetPosition = this.transform.InverseTransformPoint(_tfTarget.position);
				}else{
					cCoinMission.targetPosition = this.transform.InverseTransformPoint(CGameMgr._instacne.UIMgr.m_gameToolbar.transform.position);
				}
				// Both counters start at the coin count and are decremented by the two coin
				// callbacks, one step per coin.
				cCoinMission.iMoveCount = cCoinMission.iMissionCoinNum;
				cCoinMission.iShowCount = cCoinMission.iMissionCoinNum;
				showCoinAni(cCoinMission); //顯示金幣到達目的地的動畫
				m_cListCoinMission.Add(cCoinMission);
			}else{
				m_coinPool.freeUnUseCoin(cCoinMission.aryMissionCoin);
				if(_uaShowEndCallback != null){
					_uaShowEndCallback(_washMission);
					_uaShowEndCallback = null;
				}
				if(m_uaEndCallback != null){
					m_uaEndCallback();
				}
			}
		}

		/**
		* 讓金幣陣列中，目前沒有在移動的金幣播放飛往目的地的動畫
		*/
		private void showCoinAni(CCoinMission _coinMission)
		{
			CCoinMove[] coins = _coinMission.aryMissionCoin;
			for(int i = 0; i < coins.Length; i ++){
				// Only idle coins are restarted; a coin still flagged as playing keeps its current
				// flight.
				if(coins[i].bIsPlaying == false){
					coins[i].init();
					coins[i].setCoinSprites(m_sprAryCoinAni);
					coins[i].setMidPosition( _coinMission.getMidPosition(i) );
					coins[i].setStartPosition(_coinMission.targetPosition, _coinMission.rectStartRange);
					coins[i].setMovePath(m_aniCurveXPath, m_aniCurveYPath);
					coins[i].setEmissionPath(m_aniCurveShowPath, m_aniCurveShowPath);
					coins[i].setCoinShowScaleCurve(m_aniCurveShowScale);
					// Launches are staggered by index: with the 0.033 default, coin 15 starts
					// about 0.5 s after coin 0.
					coins[i].setCoinMoveTime(m_fIntervalTime * i, m_fCoinShowTime, 0.0f, m_fCoinMoveTime);
					coins[i].setCallback(onCoinShowOut, onCoinShowEnd);
					coins[i].showCoinEmission(_coinMission);
				}
			}
		}

		/**
		* 依照中獎金額決定產生的金幣顆數
		*/
		private int getCoinNum(uint _iMoney)
		{
			int iCoinNum = 0;
			// Counts the decimal digits of whole thousands. 999 gives 0, one digit, so 5 coins;
			// 50000 gives 50, two digits, so 15; 250000 gives 250, three digits, so 30, which is
			// the most any reward gets.
			int iCount = (_iMoney / 1000).ToString().Length;
			if(iCount >= 3){
				iCoinNum = 30;
			}else if(iCount >= 2){
				iCoinNum = 15;
			}else{
				iCoinNum = 5;
			}
			return iCoinNum;
		}

		/**
		* 當任務中所有金幣離開顯示位置之後，通知金幣顯示完成
		*/
		private void onCoinShowOut(CCoinMission _coinMission)
		{
			// Runs once per coin; the mission's show callback fires only when the last coin has
			// left.
			_coinMission.iShowCount --;
			if(_coinMission.iShowCount == 0){
				if(_coinMission.uaShowCallback != null){
					_coinMission.uaShowCallback(_coinMission.washMission);
				}
			}
		}

		/**
		* 當金幣顯示結束，金幣開始進行清洗金幣的動作
		*/
		private void onCoinShowEnd(CCoinMission _coinMission)
		{
			// A counter still at its full value means this is the mission's first arriving coin,
			// so the wash animation and the looping score sound start here.
			if(_coinMission.iMoveCount == _coinMission.iMissionCoinNum){
				m_aniCoinWash.SetTrigger("triggerWash");
				SoundPlayer.PlayLoopSound(m_acScore, ref m_apScore, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30);
			}
			_coinMission.iMoveCount --;
			// Each arrival adds one share to the shown money, so the display climbs in steps.
			updateMoney(_coinMission.iUpdateMoney);
			if(_coinMission.iMoveCount == 0){
				// m_apScore is a single field shared by all missions, so the loop is stopped when
				// any mission's last coin lands.
				if(m_apScore!=null){
					m_apScore.Stop();
					m_apScore = null;
				}
				m_aniCoinWash.ResetTrigger("triggerWash");
				m_aniCoinWash.SetTrigger("triggerIdel");
				// Coins go back to the pool only after the last one arrives, because the pool
				// keeps updating their array until it is freed.
				bool bRemSuccess = m_cListCoinMission.Remove(_coinMission);
				m_coinPool.freeUnUseCoin(_coinMission.aryMissionCoin);
				if(m_cListCoinMission.Count == 0 && m_uaEndCallback != null){
					m_uaEndCallback();
				}
			}
		}

		private void updateMoney(uint _iUpdateMoney)
		{
			// Adds to the toolbar's static shown balance rather than to the player's money, so the
			// display rises in step with coin arrivals.
			CLobbyGameToolbar.updateGameViewMoney(CLobbyGameToolbar._iMoneyInView + _iUpdateMoney);
		}

		void Awake()
		{
			// Registers this manager with CCoinAniMgr when the object wakes.
			CCoinAniMgr.Instance.onCoinMoveMgrAwake(this);
		}
	}


	/// <summary>
	/// Per-reward state shared by the manager and its coins; the counters here are what the coin
	/// callbacks decrement.
	/// </summary>
	public class CCoinMission
	{
		public bool bFirstCollect;
		public bool bCoinFade;

		//金幣移動結束計算張數
		public int iMoveCount = 0;

		//金幣停止顯示後結算張數張數
		public int iShowCount = 0;

		//中獎金幣下降時掉落金幣數量
		public int iFallCount = 0;

		//總共顯示的金幣數量
		public int iEmissionCoinNum
		{
			// Total coins shown: the mission's own coins plus iFallCount.
			get{ return iMissionCoinNum + iFallCount;}
		}

		//中獎顯示的金幣數量
		public int iMissionCoinNum = 0;

		//移動至定點的金幣數量
		public int iOutCount = 0;

		//一顆金幣要等加的金額
		public uint iUpdateMoney = 0;

		//遊戲中，金幣的總和
		public uint iTargetMoney = 0;

		//產生的金幣陣列
		public CCoinMove[] aryMissionCoin = null;

		//金幣顯示完成的Callback
		public UnityEngine.Events.UnityAction<CWashInfoMission> uaShowCallback = null;

		//中獎資訊
		public CWashInfoMission washMission = null;

		//目的地位置
		public Vector2 targetPosition;

		//中間位置設定Action
		public createV2Action getMisPosAction = null;

		//中獎金幣依照指定Rect隨機散佈，如果為0則為targetPosition位置
		public Rect rectStartRange = new Rect();



		public Vector2 getMidPosition(int _iCoinIndex)
		{
			// Asks the mission's emission delegate for the coin's offset; with no delegate, every
			// coin uses zero.
			if(getMisPosAction != null){
				return getMisPosAction(_iCoinIndex);
			}else{
				return Vector2.zero;
			}
		}


		public delegate Vector2 createV2Action(int _iCoinIndex); //金幣顯現中點設置Action
	}

	/**
	* 存放金幣出現時，Random設定的參數
	*/
	public class CEmissionSetting
	{
		public float fMinRaidus;
		public float fMaxRaidus;
		public float fMinAngle;
		public float fMaxAngle;

		public CEmissionSetting(float _fMinRaidus, float _fMaxRaidus, float _fMinAngle, float _fMaxAngle)
		{
			this.fMinRaidus = _fMinRaidus;
			fMaxRaidus = _fMaxRaidus;
			fMinAngle = _fMinAngle;
			fMaxAngle = _fMaxAngle;
		}

		public Vector2 getRadomEmissionPosition(int _iCoinIndex)
		{
			// The index is ignored; each call draws a fresh angle and radius and returns the polar
			// point, so 90 degrees and radius 150 give (0, 150).
			float fRads = UnityEngine.Random.Range(fMinAngle, fMaxAngle) * Mathf.PI / 180.0f;
			float fRaidus = UnityEngine.Random.Range(fMinRaidus, fMaxRaidus);
			return new Vector2(fRaidus * Mathf.Cos(fRads), fRaidus * Mathf.Sin(fRads));
		}
	}
}
