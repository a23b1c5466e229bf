/*
 * Coordinates every reel column and the sounds around a spin. init builds the board from a root
 * prefab and sets up the columns. spinSlot starts them all, then reports ready-to-stop after the
 * speed-up time and run-to-stop after the minimum spin time. setSpinResult gives each column its
 * result and a shared callback. The running count lets the last column to stop trigger the stop
 * sound and, after a delay, the caller's callback. Reward and bonus effects use the same pattern:
 * each column calls back once, and the count reaching zero ends the effect.
 */
using UnityEngine;

using DG.Tweening;

namespace GameService004
{
    public class CSlotMachine : MonoBehaviour
    {
        public delegate void                ReadyToStopCallBack();
        public delegate void                SpinRunToStopCallBack();
        public delegate void                SpinStopCallBack();
        public delegate void                RewardFXEndCallBack();
        public delegate void                BonusFXEndCallBack();

        [SerializeField] private CSlotIcon         m_slotIcon;
        [SerializeField] private GameObject        m_prefabSlotRoot;

        [SerializeField] private AnimationCurve    m_aniCuvStoptoSpin;
        [SerializeField] private AnimationCurve    m_aniCuvSpinToStop;

        [SerializeField] private AnimationCurve    m_aniCurveIconFade;
        [SerializeField] private AnimationCurve    m_aniCurveBonusFade;

        [SerializeField] private Vector2           m_v2UnitRect            = new Vector2(160, 150);

        [SerializeField] private float             m_fSpeedUpTime           = 0.4f;    // 滾輪加速時間
        [SerializeField] private float             m_fRowSpinMinTime        = 1.0f;    // 滾動時間
        [SerializeField] private float             m_fSpinToStopTime        = 0.4f;    // 滾輪停止時間
        [SerializeField] private float             m_fSpinStopCallbackDelay = 0.5f;    // 滾輪完全停止播聲音結束的delay

        [SerializeField] private SoundMgr   m_soundMgr              ;

        /// <summary>
        /// Taken from the instantiated root, in the root's array order. The index is the column
        /// number used by every per-column data array.
        /// </summary>
        private CSlotColumn[]               m_arySlotColumn       ;
        private Transform                   m_tfBonusFx           ;
        private int                         m_iSlotColumnLength   ;
        private ReadyToStopCallBack         m_readyToStopCallBack ;
        private SpinRunToStopCallBack       m_spinRunToStopCallBack;
        private SpinStopCallBack            m_slotStopCallback    ;
        /// <summary>
        /// Columns that have been given a result and have not yet reported stopping.
        /// </summary>
        private int                         m_iRunningColumn      ;
        /// <summary>
        /// Set only after every column has its result. stopSpin is ignored until then.
        /// </summary>
        private bool                        m_bGotServerData=false;
        
        /// <summary>
        /// Shared by reward and bonus effects, so starting either one resets the count.
        /// </summary>
        private int                         m_iFxRunningCount;
        private BonusFXEndCallBack          m_bonusFXEndCallBack;
        private RewardFXEndCallBack         m_rewardFXEndCallBack;

        public void init(int _iRow, int _iColumn, ReadyToStopCallBack _readyToStopCallBack, SpinRunToStopCallBack _spinRunToStopCallBack)
        {
            m_readyToStopCallBack = _readyToStopCallBack;
            m_spinRunToStopCallBack = _spinRunToStopCallBack;

            // The root must exist first, because the column array comes from it.
            instantiateSlotRoot();

            m_iSlotColumnLength = m_arySlotColumn.Length;
            // Columns are set up only when the prefab's column count matches _iColumn. BGM starts
            // either way.
            if (m_arySlotColumn.Length == _iColumn)
            {
                for (int i = 0; i < m_iSlotColumnLength; i++)
                {
                    // Every column receives the same icon set, curves and bonus-FX parent, with
                    // m_v2UnitRect.y as the unit height.
                    m_arySlotColumn[i].init(m_iSlotColumnLength, m_v2UnitRect.y, m_slotIcon, m_aniCuvStoptoSpin, m_aniCuvSpinToStop, m_aniCurveIconFade, m_tfBonusFx, m_aniCurveBonusFade);
                }
            }

            m_soundMgr.playSound(SoundMgr.ESound.BGM);
        }

