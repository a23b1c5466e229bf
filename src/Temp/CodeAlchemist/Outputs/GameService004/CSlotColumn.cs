/*
 * Drives one reel column. It stacks row-count-plus-one units by unit height, scrolls them
 * downward, and moves any unit that passes the bottom back to the top with a new icon. A spin has
 * three phases: the speed-up tween from spinSlotRow, a constant-speed phase run from Update, and a
 * stop tween. The stop tween starts once both the minimum-spin timer and setSlotResult have
 * arrived, in either order. While stopping, wrapped units take the result icons, and m_iLastTop
 * records which unit ends hidden at the top so that the FX calls can map rows to units.
 */
using AcTween;
using UnityEngine;

namespace GameService004
{
    public class CSlotColumn : MonoBehaviour
    {
        public delegate void                        SlotRowStopCallBack();
        public delegate void                        SlotRowFxStopCallBack();

        [SerializeField] private float              m_fBonusFXTime    = 2.0f;

        [SerializeField] private GameObject         m_prefabUnit;
        [SerializeField] private GameObject         m_prefabBonusFX;

        /// <summary>
        /// Unit 0 starts as the hidden spare above the visible rows. Units 1 to m_iSlotRow start as
        /// the visible rows, from top to bottom.
        /// </summary>
        private int                                 m_iUintNum        = 4;                  // _iSlotRow + 1 後自動算出
        private int                                 m_iSlotRow        = 3;
        private float                               m_fUnitHeight;

        private CSlotIcon                           m_slotIcon;

        /// <summary>
        /// Distance a unit jumps upward when it wraps. It equals the unit count times the unit
        /// height, for example 4 × 150 = 600.
        /// </summary>
        private float                               m_fWheelHeight;

        private float                               m_fSpinToStopTime;                      // 停止所花時間

        private CSlotUnit[]                         m_slotUnit;
        /// <summary>
        /// Resting Y of each unit slot. It is the grid that the stop tween aligns to and the source
        /// of the row positions returned by getSlotPositions.
        /// </summary>
        private float[]                             m_fArySlotInitPositionY;

        private AnimationCurve                      m_aniCurveStopToSpin;                   // 從Stop to Spin 的動畫
        private AnimationCurve                      m_aniCurveSpinToStop;

        private int[]                               m_iAryEndIcon;                          // server給的icon

        private float                               m_fSpinMoveEnd;                         // 最底部
        /// <summary>
        /// Cumulative tween value from the previous callback. Each callback subtracts it to turn
        /// the cumulative value into this frame's movement.
        /// </summary>
        private float                               m_fLastSpinMove;
        /// <summary>
        /// Last per-frame movement from the speed-up tween. The constant phase repeats it every
        /// frame, so the reel keeps the speed it had when speed-up ended.
        /// </summary>
        private float                               m_fLastDeltaMove;
        /// <summary>
        /// Wrap threshold: the resting Y of unit 0 minus the wheel height. With 3 rows and a height
        /// of 150 this is 300 − 600 = −300.
        /// </summary>
        private float                               m_fSpinBotton;
        /// <summary>
        /// Counts wraps during the stop tween. The count selects which result icon the unit that
        /// just wrapped receives.
        /// </summary>
        private int                                 m_iMoveCount;

        private SlotRowStopCallBack                 m_stopCallBack;
        private SlotRowFxStopCallBack               m_fxStopCallBack;

        private CAcTweenCore                        m_tweener    = new CAcTweenCore(1.0f, 0.0f, 1.0f);
        private CVirtualTween                       m_timer      = new CVirtualTween();

        private int                                 m_iShowFxCount;

        /// <summary>
        /// True from the end of speed-up until the stop begins. While it is set, Update moves the
        /// reel at constant speed instead of advancing the tween.
        /// </summary>
        private bool                                m_bConstantSpeedSpin;
        /// <summary>
        /// This flag and m_bGotServerData form the stop handshake. Whichever becomes true second
        /// triggers onSpinReadyToStop.
        /// </summary>
        private bool                                m_bSpinTimeUp;
        private bool                                m_bGotServerData;

        private float                               m_fMinSpinTime;

        private CBonusFx[]                          m_bonusFX;

        private int                                 m_iIconFxShowCount;

        /// <summary>
        /// Unit that wrapped last during the stop tween. It ends in the hidden top slot, so row r
        /// is unit (m_iLastTop + 1 + r) wrapped modulo the unit count.
        /// </summary>
        private int                                 m_iLastTop;

        /// <summary>
        /// Keeps Update from touching units and bonus effects before init has filled the arrays.
        /// </summary>
        private bool                                m_bInit = false;


