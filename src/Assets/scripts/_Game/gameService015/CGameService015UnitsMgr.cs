/*
 * Runs a grid of units through a spin. startSpin drops every unit out while setSpinResult stores
 * the result data, and whichever of the two finishes second starts the first board's fall-in. Each
 * later round pops the next reward list from the spin data and plays icon effects with staggered
 * explosions. It then reports a score through the score callback and waits for
 * onShowRewardScoreEnd before refilling the grid and repeating with the combo raised. An empty
 * reward list ends the spin with either the bonus show and bonus callback or the end callback. The
 * phases share m_iCallbackCount, which is reset at each phase start to the number of unit
 * callbacks expected.
 */
using UnityEngine;
using UnityEngine.UI;
using AcTween;
using UnityEngine.Events;

namespace GameService015
{
    /// <summary>
    /// 主單位管理者。
    /// </summary>
    public class CGameService015UnitsMgr : MonoBehaviour
    {
		#region Type
		/// <summary>
		/// Receives the rounded score and the combo index of the round that earned it.
		/// </summary>
		public delegate void ShowScoreAniCallback(int _iShowScore, int _iCombo);
		public delegate void UnitsMgrEndCallback();
		public delegate void EnterBonusCallback();
		#endregion

		/// <summary>
		/// 單位起始位置。
		/// </summary>
		[SerializeField]
		private Vector2 m_v2StartUnitPosition = new Vector2();
		/// <summary>
		/// 單位間隔距離。X為間距,Y為行距
		/// </summary>
		[SerializeField]
		private Vector2 m_v2UnitDeatance = new Vector2();
		/// <summary>
		/// 顯示清除單位間隔時間
		/// </summary>
		[SerializeField]
		private float m_fShowIntervalDelayTime = 2.0f;
		/// <summary>
		/// 落下時間
		/// </summary>
		[SerializeField]
		private float m_fFallUnitTime = 0.2f;
		/// <summary>
		/// Fall-out delay per column; at 0.1, column 3 starts 0.3 seconds after column 0.
		/// </summary>
		[SerializeField]
		private float m_fFallOutIntervalTime = 0.1f;
		/// <summary>
		/// Fall-in delay per column, also used to space the STOP sound of each row.
		/// </summary>
		[SerializeField]
		private float m_fFallInIntervalTime = 0.02f;
		/// <summary>
		/// 爆炸起始間隔時間。
		/// </summary>
		[SerializeField]
		private float m_fExplosionIntervalTime = 0.05f;
		/// <summary>
		/// 單位原始。
		/// </summary>
		[SerializeField]
		private GameObject m_pfSushiUnit = null;
		/// <summary>
		/// 爆炸的父容器。
		/// </summary>
		[SerializeField]
		private Transform m_tfExplosionMgr = null;
		/// <summary>
		/// Effects parent handed to every unit when it is created.
		/// </summary>
		[SerializeField]
		private Transform m_tfFxMgr = null;
		/// <summary>
		/// 聲音控制器。
		/// </summary>
		[SerializeField]
		private SoundMgr m_soundMgr = null;
		/// <summary>
		/// 縮放曲線原型。
		/// </summary>
		[SerializeField]
		private AnimationCurve m_aniCvZoomCurve = new AnimationCurve();
		/// <summary>
		/// These curves are handed to every unit together with the zoom curve.
		/// </summary>
		[SerializeField]
		private AnimationCurve m_aniCvFallOutCurve = new AnimationCurve();
		[SerializeField]
		private AnimationCurve m_aniCvFallInCurve = new AnimationCurve();
		[SerializeField]
		private AnimationCurve m_aniCvBounceCurve = new AnimationCurve();

		/// <summary>
		/// 背景。
		/// </summary>
		[SerializeField]
		private Image m_imgBG = null;
		/// <summary>
		/// 上層。
		/// </summary>
		[SerializeField]
		private Image m_imgFG = null;
		/// <summary>
		/// 定時器。
		/// </summary>
		private CVirtualTween m_endDelayTimer = new CVirtualTween();

		/// <summary>
		/// Stored row by row, so the unit at a given row and column sits at row * columns + column.
		/// </summary>
		private CGameService015Unit[] m_arySushiUnit = null;
		/// <summary>
		/// Its lists are consumed from the front, with one entry taken per phase.
		/// </summary>
		private CGameService015SpinData m_spinData = null;
		private Sprite[] m_sprAryIcon = null;

