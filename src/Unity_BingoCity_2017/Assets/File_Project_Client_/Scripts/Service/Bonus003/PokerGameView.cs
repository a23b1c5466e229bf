/*
 * Presents the card-guessing round and reports back to PokerGame. Each Show method stores one
 * callback in m_CallBack and plays its animation, and doCallback fires whichever callback is
 * current when that animation, sound or delay ends, so only one sequence can be pending at a time.
 * Two DelayTimer components split the work: m_autoPlayTimer counts down to an automatic random
 * guess, and m_GameTimer holds short pauses between animations. Clicks and automatic guesses both
 * reach OnSelectBet through the buttons' onClick listeners, which lock the buttons and call
 * PokerGame.onSelectBet. Opening and closing help pauses sounds and the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UTimer;
using UITools;

namespace Bonus03
{
    /// <summary>
    /// 撲克牌遊戲的View界面
    /// 初始化、資料更新顯示，
    /// </summary>
    public class PokerGameView : MonoBehaviour, Public.IBonusTimer
    {

        //物件記錄區=============================


        public enum EImage
        {
            ODDS_VALUE,             //倍率數值
            COUNT
        }

        public enum EText
        {
            BIG7,                   //大練二六的七
            SCORE_VALUE,            //玩家分數數值
            COUNT
        }

        private PokerGame m_PokerGame;

        private DelayTimer m_GameTimer;

        public enum EButton
        {
            BIG,
            SMILL,
            COUNT
        }

        //回傳的介面參數
        public delegate void ViewCallBack();
        //=================================================

        //遊戲主區Canvas===============================================
        [SerializeField, Header("物件記錄區")]
        private Canvas[] m_canvAryGame;
        //自動遊玩用Canvas
        [SerializeField]
        private Canvas m_canvAutoPanel;

        //顯示文字========================================
        //bet/score
        [SerializeField]
        private UIModifiedCharGenerator m_uiMCGBetScore;
        //===============================================

        //按鍵設置三大 and 小
        [SerializeField]
        private Button[] m_aryBtnSet;
        [SerializeField]
        private GameObject[] m_aryBtnShine;
        [SerializeField]
        private GameObject[] m_aryBtnSelected;
        //牌堆控制
        [SerializeField]
        private CShowCard m_showCard;
        //撲克牌製作類
        [SerializeField]
        private CPokerSprite m_pokerSprite;
        //倍數控制
        [SerializeField]
        private COddsBar m_OddsBar;
        //獲獎特效
        [SerializeField]
        private CWin m_winAni;
        //洗分效果
        [SerializeField]
        private CWashScore m_washScore;

        [SerializeField]
        private BonusSoundMgr m_SoundMgr;

        //回傳訊息用
        private ViewCallBack m_CallBack;
        //自動進行遊戲用物件
        private DelayTimer m_autoPlayTimer;
        //暫停時間重算判定
        private bool m_bReCountTimer;
        //自動遊戲用判定
        private bool m_bAutoPlay;

        //新手教學
        [SerializeField]
        private Public.BonusHelp m_bonusHelp03;
        [SerializeField]
        private Button m_btnHelp;

        [SerializeField]
        private EventTrigger m_eventTriggerSkipWait;
        //設定遊戲主鏡頭是否為正交投影
        private Camera m_GameCamera;
        /// <summary>
        /// Holds the orthographic flag the camera had before setCanvasCamera forced it on;
        /// undoCameraSetting puts it back.
        /// </summary>
        private bool m_bGameCameraOrthoGraphic;
        /// <summary>
        /// 刪除相關點擊事件與監聽器
        /// </summary>
        private void OnDestroy()
        {
            // Removes the two listeners Init added; indices 0 and 1 match EButton.BIG and
            // EButton.SMILL.
            m_aryBtnSet[0].onClick.RemoveAllListeners();
            m_aryBtnSet[1].onClick.RemoveAllListeners();
        }

        //設定畫布鏡頭
        public void setCanvasCamera(Camera _camGameCamera)
        {
            m_GameCamera = _camGameCamera;
            m_bGameCameraOrthoGraphic = _camGameCamera.orthographic;
            //設定大廳主鏡頭為正交鏡頭
            _camGameCamera.orthographic = true;

            for (int i = 0; i < m_canvAryGame.Length; i++)
            {
                m_canvAryGame[i].worldCamera = _camGameCamera;
            }
            m_canvAutoPanel.worldCamera = _camGameCamera;
        }

        //遊戲結束後把鏡頭orthographic調回去
        public void undoCameraSetting()
        {
            // Does nothing if setCanvasCamera never ran.
            if (m_GameCamera != null)
            {
                m_GameCamera.orthographic = m_bGameCameraOrthoGraphic;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init( int _iInitScore,PokerGame _PokerGame,UnityAction _uaHelpCLoseCallback)
        {

            m_PokerGame = _PokerGame;
            m_bonusHelp03.init(m_btnHelp, this);
            //添加遊戲用TIMER
            m_autoPlayTimer = DelayTimer.AddTimerComponent(gameObject);

            //初始化牌面生成器
            m_showCard.init(m_pokerSprite);
            m_OddsBar.init();
            m_winAni.init();
            //設定分數歸0
            m_washScore.setInitScore(0);
           
            // A second DelayTimer, separate from m_autoPlayTimer, so cancelling the auto-bet
            // countdown never drops an animation pause.
            m_GameTimer = gameObject.AddComponent(typeof(DelayTimer)) as DelayTimer;
            // The skip trigger stays off until ShowTotalWon's win-score animation completes, so
            // the skip is not offered earlier.
            m_eventTriggerSkipWait.enabled = false;
            //初始化按鍵
            m_aryBtnSet[0].onClick.AddListener(
            delegate
            {
                OnSelectBet(EButton.BIG);
            }
            );
            m_aryBtnSet[1].onClick.AddListener(
                delegate
                {
                    OnSelectBet(EButton.SMILL);
                }
                );

            // Buttons start locked and open after the opening 7s animation; the timers must
            // already exist because showAutoMod reads m_autoPlayTimer.
            setSelectButtonEnable(false);
            showBtnShine(false);
            //關閉自動模式圖層
            showAutoMod(false);
            //初始化顯示下注值
            m_uiMCGBetScore.ShowWords(_iInitScore.ToString("N0"));

            m_bonusHelp03.openOnGameReady(_uaHelpCLoseCallback);
        }

        /// <summary>
        /// 開關自動遊玩畫面
        /// </summary>
        public void showAutoMod(bool _bAutoON)
        {
            m_canvAutoPanel.enabled = _bAutoON;
            // Only turning auto mode off touches the countdown, and only a running one: it
            // restarts at the full 6 seconds, and the shine is switched off and on so it restarts
            // too.
            if (_bAutoON==false)
            {
                //若取消自動遊玩則啟動自動遊玩倒數
                if (m_autoPlayTimer.bTimerActive)
                {
                    showBtnShine(false);
                    m_autoPlayTimer.CancelDelay();
                    m_autoPlayTimer.DelayTimeToDo(6, autoBet);
                    showBtnShine(true);
                }
            }
        }


        /// <summary>
        /// 設置是否可以按下選擇按鍵
        /// </summary>
        public void setSelectButtonEnable(bool _bEnable)
        {
            SetBtnEnable(EButton.BIG, _bEnable);
            SetBtnEnable(EButton.SMILL, _bEnable);
            // Disabling does not cancel a pending countdown; OnSelectBet does that. When enabling,
            // auto mode guesses again after 1 second, otherwise the player gets 6 seconds with the
            // shine on.
            if (_bEnable)
            {
                if (m_bAutoPlay)
                {
                    m_autoPlayTimer.DelayTimeToDo(1, autoBet);
                }
                else
                {
                    m_autoPlayTimer.DelayTimeToDo(6, autoBet);
                    showBtnShine(true);
                }
            }
        }

        /// <summary>
        /// 設定指定按鍵是否啟用
        /// </summary>
        public void SetBtnEnable(EButton _eBtnIndex, bool _bEnable)
        {
            m_aryBtnSet[(int)_eBtnIndex].interactable = _bEnable;
            // Enabling also clears the selected marker set by OnSelectBet; disabling leaves it, so
            // the chosen button stays marked during the reveal.
            if (_bEnable)
            {
                m_aryBtnSelected[(int)_eBtnIndex].SetActive(false);
                m_aryBtnSet[(int)_eBtnIndex].enabled = false;
                //強制刷新前端表現
                m_aryBtnSet[(int)_eBtnIndex].enabled = true;
            }
        }

        /// <summary>
        /// 自動選擇
        /// </summary>
        private void autoBet()
        {
            m_bAutoPlay = true;
            showAutoMod(true);

            // With int bounds, Random.Range returns 0 or 1, so each side is picked half the time.
            if (Random.Range(0, 2)==0)
            {
                autoSelectBet(EButton.SMILL);
            }
            else
            {
                autoSelectBet(EButton.BIG);
            }
        }

        /// <summary>
        /// 顯示或取消按鈕光暈
        /// </summary>
        public void showBtnShine(bool _bShow)
        {
            // If the shine is already in the requested state, it is first flipped the other way,
            // so the objects always go through a deactivate and activate cycle. Only index 0 is
            // checked.
            if (_bShow==m_aryBtnShine[0].activeSelf)
            {
                m_aryBtnShine[0].SetActive(!_bShow);
                m_aryBtnShine[1].SetActive(!_bShow);
            }
            m_aryBtnShine[0].SetActive(_bShow);
            m_aryBtnShine[1].SetActive(_bShow);
        }

        /// <summary>
        /// 一開始亮出 7 的動畫
        /// </summary>
        public void Show7(ViewCallBack _CallBack,int _iBet)
        {
            m_CallBack = _CallBack;

            // Four 7s are drawn one after another: spades, hearts, diamonds, clubs. Each draw's
            // end callback adds the card to the shown pile with no delay and starts the next draw,
            // and the fourth ends in On7ShowOver.
            m_showCard.playStart(() =>
            {
                m_SoundMgr.playSound("ngDeal", false, false, 1);
                m_showCard.playDrawCard(new SPokerCard(ECardSuit.SPADES, 7),
                   () =>
                   {
                       m_showCard.addCardToShowed(null, 0f);

                       m_SoundMgr.playSound("ngDeal", false, false, 1);
                       m_showCard.playDrawCard(new SPokerCard(ECardSuit.HEARTS, 7),
                     () =>
                     {
                         m_showCard.addCardToShowed(null, 0f);

                         m_SoundMgr.playSound("ngDeal", false, false, 1);
                         m_showCard.playDrawCard(new SPokerCard(ECardSuit.DIAMONDS, 7),
                       () =>
                       {
                           m_showCard.addCardToShowed(null, 0f);

                           m_SoundMgr.playSound("ngDeal", false, false, 1);
                           m_showCard.playDrawCard(new SPokerCard(ECardSuit.CLUBS, 7),
                              () =>
                              {
                                  m_showCard.addCardToShowed(null, 0f);
                                      //結束階段，下方兩按鍵均可按下,進入可猜的倒數階段
                                      On7ShowOver(_iBet);
                              }
                              ,true);

                       }
                          ,true);

                     }
                        , true);

                   }
                  , true);
            }
            );
        }

        //顯示7完成
        private void On7ShowOver(int _iBet)
        {
            // Opens the buttons and starts the guess countdown, passes the bet to m_washScore,
            // then fires the callback stored by Show7.
            setSelectButtonEnable(true);
            showBtnShine(true);
            m_washScore.washScore(_iBet, null);
            doCallback();
        }

        /// <summary>
        /// 顯示抽中卡片動畫
        /// 將中的部份移除~不中則將卡片翻開後移除
        /// </summary>
        public void ShowCardAni(SPokerCard _sCardInfo, ViewCallBack _CallBack, bool _bWin = true)
        {
            m_SoundMgr.playSound("ngDeal", false, false, 1);
            m_CallBack = _CallBack;
            // _bWin is passed on to the card pile; PokerGame sends false for the final losing
            // draw.
            m_showCard.playDrawCard(_sCardInfo,OnDrawCardEnd,_bWin);
        }

        //亮牌動畫結束
        private void OnDrawCardEnd()
        {
            m_GameTimer.DelayTimeToDo(0.3f, doCallback);
        }

        //中的強鎮SHOW END
        public void ShowAddCardToShowed(ViewCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            m_showCard.addCardToShowed(doCallback, 0.5f);
        }


        public void ShowMaxOdds(ViewCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            // A one-second pause before the round-ending callback.
            m_GameTimer.DelayTimeToDo(1, doCallback);
        }

        /// <summary>
        /// 顯示倍數提升
        /// </summary>
        public void ShowOddsUp(int _iTargetScore,ViewCallBack _CallBack)
        {
            m_SoundMgr.playSound("ngCollect", false, false, 1);
            m_CallBack = _CallBack;
            // The callback fires when the odds bar finishes; the score update runs alongside it
            // with no callback of its own.
            m_OddsBar.oddsUp(doCallback);
            m_washScore.washScore(_iTargetScore, null);
        }

        public void ShowGameOver(ViewCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            doCallback();
        }

        /// <summary>
        /// 顯示WIn
        /// </summary>
        public void ShowTotalWon(int _iTotalWin, ViewCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            m_SoundMgr.playSound("ngWin", false, false, 1);
            m_SoundMgr.stopBGM();
            // _fWaitTime first holds the start time, then the remaining length of the win sound.
            // For example, a 5-second sound with a 3.2-second score animation leaves 1.8 seconds
            // before the callback.
            float _fWaitTime = Time.time;
            m_winAni.playWinScore(_iTotalWin, delegate
            {
                m_eventTriggerSkipWait.enabled = true;
                _fWaitTime = m_SoundMgr.getSoundLength("ngWin") - (Time.time- _fWaitTime);
                m_GameTimer.DelayTimeToDo(_fWaitTime, doCallback);
            });
        }

        /// <summary>
        /// 略過
        /// </summary>
        public void skipEndGameWait()
        {
            m_eventTriggerSkipWait.enabled = false;
            m_SoundMgr.stopSound("ngWin");
            // Only a pending delay is cancelled and replaced by an immediate callback; if none is
            // pending, nothing more happens, so the callback is not fired twice.
            if (m_GameTimer.bTimerActive)
            {
                m_GameTimer.CancelDelay();
                doCallback();
            }
        }

        //自動觸發選牌按鍵
        public void autoSelectBet(EButton _eBtn)
        {
            // Sends a submit event through the EventSystem, so the button's own handling invokes
            // the onClick listener from Init and the guess follows the same path as a click.
            ExecuteEvents.Execute(m_aryBtnSet[(int)_eBtn].gameObject,
                                 new PointerEventData(EventSystem.current),
                                 ExecuteEvents.submitHandler);
        }

        //選擇猜大小
        public void OnSelectBet(EButton _eBtn)
        {
            //玩家已按下開始猜牌，中斷自動猜牌倒數
            m_autoPlayTimer.CancelDelay();

            // Both buttons are locked and the shine hidden before PokerGame draws, so no second
            // guess can arrive during the reveal.
            m_SoundMgr.playSound("ngSelect", false, false, 1);
            if (_eBtn== EButton.SMILL)
            {
                //按小
                m_aryBtnSelected[1].SetActive(true);
                SetBtnEnable(EButton.BIG, false);
                SetBtnEnable(EButton.SMILL, false);
                showBtnShine(false);
                m_PokerGame.onSelectBet(EBetType.SMILL);
            }
            else
            {
                //按大
                m_aryBtnSelected[0].SetActive(true);
                SetBtnEnable(EButton.SMILL, false);
                SetBtnEnable(EButton.BIG, false);
                showBtnShine(false);
                m_PokerGame.onSelectBet(EBetType.BIG);
            }

        }
        /// <summary>
        /// 取消自動模式
        /// </summary>
        public void onCancelAutoMod()
        {
            m_bAutoPlay = false;
            // Clearing the flag first means the next setSelectButtonEnable(true) waits the full 6
            // seconds.
            showAutoMod(false);
        }

        /// <summary>
        /// Fires whatever callback the last Show method stored; does nothing when none is set.
        /// </summary>
        private void doCallback()
        {
            if (m_CallBack!=null)
            {
                m_CallBack();
            }
        }

        
        /// <summary>
        /// 按下HELP之後觸發
        /// </summary>
        public void onHelpClose()
        {
            m_SoundMgr.unPauseAllSound();
            // A countdown paused by onHelpOpen restarts at the full 6 seconds, not the time that
            // was left.
            if (m_bReCountTimer)
            {
                m_autoPlayTimer.DelayTimeToDo(6, autoBet);
                showBtnShine(true);
                m_bReCountTimer = false;
            }
        }

        public void onHelpOpen()
        {
            m_SoundMgr.pauseAllSound();
            // Only a running countdown is cancelled and flagged, so closing help never starts one
            // that was not pending.
            if (m_autoPlayTimer.bTimerActive)
            {
                m_bReCountTimer = true;
                m_autoPlayTimer.CancelDelay();
            }
        }
    }
}
