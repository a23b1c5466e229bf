/*
 * Connects the game to the shared framework and the network. It loads the game control, win-score
 * and big-win prefabs as waited asset-bundle steps, sends the bet when Play is pressed, and turns
 * incoming packets into boards for GameService007Controller. Offline it builds a random 16-value
 * board instead of sending anything. Packets are routed by their first byte to the bonus manager,
 * a board reset or the start-game parser.
 */
using Public;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utility.Data;
using static Public.BingGoGoMgr;
using Public.RecordStatus;
using static UILoading;

namespace GameService007
{
    /// <summary>
    /// GameService007主程式
    /// </summary>
    public class GameService007Main : GameInstance
    {
        /// <summary>
        /// 遊戲控制器
        /// </summary>
        public CGameControlMgr m_GameControlMgr;

        /// <summary>
        /// 遊戲結構
        /// </summary>
        [SerializeField]
        private GameService007Controller m_GameControl;

        /// <summary>
        /// 資料
        /// </summary>
        private int[] data;

        /// <summary>
        /// 转轮数
        /// </summary>
        private static int MAX_UNIT;

        /// <summary>
        /// 操作单元数
        /// </summary>
        private static int MAX_ICONTYPE;

        /// <summary>
        /// 最小赌金
        /// </summary>
        private static int MIN_BET;

        /// <summary>
        /// 操作單位
        /// </summary>
        [SerializeField]
        private Sprite[] m_sprIcon;