		private int m_iSushiRow = 0;
		private int m_iSushiColum = 0;
		/// <summary>
		/// Number of refill rounds finished in the current spin; it is zeroed in setSpinResult and
		/// selects the score multiplier.
		/// </summary>
		private int m_iCombo = 0;
		private int m_iMaxCombo = 0;
		/// <summary>
		/// Outstanding unit callbacks for the current phase; a phase moves on only when this
		/// reaches zero.
		/// </summary>
		private int m_iCallbackCount = 0;
		private int m_iExplosionCount = 0;
		/// <summary>
		/// Together with m_bUnitsFallOut, this decides which event starts the fall-in; both must be
		/// true.
		/// </summary>
		private bool m_bReceiveServerData = false;
		private bool m_bUnitsFallOut = false;
		private UnitsMgrEndCallback m_callBack = null;
		private ShowScoreAniCallback m_showScoreAni = null;
		private EnterBonusCallback m_bonusCallBack = null;

		void OnDestroy()
		{
			// Background music is paused when this manager is destroyed.
			m_soundMgr.pauseBGMSound();
		}
			
		void Update()
		{
			// The shared delay timer has to be advanced here every frame, or delayToCallback never
			// fires.
			m_endDelayTimer.UpdateTween(false);

			if (null != m_arySushiUnit)
			{
				for (int _i = 0;_i < m_arySushiUnit.Length;++_i)
				{
					// Units are advanced by this manager's Update.
					m_arySushiUnit[_i].UnitUpdate();
				}
			}
		}

		/// <summary>
		/// 單位初始設定。
		/// </summary>
		/// <param name="_initData">Init data.</param>
		public void init(CGameService015InitData _initData)
		{
			// Needs a resource manager in the scene; the icon set indexes every icon id used
			// later.
			m_sprAryIcon = CGameService15ResourceMgr.Instance.m_sprAryIcon;
			m_imgBG.sprite = CGameService15ResourceMgr.Instance.m_sprBG;
			m_imgFG.sprite = CGameService15ResourceMgr.Instance.m_sprFG;

			m_iSushiRow = _initData.m_iSushiRow;
			m_iSushiColum = _initData.m_iSushiColum;

			// Row and column counts must be set before this call, because its loops read them.
			createSushiUnits(_initData.m_iArySushiInitData);
			m_soundMgr.playBGMSound();
		}

		/// <summary>
		/// 設定分數動畫回呼
		/// </summary>
		public void setShowScoreAniCallBack(ShowScoreAniCallback _showScoreAni)
		{
			m_showScoreAni = _showScoreAni;
		}

		/// <summary>
		/// 設定過關回呼
		/// </summary>
		public void setBonusCallBack(EnterBonusCallback _bonusCallBack)
		{
			m_bonusCallBack = _bonusCallBack;
		}

		/// <summary>
		/// 依初始設定來創建單位
		/// </summary>
		/// <param name="_iAryInitData">Init data.</param>
		private void createSushiUnits(int[] _iAryInitData)
		{
			int _iCount = 0;
			// The array is sized by the init data, while the loops visit rows * columns units, so
			// the data is expected to hold one icon id per unit.
			m_arySushiUnit = new CGameService015Unit[_iAryInitData.Length];
			GameObject _goUnit = null;

			Vector2 _v2Pos = new Vector2 ();
			for (int _iRow = 0;_iRow < m_iSushiRow; ++_iRow) 
			{
				// Each row restarts at the start X and moves down by the row spacing; row 2 with a
				// spacing of 100 sits 200 below the start.
				_v2Pos = m_v2StartUnitPosition + new Vector2 (0, -m_v2UnitDeatance.y * _iRow);
				for (int _iColum = 0;_iColum < m_iSushiColum; ++_iColum)
				{
					_goUnit = GameObject.Instantiate(m_pfSushiUnit,transform) as GameObject;
					if (null != _goUnit)
					{
						m_arySushiUnit[_iCount] = _goUnit.GetComponent(typeof(CGameService015Unit)) as CGameService015Unit;
						m_arySushiUnit[_iCount].setUnitPosition(_v2Pos);
						m_arySushiUnit[_iCount].setUnitScale(new Vector3(1.0f,1.0f,1.0f));
						m_arySushiUnit[_iCount].setIcon(m_sprAryIcon[_iAryInitData[_iCount]]);
						m_arySushiUnit[_iCount].setExplosionParent(m_tfExplosionMgr);
						m_arySushiUnit[_iCount].setFxParent(m_tfFxMgr);
						m_arySushiUnit[_iCount].setAnimation(m_aniCvZoomCurve,m_aniCvFallOutCurve,m_aniCvFallInCurve,m_aniCvBounceCurve);
						m_arySushiUnit[_iCount].setSoundMgr(m_soundMgr);
					}
					// Steps right by the column spacing for the next unit in the row.
					_v2Pos += new Vector2(m_v2UnitDeatance.x,0);
					++_iCount;
				}
			}
		}