        /// <summary>
        /// 初始化盤面
        /// </summary>
        /// <param name="_iSlotRow">盤面有幾列</param>
        public void init(int _iSlotRow, float _fUnitHeight, CSlotIcon _slotIcon, AnimationCurve _aniCurveStopToSpin, AnimationCurve _aniCurveSpinToStop, AnimationCurve _aniCurveIconFX, Transform _tfBonusFx, AnimationCurve _aniCurveBonusFade)
        {
            m_iSlotRow = _iSlotRow;                                     // 滾輪盤面有幾列
            m_iUintNum = _iSlotRow + 1;                                 // 滾輪要一個暫時看不到的圖案
            m_fUnitHeight = _fUnitHeight;                               // 每個圖案的高度
            m_slotIcon = _slotIcon;
            m_aniCurveStopToSpin = _aniCurveStopToSpin;
            m_aniCurveSpinToStop = _aniCurveSpinToStop;

            m_fWheelHeight = m_fUnitHeight * m_iUintNum;                // 整個滾輪的高度

            // 滾輪陣列
            m_slotUnit = new CSlotUnit[m_iUintNum];
            m_fArySlotInitPositionY = new float[m_iUintNum];

            // There is one bonus effect per visible row. They are created for units 1 to
            // m_iSlotRow in the loop below, so m_bonusFX[r] sits at row r.
            m_bonusFX = new CBonusFx[m_iSlotRow];

            // 初始化滾輪位置
            int iPositionStandard = m_iUintNum /  2;
            for (int i = 0; i < m_iUintNum; i++)
            {
                // Example with 3 rows, 4 units and a height of 150: iPositionStandard is 2, so the
                // units rest at 300, 150, 0 and −150. This puts unit 0 above the three visible
                // rows.
                m_fArySlotInitPositionY[i] = (iPositionStandard - i ) * m_fUnitHeight;

                m_slotUnit[i] = instantiateUnit(m_fArySlotInitPositionY[i]);
                m_slotUnit[i].init(_aniCurveIconFX);

                if (0 < i)
                {
                    m_bonusFX[i - 1] = instantiateBonusFx(m_fArySlotInitPositionY[i], _tfBonusFx, _aniCurveBonusFade);
                }
            }

            // 停止的底部高度
            m_fSpinBotton = m_fArySlotInitPositionY[0] - m_fWheelHeight;

            // Set last so that Update only iterates the arrays once they exist.
            m_bInit = true;
        }

        private CSlotUnit instantiateUnit(float _fUnitHight)
        {
            // 產生滾輪的包括圖片、上下canvas的slotunit
            GameObject objUnit = Instantiate(m_prefabUnit, transform) as GameObject;
            RectTransform rtfUnit = objUnit.GetComponent(typeof(RectTransform)) as RectTransform;
            rtfUnit.localPosition = new Vector3(0.0f, _fUnitHight, 0.0f);
            rtfUnit.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            return objUnit.GetComponent(typeof(CSlotUnit)) as CSlotUnit;
        }

        private CBonusFx instantiateBonusFx(float _fUnitHight, Transform _tfBonusFx, AnimationCurve _aniCurveBonusFade)
        {
            GameObject objBonusFx = Instantiate(m_prefabBonusFX, _tfBonusFx);
            CBonusFx bonusFx = objBonusFx.GetComponent(typeof(CBonusFx)) as CBonusFx;
            // Bonus effects are parented to the shared bonus transform, not to the column. This
            // column's local X is therefore copied to place each effect over its row.
            bonusFx.init(new Vector3(this.transform.localPosition.x, _fUnitHight, 0.0f), _aniCurveBonusFade);

            return bonusFx;
        }

        /// <summary>
        /// 設定盤面icon
        /// </summary>
        /// <param name="_iAryColumnIcon">3格的icon編號</param>
        public void setInitColumnIcon(int[] _iAryColumnIcon)
        {
            // A null or wrong-length array is ignored. Entries go to units 1 to m_iSlotRow, and
            // the hidden unit 0 keeps its icon.
            if (null != _iAryColumnIcon && m_iSlotRow == _iAryColumnIcon.Length)
            {
                for (int i = 0; i < m_iSlotRow; i++)
                {
                    m_slotUnit[i + 1].setIcon(m_slotIcon.getIcon(_iAryColumnIcon[i]));
                }
            }
        }

