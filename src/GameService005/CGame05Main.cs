/*
 * Drives one slot game session: it queues the game-control, win-effect and big-win prefab
 * downloads, wires the loaded control manager into the slot machine, and turns server packets into
 * 19-cell symbol grids for it. Packets arrive through NetworkHandle, or gameInitialData for the
 * opening grid, and their first byte picks the handler. RcvGameStart(byte[]) stores initResult,
 * and RcvResult falls back to it when a result holds an out-of-range symbol, so the start packet
 * has to come first. The parameterless RcvGameStart and RcvResult replay the stored grid or a
 * canned one without any packet.
 */
using UnityEngine;
using Utility;
using Utility.Data;
using Public;
using RecordStatus = Public.RecordStatus;

namespace GameService005
{
	/// <summary>
	/// 野哪野兔遊戲主程式
	/// </summary>
	public class CGame05Main : GameInstance {

        private static int MIN_ICON;
        private static int MAX_ICON;

        public CGameControlMgr m_GameControlMgr;         //網頁上產生的操作物件

        [HideInInspector]
        public bool m_bOffline;

        [HideInInspector]
        public int serverTotalMoney;    //伺服器傳回的玩家總金額

        [HideInInspector]
        public int serverWinMoney;      //伺服器決定的中獎金額

        //遊戲元件請掛在slotmachine底下
        [SerializeField]
        private SlotMachine slotmachine;    //機台物件

        /// <summary>
        /// Opening 19-cell grid from the start packet, kept so a later bad result can be replaced
        /// by it.
        /// </summary>
        private int[] initResult;   //遊戲起始表格
        private int[] spinResult;   //遊戲結果表格
        /// <summary>
        /// Four-byte scratch buffer reused by RcvResult to reverse each money field before
        /// BitConverter reads it.
        /// </summary>
        private byte[] tmpMoney = new byte[4];

        private void Start()
        {
            m_bOffline = false;
        }

        public override void CustomInit()
        {
            // All three matters are registered before the downloads are queued; the win and
            // big-win callbacks below mark theirs complete once the prefab arrives.
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);

            CDataProcessingChain _bundle = new CDataProcessingChain(UILoading.ELoadType.NONE, false);
            _bundle.addData(new CAssetBundleData("preUIGameControl", CAssetBundleEnum.EDownloadCompleteType.PREFAB, setGameControlMgr, false, true));
            _bundle.addData(new CAssetBundleData("preUIWinEffect", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnWinEffectCallback, false, true));
            _bundle.addData(new CAssetBundleData("preUIBigWin", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnBigWinCallback, false, true));
            // The chain with the three prefab downloads, each with its own completion callback, is
            // handed to the execution manager under the game scene type.
            CExcutionStatusManager._Instance.addData(_bundle, CExcutionStatusManager.ESceneType.GAME);
        }

        protected override void OnObtainGameControlCallback(GameObject _go)
        {
            m_GameControlMgr = _go.GetComponent(typeof(CGameControlMgr)) as CGameControlMgr;
            // The manager gets the camera and help object and is handed to the slot machine before
            // slotmachine.init(), so init runs with its control manager already set.
            m_GameControlMgr.SetCanvasCamera(m_GameCamera);
            m_GameControlMgr.gamehelp = m_gamehelp;
            slotmachine.setGameControlMgr(m_GameControlMgr);

            slotmachine.init();
        }

        public override void gameInitialData(byte[] data)
        {
            RcvGameStart(data);
        }

        public override void backToSelector()
        {
        }

        public override void NetworkHandle(ref byte[] data)
        {
            // The first byte is the command: 19 goes to the bonus handler, 21 to the result
            // handler, and any other value is ignored here.
            byte cmd = data[0];
            switch (cmd)
            {
                case 19: //Bonus結果
                    RcvBonus(data);
                    break;
                case 21: //結算
                    RcvResult(data);
                    break;
            }
        }