        /// <summary>
        /// 產生整個slot root
        /// </summary>
        private void instantiateSlotRoot()
        {
            GameObject objSlotRoot = Instantiate(m_prefabSlotRoot, transform);

            CSlotRoot slotRoot = objSlotRoot.GetComponent(typeof(CSlotRoot)) as CSlotRoot;
            slotRoot.init();

            m_arySlotColumn = slotRoot.getSlotColumn();
            m_tfBonusFx = slotRoot.getBonusFxTransform();
        }

        /// <summary>
        /// 初始化盤面的icon資料
        /// </summary>
        /// <param name="_iAryInitData">是直9個icon成員，</param>
        public void initSlot(int[][] _iAryInitData)
        {
            // The outer index is the column and the inner array holds that column's rows from top
            // to bottom. A null or wrong-length outer array is ignored.
            if (null != _iAryInitData && m_iSlotColumnLength == _iAryInitData.Length)
            {
                for (int i = 0; i < m_iSlotColumnLength; i++)
                {
                    m_arySlotColumn[i].setInitColumnIcon(_iAryInitData[i]);
                }
            }
        }

        /// <summary>
        /// 開始旋轉slot machine
        /// </summary>
        public void spinSlot()
        {
            // Cleared so that stopSpin does nothing until this spin's results arrive.
            m_bGotServerData = false;

            for (int i = 0; i < m_arySlotColumn.Length; ++i)
            {
                m_arySlotColumn[i].spinSlotRow(m_fSpeedUpTime, m_fRowSpinMinTime);
            }

            m_soundMgr.playSound(SoundMgr.ESound.START, true);
            // This DOTween delayed call ignores time scale. It fires after the same speed-up time
            // the columns use.
            DOVirtual.DelayedCall(m_fSpeedUpTime, onSpeedUpEnd, true);
        }

        /// <summary>
        /// 取得並設定spin的結果
        /// </summary>
        public void setSpinResult(int[][] _iArySpinData, SpinStopCallBack _slotStopCallBack)
        {
            m_slotStopCallback = _slotStopCallBack;

            if ( null != _iArySpinData && m_iSlotColumnLength == _iArySpinData.Length)
            {
                // Counted up one column at a time, just before each column receives its result.
                m_iRunningColumn = 0;
                for (int i  = 0; i < m_iSlotColumnLength; i++)
                {
                    // 現在進行中的column根數
                    m_iRunningColumn++;

                    // Every column reports to the same onSpinStop.
                    m_arySlotColumn[i].setSlotResult(_iArySpinData[i], m_fSpinToStopTime, onSpinStop);
                }

                m_bGotServerData = true;
            }
        }

        /// <summary>
        /// 停止後callback
        /// </summary>
        private void onSpinStop()
        {
            m_iRunningColumn--;
            // Only the stop of the last column acts, and only if a stop callback was given.
            if (0 == m_iRunningColumn && null != m_slotStopCallback)
            {
                m_soundMgr.stopSound(SoundMgr.ESound.START);
                m_soundMgr.playSound(SoundMgr.ESound.STOP);
                // The delay lets the stop sound play before the caller is told. It runs on
                // unscaled time.
                Tween twnCallback = DOVirtual.DelayedCall(m_fSpinStopCallbackDelay, () =>
                {
                    m_slotStopCallback();
                } , true);
            }
        }