        /// <summary>
        /// 轉動滾輪
        /// </summary>
        /// <param name="_fSpeedUpTime">滾輪加速時間</param>
        public void spinSlotRow(float _fSpeedUpTime, float _fMinSpinTime)
        {
            // Speed-up covers one full wheel height of travel, which is −600 in the 4-unit,
            // 150-height example.
            m_fSpinMoveEnd = -m_fUnitHeight * m_iUintNum;           // 從滾動的最底部開始
            m_iMoveCount = 0;

            m_fLastSpinMove = 0.0f;

            m_fMinSpinTime = _fMinSpinTime;

            // Both handshake flags are cleared, so the stop needs a timer and a result from this
            // spin.
            m_bSpinTimeUp = false;
            m_bGotServerData = false;

            // tween滾輪移動
            m_tweener.setTargetValue(m_fSpinMoveEnd, 0.0f)              // 由上往下
                .setDurationTime(_fSpeedUpTime)                         // 持續時間
                .setUpdateCallBack(moveSpin)                            // 移動滾輪
                .setAnimationCurve(m_aniCurveStopToSpin)                // 動畫速度曲線
                .setAniEndCallBack(onSpeedUpEnd)                        // 當動畫結束開始持續移動、改變icon時間
                .playTween(false);
        }

        /// <summary>
        /// 移動盤面
        /// </summary>
        /// <param name="_fNowMove">此次移動數值</param>
        private void moveSpin(float _fNowMove)
        {
            float fPositionY = 0.0f;
            // The tween reports a cumulative offset. The difference from the previous value is
            // this frame's movement, applied equally to every unit.
            float fDeltaMove = _fNowMove - m_fLastSpinMove;

            for(int i = 0; i < m_iUintNum; i ++)
            {
                fPositionY = m_slotUnit[i].getPositionY() + fDeltaMove;
                if (fPositionY < m_fSpinBotton)                         // 如果到底部則產生僅移動一個unit高的雜圖排到最上方 
                {
                    // Example: a unit at −150 moving by −200 reaches −350, which is below −300, so
                    // it jumps to 250 near the top of the wheel.
                    fPositionY += m_fWheelHeight;
                    m_slotUnit[i].setIcon(m_slotIcon.getRadomIcon());
                }

                m_slotUnit[i].setPositionY(fPositionY);
            }

            m_fLastSpinMove = _fNowMove;
            // Saved so the constant-speed phase can continue at this speed.
            m_fLastDeltaMove = fDeltaMove;
        }

        /// <summary>
        /// 加速後開始恆定速旋轉
        /// </summary>
        private void onSpeedUpEnd()
        {
            // From now on, Update calls constantMoveSpin and no longer advances the tween.
            m_bConstantSpeedSpin = true;
            // The minimum spin time counts from the end of speed-up, not from the start of the
            // spin.
            m_timer.delayToCallback(m_fMinSpinTime, onSpinTimeUp);
        }

        /// <summary>
        /// 恆定速旋轉
        /// </summary>
        private void constantMoveSpin()
        {
            float fPositionY = 0.0f;
            for (int i = 0; i < m_iUintNum; i++)
            {
                // Uses the same delta every frame, so speed stays at the final speed-up speed
                // until the stop tween takes over.
                fPositionY = m_slotUnit[i].getPositionY() + m_fLastDeltaMove;
                if (fPositionY < m_fSpinBotton)                         // 如果到底部則產生僅移動一個unit高的雜圖排到最上方 
                {
                    fPositionY += m_fWheelHeight;
                    m_slotUnit[i].setIcon(m_slotIcon.getRadomIcon());
                }

                m_slotUnit[i].setPositionY(fPositionY);
            }

            m_fLastSpinMove += m_fLastDeltaMove;
        }

        private void onSpinTimeUp()
        {
            m_bSpinTimeUp = true;
            // If the result is already in, the timer is the second half of the handshake and the
            // stop begins now.
            if (m_bGotServerData)
            {
                onSpinReadyToStop();
            }
        }

        /// <summary>
        /// 設定盤面結果
        /// </summary>
        /// <param name="_iAryEndIcon">盤面結果</param>
        /// <param name="_fSpinToStopTime">盤面停止時間</param>
        public void setSlotResult(int[] _iAryEndIcon, float _fSpinToStopTime, SlotRowStopCallBack _stopCallBack)
        {
            // The callback is stored before validation so that a rejected result can still report.
            m_stopCallBack = _stopCallBack;

            if (null != _iAryEndIcon && m_iSlotRow == _iAryEndIcon.Length)
            {
                m_iAryEndIcon = _iAryEndIcon;
                m_bGotServerData = true;
                m_fSpinToStopTime = _fSpinToStopTime;

                if (m_bSpinTimeUp)
                {
                    onSpinReadyToStop();
                }
                
            }
            else
            {
                // A null or wrong-length result reports stop at once without starting the stop
                // tween.
                doStopCallBack();
            }
        }

