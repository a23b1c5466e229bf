/*
 * Drives the slot screen through a spin cycle for a caller that passes callbacks at each step. The
 * start button sends the left and right bets to the spin-click callback and starts the reels.
 * spinSlot hands the decoded result to the reels, whose stop fires the stop callback.
 * showSlotReward runs icon effects, lines and the win amount together. When both counted
 * completions arrive, it either plays the bonus effects and reports the bonus, or shows a big win
 * before ending the reward step. The game control, win effect and big-win objects must be set
 * before they are used.
 */
using DG.Tweening;
using UnityEngine;
using Public;

namespace GameService029
{
    public class GameService029_View : MonoBehaviour, ISlot.ISlotView<CGameService029InitData, CGameService029SpinData, CGameService029RewardData>
    {
        /// <summary>
        /// Board size passed to every column-row conversion of the init, spin and reward data.
        /// </summary>
        static private int SLOT_COLUMN = 5;
        static private int SLOT_ROW = 3;

        private UIGameControlDoubleBetting m_GameControl;
        private CGameControlWinEffect m_winEffect;
        private CGameControlBigWin m_bigWinEffect;

        [SerializeField]
        private CSlotMachine m_SlotMachine;

        [SerializeField]
        private GameObject m_prefabBetBtns;

        [SerializeField]
        private Transform m_tfWinEffect;

        //--S流程所需的變數
        private ISlot.SlotSpinStopCallback m_spinStopCallback;
        private ISlot.SpinClickCallback m_spinClickCallback;

        private ISlot.PlayerGetBonusCallBack m_playerGetBonusCallBack;

        private CGameService029SpinData m_spinData;
        private CGameService029RewardData m_rewardData;

        private ISlot.ShowRewardEndCallback m_showRewardEndCallback;
        private ISlot.BonusRewardEndCallBack m_bonusRewardEndCallBack;
        /// <summary>
        /// Counts outstanding completions in the reward step; doCheckBonus proceeds only when this
        /// reaches zero.
        /// </summary>
        private int m_iActionCount = 0;
        //--E流程所需的變數

        [SerializeField]
        private SoundMgr m_soundMgr;

        #region 方法1-初始化Slot

        /// <summary>
        /// 初始化slot
        /// </summary>
        /// <param name="_initData"></param>
        public void initSlotView(CGameService029InitData _initData, ISlot.SpinClickCallback _spinClickCallback)
        {
            m_spinClickCallback = _spinClickCallback;

            // Without init data the board is left as is, but the BGM still starts.
            if (_initData != null)
            {
                //1.依盤面資料初始化盤面
                m_SlotMachine.initSlot(_initData.getInitColumnRowData(SLOT_COLUMN, SLOT_ROW), _initData.m_iAryLinkRule, m_soundMgr);
            }

            //播放BGM
            m_soundMgr.playBGM();
        }

        #endregion

        #region 方法2-拉霸旋轉(向服務器發送spin)

        /// <summary>
        /// spin slot
        /// </summary>
        public void spinSlot(CGameService029SpinData _spinData, ISlot.SlotSpinStopCallback _spinStopCallback)
        {
            m_spinStopCallback = _spinStopCallback;
            m_spinData = _spinData;

            //設定Spin的停輪結果
            if (m_spinData != null)
            {
                m_GameControl.setGameResultInfo(ref m_spinData.m_btArySpinData, m_spinData.m_iPlayerMoney_Server, m_spinData.m_iPlayerWin_Server);
                // The game control and the reels both get the result; the reels call onSpinStop
                // when they stop.
                m_SlotMachine.setSpinResult(_spinData.getSpinColumnRowData(SLOT_COLUMN, SLOT_ROW), 
                    _spinData.getForecastFXData(SLOT_COLUMN, SLOT_ROW), _spinData.m_bMiddleExtend, onSpinStop);
            }
            else
            {
                // A null result ends the spin at once, so the stop callback still fires.
                onSpinStop();
            }
        }

        #endregion

        #region 方法3-顯示Slot Win
        /// <summary>
        /// 顯示Reward
        /// </summary>
        /// <param name="_rewardData">獎勵資料</param>
        public void showSlotReward(CGameService029RewardData _rewardData, ISlot.ShowRewardEndCallback _showRewardEndCallback)
        {
            m_showRewardEndCallback = _showRewardEndCallback;

            if (_rewardData != null)
            {
                m_rewardData = _rewardData;

                // Two completions are expected, because both the icon effect and the win-amount
                // display call doCheckBonus; the line display reports nothing.
                m_iActionCount = 2;

                //顯示Icon中獎
                m_SlotMachine.showRewardIconFX(_rewardData.getRewardIcon(SLOT_COLUMN, SLOT_ROW),
                    doCheckBonus);

                //顯示線中獎
                m_SlotMachine.showLine(_rewardData.getRewardLines());

                //顯示中獎金額
                m_winEffect.showEarnMoney(_rewardData.m_iTotalReward, doCheckBonus, 2f);

                //獎金累計額度
                m_GameControl.setTotalWin(_rewardData.m_iTotalReward);
            }
            else
            {
                // With no reward the machine goes straight back to wash points, and the reward-end
                // callback is not called on this path.
                resetSlotGame();
            }
        }
        #endregion