        public override void initEventSymbolSprite()
        {
            // Lets shared code look up symbol sprites through getSymbolSprite.
            m_CallbackGetSymbolSprite = getSymbolSprite;
        }

        /// <summary>
        /// 中獎效果下載完畢
        /// </summary>
        void OnWinEffectCallback(ADataConverterPackage<GameObject, GameObject>.Data _data)
        {
            // Unwraps the downloaded prefab and forwards it to the GameObject overload, which
            // gives it to the slot machine and completes the matter.
            OnWinEffectCallback(_data.m_result);
        }

        /// <summary>
        /// 大獎目下載完畢
        /// </summary>
        void OnBigWinCallback(ADataConverterPackage<GameObject, GameObject>.Data _data)
        {
            OnBigWinCallback(_data.m_result);
        }

        /// <summary>
        /// 中獎效果下載完畢
        /// </summary>
        void OnWinEffectCallback(GameObject _go)
        {
            slotmachine.SetWinEffect(_go);
            completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
        }

        /// <summary>
        /// 大獎目下載完畢
        /// </summary>
        void OnBigWinCallback(GameObject _go)
        {
            slotmachine.SetBigWin(_go);
            completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
        }

        /// <summary>
        /// Returns the slot icon for a symbol id, or null when the id is negative or not below
        /// slotIcons.Length; with an array of 11 icons, ids 0..10 resolve and 11 gives null.
        /// </summary>
        private Sprite getSymbolSprite(int _iSymbol)
        {
            Sprite _sp = null;
            if (0 <= _iSymbol)
            {
                if (SpriteCollection.instance.slotIcons.Length > _iSymbol)
                {
                    _sp = SpriteCollection.instance.slotIcons[_iSymbol];
                }
            }
            return _sp;
        }

        /// <summary>
        /// 遊戲起始封包
        /// </summary>
        /// <param name="data"></param>
        public void RcvGameStart(byte[] data)
        {
            // Byte 0 is the command and bytes 1..19 are the 19 symbol ids, copied one to one, so
            // data needs at least 20 bytes.
            initResult = new int[19];
            string s = string.Empty;
            for (int i = 0; i < 19; i++)
            {
                initResult[i] = data[i + 1];
                s += data[i + 1].ToString() + ",";
            }
            slotmachine.SetInit(ref initResult);
        }

        /// <summary>
        /// Bonus結算封包
        /// </summary>
        /// <param name="data"></param>
        public void RcvBonus(byte[] data)
        {
            // Parsing of the bonus packet is left to BonusMgr; slotmachine.BonusEndCallBack is
            // passed so the slot machine is called back when the bonus ends.
            BonusMgr.Instance.StartBonus(data, this, slotmachine.BonusEndCallBack);
        }