        public void stopSpin()
        {
            // Acts only while the minimum-spin timer is running. Cutting it short counts as time
            // up. Before speed-up ends, or after the timer has fired, the call does nothing.
            if (m_timer.bIsActive)
            {
                m_timer.stopTween();
                onSpinTimeUp();
            }
        }

        /// <summary>
        /// 盤面準備停止
        /// </summary>
        private void onSpinReadyToStop()
        {
            // Runs only during the constant phase. Clearing the flag makes repeat calls do nothing
            // and hands movement back to the tween in Update.
            if (m_bConstantSpeedSpin)
            {
                m_bConstantSpeedSpin = false;
                // C# % keeps the sign of the dividend, so this is how far unit 0 is past a grid
                // step, in (−150, 0]. Example: unit 0 at 220 gives (220 − 300) % 150 = −80.
                float fCurrentItemPosition = (m_slotUnit[0].getPositionY() - m_fArySlotInitPositionY[0]) % (m_fUnitHeight);
                // The travel is shortened to land on the grid. With the example value this is −600
                // + 80 = −520, so unit 0 ends at −300, which matches its rest slot after wrapping.
                // The duration below scales m_fSpinToStopTime by 520 / 600, keeping the speed at
                // one wheel height per m_fSpinToStopTime.
                m_fSpinMoveEnd = -(m_fUnitHeight * m_iUintNum) - fCurrentItemPosition;                          // 目前滾動的位置

                // The wrap count restarts so that the first unit to wrap receives the bottom row's
                // result.
                m_iMoveCount = 0;
                m_fLastSpinMove = 0.0f;

                // tween滾輪移動
                m_tweener.setTargetValue(m_fSpinMoveEnd, 0.0f)                  // 由上往下
                    .setDurationTime(m_fSpinToStopTime  *(-m_fSpinMoveEnd / (m_fUnitHeight * m_iUintNum)))  // 持續時間
                    .setUpdateCallBack(moveSpinToStop)                          // 移動滾輪
                    .setAnimationCurve(m_aniCurveSpinToStop)                    // 動畫速度曲線
                    .setAniEndCallBack(onSpinStop)                              // 動畫結束後停止
                    .playTween(true);
            }
        }

        /// <summary>
        /// 移動盤面、同時在盤面上換成server給的結果icon
        /// </summary>
        /// <param name="_fNowMove">此次移動數值</param>
        private void moveSpinToStop(float _fNowMove)
        {
            int iUnitIconIndex = 0;

            float fPositionY = 0.0f;
            float fDeltaMove = _fNowMove - m_fLastSpinMove;

            for(int i = 0; i < m_iUintNum; i ++)
            {
                fPositionY = m_slotUnit[i].getPositionY() + fDeltaMove;
                if (fPositionY <= m_fSpinBotton)                        // 如果到底部則產生僅移動一個unit高的icon排到最上方 
                {
                    // Caps wraps at m_iUintNum + 1. Units passing the bottom after that keep
                    // moving without wrapping.
                    if (m_iMoveCount <= m_iUintNum)                     // 只移動UintNum次(也就是products有mUintNum個)
                    {
                        fPositionY += m_fWheelHeight;
                        m_iMoveCount++;

                        // With 4 units, wraps 1, 2 and 3 give result entries 2, 1 and 0, filling
                        // rows bottom to top because each later wrap lands above the earlier one.
                        // Wraps 4 and 5 give index 0 and −1, which take random icons.
                        iUnitIconIndex = m_iUintNum - m_iMoveCount;
                        if (iUnitIconIndex < m_iUintNum && iUnitIconIndex > 0)
                        {
                            m_slotUnit[i].setIcon(m_slotIcon.getIcon(m_iAryEndIcon[iUnitIconIndex - 1]));      // 這次往上unit要換成的icon
                        }
                        else
                        {
                            m_slotUnit[i].setIcon(m_slotIcon.getRadomIcon());
                        }

                        // The unit that wraps last ends in the hidden top slot. The FX methods use
                        // it to find the row units.
                        m_iLastTop = i;
                    }                    
                }

                m_slotUnit[i].setPositionY(fPositionY);
            }

            m_fLastSpinMove = _fNowMove;
        }

        /// <summary>
        /// 停止
        /// </summary>
        private void onSpinStop()
        {
            for(int i = 0; i < m_iUintNum; i ++)
            {
                // Rounding removes accumulated float drift, so units rest at whole-unit positions
                // before the next spin.
                m_slotUnit[i].setPositionY(Mathf.Round(m_slotUnit[i].getPositionY()));
            }

            doStopCallBack();
        }