        #region 方法4-顯示Bonus獎勵
        /// <summary>
        /// 將Bonus獎勵展示出來
        /// </summary>
        /// <param name="_iBonusReward"></param>
        /// <param name="_bonusRewardEndCallBack"></param>
        public void showBonusReward(int _iBonusReward, ISlot.BonusRewardEndCallBack _bonusRewardEndCallBack)
        {
            m_bonusRewardEndCallBack = _bonusRewardEndCallBack;

            m_soundMgr.playBGM();

            // The bonus amount goes to the total-win display, but the big-win check and amount use
            // the reward data from the last showSlotReward, which must have been non-null.
            m_GameControl.setTotalWin(_iBonusReward);

            if (m_rewardData.isBigWin())
            {
                // The bet here comes from the game control, whereas checkBigWin uses the reward
                // data's total bet.
                m_bigWinEffect.showBigWinMoney(m_rewardData.m_iTotalReward, m_GameControl._iBetMoney, doBonusRewardEndCallback);
                m_GameControl.readyShareMessage();
            }
            else
            {
                doBonusRewardEndCallback();
            }
        }

        #endregion

        #region 方法5-設定Bonus呼叫
        /// <summary>
        /// 設定Bonus呼叫
        /// </summary>
        /// <param name="_playerGetBonusCallBack"></param>
        public void setBonusCallBack(ISlot.PlayerGetBonusCallBack _playerGetBonusCallBack)
        {
            m_playerGetBonusCallBack = _playerGetBonusCallBack;
        }
        #endregion

        #region 方法x-回到遊戲
        /// <summary>
        /// 重設Slot
        /// </summary>
        public void setReadyToSpin()
        {
            
            m_GameControl.startWashPoint();
        }
        #endregion

        #region 方法y-註冊UIGameControl事件
        /// <summary>
        /// 註冊以及初始化UIGameControl事件
        /// </summary>
        public void setCGameControlMgr(GameObject _gameControlMgr)
        {
            m_GameControl = _gameControlMgr.GetComponent(typeof(UIGameControlDoubleBetting)) as UIGameControlDoubleBetting;
            // Subscribes onSpinClick to the start button; calling this again adds another
            // listener.
            m_GameControl.onStartGame.AddListener(onSpinClick);

            setBetButtonSprite();
        }
        #endregion

        #region 方法z'-設定WinEffect物件
        public void setWinEffect(GameObject _goWinEffect)
        {
            m_winEffect = _goWinEffect.GetComponent(typeof(CGameControlWinEffect)) as CGameControlWinEffect;
            m_winEffect.transform.SetParent(m_tfWinEffect);
            m_winEffect.transform.localScale = Vector3.one;
            m_winEffect.transform.localPosition = Vector3.one;
        }
        #endregion

        public void setBigWin(CGameControlBigWin _bigWinEffect)
        {
            m_bigWinEffect = _bigWinEffect;
        }

        #region Old_S
        #region 方法 - slot內部spin按鈕的callback
        /// <summary>
        /// 顯示金錢區的按鈕按下時
        /// </summary>
        private void onSpinClick()
        {
            if (m_spinClickCallback != null)
            {//spin按鈕的下注
                // Bets are sent as a two-element array, left then right, before the reels start.
                m_spinClickCallback(new int[] {m_GameControl._iLeft,m_GameControl._iRight});

                //拉霸開始
                m_SlotMachine.spinSlot();

                m_soundMgr.playSound("ngStart", false, false, 1f);
                // The roll sound is saved and looping, so SoundMgr keeps its player for a later
                // stop or pause.
                m_soundMgr.playSound("ngRoll", true, true, 1f);
            }
        }

        /// <summary>
        /// 拉霸機滾動結束時去spin step
        /// </summary>
        private void onSpinStop()
        {
            if (m_spinStopCallback != null)
            {
                m_spinStopCallback();
            }
        }
        #endregion

        #region 方法 - reward step 結束時回到spin step
        /// <summary>
        /// Reward結束時回到spin step
        /// </summary>
        private void doCheckBonus()
        {            
            m_iActionCount--;
            if (m_iActionCount == 0)
            {
                // Bonus takes priority: when the spin enters bonus, the big-win check is skipped
                // and the bonus FX completion reports to the main program instead.
                if (m_spinData != null && m_spinData.bEnterBonus)
                {
                    m_SlotMachine.showBonusFX(m_spinData.getBonusFxData(SLOT_COLUMN, SLOT_ROW),
                        doGetBonusCallBack);
                }
                else
                {
                    checkBigWin();
                }
            }
        }

        private void checkBigWin()
        {
            if (m_rewardData.isBigWin())
            {
                // A big win shows the reward total against the spin's total bet and ends the
                // reward step when its display finishes; otherwise the step ends right away.
                m_bigWinEffect.showBigWinMoney(m_rewardData.m_iTotalReward, m_rewardData.m_iTotalBet, doRewardEndCallback);
                m_GameControl.readyShareMessage();
            }
            else
            {
                doRewardEndCallback();
            }
        }

        /// <summary>
        /// 重設game spin step
        /// </summary>
        private void resetSlotGame()
        {
            
            // Same action as setReadyToSpin: restarts wash points on the game control.
            m_GameControl.startWashPoint();
        }

        /// <summary>
        /// 將sppinStopCallback送出
        /// </summary>
        private void doRewardEndCallback()
        {
            if (m_showRewardEndCallback != null)
            {
                m_showRewardEndCallback();
            }
        }
        
        private void doBonusRewardEndCallback()
        {
            if (m_bonusRewardEndCallBack != null)
            {
                m_bonusRewardEndCallBack();
            }
        }
        #endregion

        #region 方法 - 取得Bonus回應
        /// <summary>
        /// 跟主程式回報已播完FX
        /// </summary>
        private void doGetBonusCallBack()
        {
            if (m_playerGetBonusCallBack != null)
            {
                m_playerGetBonusCallBack();
            }
        }
        #endregion
        #endregion

        #region 方法 - 下面下注按鈕的sprite2用
        /// <summary>
        /// 按鈕sprite
        /// </summary>
        private void setBetButtonSprite()
        {
            m_GameControl.setDoubleBet(m_prefabBetBtns);
        }
        #endregion  
    }
}