		/// <summary>
		/// 開始轉動
		/// </summary>
		public void startSpin()
		{
			// Both flags are cleared so that the fall-in waits for both the fall-out and the new
			// result.
			m_bReceiveServerData = false;
			m_bUnitsFallOut = false;

			showAllFallOut();
		}

		/// <summary>
		/// 顯示所有掉出。
		/// </summary>
		private void showAllFallOut()
		{
			m_soundMgr.playSound(SoundMgr.ESound.ROLL,0.7f);
			// The counter is set to the full unit count before any fall-out is started.
			m_iCallbackCount = m_arySushiUnit.Length;
			int _iCount = 0;

			for (int _iRow = 0;_iRow < m_iSushiRow; ++_iRow)
			{
				for (int _iColum = 0;_iColum < m_iSushiColum; ++_iColum)
				{
					// The delay depends only on the column, so each column leaves together from
					// left to right.
					m_arySushiUnit[_iCount].showFallOut(_iColum * m_fFallOutIntervalTime,onUnitFallOutEnd);
					++_iCount;
				}
			}
		}

		/// <summary>
		/// 掉出結束。
		/// </summary>
		private void onUnitFallOutEnd()
		{
			--m_iCallbackCount;
			if (0 == m_iCallbackCount)
			{
				m_bUnitsFallOut = true;
				// If the result has already arrived, the fall-in starts here; otherwise
				// setSpinResult starts it.
				if (m_bReceiveServerData) 
				{
					showAllFallIn();
				}
			}
		}

		/// <summary>
		/// 設置拉霸結果。
		/// </summary>
		/// <param name="_spinData">Spin data.</param>
		public void setSpinResult(CGameService015SpinData _spinData,UnitsMgrEndCallback _callBack)
		{
			m_callBack = _callBack;
			// The combo restarts at zero for each spin's first round.
			m_iCombo = 0;
			m_spinData = _spinData;
			m_soundMgr.playSound(SoundMgr.ESound.START,0);
			m_bReceiveServerData = true;

			// This mirrors onUnitFallOutEnd: the fall-in starts here only if every unit has
			// already dropped out.
			if (m_bUnitsFallOut) 
			{	
				showAllFallIn();
			}
		}

		/// <summary>
		/// 掉入控制器。
		/// </summary>
		private void showAllFallIn()
		{
			int[] _iAryRseultSushi = null;
			// Units drop the full grid height over rows * fall time; 5 rows with a spacing of 100
			// and a fall time of 0.2 give 500 over 1 second.
			float _fSremoveHeight = m_iSushiRow * m_v2UnitDeatance.y;
			float _fShowTime = m_iSushiRow * m_fFallUnitTime;
			int _iCount = 0;

			// Pops the first board; an empty list starts no units, so no later phase runs.
			if (m_spinData.m_iAryListSushiData.Count > 0)
			{
				_iAryRseultSushi = m_spinData.m_iAryListSushiData[0];
				m_spinData.m_iAryListSushiData.RemoveAt(0);
			
				m_iCallbackCount = m_arySushiUnit.Length;

				for (int _iRow = 0;_iRow < m_iSushiRow;++_iRow)
				{
					// One STOP sound plays per row, at the landing time plus the row's offset.
					m_soundMgr.playSound(SoundMgr.ESound.STOP,_fShowTime + _iRow * m_fFallInIntervalTime);
					for (int _iColum = 0;_iColum < m_iSushiColum;++_iColum)
					{
						m_arySushiUnit[_iCount].setIcon(m_sprAryIcon[_iAryRseultSushi[_iCount]]);
						m_arySushiUnit[_iCount].showFall(_iColum * m_fFallInIntervalTime,_fSremoveHeight,_fShowTime,onUnitFallInEnd);
						++_iCount;
					}
				}
			}

		}