        /// <summary>
        /// 顯示獎圖需要播放的FX
        /// </summary>
        /// <param name="_bAryIconFx">盤面icon fx結果</param>
        public void showRewardFX(bool[] _bAryIconFx, SlotRowFxStopCallBack _fxStopCallBack)
        {
            m_fxStopCallBack = _fxStopCallBack;

            if (null != _bAryIconFx && m_iSlotRow == _bAryIconFx.Length)
            {
                int iShowFxIndex = 0;
                m_iIconFxShowCount = 0;
                for (int i = 0; i < m_iSlotRow; i++)
                {
                    if (_bAryIconFx[i])
                    {
                        // Example with 4 units and m_iLastTop = 2: row 0 maps to unit 3, row 1 to
                        // 4 − 4 = 0, and row 2 to unit 1.
                        iShowFxIndex = i + m_iLastTop + 1;
                        if(iShowFxIndex >= m_iUintNum)
                        {
                            iShowFxIndex -= m_iUintNum;
                        }

                        // Counts each effect started. onIconFxEnd calls back when the last one
                        // ends.
                        m_iIconFxShowCount++;
                        m_slotUnit[iShowFxIndex].showIconFX(onIconFxEnd);
                    }
                }

                // No cell is flagged, so no effect will call back and the caller is notified
                // immediately.
                if (0 == m_iIconFxShowCount && null != m_fxStopCallBack)
                {
                    m_fxStopCallBack();
                }
            }
        }

        private void onIconFxEnd()
        {
            m_iIconFxShowCount--;
            if(0 == m_iIconFxShowCount)
            {
                if (null != m_fxStopCallBack)
                {
                    m_fxStopCallBack();
                }
            }
        }

        /// <summary>
        /// 顯示bonus要用的icon fx
        /// </summary>
        public void showBonusFX(bool[] _bAryBonusFx, SlotRowFxStopCallBack _fxStopCallBack)
        {
            m_fxStopCallBack = _fxStopCallBack;

            if (null != _bAryBonusFx && m_iSlotRow == _bAryBonusFx.Length)
            {
                m_iShowFxCount = 0;
                for (int i = 0; i < m_iSlotRow; i++)
                {
                    if (_bAryBonusFx[i])
                    {
                        m_iShowFxCount++;

                        // Bonus effects do not move with the reel, so they are indexed by row
                        // directly.
                        m_bonusFX[i].showBonusFX(m_fBonusFXTime, onBonusFXStop);
                    }
                }

                // No row is flagged, so the caller is notified immediately.
                if (0 == m_iShowFxCount && null != m_fxStopCallBack)
                {
                    m_fxStopCallBack();
                }
            }
        }

        private void onBonusFXStop()
        {
            m_iShowFxCount--;
            if (0 == m_iShowFxCount)
            {
                if (null != m_fxStopCallBack)
                {
                    m_fxStopCallBack();
                }
            }
        }

        private void doStopCallBack()
        {
            if (null != m_stopCallBack)
            {
                m_stopCallBack();
            }
        }

        public void resetBonusFX()
        {
            for (int i = 0; i < m_iSlotRow; i++)
            {
                m_bonusFX[i].resetBonusFX();
            }
        }

        public Vector3[] getSlotPositions()
        {
            Vector3[] v3AryPositions = new Vector3[m_iSlotRow];
            float fColumnX = this.transform.localPosition.x;
            for(int i = 0; i < m_iSlotRow; ++i)
            {
                // Returns resting row positions from the layout, not the units' current positions.
                v3AryPositions[i] = new Vector3(fColumnX, m_fArySlotInitPositionY[i + 1], 0.0f);
            }
            return v3AryPositions;
        }

        private void Update()
        {
            // Each frame advances either the constant-speed phase or the tween, never both.
            if (m_bConstantSpeedSpin)
            {
                constantMoveSpin();
            }
            else
            {
                m_tweener.UpdateTween(false);
            }

            // The timer advances every frame, so the minimum spin time keeps counting during the
            // constant phase.
            m_timer.UpdateTween(true);

            if (m_bInit)
            {
                for (int i = 0; i < m_slotUnit.Length; i++)
                {
                    m_slotUnit[i].UpdateTween();

                    // m_bonusFX has one entry fewer than m_slotUnit, so the last index has no
                    // bonus effect.
                    if(i < m_bonusFX.Length)
                    {
                        m_bonusFX[i].updateTween();
                    }
                }
            }
        }
    }
}
