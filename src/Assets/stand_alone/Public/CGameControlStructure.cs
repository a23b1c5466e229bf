/*
 * Runs the shared round flow for every game built on it, with subclasses supplying the buttons,
 * win display and end-of-round behaviour through abstract methods. ActionStart marks the round
 * PLAYING, takes the bet from the player's money and starts the task countdown. When the spin
 * ends, startWashPoint plays a 0.4 s flash tween and then a 0.75 s count-down tween that moves the
 * win into the player's money, and a server score check follows. Queued messages in a static list
 * are then shown one at a time, and setControlStateInit resets the state, uses up one free spin
 * and calls runControlEnd. Static helpers reach the live instance through a static reference that
 * Awake sets and OnDestroy clears.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using AcTween;
using UITools;
using Public.RecordStatus;

namespace Public
{
    /// <summary>
    /// 所有遊戲間都會使用的遊戲流程控制層。
    /// </summary>
    public abstract class CGameControlStructure : MonoBehaviour
    {
        /// <summary>
        /// 儲存等待遊戲回合結束後才要顯示的訊息
        /// </summary>
        private struct WaitWork
        {
            /// <summary>
            /// 顯示的內容
            /// </summary>
            public string m_sValue;
            /// <summary>
            /// 訊息顯示方式
            /// </summary>
            public EDisplayType m_eDisplayType;
            /// <summary>
            /// 是否離開遊戲
            /// </summary>
            public EExitType m_eExitType;
            /// <summary>
            /// 如果是播放ANIMATION, 播放完成後要進行的CALLBACK
            /// </summary>
            public DlgInfo.delegateOnEndBundleLoad m_onendbundleload;

            /// <summary>
            /// Stores the four values as given, with no checks. A BUNDLE entry with a null or empty
            /// sValue therefore makes showAnimation wait three seconds instead of opening a bundle.
            /// </summary>
            public WaitWork(EDisplayType eDisplayType, EExitType eExitType, string sValue, DlgInfo.delegateOnEndBundleLoad onendbundleload)
            {
                m_sValue = sValue;
                m_eDisplayType = eDisplayType;
                m_eExitType = eExitType;
                m_onendbundleload = onendbundleload;
            }
        }

        /// <summary>
        /// 控制服務器訊息顯示方式
        /// </summary>
        public enum EDisplayType
        {
            /// <summary>
            /// runShowMessage sends MASSAGE entries to showMassage, which shows a one-button
            /// message box, and BUNDLE entries to showAnimation.
            /// </summary>
            MASSAGE,
            BUNDLE
        }
        
        /// <summary>
        /// 訊息控制方式
        /// </summary>
        public enum EExitType
        {
            /// <summary>
            /// 訊息顯示完畢後: 不離開遊戲.
            /// </summary>
            NOT_EXIT,
            /// <summary>
            /// 訊息顯示完畢後: 離開遊戲
            /// </summary>
            EXIT
        }
        
        /// <summary>
        /// 整體遊戲的狀態
        /// </summary>
        public enum GameState
        {
            /// <summary>
            /// 未在遊戲進行中
            /// </summary>
            NO_ACTION,
            /// <summary>
            /// 遊戲進行中
            /// </summary>
            PLAYING
        }

        public enum EStopState
        {
            STOP,
            CAN_STOP,
        }

        /// <summary>
        /// Stays null in this class; Awake passes it unchanged to the CScoreCorrection constructor.
        /// </summary>
        private CGameTimeTest m_gameTest = null;
        /// <summary>
        /// Created in Awake. ActionStart clears its result bytes each round, setGameResultInfo
        /// fills them from the server, startWashPoint gives it the win, and completeBrushMoney asks
        /// it to check the final score.
        /// </summary>
        private CScoreCorrection m_scorecorrection = null;
        /// <summary>
        /// 立即停止SPIN按鈕的啟用控制
        /// </summary>
        public abstract void setStopSpin();

        /// <summary>
        /// 啟動AUTO SPIN
        /// </summary>
        public abstract void startAutoSpin();

        /// <summary>
        /// 是否開啟了自動SPIN
        /// </summary>
        protected bool m_bAutoSpin = false;

        /// <summary>
        /// Set by a press on an interactable button in onBtnLongPress and cleared on release. While
        /// it is true, Update invokes the long-press action once per frame.
        /// </summary>
        protected bool m_bLongPress = false;

        /// <summary>
        /// SPIN開始後打開立即停止SPIN按鈕
        /// </summary>
        public abstract void switchStopBtn(bool flag);

        /// <summary>
        /// 整局遊戲線上總贏分
        /// </summary>
        public abstract void setTotalWin(int money);

        /// <summary>
        /// Becomes PLAYING in ActionStart and NO_ACTION in setControlStateInit. Queued messages
        /// start at once only in NO_ACTION, and blackboard requests are ignored in any other state.
        /// </summary>
        [HideInInspector]
        private GameState m_stateGameState = GameState.NO_ACTION;

        /// <summary>
        /// 整個遊戲的流程控制層狀態。(設置為LOBBY遊戲)
        /// </summary>
        public GameState _stateGameState
        {
            get { return m_stateGameState; }
            set { m_stateGameState = value; }
        }

        /// <summary>
        /// 階段遊戲結束後每個遊戲自行定義要做的事情
        /// </summary>
        public abstract void setGameState(bool bRunning);

        /// <summary>
        /// 階段遊戲處於SPIN時的控制方式
        /// </summary>
        public abstract void setSpinGameState(bool bRunning);

        /// <summary>
        /// 階段遊戲處於BET調整時的控制方式
        /// </summary>
        public abstract void setBetGameState(bool bRunning);
        
        /// <summary>
        /// 是否可停止
        /// </summary>
        [HideInInspector]
        public EStopState m_eStopState = EStopState.STOP;

        [SerializeField]
        protected Canvas m_canvas = null;

        /// <summary>
        /// Registered with CGameControlResources in Awake before the brush sound is looked up, and
        /// removed again in OnDestroy.
        /// </summary>
        [SerializeField]
        protected GameObject m_goResource = null;

        /// <summary>
        /// Set only through setCallbackGetSymbolSprite; readers get it through
        /// _CallbackSymbolSprite.
        /// </summary>
        private delegateGetSymbolSprite m_CallbackSymbolSprite = null;

        /// <summary>
        /// The m_freeSpinInfo.
        /// </summary>
        protected CFreeSpinInfo m_freeSpinInfo = new CFreeSpinInfo();

        protected bool m_bRunAutoSpin = true;

        public bool bRunAutoSpin
        {
            get 
            {
                return m_bRunAutoSpin;
            }
            set 
            {
                m_bRunAutoSpin = value;
            }
        }


        [HideInInspector]
        public UnityEvent onPauseGame = new UnityEvent();

        /// <summary>
        /// Invoked by startShowMessag only when at least one message is waiting, just before the
        /// first one is shown.
        /// </summary>
        private UnityEvent m_onStartAnimation = new UnityEvent();
        /// <summary>
        /// These three limits and the bet keep their defaults unless setBet finds machine or stage
        /// data for the current game.
        /// </summary>
        protected int m_ileastBet = 100;
        protected int m_iMaxBet = 2000;
        protected int m_iMinBet = 100;
        
        #region 對椅背開放的事件
        /// <summary>
        /// Invoked first in ActionStart. It is null-checked because OnDestroy sets the public
        /// events to null.
        /// </summary>
        [HideInInspector]
        public UnityEvent onStartGame = new UnityEvent();
        /// <summary>
        /// Invoked at the start of setControlStateInit, before the state returns to NO_ACTION.
        /// </summary>
        [HideInInspector]
        public UnityEvent onWashScoreEnd = new UnityEvent();   
        /// <summary>
        /// Holds at most one listener, because onBtnLongPress removes all listeners before adding
        /// the new action.
        /// </summary>
        private UnityEvent m_onLongPress = new UnityEvent();

        #endregion



        /// <summary>
        /// Empty; setup happens in Awake, since Unity creates the component.
        /// </summary>
        protected CGameControlStructure()
        {
        }


        /// <summary>
        /// 儲存所有等待顯示的訊息，當遊戲回合結束後(一般+FREE),就顯示背後的訊息
        /// </summary>
        private static List<WaitWork> m_waitworkListData = new List<WaitWork>();

        /// <summary>
        /// The instance from the latest Awake. The static addWaitWork, isPlaying, onRunShowMessage
        /// and onExit reach it here. It is null after OnDestroy, and then those calls do nothing,
        /// return false, or leave messages waiting in the static list.
        /// </summary>
        private static CGameControlStructure m_gamecontrolstructure = null;
        private static CGameControlStructure _gamecontrolstructure {get{return m_gamecontrolstructure;}set{m_gamecontrolstructure = value;}}
        
        public Canvas _canvas { get { return m_canvas; } }

        /// <summary>
        /// Only setCallbackGetSymbolSprite can set this, through the private setter.
        /// </summary>
        public CGameControlStructure.delegateGetSymbolSprite _CallbackSymbolSprite { get { return m_CallbackSymbolSprite; } private set { m_CallbackSymbolSprite = value; } }

        public bool _bAutoSpin
        {
            get { return m_bAutoSpin; }
            set { m_bAutoSpin = value; }
        }

        /// <summary>
        /// 取得目前停留在LOBBY圖第幾圖階段
        /// </summary>
        protected int _iCurrentMapStage { get { return LobbyMap.MapInfoMgr._iCurrentMapStage; } }

        #region 供不同遊戲個別利用的事件
        /// <summary>
        /// Exposed read-only so each game can add its own listeners; the event object itself is
        /// never replaced.
        /// </summary>
        public UnityEvent _onStartAnimation
        {
            get { return m_onStartAnimation; }
        }
        #endregion

        /// <summary>
        /// 當前遊戲最小押注大小
        /// </summary>
        public int _ileastBet { get { return m_ileastBet; } }
        /// <summary>
        /// 當前遊戲的押注上限
        /// </summary>
        public int _iMaxBet { get { return m_iMaxBet; } }
        /// <summary>
        /// 當前遊戲的押注下限
        /// </summary>
        public int _iMinBet { get { return m_iMinBet; } }

        /// <summary>
        /// Set to the default bet by setBet. ActionStart deducts it from the player's money, and
        /// completeBrushMoney hands it to the score check.
        /// </summary>
        protected int m_ibetMoney;
        private int[] m_iArrBetMoney;

        /// <summary>
        /// 本次SPIN押住的贏分 
        /// </summary>
        public int _iBetMoney
        {
            get { return m_ibetMoney; }
            set 
            { 
                // Going through this setter calls setMoneyText so the display follows the value;
                // setBet writes the field directly and does not refresh the text.
                m_ibetMoney = value;
                setMoneyText();
            }
        }

        public int[] _iArrBetMoney
        {
            get { return m_iArrBetMoney; }
            set { m_iArrBetMoney = value; }
        }

        /// <summary>
        /// The m_iWinMoney.
        /// </summary>
        protected int m_iWinMoney = 0;
        public int iWinMoney { get { return m_iWinMoney; } }

        /// <summary>
        /// The win captured at the start of the wash. runBrushMoney measures how much of it has
        /// moved over against this fixed value while m_iWinMoney counts down.
        /// </summary>
        private int m_iWinMoneyTemp = 0;
        /// <summary>
        /// Player money plus the whole win; runBrushMoney jumps to this on the last frame so the
        /// total is exact whatever the rounding.
        /// </summary>
        protected uint m_iFinalMoney = 0;
        /// <summary>
        /// Player money when the wash started, which is the base for each in-between total.
        /// </summary>
        private uint m_iFinalPreviousMoney = 0;
        /// <summary>
        /// Update drives only one tween per frame and prefers the brush tween, and doBrushMoney
        /// clears this flag when the flash ends.
        /// </summary>
        private bool m_bRunFlash = false;
        private bool m_bRunBrushMoney = false;
        /// <summary>
        /// When set, completeBrushMoney reports to this task instead of showing messages.
        /// ActionStart calls doCountdown on it, so it must be set before the first round starts.
        /// </summary>
        private ATask m_atask = null;
        /// <summary>
        /// Both tweens are built on first use and then replayed for every later win.
        /// </summary>
        private AcTween.CAcTweenCore m_actweenFlash = null;
        private AcTween.CAcTweenCore m_actweenBrushMoney = null;

        [SerializeField]
        private AnimationCurve m_cnimationcurveFlash = null;
        [SerializeField]
        private AnimationCurve m_cnimationcurveBrushMoney = null;
        /// <summary>
        /// Filled by SoundPlayer.PlayLoopSound through ref. completeBrushMoney stops the loop and
        /// resets this to null so the next wash starts a new player.
        /// </summary>
        private AudioPlayer m_audioplayerBrush = null;
        private AudioClip m_audioclipBrush = null;

        /// <summary>
        /// Set by showAnimation when there is no bundle name. Update then counts three seconds and
        /// invokes m_noAnimationDelayAction.
        /// </summary>
        private bool m_bNoAnimationDelay = false;
        private float m_fNoAnimationDelayTime = 0.0f;
        private UnityAction m_noAnimationDelayAction = null;

        /// <summary>
        /// 點出自定義的功能選單時，記錄當時AUTO SPIN的啟動/關閉狀態， 用來判斷是否要在關閉自定義的功能選單時，關閉AUTO SPIN
        /// </summary>
        protected bool m_bTempLastAutoSpinStatus = false;

        public bool _bOffLine { get { return GameNetworkMgr._bOffline; } }

        /// <summary>
        /// The order matters: the score checker and the static instance exist before the blackboard
        /// can call DelegateStatusUpdate, and m_goResource is registered before the brush clip is
        /// looked up by name.
        /// </summary>
        protected void Awake() 
        {
            m_scorecorrection = new CScoreCorrection(m_gameTest);
            _gamecontrolstructure = this;
            CBlackBoardMode.addDelegate(DelegateStatusUpdate);

            setBet();

            CGameControlResources.addResource(m_goResource);

            m_audioclipBrush = CGameControlResources.getResource("ngScore") as AudioClip;
        }


        // Use this for initialization
        protected void Start()
        {
        }

        // Update is called once per frame
        protected void Update()
        {
            // Long press runs first, then at most one tween advances this frame, so the flash and
            // the brush never play at once.
            longPressProcess();
            //當跳分完成後，不延遲播放下一個動畫的判斷
            if(m_bRunBrushMoney)
            {
                m_actweenBrushMoney.UpdateTween(true);
            }
            else if(m_bRunFlash)
            {
                m_actweenFlash.UpdateTween(true);
            }

            if(m_bNoAnimationDelay)
            {
                updateNoAnimationDelay();
            }
        }

        /// <summary>
        /// Re-enables the buy button, drops any pending piggy bank request and removes the
        /// blackboard delegate so no status update reaches this destroyed component. The events and
        /// the static instance are then cleared.
        /// </summary>
        protected void OnDestroy()
        {
            SetBtnBuyEnable(true);
            //如果有强制要求开启提彩机，也取消掉
            CBlackBoardMode.setObjectStatus(ERecordObject.WAIT_GAME_END_OPEN_PIGGY_BANK, ERecordStatus.NONE);
            CBlackBoardMode.removeDelegate(DelegateStatusUpdate);
            CGameControlResources.clearResource();
            onPauseGame = null;
            onStartGame = null;
            onWashScoreEnd = null;
            m_onLongPress = null;
            _gamecontrolstructure = null;
        }

        /// <summary>
        /// On press the action is stored only if the button is interactable, and Update repeats it
        /// each frame. On release the flag and listener are cleared and the action runs once more.
        /// Example: held for three frames, the action runs three times from longPressProcess plus
        /// once on release. A release still runs the action even if the press was ignored.
        /// </summary>
        protected void onBtnLongPress(Button _btn, bool bPress, UnityAction _unityaction)
        {
            if (bPress == true)
            {
                if (_btn.interactable == true)
                {
                    m_bLongPress = true;

                    if (_unityaction != null)
                    {
                        m_onLongPress.RemoveAllListeners();
                        m_onLongPress.AddListener(_unityaction);
                    }
                }
            }
            else
            {
                m_bLongPress = false;

                m_onLongPress.RemoveAllListeners();

                if (_unityaction != null)
                {
                    _unityaction();
                }
            }
        }

        private void longPressProcess()
        {
            if (m_bLongPress == false)
            {
                return;
            }

            m_onLongPress.Invoke();
        }

        public void setCallbackGetSymbolSprite(delegateGetSymbolSprite delegategetSymbolSprite)
        {
            _CallbackSymbolSprite = delegategetSymbolSprite;
        }

        /// <summary>
        /// 提供給分享的api
        /// </summary>
        public void readyShareMessage()
        {
        }

        /// <summary>
        /// ,让流程控制层和动画层紧密嵌合.动画层的时序问题才会跑到流程控制层。，
        /// 各遊戲間的it会自行进入状态判断整个化动结束才会nofity流程控制层
        /// </summary>	
        public void SetTask(ATask _atask)
        {
            // Replaces any earlier task; passing null sends completeBrushMoney back to showing
            // queued messages.
            m_atask = _atask;
        }

        /// <summary>
        /// 12/04新增-因遊戲會視窗化,必須再LOBBY BASE CANVAS上建立CAMERA
        /// </summary>
        public void SetCanvasCamera(Camera _Camera)
        {
			// Points the game canvas at the given camera.
			m_canvas.worldCamera = _Camera;
        }

        /// <summary>
        /// The startWashPoint.
        /// </summary>
        public void startWashPoint()
        {
            // The win is handed to the score checker, the notification queue is flushed and the
            // stop is acknowledged before any animation. A win of zero or less skips both tweens
            // and goes straight to completeBrushMoney; a positive win starts the wash and the coin
            // collect animation.
            m_scorecorrection._itempGameWin = m_iWinMoney;
            Lobby.NotificationLogger._instance.waitQueueToDataQueue();
            sendSpinStopAckToServer();
            if (m_iWinMoney <= 0)
            {
                completeBrushMoney();
            }
            else
            {
                RunWashPoint();

                Lobby.CCoinAniMgr.Instance.showGameCoinCollectAni(0.0f, null);
            }
        }
        /// <summary>
        /// The ActionStart.
        /// </summary>
        public void ActionStart()
        {
            //每局開始重置
            m_scorecorrection._aryByteGameResult = null;

            // The piggy bank save amount is shown only when the start event exists and the round
            // is not a free spin.
            if(onStartGame != null)
            {
                onStartGame.Invoke();
                if (!m_freeSpinInfo._bFreeSpinMode)
                {
                    PiggyBank.PiggyBankIcon._instance.ShowSaveMoney();
                }
            }
            
            if (!_bOffLine)
            {
                // Only an online, non-free-spin round takes the bet locally, for example 5,000
                // less a bet of 200 leaves 4,800; free spins take nothing.
                if (!m_freeSpinInfo._bFreeSpinMode)
                {
                    CGameMgr._instacne._playerMgr._iMoney -= (uint)m_ibetMoney;
                }
            }

            _stateGameState = GameState.PLAYING;

            // Needs m_atask from SetTask; the round is marked PLAYING before the countdown starts.
            m_atask.doCountdown(true);
        }

        /// <summary>
        /// An empty list just takes the entry. Otherwise EXIT entries go to the back and NOT_EXIT
        /// entries to the front. Example: with [EXIT A], adding NOT_EXIT B then NOT_EXIT C gives
        /// [C, B, A], so the newest non-exit message shows first and exits come last. If an
        /// instance exists and no round is playing, showing starts at once.
        /// </summary>
        public static void addWaitWork(EDisplayType eDisplayType, EExitType eExitType, string sShowValue, DlgInfo.delegateOnEndBundleLoad onendbundleload)
        {
            WaitWork wwork = new WaitWork(eDisplayType, eExitType, sShowValue, onendbundleload);

            if (m_waitworkListData.Count == 0)
            {
                m_waitworkListData.Add(wwork);
            }
            else
            {
                if (eExitType == EExitType.EXIT)
                {   //先緩和最後在進行
                    m_waitworkListData.Add(wwork);
                }
                else
                {   //先緊急進行
                    m_waitworkListData.Insert(0, wwork);
                }
            }

            if (null != _gamecontrolstructure)
            {
                _gamecontrolstructure.runWaitWork();
            }
        }

        /// <summary>
        /// False when no instance exists or its state is NO_ACTION.
        /// </summary>
        public static bool isPlaying()
        {
            if (null != _gamecontrolstructure)
            {
                if (_gamecontrolstructure._stateGameState == GameState.PLAYING)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Passes the server result bytes, final money and win to the score checker by reference,
        /// for the check made after the wash.
        /// </summary>
        public void setGameResultInfo(ref byte[] aryByte, uint iServerFinalMoney, uint iServerWin)
        {
            m_scorecorrection.setGameResultInfo(ref aryByte, iServerFinalMoney, iServerWin);
        }

        /// <summary>
        /// 設置玩家最終財富訊息
        /// </summary>
       /// <param name="_iMoney">最終財富訊息</param>
        protected void AddWinMoney(int _iMoney)
        {
            // Adds to the win that the next startWashPoint moves into the player's money.
            m_iWinMoney += _iMoney;
        }

        protected void SetWinMoney(int _iMoney)
        {
            m_iWinMoney = _iMoney;
        }

        /// <summary>
        /// onWashScoreEnd runs first, then the state returns to NO_ACTION. This must happen before
        /// the two DelegateStatusUpdate calls, because that method ignores requests while PLAYING.
        /// One free spin is used up before runControlEnd hands over to the game.
        /// </summary>
        private void setControlStateInit()
        {
            if (onWashScoreEnd != null)
                onWashScoreEnd.Invoke();

            _stateGameState = GameState.NO_ACTION;

            onFreeSpinOneRoundEnd();

            if(IsWaitGameEndOpenBuyStore())
            {
                DelegateStatusUpdate(ERecordObject.WAIT_GAME_END_OPEN_BUY_STORE);
            }

            if(IsWaitGameEndOpenPiggyBank())
            {
                DelegateStatusUpdate(ERecordObject.WAIT_GAME_END_OPEN_PIGGY_BANK);
            }

            runControlEnd();
        }


        private void sendSpinStopAckToServer()
        {
            // Builds a one-byte packet and sends it through the main or game service.
            byte[] aryByteACK = new byte[]
            {
                110,
            };
            bool bSuccess = CClientToServer.sendMainServiceOrGameService(aryByteACK);
        }

        protected abstract void runControlEnd();

        /// <summary>
        /// Stand-alone play reads the machine entry for the current game number, and lobby play
        /// reads the entry for the current map stage. If the entry is null, the defaults of 100,
        /// 2000 and 100 and the bet stay as they were.
        /// </summary>
        protected void setBet()
        {
            if (LobbyMap.MapInfoMgr._bStandAlonePlay)
            {
                ReadFile.CGameMachine.GameMachineData machineData = CGameDataMgr.getGameMachine()[LobbyMap.MapInfoMgr._iCurrentGameNo];

                if (machineData != null)
                {
                    m_ileastBet = machineData._iLvBet;
                    m_iMaxBet = machineData._iMaxBet;
                    m_iMinBet = machineData._iMinBet;

                    m_ibetMoney = machineData._iDefaultBet;
                }
            }
            else // 在LOBBY GAME中
            {
                ReadFile.CMapStageSet.CMapStageData stageData = CGameDataMgr.getStageData(_iCurrentMapStage);

                if (stageData != null)
                {
                    m_ileastBet = stageData._iLvBet;
                    m_iMaxBet = stageData._iMaxBet;
                    m_iMinBet = stageData._iMinBet;

                    m_ibetMoney = stageData._iDefaultBet;
                }
            }
        }

        /// <summary>
        /// 如果正常结束的话會執行
        /// </summary>
        protected static void onRunShowMessage()
        {
            // Used as the close callback for each message or animation, so closing one shows the
            // next, and an empty queue ends the round.
            if (null != _gamecontrolstructure)
            {
                _gamecontrolstructure.runShowMessage();
            }
        }

        /// <summary>
        /// 如果追分完成所有遊戲會GO LOBBY必要s執行
        /// </summary>
        protected static void onExit()
        {
            // Goes back to the lobby through the toolbar only when an instance and a toolbar both
            // exist.
            if (null != _gamecontrolstructure)
            {
                if (null != CGameMgr._instacne.UIMgr.m_gameToolbar)
                {
                    CGameMgr._instacne.UIMgr.m_gameToolbar.onExitToLobby();
                }
            }
        }

        protected void setBtnHomeEnable(bool bOpen)
        {
            if (null != CGameMgr._instacne.UIMgr.m_gameToolbar)
            {
                CGameMgr._instacne.UIMgr.m_gameToolbar.setBtnHomeEnable(bOpen);
            }
        }

        protected void SetBtnBuyEnable(bool bOpen)
        {
            if (null != CGameMgr._instacne.UIMgr.m_gameToolbar)
            {
                CGameMgr._instacne.UIMgr.m_gameToolbar.setBtnBuyEnable(bOpen);
            }
        }

        /// <summary>
        /// The RunWashPoin.
        /// </summary>
        protected abstract UITools.UICharGenerator getWinMoney();

        /// <summary>
        /// Called by the _iBetMoney setter each time the bet changes.
        /// </summary>
        protected abstract void setMoneyText();

        /// <summary>
        /// The RunWashPoint.
        /// </summary>
        private void RunWashPoint()
        {
            // Example: money 10,000 and a win of 1,500 give a target of 11,500 and a snapshot of
            // 1,500. In free spin mode the win is also added to the free spin total.
            m_iFinalPreviousMoney = CGameMgr._instacne._playerMgr._iMoney;
            m_iFinalMoney = (uint)m_iWinMoney + m_iFinalPreviousMoney;
            m_iWinMoneyTemp = m_iWinMoney;
            
            if(m_freeSpinInfo._bFreeSpinMode)
            {
                m_freeSpinInfo._iWinScoreByFreeSpin += (uint)m_iWinMoney;
            }

            doFlash();
        }

        /// <summary>
        /// The doFlash.
        /// </summary>
        private void doFlash()
        {
            // A 0.4 s tween with the serialized flash curve. Each frame goes to runFlash, and its
            // end starts doBrushMoney.
            if (m_actweenFlash == null) 
            {
                m_actweenFlash = new AcTween.CAcTweenCore(1.0f, 0.0f, 1);
                m_actweenFlash.setAnimationCurve(m_cnimationcurveFlash);
                m_actweenFlash.setUpdateCallBack(runFlash);
                m_actweenFlash.setAniEndCallBack(doBrushMoney);
                m_actweenFlash.setDurationTime(0.4f);
            }

            m_actweenFlash.playTween(true);
            m_bRunFlash = true;
        }

        /// <summary>
        /// 顏色Flash，讓下分數字在最後增加了一層顏色的閃爍動畫
        /// </summary>
        private void runFlash(float _fValue)
        {
            // Keeps the win text white and uses the tween value as its alpha, which gives the
            // flash.
            getWinMoney().SetWorkColor(new Color(1, 1, 1, _fValue));
        }

        /// <summary>
        /// The doBrushMoney.
        /// </summary>
        private void doBrushMoney()
        {
            // Clears the flash flag first so Update stops driving the finished flash tween. The
            // 0.75 s brush tween then calls runBrushMoney each frame and completeBrushMoney at the
            // end.
            m_bRunFlash = false;
            if (m_actweenBrushMoney == null) 
            {
                m_actweenBrushMoney = new AcTween.CAcTweenCore(1.0f, 0.0f, 1);
                m_actweenBrushMoney.setAnimationCurve(m_cnimationcurveBrushMoney);
                m_actweenBrushMoney.setUpdateCallBack(runBrushMoney);
                m_actweenBrushMoney.setAniEndCallBack(completeBrushMoney);
                m_actweenBrushMoney.setDurationTime(0.75f);
            }

            // Starts the looping brush sound into m_audioplayerBrush so completeBrushMoney can
            // stop it.
            SoundPlayer.PlayLoopSound(m_audioclipBrush, ref m_audioplayerBrush, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1);
            m_actweenBrushMoney.playTween(true);
            m_bRunBrushMoney = true;
        }

        /// <summary>
        /// Runs the brush money.
        /// </summary>
        private void runBrushMoney(float _fValue)
        {
            // Example: snapshot 1,500 and tween value 0.4 give 600 moved, so money becomes 10,000
            // + 600 and the shown win 900. The update happens only while the win would not go up
            // and the value is below 1. If the curve steps back, or the value reaches 1, money
            // jumps to the final 11,500 and the win to 0.
            uint nTempWin = (uint)(m_iWinMoneyTemp * _fValue);

            if (m_iWinMoney >= m_iWinMoneyTemp - nTempWin && _fValue < 1.0f)
            {
                CGameMgr._instacne._playerMgr._iMoney = m_iFinalPreviousMoney + nTempWin;
                m_iWinMoney = m_iWinMoneyTemp - (int)nTempWin;
            }
            else
            {
                CGameMgr._instacne._playerMgr._iMoney = m_iFinalMoney;
                m_iWinMoney = 0;
            }

            if (null != getWinMoney())
            {
                // N0 adds group separators, so 1500 shows as 1,500.
                getWinMoney().ShowWork(m_iWinMoney.ToString("N0"));
            }
        }

        /// <summary>
        /// Brushs the money end.
        /// </summary>
        private void completeBrushMoney()
        {
            // Also reached straight from startWashPoint when there was no win; then no sound
            // player exists and the stop is skipped.
            if (m_audioplayerBrush != null)
            {
                m_audioplayerBrush.Stop();
                m_audioplayerBrush = null;
            }
            m_bRunBrushMoney = false;
            //進行分數確認
            m_scorecorrection.checkServerClientFinalScore(_iBetMoney);
            // With no task, messages are shown here; with a task, the task is told the wash is
            // done.
            if (null == m_atask)
            {
                startShowMessag();
            }
            else
            {
                m_atask.SetTaskProgress(true);
            }
        }

        /// <summary>
        /// Invokes the start-animation event once before the first queued message, then shows it.
        /// </summary>
        protected void startShowMessag()
        {
            if (m_waitworkListData.Count > 0)
            {
                _onStartAnimation.Invoke();
            }
            runShowMessage();
        }

        /// <summary>
        /// 執行大獎訊息/訊息 
        /// </summary>
        private void runShowMessage()
        {
            // The head entry is removed as soon as it is opened, not when it closes. Its close
            // callback calls onRunShowMessage to show the next one. An empty list ends the round
            // only while PLAYING; in NO_ACTION it does nothing.
            if (m_waitworkListData.Count > 0)
            {
                if (m_waitworkListData[0].m_eDisplayType == EDisplayType.BUNDLE)
                {
                    showAnimation(m_waitworkListData[0].m_eExitType, m_waitworkListData[0].m_sValue, m_waitworkListData[0].m_onendbundleload);
                }
                else
                {
                    showMassage(m_waitworkListData[0].m_eExitType, m_waitworkListData[0].m_sValue);
                }

                m_waitworkListData.RemoveAt(0);
            }
            else
            {
                if (_stateGameState == GameState.PLAYING)
                {
                    setControlStateInit();
                }
            }
        }

        /// <summary>
        /// While a round plays, queued entries wait until the round's own message pass reaches
        /// them.
        /// </summary>
        private void runWaitWork()
        {
            if (_stateGameState == GameState.NO_ACTION)
            {
                runShowMessage();
            }
        }

        /// <summary>
        /// Adds frame time until three seconds have passed, then resets the timer and flag before
        /// running the stored action.
        /// </summary>
        private void updateNoAnimationDelay()
        {
            m_fNoAnimationDelayTime += Time.deltaTime;

            if (m_fNoAnimationDelayTime >= 3.0f)
            {
                m_bNoAnimationDelay = false;
                m_fNoAnimationDelayTime = 0.0f;
                m_noAnimationDelayAction();
            }
        }

        /// <summary>
        /// 播放時如遇需停止的話便會觸發流程控制層直接跳過會播放動畫的流程不做顯示
        /// </summary>
        private void showAnimation(EExitType eExitType, string sBundleName, DlgInfo.delegateOnEndBundleLoad onendbundleload)
        {
            // EXIT leads to the lobby when the animation ends; NOT_EXIT moves on to the next
            // queued entry.
            UnityAction delegate_action = null;
            if (eExitType == EExitType.EXIT)
            {
                delegate_action = new UnityAction(onExit);
            }
            else if (eExitType == EExitType.NOT_EXIT)
            {
                delegate_action = new UnityAction(onRunShowMessage);
            }

            // With no bundle name nothing is opened, and the same follow-up action runs after the
            // three-second delay in Update.
            if (string.IsNullOrEmpty(sBundleName))
            {
                m_noAnimationDelayAction = delegate_action;
                m_bNoAnimationDelay = true;
            }
            else
            {
                DlgInfo dlgInfo = DialogViewSetUp.openGameControlAnimation(sBundleName, onendbundleload, delegate_action, new UnityAction(onRunShowMessage));
            }
        }

        /// <summary>
        /// 播放時如遇需停止的話便會觸發流程控制層直接跳過會播放動畫的流程不做顯示
        /// </summary>
        private void showMassage(EExitType eExitType, string sMessage)
        {
            // The OK button's callback either leaves for the lobby (EXIT) or moves to the next
            // queued entry (NOT_EXIT).
            UnityAction unityaction = null;
            if (eExitType == EExitType.EXIT)
            {
                unityaction = new UnityAction(onExit);
            }
            else if (eExitType == EExitType.NOT_EXIT)
            {
                unityaction = new UnityAction(onRunShowMessage);
            }
            UIMsgBox.Show(sMessage, string.Empty, unityaction, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL,
            string.Empty, string.Empty, EPriority.NONE, EExcutedScene.All, true, false, string.Empty);
        }

        private void doExit()
        {
            if (null != CGameMgr._instacne.UIMgr.m_gameToolbar)
            {
                CGameMgr._instacne.UIMgr.m_gameToolbar.onExitToLobby();
            }
        }

		#region 觀察者強制設定項目
        /// <summary>
         /// free spin的属性
        /// </summary>
        public void setFreeSpinInfo(byte _freeSpinCount, ushort _uhortBet)
        {
            // Only a positive count turns free spin mode on; a count of zero leaves the current
            // free spin info unchanged.
            if (_freeSpinCount > 0)
            {
                m_freeSpinInfo._bFreeSpinMode = true;
                m_freeSpinInfo._byteFreeSpin = _freeSpinCount;
                m_freeSpinInfo.m_ushortBet = _uhortBet;
            }
        }

        /// <summary>
        /// 觀察Free Spin是否可啟動
        /// </summary>
        public void checkFreeSpinAndFreenSpinRun()
        {
            // Calls setFreeSpin(true) only while free spin mode is on.
            if (m_freeSpinInfo._bFreeSpinMode)
            {
                setFreeSpin(true);
            }
        }

        /// <summary>
        /// free spin的属性开启
        /// </summary>
        public abstract void setFreeSpin(bool bOpen);

        /// <summary>
        /// The RunFreeSpinShowCongeratulation.
        /// </summary>
        protected abstract void refreshFreeSpinAndShowCongeratulation();

        /// <summary>
        /// on free spin one round end.
        /// </summary>
        private void onFreeSpinOneRoundEnd()
        {
            // Example: with 3 left, a round end leaves 2 and refreshes the display. With 1 left it
            // reaches 0, turns the mode off, marks the free spin ready to end and refreshes. A
            // count already at 0 does nothing.
            if (!m_freeSpinInfo._bFreeSpinMode) 
            { 
                return;
            }

            if (0 < m_freeSpinInfo._byteFreeSpin)
            {
                --m_freeSpinInfo._byteFreeSpin;
                if (0 == m_freeSpinInfo._byteFreeSpin)
                {
                    m_freeSpinInfo._bFreeSpinMode = false;
                    m_freeSpinInfo.m_bReadyEndFreeSpin = true;
                }
                refreshFreeSpinAndShowCongeratulation();
            }
        }

        /// <summary>
        /// Registered with the blackboard in Awake and also called from setControlStateInit, so a
        /// request that came during a round is handled once the round ends. With a free spin bet
        /// pending, shop and piggy bank requests are cleared without opening anything; otherwise
        /// spinning is stopped, the screen is opened and the request cleared. The lobby request is
        /// not cleared here.
        /// </summary>
        private void DelegateStatusUpdate(object _obj)
        {
            if (_stateGameState != GameState.NO_ACTION)
            {
                return;
            }

            if (ERecordObject.WAIT_GAME_END_OPEN_BUY_STORE.Equals(_obj))
            {
                if (IsWaitGameEndOpenBuyStore())
                {
                    //下分狀態
                    if(0 < m_freeSpinInfo.m_ushortBet)
                    {
                        //等待FS 啟動, 避免中央系統有遊戲記錄的時候被強制開啟Shop。
                        CBlackBoardMode.setObjectStatus(ERecordObject.WAIT_GAME_END_OPEN_BUY_STORE, ERecordStatus.NONE); 
                    }
                    else
                    {
                        setStopSpin();
                        // Leaving the shop calls onExitBuyStoreToGame, which may restart auto
                        // spin.
                        DlgInfo dlgInfo = DialogViewSetUp.openLobbyBuy(EPriority.HIGH, new UnityEngine.Events.UnityAction(onExitBuyStoreToGame));
                        CBlackBoardMode.setObjectStatus(ERecordObject.WAIT_GAME_END_OPEN_BUY_STORE, ERecordStatus.NONE); 
                    }
                }
            }
            else if (ERecordObject.WAIT_GAME_END_GOBACK_LOBBY.Equals(_obj))
            {
                if (IsWaitGameEndGobackLobby())
                {
                    //下分狀態
                    onExit();
                }
            }
            else if (ERecordObject.WAIT_GAME_END_OPEN_PIGGY_BANK.Equals(_obj))
            {
                if(IsWaitGameEndOpenPiggyBank())
                {
                    //下分狀態
                    if(0 < m_freeSpinInfo.m_ushortBet)
                    {
                        //等待FS 啟動, 避免中央系統有遊戲記錄的時候被強制開啟POPBOX。
                        CBlackBoardMode.setObjectStatus(ERecordObject.WAIT_GAME_END_OPEN_PIGGY_BANK, ERecordStatus.NONE); 
                    }
                    else
                    {
                        setStopSpin();

                        CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_FUNCTION);
                        PiggyBank.PiggyBankMgr._instance.Initial();
                        CBlackBoardMode.setObjectStatus(ERecordObject.WAIT_GAME_END_OPEN_PIGGY_BANK, ERecordStatus.NONE); 
                    }
                }
            }
        }

        /// <summary>
        /// Restarts auto spin only if the saved status is true, and clears it first so it restarts
        /// once.
        /// </summary>
        private void onExitBuyStoreToGame()
        {
            if (m_bTempLastAutoSpinStatus == true)
            {
                if (m_bTempLastAutoSpinStatus)
                {
                    m_bTempLastAutoSpinStatus = false;
                    startAutoSpin();
                }
            }
        }

        /// <summary>
        /// Each of these three checks is true only when the blackboard holds WAITING for its
        /// request.
        /// </summary>
        private bool IsWaitGameEndGobackLobby()
        {
            return ERecordStatus.WAITING == CBlackBoardMode.getObjectStatus(ERecordObject.WAIT_GAME_END_GOBACK_LOBBY);
        }

        private bool IsWaitGameEndOpenBuyStore()
        {
            return ERecordStatus.WAITING == CBlackBoardMode.getObjectStatus(ERecordObject.WAIT_GAME_END_OPEN_BUY_STORE);
        }

        private bool IsWaitGameEndOpenPiggyBank()
        {
            return ERecordStatus.WAITING == CBlackBoardMode.getObjectStatus(ERecordObject.WAIT_GAME_END_OPEN_PIGGY_BANK);
        }
        #endregion

        /// <summary>
        /// Maps an integer to a Sprite; games register one with setCallbackGetSymbolSprite.
        /// </summary>
        public delegate Sprite delegateGetSymbolSprite(int iValue);
    }
}
