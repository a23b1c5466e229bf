/*
 * Runs one slot game session: it loads the game-control, win-effect and big-win prefabs, wires the
 * control panel's start button to a spin, and routes server packets by their first byte. A spin
 * starts the reels through PlayMachine. The result comes from one of two places: offline, the
 * reels are filled here with random icons; online, a request goes to the server and the reply's
 * packed icon grid is passed to PlayMachine. Bonus rounds can be started by the bar manager's
 * bonus callback, which sends a 0x13 request. A 0x13 packet then hands control to BonusMgr until
 * OnBonusOver reports the bonus money back to PlayMachine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Utility.Data;

namespace GameService014
{
	public class GameService14Main : GameInstance
	{
        public Public.CGameControlMgr m_GameControlMgr;
        [SerializeField]
        CBarManager m_BarMgr;
        [SerializeField]
        PlayMachine m_PlayMachine;
        private int[] data;
        private static int MAX_ICONTYPE = 11;
        private static int MIN_BET = 500;
        private static int MAX_UNIT = 27;
        private static float OPEN_STOP_TIME;
        private static float CLOSE_STOP_TIME;

        [SerializeField]
        Sprite[] m_sprIcon;

        /// <summary>
        /// The instance is looked up with FindObjectOfType only while the cache is null and is
        /// stored only when one is found, so callers can get null and the search repeats on the
        /// next access.
        /// </summary>
        static GameService14Main m_Instance = null;
        public static GameService14Main GetInstance
        {
            get
            {
                if (m_Instance == null)
                {
                    GameService14Main tmp = (GameService14Main)FindObjectOfType(typeof(GameService14Main));
                    if (tmp != null)
                    {
                        m_Instance = tmp;
                    }
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// The bonus callback is registered in Awake, before any spin can stop. A missing bar
        /// manager skips this, and then no bonus request is ever sent from here.
        /// </summary>
        void Awake()
        {
            if (null != m_BarMgr) m_BarMgr.setBonusCallBack(CallBonus);
        }

        /// <summary>
        /// Each asset bundle is first registered as a wait matter and then queued on one processing
        /// chain for the GAME scene. The win-effect and big-win callbacks below complete their
        /// matters after handing the prefab to PlayMachine. PlayMachine needs both effects before a
        /// win can be shown.
        /// </summary>
        public override void CustomInit()
        {
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
            CDataProcessingChain processingChain = new CDataProcessingChain(UILoading.ELoadType.NONE);

            processingChain.addData(new CAssetBundleData("preUIGameControl", CAssetBundleEnum.EDownloadCompleteType.PREFAB,
                setGameControlMgr, false, true));

            processingChain.addData(new CAssetBundleData("preUIWinEffect", CAssetBundleEnum.EDownloadCompleteType.PREFAB,
                    OnWinEffectCallback, false, true));
            processingChain.addData(new CAssetBundleData("preUIBigWin", CAssetBundleEnum.EDownloadCompleteType.PREFAB,
                    OnBigWinCallback, false, true));

            CExcutionStatusManager._Instance.addData(processingChain, CExcutionStatusManager.ESceneType.GAME);
        }
        /// <summary>
        /// These overloads unwrap the loader's result package and forward the loaded GameObject to
        /// the GameObject overloads of the same name.
        /// </summary>
        private void OnWinEffectCallback(
            ADataConverterPackage<GameObject, GameObject>.Data data)
		{
            OnWinEffectCallback(data.m_result);
		}
		private void OnBigWinCallback(
			ADataConverterPackage<GameObject, GameObject>.Data data)
		{
			OnBigWinCallback(data.m_result);
		}
        private void OnWinEffectCallback(GameObject _go)
        {
            m_PlayMachine.SetWinEffect(_go);
            completeMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
        }
        private void OnBigWinCallback(GameObject _go)
        {
            m_PlayMachine.SetBigWin(_go);
            completeMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
        }

        /// <summary>
        /// Runs once the control prefab is available. It casts the base class's control structure
        /// and subscribes OnPlayClick to the start-game event, so every start press begins a spin.
        /// </summary>
        protected override void OnObtainGameControlCallback(GameObject _go)
        {
            m_GameControlMgr = (Public.CGameControlMgr)m_GameControlStructure;
            m_GameControlMgr.SetCanvasCamera(m_GameCamera);
            m_GameControlMgr.gamehelp = m_gamehelp;

            m_GameControlMgr.onStartGame.AddListener(OnPlayClick);

            if (m_gamehelp != null)
                m_gamehelp.ShowHelp(false);
        }

        /// <summary>
        /// The reels start spinning before any result exists. The result arrives later through
        /// SetResult, either right here when offline or from the 0x15 reply.
        /// </summary>
        public void OnPlayClick()
        {
            m_PlayMachine.StartRun();

            data = new int[MAX_UNIT];
            // Offline mode fills all 27 cells with Random.Range(0, 11), which gives 0 to 10
            // because the integer overload excludes the upper bound. Online mode sends 0x15
            // followed by the bet divided by MIN_BET, for example 2500 / 500 = 5. The byte cast
            // keeps only the low 8 bits, so quotients above 255 wrap.
            if (GameNetworkMgr._bOffline)
            {
                for (int i = 0; i < MAX_UNIT; i++)
                {
                    data[i] = UnityEngine.Random.Range(0, MAX_ICONTYPE);
                }

                m_BarMgr.SetResult(data);
            }
            else
                GameNetworkMgr.Current.su(new byte[] { 0x15, (byte)(m_GameControlMgr._iBetMoney / MIN_BET) });


        }

        /// <summary>
        /// Used as the control structure's symbol-sprite delegate. It returns null for negative
        /// indices and for indices past the end of m_sprIcon, instead of throwing.
        /// </summary>
        Sprite getSymbolSprite(int _iSymbol)
        {
            Sprite _sprResult = null;
            if (0 <= _iSymbol)
            {
                if (m_sprIcon.Length > _iSymbol)
                {
                    _sprResult = m_sprIcon[_iSymbol];
                }
            }
            return _sprResult;
        }

        public override void gameInitialData(byte[] data)
        {
            m_PlayMachine.Initial(m_GameControlMgr);
        }

        public override void backToSelector()
        {
        }
        /// <summary>
        /// The 0x13 check is separate from the switch and passes the whole packet to BonusMgr, with
        /// OnBonusOver as the completion callback. The switch then dispatches 0x0B, 0x15 and 0x16.
        /// Packets with any other first byte are ignored.
        /// </summary>
        public override void NetworkHandle(ref byte[] Data)
        {
            if(Data[0] == 0x13)
                    Public.BonusMgr.Instance.StartBonus(Data, this, OnBonusOver);
            switch (Data[0])
            {
                 case 0x0B:
                     RevInitial(ref Data);
                    break;
                 case 0x15:
                     RcvGameStart(ref Data);
                     break;
                 case 0x16:
                     RcvResult(ref Data);
                     break;

            }
        }
        public override void initEventSymbolSprite()
        {
            m_CallbackGetSymbolSprite = new Public.CGameControlStructure.delegateGetSymbolSprite(getSymbolSprite);
        }

        /// <summary>
        /// Reads 27 unsigned bytes starting right after the type byte and gives them to the bar
        /// manager as its initial reel layout. A packet shorter than 28 bytes makes the reads run
        /// past the data.
        /// </summary>
        private void RevInitial(ref byte[] Data)
        {
            ByteArray tmpData = new ByteArray(Data);
            tmpData.position = 1;

            int[] iAry = new int[9 * 3];
            string sData = string.Empty;
            for (int i = 0; i < 9 * 3; ++i)
            {
                iAry[i] = (int)tmpData.readUnsignedByte();
                sData += iAry[i] + " ";
            }
            m_BarMgr.ResetAssign(iAry);
        }

        /// <summary>
        /// The second byte selects the case: 0x01 carries a result, and any other value is treated
        /// as an error.
        /// </summary>
        private void RcvGameStart(ref byte[] Data)
        {
            ByteArray tmpData = new ByteArray(Data);

            switch (Data[1])
            {
                case 0x01:
                    // 4 byte betTotal, 4 byte totalWin

                    m_PlayMachine.setData(Data);

                    // Bytes 2–5 hold the bet total and bytes 6–9 the total win. The total win is
                    // stored on PlayMachine as the server score, so it can later be compared with
                    // the sum shown to the player.
                    tmpData.position = 2;
                    uint uiBetTotal = tmpData.readUInt(4);
                    uint uiTotalWin = tmpData.readUInt(4);
                    m_PlayMachine.iServerScore = (int)uiTotalWin;
                    setServerGameResult(ref Data, uiBetTotal, uiTotalWin);

                    // 27 icons are packed two per byte, high nibble first, in 14 bytes. j steps 0,
                    // 2, … 26, and at j = 26 only the low nibble of the last byte is used. Each
                    // nibble is decremented, so a byte 0x3A gives iResult[j] = 2 and iResult[j +
                    // 1] = 9, and a zero nibble yields -1.
                    byte cIconType = 0x00;
                    int[] iResult = new int[9 * 3];
                    for (int i = iResult.Length, j = 0; j < i; j += 2)
                    {
                        cIconType = tmpData.readUnsignedByte();
                        if ((i - 1) == j)
                        {
                            iResult[iResult.Length - 1] = (int)((cIconType & 0x0f) - 1);
                        }
                        else
                        {
                            iResult[j] = (int)(((cIconType & 0xf0) >> 4) - 1);
                            iResult[j + 1] = (int)((cIconType & 0x0f) - 1);
                        }
                    }
                    m_PlayMachine.SetResult(iResult);
                    break;
                // The error branch reads its message from offset 2, shows it and returns the
                // player to the lobby.
                default:
                    tmpData.position = 2;
                    MainService.ShowErrorMsgAndGoLobby(tmpData, "gameService014\\GameService14Main\\RcvGameStart", 3);
                    break;
            }
        }
        private void RcvResult(ref byte[] Data)
        {
        }
        /// <summary>
        /// Invoked by the bar manager through the callback set in Awake. It requests a bonus round,
        /// and the server's 0x13 reply starts it in NetworkHandle.
        /// </summary>
        private void CallBonus()
        {
            GameNetworkMgr.Current.su(new byte[] { 0x13 });
        }

        /// <summary>
        /// Called by BonusMgr when the bonus round ends, with the amount won in it.
        /// </summary>
        private void OnBonusOver(int iBonusMoney)
        {
            m_PlayMachine.OnBonusOver(iBonusMoney);
        }

        /// <summary>
        /// Enables the stop button after the first delay, then disables it again after the second
        /// delay.
        /// </summary>
        IEnumerator OpenStopBtn(float _fOpenTime, float fCloseTime)
        {
            yield return new WaitForSeconds(_fOpenTime);
            m_GameControlMgr.switchStopBtn(true);
            yield return new WaitForSeconds(fCloseTime);
            m_GameControlMgr.switchStopBtn(false);
        }
	}

}