        /// <summary>
        /// 遊戲結算封包
        /// </summary>
        /// <param name="data"></param>
        public void RcvResult(byte[] data)
        {
            // Byte 1 is the status: 0 shows an error and returns to the lobby, 1 parses the
            // result, and other values do nothing.
            if (data[1] == 0)
                MainService.ShowErrorMsgAndGoLobby(new ByteArray(data), "CGame05Main.RcvResult(data)", 3);


            else if (data[1] == 1)
            {
                int a = 2;
                for (int i = 0; i < tmpMoney.Length; i++)
                {
                    // With a = 2 this reads data[5], data[4], data[3], data[2] into tmpMoney,
                    // reversing the big-endian field; on a little-endian platform bytes 00 00 01
                    // 02 then read as 258.
                    tmpMoney[i] = data[a - 1 + 4 - i];
                }
                serverTotalMoney = System.BitConverter.ToInt32(tmpMoney, 0);
                a += 4;
                for (int i = 0; i < tmpMoney.Length; i++)
                {
                    tmpMoney[i] = data[a - 1 + 4 - i];
                }
                // Bytes 6..9 are read the same way as unsigned and cast to int, so a value above
                // int.MaxValue turns negative here, and the (uint) cast passed below restores the
                // same bits.
                serverWinMoney = (int)(System.BitConverter.ToUInt32(tmpMoney, 0));
                a += 4;
                spinResult = new int[19];
                for (int i = 0; i < 9; i++)
                {
                    // Bytes 10..18 each hold two symbols, high nibble first, stored plus one: 0x3A
                    // gives 3-1 = 2 and 10-1 = 9, filling cells 0..17.
                    spinResult[i * 2] = data[a] / 16 - 1;
                    spinResult[i * 2 + 1] = data[a] % 16 - 1;
                    a += 1;
                }
                // Cell 18 uses only the low nibble of byte 19, so a result packet needs at least
                // 20 bytes.
                spinResult[18] = data[a] % 16 - 1;

                string s = string.Empty;
                bool checkIconNum = true;
                for (int i = 0; i < 19; i++)
                {
                    s += spinResult[i].ToString() + ",";
                    // Valid symbols are 0..10; a zero nibble decodes to -1 and fails this check.
                    if ((spinResult[i] < 0)
                        || (spinResult[i] > 10))
                        checkIconNum = false;
                }

                if (checkIconNum == false)
                {
                    MainService.sendScoreErrorToGoogle("[Packet] : " + Utility.CArrays.ToString(data), "GameService005封包解析錯誤");
                    // The report is sent and the start grid is shown instead; spinResult then
                    // refers to the same array as initResult rather than a copy.
                    spinResult = initResult;
                }

                slotmachine.SetResult(ref spinResult);
                // The grid reaches the slot machine before the money values are passed on with the
                // raw packet.
                setServerGameResult(ref data, (uint)serverTotalMoney, (uint)serverWinMoney);
            }
        }

        /// <summary>
        /// 顯示起始表格
        /// </summary>
        public void RcvGameStart()
        {
            // Redisplays the grid stored by RcvGameStart(byte[]); before that packet arrives,
            // initResult is still null.
            slotmachine.SetInit(ref initResult);
        }

        /// <summary>
        /// 假遊戲結果
        /// </summary>
        public void RcvResult()
        {
            // Random.Range with ints excludes the upper bound, so index runs 0..7 and each of the
            // eight tables below can be picked.
            int index = Random.Range(0, 8);
            // Each table is a full 19-cell grid whose values stay within 0..10, the range
            // RcvResult accepts.
            int[][] can5 = new int[][] 
            {
                new int[]{1,1,2,
                          1,2,5,
                          7,3,4,
                          0,1,2,
                          7,2,9,
                          10,2,1,
                          1},
                new int[]{3,10,7,
                          1,10,6,
                          8,0,4,
                          10,6,0,
                          2,10,1,
                          3,2,10,
                          6},
                new int[]{3,9,1,
                          5,9,4,
                          6,1,9,
                          2,3,4,
                          1,0,0,
                          2,8,7,
                          9},
                new int[]{4,5,7,
                          4,8,9,
                          10,3,2,
                          7,8,10,
                          8,9,4,
                          5,7,8,
                          6},
                new int[]{2,3,4,
                          4,2,3,
                          4,5,6,
                          7,4,2,
                          5,3,6,
                          6,9,7,
                          8},
                new int[]{7,5,5,
                          4,7,8,
                          8,9,2,
                          3,4,1,
                          2,3,6,
                          7,1,4,
                          5},
                new int[]{6,7,3,
                          5,4,8,
                          3,2,9,
                          4,6,3,
                          3,2,1,
                          4,1,2,
                          3},
                new int[]{1,2,3,
                          4,5,6,
                          7,8,9,
                          10,1,2,
                          3,4,5,
                          6,10,9,
                          8},
            };
            // The chosen table goes straight to SetResult, with no money values passed on.
            slotmachine.SetResult(ref can5[index]);
        }
    }
}