        /// <summary>
        /// 停止轉盤
        /// </summary>
        public void stopSpin()
        {
            // Before all results have arrived, a stop request is ignored. After that, each column
            // ends its minimum spin early.
            if (m_bGotServerData)
            {
                for (int i = 0; i < m_iSlotColumnLength; i++)
                {
                    m_arySlotColumn[i].stopSpin();
                }
            }
        }


        public void showRewardIconFX(bool[][] _bAryRewardIconFX, RewardFXEndCallBack _rewardFXEndCallBack)
        {
            m_rewardFXEndCallBack = _rewardFXEndCallBack;

            if (null != _bAryRewardIconFX &&  _bAryRewardIconFX.Length == m_arySlotColumn.Length)
            {
                // One callback is expected from each column, including columns with no flagged
                // cell, which call back immediately.
                m_iFxRunningCount = m_iSlotColumnLength;
                for (int i = 0; i < m_iSlotColumnLength; i++)
                {
                    m_arySlotColumn[i].showRewardFX(_bAryRewardIconFX[i], onRewardIconFXEnd);
                }

                m_soundMgr.playSound(SoundMgr.ESound.WIN, false, false, 0.7f);
            }
            else
            {
                if (0 == m_iFxRunningCount && null != m_rewardFXEndCallBack)
                {
                    m_rewardFXEndCallBack();
                }
            }
        }

        private void onRewardIconFXEnd()
        {
            m_iFxRunningCount--;
            if( 0 == m_iFxRunningCount )
            {
                if (null != m_rewardFXEndCallBack)
                {
                    m_rewardFXEndCallBack();
                }
            }
        }

        /// <summary>
        /// 顯示bonus fx
        /// </summary>
        /// <param name="_bAryBonusFX">盤面的bonus fx結果</param>
        public void showBonusFX(bool[][] _bAryBonusFX, BonusFXEndCallBack _bonusFXEndCallBack)
        {
            m_bonusFXEndCallBack = _bonusFXEndCallBack;

            if (null != _bAryBonusFX && _bAryBonusFX.Length == m_iSlotColumnLength)
            {
                // One callback is expected from each column before the bonus sequence counts as
                // finished.
                m_iFxRunningCount = m_iSlotColumnLength;
                for (int i = 0; i < m_iSlotColumnLength; i++)
                {
                    m_arySlotColumn[i].showBonusFX(_bAryBonusFX[i], onBonusFxShowEnd);
                }

                // BGM is stopped here, and reStartBGM plays it again.
                m_soundMgr.stopSound(SoundMgr.ESound.BGM);
                m_soundMgr.playSound(SoundMgr.ESound.BONUS, true, true, 0.5f);
            }
        }

        private void onBonusFxShowEnd()
        {
            m_iFxRunningCount--;
            if(0 == m_iFxRunningCount)
            {
                if (null != m_bonusFXEndCallBack)
                {
                    m_bonusFXEndCallBack();

                    // The bonus loop is stopped only when a callback was given.
                    m_soundMgr.stopSound(SoundMgr.ESound.BONUS);
                }
            }
        }

        /// <summary>
        /// bonus數值字幕消失
        /// </summary>
        public void resetBonusFX()
        {
            for(int i = 0; i < m_iSlotColumnLength; i++)
            {
                m_arySlotColumn[i].resetBonusFX();
            }
        }

        public void reStartBGM()
        {
            m_soundMgr.playSound(SoundMgr.ESound.BGM);
        }

        private void onSpeedUpEnd()
        {
            if (m_readyToStopCallBack != null)
            {
                m_readyToStopCallBack();
                // Waits the same minimum spin time the columns wait. The run-to-stop notice is
                // scheduled only when a ready-to-stop callback exists.
                Tween twnCallback = DOVirtual.DelayedCall(m_fRowSpinMinTime, onRowSpinMinTimeEnd, true);
            }
        }

 
        private void onRowSpinMinTimeEnd()
        {
            if (m_spinRunToStopCallBack != null)
            {
                m_spinRunToStopCallBack();
            }
        }
    }
}