        /// <summary>
        /// Optional win-score prefab, used instead of the bundle only when its instance has an
        /// IComboWinEffect component.
        /// </summary>
        [SerializeField]
        private GameObject m_prefabCustomWinEffect;
        /// <summary>
        /// Static, so the GameData instance is fetched once and shared by every GameService007Main.
        /// </summary>
        private static GameData m_GameData = null;
        /// <summary>
        /// 開始執行
        /// </summary>
        private void Awake()
        {
            if (m_GameData == null)
            {
                m_GameData = GameData.getInstance();
            }
        }
        #region 遊戲初始化
        public override void CustomInit()
        {
            // The win effect and big win matters are completed by their callbacks below, once
            // their objects have been handed to the controller.
            addWaitMatter(EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
            addWaitMatter(EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
            addWaitMatter(EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);

            // Collects the bundle loads, which are handed to CExcutionStatusManager as a
            // game-scene step at the end.
            CDataProcessingChain _chainSetting = new CDataProcessingChain(ELoadType.NONE, false);

            _chainSetting.addData(new CAssetBundleData("preUIGameControl", CAssetBundleEnum.EDownloadCompleteType.PREFAB, setGameControlMgr, false, true));

            //保險
            GameObject goPrefabCustomWinEffect = null;

            if (null != m_prefabCustomWinEffect)
            {
                // The custom prefab is instantiated first and used directly only when it has an
                // IComboWinEffect; in every other case the win score comes from the preUIWinScore
                // bundle.
                goPrefabCustomWinEffect = Instantiate(m_prefabCustomWinEffect);
            }

            if (null != goPrefabCustomWinEffect)
            {
                if (null != goPrefabCustomWinEffect.GetComponent(typeof(IComboWinEffect)))
                {
                    OnWinEffectCallback(goPrefabCustomWinEffect);
                }
                else
                {
                    _chainSetting.addData(new CAssetBundleData("preUIWinScore", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnWinEffectCallback, false, true));
                }
            }
            else
            {
                _chainSetting.addData(new CAssetBundleData("preUIWinScore", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnWinEffectCallback, false, true));
            }

            _chainSetting.addData(new CAssetBundleData("preUIBigWin", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnBigWinCallback, false, true));

            CExcutionStatusManager._Instance.addData(_chainSetting, CExcutionStatusManager.ESceneType.GAME);
        }

        /// <summary>
        /// Bundle callbacks unwrap m_result and forward it to the GameObject overloads, which the
        /// custom prefab path also calls.
        /// </summary>
        private void OnWinEffectCallback(ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            OnWinEffectCallback(data.m_result);
        }

        private void OnBigWinCallback(ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            OnBigWinCallback(data.m_result);
        }

        private void OnWinEffectCallback(GameObject _go)
        {
            m_GameControl.SetWinEffect(_go);

            completeMatter(EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
        }

        private void OnBigWinCallback(GameObject _go)
        {
            m_GameControl.SetBigWin(_go);

            completeMatter(EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
        }

        protected override void OnObtainGameControlCallback(UnityEngine.GameObject _go)
        {
            // Casts the base class's game control structure to CGameControlMgr, which throws for
            // any other type. Initial must run before the first Play, because getBetMoney reads
            // the manager it stores.
            m_GameControlMgr = (CGameControlMgr)m_GameControlStructure;

            m_GameControlMgr.SetCanvasCamera(m_GameCamera);

            m_GameControlMgr.gamehelp = m_gamehelp;
            m_GameControlMgr.onStartGame.AddListener(OnPlayClick);

            //蜘蛛線用
            if (m_gamehelp != null)
            {
                m_gamehelp.ShowHelp(false);
            }

            m_GameControl.Initial(m_GameControlMgr);
        }

        /// <summary>
        /// 點擊Play按鈕
        /// </summary>
        public void OnPlayClick()
        {
            // Reels start spinning before the result is known; the result arrives through
            // SetResult, directly when offline or from RcvGameStart when online.
            m_GameControl.StartRun();

            if (GameNetworkMgr._bOffline)
            {
                data = new int[16];
                string aa = string.Empty;

                for (int i = 0; i < 16; i++)
                {
                    // Random.Range with int bounds excludes the maximum, so each cell gets 0 to 5.
                    data[i] = UnityEngine.Random.Range(0, 6);
                    aa = aa + data[i] + ",";
                }

                m_GameControl.SetResult(data);
            }
            else
            {
                byte[] SendAryData = new byte[2];    //變數宣告

                int iBet = m_GameControl.getBetMoney(); 
                // The bet is sent in one byte, in units of 100; for example, a bet of 500 is sent
                // as 5.
                iBet = iBet / 100;

                SendAryData[0] = 21;        //step1
                SendAryData[1] = (byte)iBet;        //step2
                bool success = GameNetworkMgr.Current.su(SendAryData);
            }
        }

        #endregion

        #region 操作單位

        /// <summary>
        /// 透過代號取得貼圖
        /// </summary>
        /// <param name="_iSymbol"></param>
        /// <returns></returns>
        private Sprite getSymbolSprite(int _iSymbol)
        {
            Sprite sprResult = null;

            // Out-of-range symbols, whether negative or at least m_sprIcon.Length, give null
            // instead of throwing.
            if (0 <= _iSymbol)
            {
                if (m_sprIcon.Length > _iSymbol)
                {
                    sprResult = m_sprIcon[_iSymbol];
                }
            }

            return sprResult;
        }

        #endregion

        #region 自定義封包

        public override void gameInitialData(byte[] data)
        {
            m_GameControl.EnterGame();
        }

        public override void backToSelector()
        {

        }

        public override void NetworkHandle(ref byte[] data)
        {
            // Packets starting with 19 go to the bonus manager with BonusOver as its end callback;
            // the switch below still runs, but none of its cases match 19.
            if (19 == data[0])
            {
                Public.BonusMgr.Instance.StartBonus(data, this, m_GameControl.BonusOver);

            }

            switch (data[0])
            {
                case 11: RevInitial(data); break;                        //換牌

                case 21: //只動畫，接收結果
                    RcvGameStart(data);
                    break;
            }

        }

        #endregion

        #region 註冊事件

        /// <summary>
        /// 操作單位初始化
        /// </summary>
        public override void initEventSymbolSprite()
        {
            // From here the base class resolves symbol indexes to sprites through getSymbolSprite.
            m_CallbackGetSymbolSprite = getSymbolSprite;
        }

        #endregion

        #region 換牌

        /// <summary>
        /// 收到封包換牌
        /// </summary>
        /// <param name="Data"></param>
        private void RevInitial(byte[] Data)
        {
            ByteArray recvAry = new ByteArray(Data);
            // Position 1 skips the leading command byte; the next 16 unsigned bytes fill the board
            // in cell order.
            recvAry.position = 1;
            //盤面
            int[] iAryResult = new int[16];

            for (int i = 0; i < 16; i++)
            {
                iAryResult[i] = recvAry.readUnsignedByte();
            }

            m_GameControl.ResetAssign(iAryResult);
        }

        #endregion

        #region 接收下注結果開始動畫

        /// <summary>
        /// 接收下注結果開始動畫
        /// </summary>
        /// <param name="Data"></param>
        private void RcvGameStart(byte[] Data)
        {
            ByteArray recvAry = new ByteArray(Data);

            // Any status byte other than 1 is treated as failure: the reader moves to position 2
            // for ShowErrorMsgAndGoLobby, and no result reaches the spinning reels.
            if (Data[1] != 1) // 失敗
            {
                recvAry.position = 2;
                MainService.ShowErrorMsgAndGoLobby(recvAry, "gameService007\\GameService007Main\\RcvGameStart", 3);
                return;
            }

            // The raw packet is kept so PrintTest can log it on a score mismatch.
            m_GameControl.setData(Data);

            recvAry.position = 2;

            // Two readUInt(4) values from position 2, bet then server score; the score also goes
            // to the controller for PrintTest.
            uint iMoney = recvAry.readUInt(4); //下注金額
            uint iServerScore = recvAry.readUInt(4); //可得分數
            m_GameControl.iServerScore = (int)iServerScore;
            setServerGameResult(ref Data, iMoney, iServerScore);

            //伺服器資料:0、1、2、3、4、5、6
            byte iAryResult = recvAry.readUnsignedByte();

            List<int> vecTrans = new List<int>();

            // The byte read just above is overwritten before use, so it only moves the reader past
            // position 10. The loop reads recvAry.Count - 11 more bytes, then one 0 is appended
            // before ParseGameData turns the list into the board array.
            for (int i = 0; i < recvAry.Count - 11; i++)
            {
                iAryResult = recvAry.readUnsignedByte();

                vecTrans.Add(iAryResult);
            }
            vecTrans.Add(0);

            int[] arySendData = new int[16];
            arySendData = m_GameData.ParseGameData(vecTrans);

            m_GameControl.SetResult(arySendData);
        }

        #endregion
    }
}