		/// <summary>
		/// 掉入結束。
		/// </summary>
		private void onUnitFallInEnd()
		{
			--m_iCallbackCount;
			if (0 == m_iCallbackCount)
			{
				// Once every unit has landed, the reward display waits m_fShowIntervalDelayTime.
				m_endDelayTimer.delayToCallback(m_fShowIntervalDelayTime,showRewardUnitsAni);
			}
		}

		/// <summary>
		/// 顯示結果單位動畫。
		/// </summary>
		private void showRewardUnitsAni()
		{
			int[] _iAryRewardId =null;

			// Each call consumes one reward list, which represents one round; with no list left,
			// nothing further happens.
			if (m_spinData.m_iAryListRewardUnits.Count > 0)
			{
				m_iExplosionCount = 0;
				_iAryRewardId = m_spinData.m_iAryListRewardUnits[0];
				m_spinData.m_iAryListRewardUnits.RemoveAt(0);

				if (_iAryRewardId.Length > 0)
				{
					// Reward ids are indices into the unit grid, and one explosion callback is
					// expected per id.
					m_iCallbackCount = _iAryRewardId.Length;
					m_soundMgr.playSound(SoundMgr.ESound.WIN,0);
					for (int _i = 0;_i < _iAryRewardId.Length;++_i)
					{
						m_arySushiUnit[_iAryRewardId[_i]].showIconFX(onRewardIcomFXEnd);
					}
				}
				else
				{
					// An empty list ends the spin: the bonus show plays if enough bonus units
					// exist, and otherwise the end callback fires.
					_iAryRewardId = null;

					if (checkBonus())
					{
						m_soundMgr.playSound(SoundMgr.ESound.BONUS,0);
						showBonusReward();
						return;
					}

					doCallBack();
				}
			}
		}

		/// <summary>
		/// 詞品閃爍結束。
		/// </summary>
		/// <param name="_callbackUnit">Callback unit.</param>
		private void onRewardIcomFXEnd(CGameService015Unit _callbackUnit)
		{
			// The explosion delay grows with the order in which the effects finish: 0.05 for the
			// first, 0.10 for the second.
			m_iExplosionCount++;
			_callbackUnit.showExplosion(m_iExplosionCount * m_fExplosionIntervalTime,onExplosionEnd);
		}

		/// <summary>
		/// 詞品爆炸結束。
		/// </summary>
		private void onExplosionEnd()
		{
			m_iCallbackCount--;

			if (0 == m_iCallbackCount)
			{
				// The last explosion to finish triggers the score display.
				showRewardScore();
			}
		}

		/// <summary>
		/// 顯示獲得分數。
		/// </summary>
		private void showRewardScore()
		{
			if (m_spinData.m_fListWinOdds.Count > 0)
			{
				// The combo index is clamped to the last multiplier; with 3 multipliers, combo 5
				// uses index 2, and odds of 1.5, a bet of 10 and a multiplier of 2 give 30.
				m_iMaxCombo = m_spinData.m_fAryComboAddition.Length - 1;
				m_showScoreAni(
					Mathf.RoundToInt(m_spinData.m_fListWinOdds[0] * m_spinData.m_iBet * m_spinData.m_fAryComboAddition[(m_iCombo <= m_iMaxCombo)? m_iCombo : m_iMaxCombo])
					,m_iCombo);
				m_spinData.m_fListWinOdds.RemoveAt(0);
			}
		}

		/// <summary>
		/// 顯示結果分數結束。
		/// </summary>
		public void onShowRewardScoreEnd()
		{
			// Must be called after the score animation for the spin to continue; the refill starts
			// 0.3 seconds later.
			m_endDelayTimer.delayToCallback(0.3f,showFillUnits);
		}

