/*
 * Implements the slot view for a 3x3 CSlotMachine, a reward-line animation, win and big-win
 * effects and the control panel. It reports back through callbacks supplied by the game. Before a
 * round can be shown, initSlotView, setCGameControlMgr, setWinEffect and setBigWin must all have
 * run. In a round, the panel's start event spins the reels and passes the bet out, and spinSlot
 * sets the result and calls the stop callback when the reels halt. showSlotReward plays the win
 * effects; checkBonus then either starts the bonus effect or moves to showWinEffect, which may
 * play the big win before the reward-end callback runs.
 */
using ISlot;
using UnityEngine;
using Public;
using UnityEngine.Events;

namespace GameService004
{
    public class GameService004_View : MonoBehaviour, ISlotView<CGameService004InitData, CGameService004SpinData, CGameService004RewardData>
    {
        private static int SLOT_ROW = 3;
        private static int SLOT_COLUMN = 3;

        [SerializeField]
        private CSlotMachine m_slotmachine = null;

        [SerializeField]
        private GameObject m_prefabFGAni = null;
        [SerializeField]
        private GameObject m_prefabLineAni = null;
        [SerializeField]
        private Transform m_tfFG = null;
        [SerializeField]
        private CLineSpriteMgr m_lineSpriteMgr = null;

        /// <summary>
        /// These stay null until the loader callbacks or initSlotView set them, and reward display
        /// uses all four.
        /// </summary>
        private CGameControlMgr m_gameCtrlMgr = null;
        private CGameControlWinEffect m_winEffect = null;
        private CGameControlBigWin m_bigWin = null;
        private CRewardLineAni m_rewardLineMgr = null;
                
        // 來自Spin封包的資料
        // 客戶端本地伺服器亂數出來的資料用[本地封包]
        private CGameService004RewardData m_rewardData = null;

        // 回合結束時的Callback
        private PlayerGetBonusCallBack m_bonusCallback = null;
        /// <summary>
        /// Each callback is stored when its phase starts and called later through a null-checked
        /// private handler.
        /// </summary>
        private SpinClickCallback m_spinClickCallback = null;
        private BonusRewardEndCallBack m_bonusRewardEndCallBack = null;

        private SlotSpinStopCallback m_spinStopCallback = null;
        private ShowRewardEndCallback m_showRewardEndCallback = null;

        // 初始ATL機台持有的ATL初始化數值
        public void initSlotView(CGameService004InitData _initData, SpinClickCallback _spinClickCallback)
        {
            m_spinClickCallback = _spinClickCallback;
            // Both animations are instantiated under m_tfFG; the background animation is created
            // last, so it becomes the later sibling.
            instantiateLineAni();
            // Machine callbacks: onReadyToStopSpin turns the stop button on and onSpinRunStop
            // turns it off.
            m_slotmachine.init(3, 3, onReadyToStopSpin, onSpinRunStop);
            // Builds the starting 3 by 3 board from the init data.
            m_slotmachine.initSlot(_initData.getInitData(3, 3));
            instantiateFGAni();
        }

        // 設置大贏分的UI
        public void setBigWin(CGameControlBigWin _bigWinEffect)
        {
            m_bigWin = _bigWinEffect;
        }

        // 設定GameController
        public void setCGameControlMgr(GameObject _goGameControlMgr)
        {
            m_gameCtrlMgr = (CGameControlMgr)_goGameControlMgr.GetComponent(typeof(CGameControlMgr));
            // The panel's start and pause events drive onSpinClick and onStopClick.
            m_gameCtrlMgr.onStartGame.AddListener(onSpinClick);
            m_gameCtrlMgr.onPauseGame.AddListener(onStopClick);
        }    

        // 設置玩家獲得Bonus的Callback方法 當要獲得bonus時會調用的Callback方法
        public void setBonusCallBack(PlayerGetBonusCallBack _playerGetBonusCallBack)
        {
            m_bonusCallback = _playerGetBonusCallBack;
        }

        // 準備下一輪的Spin
        public void setReadyToSpin()
        {
            m_gameCtrlMgr.startWashPoint();
        }

        // 設定ATL系統的贏分UI系統 表演贏分成功計算 當贏得金額後再調用 也會隨著spinStop動畫前隨著改變
        public void setWinEffect(GameObject _goWinEffect)
        {
            m_winEffect = (CGameControlWinEffect)_goWinEffect.GetComponent(typeof(CGameControlWinEffect));
            // The win effect is moved under this view at unit scale.
            m_winEffect.transform.SetParent(transform);
            m_winEffect.transform.localScale = new Vector3(1, 1, 1);
        }
        
        // 轉每個ATL機台滾輪
        public void spinSlot(CGameService004SpinData _spinData, SlotSpinStopCallback _spinStopCallback)
        {
            m_spinStopCallback = _spinStopCallback;
            if (_spinData != null)
            {
                // The raw packet and server totals reach the control manager before the reels
                // receive their result.
                m_gameCtrlMgr.setGameResultInfo(ref _spinData.m_btArySpinData, _spinData.m_iPlayerMoney_Server, _spinData.m_iPlayerWin_Server);
                m_slotmachine.setSpinResult(_spinData.getSlotData(), onSpinStop);
            }
            else
            {
                // With no spin data, the stop callback runs at once, so the game still moves on to
                // the reward step.
                onSpinStop();
            }
        }

