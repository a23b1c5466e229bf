/*
 * Runs the client side of a lottery draw. The constructor stores a single live instance in a
 * static field. That instance turns server packets into a LottoData record for the animation
 * callback, and it sends the start, continue and end requests. The static entry points
 * (SnedToLotto, AskClose, Close) reach the instance only while it is registered; after doDestroy
 * they do nothing, and AskClose returns true. Ticket and diamond balances are read and written
 * straight through the game manager's player manager. The diamond cost of a continued draw is kept
 * from the latest result packet.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Lobby
{
    public class CLotto
    {
        /// <summary>
        /// 實例
        /// </summary>
        /// <returns></returns>
        private static CLotto m_lotto;

        /// <summary>
        /// 回呼
        /// </summary>
        /// <returns></returns>
        private runClose m_unityactionClose;

        /// <summary>
        /// 是否可以關閉頁面
        /// </summary>
        /// <returns></returns>
        private askClose m_unityactionAskClose;

        /// <summary>
        /// 回呼
        /// </summary>
        private runAnumation m_delegateRunAnumation;

        /// <summary>
        /// 上次資訊
        /// </summary>
        /// <returns></returns>
        private LottoData m_lottodataLastTime;

        /// <summary>
        /// 花費多少顆鑽石
        /// </summary>
        /// <returns></returns>
        private uint m_iNeedSpendDiamond;

        /// <summary>
        /// 中獎個數
        /// </summary>
        public static int WINNING_BALL_COUNT = 6;

        /// <summary>
        /// 個別玩家個數
        /// </summary>
        public static int PERSONAL_BALL_COUNT;

        /// <summary>
        /// 獎勵個數
        /// </summary>
        public static int AWARD_COUNT = 0;

        /// <summary>
        /// Asset names, sound names, prize amounts and prize messages. No member of this class
        /// assigns or reads any of them.
        /// </summary>
        public static string CALSS_NAME;
        public static string MATERIAL_LOTTO_SPRITES_DEFAULT;
        public static string MATERIAL_WANNIN_EFFECTS1;
        public static string MATERIAL_WANNIN_EFFECTS2;
        public static string MATERIAL_WANNIN_EFFECTS3;
        public static string MATERIAL_WANNIN_EFFECTS4;
        public static string MATERIAL_WANNIN_EFFECTS5;
        public static string MATERIAL_WANNIN_EFFECTS6;
        public static string MATERIAL_LOTTO_LOGO;
        public static string GAMEOBJECT_LOTTO_MACHINE_EFFECTS;
        public static string GAMEOBJECT_WANNIN_EFFECTS_WIN;
        public static string GAMEOBJECT_WANNIN_EFFECTS_LOOP;
        public static string SPRITE_BALL_BLUE;
        public static string SPRITE_BALL_GREEN;
        public static string SPRITE_BALL_PURPLE;
        public static string SPRITE_BALL_RED;
        public static string SPRITE_BALL_YELLOW;
        public static string SPRITE_BALL_MASK;
        public static string SPRITE_BG;
        public static string SPRITE_BASE;
        public static string SPRITE_GLASS;
        public static string SPRITE_GLASS1;
        public static string SPRITE_GLASS2;
        public static string SPRITE_BUTTON_START1;
        public static string SPRITE_BUTTON_START3;
        public static string SPRITE_BUTTON_START4;
        public static string SPRITE_BUTTON_RESTART1;
        public static string SPRITE_BUTTON_RESTART3;
        public static string SPRITE_BUTTON_SKIP1;
        public static string SPRITE_BUTTON_SKIP3;
        public static string SPRITE_BDIA;
        public static string SPRITE_LOTTOTICK;
        public static string SPRITE_MONEY;
        public static string SPRITE_STRIP;
        public static string SPRITE_STRIP_MASK;
        public static string SPRITE_STRIP_BG;
        public static string SPRITE_STRIP_WORD;
        public static string SPRITE_LOTTERY_PRIZES_BALL_IN;
        public static string SPRITE_LOTTERY_PRIZES_BALL_NOT_IN;
        public static string SPRITE_LOTTERY_PRIZES_BG;
        public static string SPRITE_LOTTERY_MESSAGE0;
        public static string SPRITE_LOTTERY_MESSAGE1;
        public static string SPRITE_LOTTERY_BUTTON_PRIZE_SKIP1;
        public static string SPRITE_LOTTERY_BUTTON_PRIZE_SKIP3;
        public static string SPRITE_LOTTERY_BUTTON_PRIZEOFF0;
        public static string SPRITE_LOTTERY_BUTTON_PRIZEON0;
        public static string SPRITE_LOTTERY_BUTTON_PRIZEON1;
        public static string SPRITE_LOTTERY_PRIZES_WORD_REGULAR;
        public static string SPRITE_LOTTERY_PRIZES_WORD_SECOND;
        public static string SPRITE_LOTTERY_PRIZES_WORD_THIRD;
        public static string SPRITE_LOTTERY_PRIZES_WORD_FOURTH;
        public static string SPRITE_LOTTERY_PRIZES_WORD_FIFTH;
        public static string SPRITE_LOTTERY_PRIZES_WORD_SIXTH;
        public static string SPRITE_LOTTERY_PRIZES_WORD_PRIZE;
        public static string SPRITE_MESSAGE_BG;
        public static string SPRITE_LOTTERY_TICKET_BG;
        public static string SPRITE_LOTTERY_TICKET_EFFECT;
        public static string SPRITE_LOTTERY_TICKET_NUMBER_TYPE;
        public static string SPRITE_BALL_NUMBER_TYPE;
        public static string SPRITE_ROLLING_BALL_TYPE;
        public static string SPRITE_START_ROLLING_BALL_TYPE;
        public static string SPRITE_MONEY_NUMBER_TYPE;
        public static string SPRITE_P_TYPE;
        public static string SPRITE_MESSAGE_TYPE;
        public static string SPRITE_LOTTE_EFFECT_TYPE;
        public static string SPRITE_REB_TYPE;
        public static string SPRITE_REP_TYPE;
        public static string SOUND_BGM;
        public static string SOUND_START;
        public static string SOUND_ROLL;
        public static string SOUND_BOLL;
        public static string SOUND_WIN;
        public static string SOUND_REWARD;
        public static int BALL_6_MONEY;
        public static int BALL_5_MONEY;
        public static int BALL_4_MONEY;
        public static int BALL_3_MONEY;
        public static int BALL_2_MONEY;
        public static int BALL_1_MONEY;
        public static int BALL_0_MONEY;
        public static string BALL_6_MESSAGE;
        public static string BALL_5_MESSAGE;
        public static string BALL_4_MESSAGE;
        public static string BALL_3_MESSAGE;
        public static string BALL_2_MESSAGE;
        public static string BALL_1_MESSAGE;
        public static string BALL_0_MESSAGE;

        /// <summary>
        /// m_iNeedSpendDiamond
        /// </summary>
        /// <value></value>
        public uint _iNeedSpendDiamond
        {
            get { return m_iNeedSpendDiamond; }
            // Only receiveLottoPacket sets this, from the one-byte cost field, so it is 0 until
            // the first result packet arrives.
            private set { m_iNeedSpendDiamond = value; }
        }

        /// <summary>
        /// m_lotto
        /// </summary>
        /// <value></value>
        public static CLotto _Instance
        {
            // Null before any CLotto is constructed and again after doDestroy.
            get { return CLotto.m_lotto; }
        }

        /// <summary>
        /// 抽獎券個數 + -
        /// </summary>
        /// <value></value>
        public ushort _iLotteryTicket
        {
            get
            {
                // No local copy is kept; every read and write goes to the player manager, so the
                // lotto and the rest of the lobby see one balance.
                return CGameMgr._instacne._playerMgr._iLotteryTicket;
            }
            set
            {
                CGameMgr._instacne._playerMgr._iLotteryTicket = value;
            }
        }

        /// <summary>
        /// 鑽石個數 + -
        /// </summary>
        /// <value></value>
        public uint _iGamePoint
        {
            get
            {
                return CGameMgr._instacne._playerMgr._iGamePoint;
            }
            set
            {
                CGameMgr._instacne._playerMgr._iGamePoint = value;
            }
        }

        /// <summary>
        /// delegate
        /// </summary>
        /// <param name="_LottoData"></param>
        public delegate void runAnumation(LottoData _LottoData);

        /// <summary>
        /// delegate
        /// </summary>
        public delegate void runClose();

        /// <summary>
        /// delegate 關閉
        /// </summary>
        /// <returns></returns>
        public delegate bool askClose();

        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="delegateRunAnumation"></param>
        /// <param name="unityactionClose"></param>
        /// <param name="unityactionAskClose"></param>
        public CLotto(runAnumation delegateRunAnumation, runClose unityactionClose, askClose unityactionAskClose)
        {
            // Registering here makes isShowLotto true. Constructing another CLotto replaces the
            // registered instance.
            m_lotto = this;
            m_delegateRunAnumation = delegateRunAnumation;
            m_unityactionClose = unityactionClose;
            m_unityactionAskClose = unityactionAskClose;
        }

        /// <summary>
        /// 處置
        /// </summary>
        public void doDestroy()
        {
            // Tells the server the session ends, then unregisters, so later packets passed to
            // SnedToLotto are dropped.
            sendLottoPacket(ELottoPacketType.END);
            m_lotto = null;
        }

        public static bool isShowLotto()
        {
            return (null != m_lotto);
        }

        /// <summary>
        /// 傳送到Lotto
        /// </summary>
        /// <param name="byteArrData"></param>
        public static void SnedToLotto(byte[] byteArrData)
        {
            if (isShowLotto())
            {
                m_lotto.receiveLottoPacket(byteArrData);
            }
        }

        /// <summary>
        /// 詢問否關閉
        /// </summary>
        /// <returns></returns>
        public static bool AskClose()
        {
            // Closing is allowed by default: the result is true when no lotto is registered or no
            // ask callback was given.
            bool bReturn = true;
            if (isShowLotto())
            {
                if (null != m_lotto.m_unityactionAskClose)
                {
                    bReturn = m_lotto.m_unityactionAskClose.Invoke();
                }
            }

            return bReturn;
        }

        /// <summary>
        /// 關閉
        /// </summary>
        /// <returns></returns>
        public static void Close()
        {
            if (isShowLotto() && null != m_lotto.m_unityactionClose)
            {
                m_lotto.m_unityactionClose.Invoke();
            }
        }

        /// <summary>
        /// 接收Lotto包
        /// </summary>
        /// <param name="byteArrData"></param>
        public void receiveLottoPacket(byte[] byteArrData)
        {
            // A zero at offset 3 selects the status branch; any other value means a draw result
            // follows.
            if (byteArrData[3] == 0)
            {
                // Status 0x01 needs no handling.
                if (byteArrData[2] == 0x01)
                {

                }
                else if (byteArrData[2] == 0x02)
                {//伺服器結束
                    // Shows the server's error message, read from offset 3.
                    string title = MainService.ShowErrorMsg(new ByteArray(byteArrData) { position = 3 }, 3, null);
                }
            }
            else
            {
                //Out:位置對應輪盤轉動方式，鑽石個數，金錢個數
                ByteArray byteArray = new ByteArray(byteArrData);
                // The result payload starts at offset 4. It holds 4-byte money, six one-byte
                // winning numbers, six personal numbers only when offset 2 is 0x02, six one-byte
                // last-time numbers, a one-byte diamond cost and a string.
                byteArray.position = 4;
                bool bAngain = false; //是否為繼續
                // On a first draw (offset 2 not 0x02) nothing fills this array, so it stays six
                // zeros.
                int[] iArrPersonalNumbers = new int[6];
                int[] iArrWinningNumbers = new int[6]; //開獎號碼
                int[] iArrPersonalNumbersLastTime = new int[6];
                string sLotteryNumber = string.Empty;
                var iMoney = byteArray.readUInt(4);
                for (int i = 0; i < 6; ++i)
                {
                    iArrWinningNumbers[i] = byteArray.readInt(1);
                }

                // 0x02 marks a continued draw. The six personal bytes are still read so that the
                // position lands on the fields after them. The array is then replaced with the
                // personal numbers from the previous result.
                if (byteArrData[2] == 0x02)
                {
                    for (int i = 0; i < 6; ++i)
                    {
                        iArrPersonalNumbers[i] = byteArray.readInt(1);
                    }
                    iArrPersonalNumbers = m_lottodataLastTime._iArrPersonalNumbers;
                    bAngain = true;
                }

                for (int i = 0; i < 6; ++i)
                {
                    iArrPersonalNumbersLastTime[i] = byteArray.readInt(1);
                }

                // One byte, so a continue costs 0 to 255 diamonds.
                var iNeedSpendDiamond = byteArray.readUInt(1);
                sLotteryNumber = byteArray.readString();

                _iNeedSpendDiamond = iNeedSpendDiamond;
                // The shuffle happens before storing, so the server's order of these numbers is
                // not kept.
                iArrPersonalNumbersLastTime = upset(iArrPersonalNumbersLastTime);//洗牌
                LottoData data = new LottoData(bAngain, iMoney, iNeedSpendDiamond, iArrWinningNumbers, iArrPersonalNumbers, iArrPersonalNumbersLastTime, sLotteryNumber);
                // Kept so the next continued draw can reuse these personal numbers.
                m_lottodataLastTime = data;

                setLottoData(data);
            }
        }

        /// <summary>
        /// 扣抽獎券
        /// </summary>
        /// <returns></returns>
        public bool buckleLottery()
        {
            bool bReturn = false;
            // The check keeps the ushort from wrapping below zero. The ticket is taken before the
            // START request goes out.
            if (_iLotteryTicket >= 1)
            {
                --_iLotteryTicket;
                sendLottoPacket(ELottoPacketType.START);
                bReturn = true;
            }

            return bReturn;
        }

        /// <summary>
        /// 扣鑽石
        /// </summary>
        /// <returns></returns>
        public bool buckleDiamond()
        {
            bool bReturn = false;
            // The check keeps the uint subtraction from wrapping. For example, 100 points with a
            // cost of 30 leaves 70 and sends ANGAIN. Before any result packet the cost is 0, so
            // the check passes and nothing is taken.
            if (_iGamePoint >= _iNeedSpendDiamond)
            {
                _iGamePoint -= _iNeedSpendDiamond;
                sendLottoPacket(ELottoPacketType.ANGAIN);
                bReturn = true;
            }

            return bReturn;
        }

        /// <summary>
        /// 洗牌
        /// </summary>
        /// <param name="iArrValue"></param>
        private int[] upset(int[] iArrValue)
        {
            // Reseeds Unity's shared Random state from a fresh GUID's hash, so other users of
            // UnityEngine.Random are affected too.
            UnityEngine.Random.InitState(Guid.NewGuid().GetHashCode());
            List<int> listData = new List<int>();
            for (int i = 0; i < iArrValue.Length; i++)
            {
                listData.Add(iArrValue[i]);
            }

            // Slots are filled from last to first, each with a uniformly chosen remaining value.
            // For example, with [4,9,7], the first pass writes one of the three values into slot
            // 2, the next pass writes one of the two left into slot 1, and the last value goes to
            // slot 0.
            while (listData.Count != 0)
            {
                int iRandomIndex = UnityEngine.Random.Range(0, listData.Count);
                iArrValue[listData.Count - 1] = listData[iRandomIndex];
                listData.RemoveAt(iRandomIndex);
            }
            // Returns the same array it was given, rearranged in place.
            return iArrValue;
        }

        /// <summary>
        /// 設定Lotto資訊
        /// </summary>
        /// <param name="_lottodata"></param>
        private void setLottoData(LottoData _lottodata)
        {
            if (null != m_delegateRunAnumation)
            {
                m_delegateRunAnumation.Invoke(_lottodata);
            }
        }

        /// <summary>
        /// Builds a three-byte message that differs only in its last byte: START sends 1, ANGAIN
        /// sends 2 and END sends 0.
        /// </summary>
        private void sendLottoPacket(ELottoPacketType _eLottoPacketType)
        {
            byte[] byteArrData = null;
            if (_eLottoPacketType == ELottoPacketType.START)
            {
                byteArrData = new byte[] { 251, 2, 1 };
            }
            else if (_eLottoPacketType == ELottoPacketType.ANGAIN)
            {
                byteArrData = new byte[] { 251, 2, 2 };
            }
            else if (_eLottoPacketType == ELottoPacketType.END)
            {
                byteArrData = new byte[] { 251, 2, 0 };
            }

            bool b = XMain.m_instance.m_mainController.mainService.su(byteArrData);
        }

        /// <summary>
        /// LottoData的訊息
        /// </summary>
        public struct LottoData
        {
            /// <summary>
            /// 繼續
            /// </summary>
            /// <param name="bAngain"></param>
            public bool _bAngain;

            /// <summary>
            /// 個人號碼
            /// </summary>
            /// <param name="iArrPersonalNumbers"></param>
            public int[] _iArrPersonalNumbers;

            /// <summary>
            /// 個人上一次看過的號碼
            /// </summary>
            /// <param name="iArrPersonalNumbers"></param>
            public int[] _iArrPersonalNumbersLastTime;

            /// <summary>
            /// 開獎號碼
            /// </summary>
            /// <param name="iArrWinningNumbers"></param>
            public int[] _iArrWinningNumbers;

            /// <summary>
            /// 專屬彩券號
            /// </summary>
            public string _sLotteryNumber;

            /// <summary>
            /// 需要花費的鑽石
            /// </summary>
            public uint _iNeedSpendDiamond;

            /// <summary>
            /// 獲得多少金錢
            /// </summary>
            public uint _iMoney;
            /*
                建構子
                繼續
                金錢
                個人號碼
                中獎號碼
            */
            public LottoData(bool bAngain, uint iMoney, uint iNeedSpendDiamond, int[] iArrPersonalNumbers, int[] iArrPersonalNumbersLastTime, int[] iArrWinningNumbers, string sLotteryNumber)
            {
                _bAngain = bAngain;
                _iMoney = iMoney;
                _iNeedSpendDiamond = iNeedSpendDiamond;
                _iArrPersonalNumbers = iArrPersonalNumbers;
                _iArrPersonalNumbersLastTime = iArrPersonalNumbersLastTime;
                _iArrWinningNumbers = iArrWinningNumbers;
                _sLotteryNumber = sLotteryNumber;
            }
        }

        /// <summary>
        /// Lotto封包類型
        /// </summary>
        private enum ELottoPacketType
        {
            /// <summary>
            /// These underlying values are never sent; sendLottoPacket maps each one to its own
            /// byte.
            /// </summary>
            START = 0,
            END = 1,
            ANGAIN = 2
        }
    }
}