		/// <summary>
		/// 顯示填補誇張。
		/// </summary>
		private void showFillUnits()
		{
			// The next board and its fall heights are popped together; if either list is empty,
			// nothing happens.
			if (m_spinData.m_iAryListSushiData.Count > 0)
			{
				if (m_spinData.m_iAryListFallHeight.Count > 0)
				{
					int[] _iAryRseultSushi = null;
					int[] _iAryHeightData = null;
					int _iWaitTime = 0;
					_iAryRseultSushi = m_spinData.m_iAryListSushiData[0];
					m_spinData.m_iAryListSushiData.RemoveAt(0);
					_iAryHeightData = m_spinData.m_iAryListFallHeight[0];
					m_spinData.m_iAryListFallHeight.RemoveAt(0);

					m_iCallbackCount = m_arySushiUnit.Length;
					int _iCount = 0;
					for (int _iColum = 0;_iColum < m_iSushiColum;++_iColum)
					{
						// Tracks the column's smallest positive fall height, starting at the row
						// count.
						_iWaitTime = m_iSushiRow;
						for (int _iRow = 0;_iRow < m_iSushiRow;++_iRow)
						{
							// The columns are walked in the outer loop, but the index stays row by
							// row.
							_iCount = _iRow * m_iSushiColum + _iColum;
							if (_iAryHeightData[_iCount] < _iWaitTime && 0 < _iAryHeightData[_iCount])
							{
								_iWaitTime = _iAryHeightData[_iCount];
							}

							m_arySushiUnit[_iCount].setIcon(m_sprAryIcon[_iAryRseultSushi[_iCount]]);
							// A unit drops by its height in rows; a height of 2 with a spacing of
							// 100 and a fall time of 0.2 falls 200 over 0.4 seconds, and a height
							// of 0 does not move.
							m_arySushiUnit[_iCount].showFall(0,_iAryHeightData[_iCount] * m_v2UnitDeatance.y ,_iAryHeightData[_iCount] * m_fFallUnitTime,onFillUnitEnd);
						}
						// The STOP sound plays at the shortest fall time, only if some unit in the
						// column fell fewer than the row count.
						if (_iWaitTime < m_iSushiRow)
						{
							m_soundMgr.playSound(SoundMgr.ESound.STOP,_iWaitTime * m_fFallUnitTime);
						}
					}
				}
			}
		}

		/// <summary>
		/// 填補結束。
		/// </summary>
		private void onFillUnitEnd()
		{
			--m_iCallbackCount;
			if (m_iCallbackCount == 0)
			{
				// The combo rises before the next round, so that round's score uses the next
				// multiplier.
				++m_iCombo;
				m_endDelayTimer.delayToCallback(m_fShowIntervalDelayTime, showRewardUnitsAni);
			}
		}

		/// <summary>
		/// 檢查過關條件。
		/// </summary>
		/// <returns><c>true</c> if this instance is bonus; otherwise, <c>false</c>.</returns>
		private bool checkBonus()
		{
			// Bonus is entered when the number of bonus units reaches the required minimum.
			return (m_spinData.m_iListBonusUnits.Count >= m_spinData.m_iEnterBonusMinNum);
		}

		/// <summary>
		/// 進入過關。
		/// </summary>
		private void doBonusCallBack()
		{
			if (null != m_bonusCallBack)
			{
				m_bonusCallBack();
			}
		}

		/// <summary>
		/// 播放過關表演。
		/// </summary>
		private void showBonusReward()
		{
			// The counter is set to the number of bonus units, and each one reports back once.
			int[] _iAryBonusUnits = m_spinData.m_iListBonusUnits.ToArray();
			m_iCallbackCount = _iAryBonusUnits.Length;

			for (int _i = 0; _i < _iAryBonusUnits.Length;++_i)
			{
				m_arySushiUnit[_iAryBonusUnits[_i]].showBonusReward(onBonusRewardEnd);
			}
		}

		/// <summary>
		/// 過關表演結束
		/// </summary>
		private void onBonusRewardEnd()
		{
			--m_iCallbackCount;
			if (0 == m_iCallbackCount)
			{
				doBonusCallBack();
			}
		}

		/// <summary>
		/// Public entry that plays the background music again.
		/// </summary>
		public void onBonusBack()
		{
			m_soundMgr.playBGMSound();
		}

		/// <summary>
		/// 轉動結束。
		/// </summary>
		private void doCallBack()
		{			
			// The end callback is optional; null is skipped.
			if (null != m_callBack)
			{
				m_callBack();
			}
		}
    }


}