        // 表演遊戲結果獎金 (非小遊戲的獎金表演 也有可能沒有獎金拿不到獎金)
        // 當沒有得獎時 showSlotReward 不該被呼叫
        public void showSlotReward(CGameService004RewardData _rewardData, ShowRewardEndCallback _showRewardEndCallback)
        {
            m_showRewardEndCallback = _showRewardEndCallback;
            if (_rewardData != null)
            {
                m_rewardData = _rewardData;
                // On a win, icons, lines and money are shown, and checkBonus is passed as the
                // money effect's end callback.
                if (_rewardData.m_iPlayerWin > 0) {
                    m_slotmachine.showRewardIconFX(_rewardData.getRewardUnits(SLOT_ROW, SLOT_COLUMN), null);
                    m_rewardLineMgr.showRewardLines(_rewardData.getRewardLine());
                    m_winEffect.showEarnMoney((int)(_rewardData.m_iPlayerWin), checkBonus, 2f);
                    m_gameCtrlMgr.setTotalWin((int)(_rewardData.m_iPlayerWin));
                }
                else
                {
                    // A round with no win goes straight to the bonus check.
                    checkBonus();
                }
            }
            else
            {
                // Null reward data ends the reward phase at once.
                doRewardEndCallBack();
            }
        }

        // 檢查是否進入Bonus
        private void checkBonus()
        {
            // The bonus path does not call the reward-end callback here; the round continues
            // through m_bonusCallback instead.
            if (m_rewardData.isEnterBonus())
            {
                // 給予ATL舞台一個要求進行bonus的Action
                m_slotmachine.showBonusFX(m_rewardData.getBonusData(3, 3), doBonusGame);
            }
            else
            {
                showWinEffect();
            }
        }

        // 表演Win的UI(贏分超過投注 XX倍)
        private void showWinEffect()
        {
            // Holds the win amount itself, which must be at least 30 times the bet for the big
            // win. Example: with a bet of 800, a win of 24000 plays it and 23999 does not.
            int iBigWinTimes = (int)m_rewardData.m_iPlayerWin;
            // 沒資料或贏分沒到大贏分表演
            if (iBigWinTimes < m_gameCtrlMgr._iBetMoney * 30)
            {
                doRewardEndCallBack();
            }
            else
            {
                m_bigWin.showBigWinMoney((int)iBigWinTimes, m_gameCtrlMgr._iBetMoney, doRewardEndCallBack);
                // 發送分享訊息
                m_gameCtrlMgr.readyShareMessage();
            }
        }

        // 小遊戲獎金表演(贏得獎金XXX)
        public void showBonusReward(int _iBonusReward, BonusRewardEndCallBack _bonusRewardEndCallBack)
        {            
            m_bonusRewardEndCallBack = _bonusRewardEndCallBack;
            // The bonus amount is set as the total win; the control manager's win money is then
            // compared with 30 times the bet.
            m_gameCtrlMgr.setTotalWin(_iBonusReward);           
            m_slotmachine.reStartBGM();
            // Music restarts and the bonus effect is cleared before any big-win display.
            m_slotmachine.resetBonusFX();
            // 沒資料或贏分沒到大贏分表演
            if (m_gameCtrlMgr.iWinMoney < m_gameCtrlMgr._iBetMoney * 30)
            {
                doBonusRewardEndCallBack();
            }
            else
            {
                m_bigWin.showBigWinMoney(m_gameCtrlMgr.iWinMoney, m_gameCtrlMgr._iBetMoney, doBonusRewardEndCallBack);
                // 發送分享訊息
                m_gameCtrlMgr.readyShareMessage();
            }
        }

        // GameController內的Spin按鈕傳出來的Callback
        private void onSpinClick()
        {
            // Before initSlotView stores the callback, the start event does nothing.
            if (m_spinClickCallback != null)
            {
                // The reels start spinning locally before the bet is passed out, so they spin
                // while the server result is awaited.
                m_slotmachine.spinSlot();
                m_spinClickCallback(m_gameCtrlMgr._iBetMoney);
            }
        }

        // GameController內的Stop按鈕傳出來的Callback
        private void onStopClick()
        {
            m_slotmachine.stopSpin();
        }

        // Slot系統提早要求stop
        private void onReadyToStopSpin()
        {            
            m_gameCtrlMgr.switchStopBtn(true);
        }

        // 將表演畫面更新為沒有遊戲在玩
        // 被調用時 UI上可點選按鈕會是Start Spin Button
        private void onSpinRunStop()
        {            
            m_gameCtrlMgr.switchStopBtn(false);
        }

        // Slot滾輪畫面停止
        private void onSpinStop()
        {
            if (m_spinStopCallback != null)
            {
                // 讓slot系統繼續表演獎金結算表演
                m_spinStopCallback();
            }
        }

        // 得到要進行Bonus的Callback
        private void doBonusGame()
        {
            if (m_bonusCallback != null)
            {
                // 讓slot系統繼續表演獎金結算表演
                m_bonusCallback();
            }
        }

        // 結束獎金表演
        private void doRewardEndCallBack()
        {
            if (m_showRewardEndCallback != null)
            {
                m_showRewardEndCallback();
            }
        }

        // 結束小遊戲獎金表演
        private void doBonusRewardEndCallBack()
        {
            if (m_bonusRewardEndCallBack != null)
            {
                m_bonusRewardEndCallBack();
            }
        }

        // 設定FG背景的UI
        private void instantiateFGAni()
        {
            GameObject go = Instantiate(m_prefabFGAni, m_tfFG);
            RectTransform tf = (RectTransform)go.GetComponent(typeof(RectTransform));
            // The background animation is centered in m_tfFG at unit scale.
            tf.localPosition = Vector3.zero;
            tf.localScale = Vector3.one;
        }

        // 初始化得獎線表演UI
        private void instantiateLineAni()
        {
            GameObject go = Instantiate(m_prefabLineAni, m_tfFG);
            m_rewardLineMgr = (CRewardLineAni)go.GetComponent(typeof(CRewardLineAni));
            m_rewardLineMgr.init(m_lineSpriteMgr);
        }
    }
}
