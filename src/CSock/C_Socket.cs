/*
 * Holds the client socket layer's types. C_Socket keeps one connection's state: four-byte encode
 * and decode tables, a Hashtable of connections, an IP list, send and receive lock objects, a
 * queue of received packets tagged with their service id, and events that pass strings or packets
 * to the game or the lobby. IPClass stores an IP and a port and rebuilds the combined "ip:port"
 * string whenever either one is set. IPListClass fills itself from the endpoints NetworkClass
 * supplies. ServiceDataClass takes a header ByteArray apart into a protocol index and two
 * IPEndPoints. ServiceClass, SendClass and ConnectClass group tags, payloads, timestamps and lock
 * objects.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;

namespace SocketNetwork
{
    /// <summary> AA *********************************************************************************************************************** </summary>
    /// <summary> AA 類別: Socket                                                                                                           </summary>
    /// <summary> AA *********************************************************************************************************************** </summary>
    public sealed partial class C_Socket
    {
        /// <summary>事件委派: 當客戶端收到一個要顯示的字串結果訊息後呼叫 (msg)。</summary>
        public delegate void 字串結果訊息(string msg);

        /// <summary>事件委派: 當客戶端收到一個要顯示的字串結果訊息後呼叫 (服務代號、字串結果訊息)。</summary>
        public delegate void 字串結果訊息給LOBBY(int SeviceID, string msg);

        /// <summary>事件委派: 當 客戶端 收到一個封包後呼叫 (服務代號、訊息ByteArray 包含傳遞者FID)。</summary>
        public delegate void 目前伺服器傳遞封包(int SeviceID, ByteArray bt);

        /// <summary>事件委派: 當 客戶端 收到一個封包後呼叫 (服務代號、玩家總編號、訊息ByteArray)。</summary>
        public delegate void 目前伺服器傳遞封包OP給LOBBY(int 服務代碼, int 玩家總編號, ByteArray bt);

        /// <summary>事件委派: 當 客戶端 的 socket 連線中斷後呼叫。</summary>
        public delegate void 與伺服器連線中斷();

        /// <summary>事件委派: 當 客戶端 收到一個結果訊息後呼叫。</summary>
        public delegate void 伺服器傳訊息(byte kind, string msg);







        /// <summary> 服務器生成類型 </summary>
        private enum 伺服器生成種類
        {
            /// <summary>
            /// Every member has an explicit value, so the numbers stay fixed if members are
            /// reordered. Because 0 is 未知錯誤, a field of this type that was never assigned reads as
            /// 未知錯誤.
            /// </summary>
            未知錯誤 = 0,
            遊戲 = 1,
			訊息和全服廣播 = 2,
			帳號登入和GM = 3,
			GM = 4,
            壽司機 = 5,
			英雄角鬥 = 6,
			挖礦機 = 7,
            選單 = 8,
            主營運 = 9,
			好友人數 = 10,
			爆金幣 = 11,
        }



        /// <summary>
        /// This is static, so every C_Socket instance shares the one value.
        /// </summary>
        public static int DefaultWaitTime = 7000;

        public static bool ServiceEnabled = true;

        private static int[] SpecialServiceIds = new int[] { 1, 252, 253 };

        public static DateTime LastServerTime = DateTime.MinValue;

        /// <summary>
        /// Static and public, so any code can change these ten bytes, and every instance sees the
        /// change.
        /// </summary>
        public static byte[] DefaultHeader = new byte[] { 0, 99, 0, 0, 0, 0, 0, 0, 0, 0 };

        /// <summary>
        /// Static, so each new C_Socket resets it to false for all instances.
        /// </summary>
        public static bool 與H5的連線中 = false;

        private static int iInstanceCount;

        /// <summary>目前的服務器種類。</summary>
        private 伺服器生成種類 伺服器生成;

        /// <summary>IP 列表。</summary>
        private IPListClass IP列表;

        /// <summary>連線物件。</summary>
        private az 二次編碼表;

        /// <summary>玩家現在的消息和連線對應表。</summary>
        private Hashtable 連線對照表;

        /// <summary>
        /// Send and receive each have their own lock object, so a thread holding one does not block
        /// the other path.
        /// </summary>
        private object SendLock = new object();

        private object ReceiveLock = new object();

        private DateTime LastReceiveTime;

        private byte[] HeaderBuffer = new byte[6];

        private int iSessionTime = 60000;

        /// <summary>玩家目前伺服器的 Index。</summary>
        int _iServiceIndex;

        private byte[] 編碼表;

        private byte[] 解碼表;

        private bool bIsSending;

        private DateTime LastSendTime;

        private int iPacketCount;

        private int iReceiveCount;

        private int iSendCount;

        private bool bIsClosed;

        /// <summary>目前最後返回的封包體。</summary>
        public ByteArray 封包存取區;

        /// <summary>收到封包時的處理。</summary>
        public 收到封包時 收到封包處理;

        /// <summary>
        /// Queue&lt;T&gt; has no locking of its own, so threads that share this queue have to
        /// coordinate access themselves.
        /// </summary>
        private Queue<接收封包結構> 封包佇列 = new Queue<接收封包結構>();

        /// <summary>收到伺服器封包後由管理遊戲邏輯的物件來運用的結構。</summary>
        public struct 接收封包結構
        {
            /// <summary>目前封包所屬服務 ID (-1 表示不明服務 ID)。</summary>
            public int 伺服器ID;

            /// <summary>全部的封包 (前 5個byte 為標頭，其他為body)。</summary>
            public ByteArray 伺服器回傳封包;
        }

        /// <summary>事件委派: 當收到伺服器封包時呼叫 (接收封包結構)，回傳值是是否要處理封包內容。</summary>
        public delegate bool 收到封包時(接收封包結構 Data);






        /// <summary>Socket 主類別。</summary>
        public C_Socket()
        {
            // This write happens in every constructor call, so making a second C_Socket clears the
            // flag that an earlier instance set.
            與H5的連線中 = false;

            // lu is called before any of the fields below are assigned. At this point 編碼表, 解碼表,
            // 二次編碼表, 連線對照表 and IP列表 are still null.
            lu(伺服器生成種類.主營運);

            // New byte arrays start zero-filled, so both tables hold four zero bytes until
            // something writes to them.
            編碼表 = new byte[4];

            解碼表 = new byte[4];

            // The field's type is az, and FrontEndClass derives from az, so a FrontEndClass can be
            // stored here.
            二次編碼表 = new FrontEndClass();



            連線對照表 = new Hashtable();	//玩家現在的消息和連線對應表

            // Building the IP list runs IPListClass's constructor, which walks the NetworkClass
            // endpoint array while this constructor is still running.
            IP列表 = new IPListClass();



			// This is set last, so the object counts as open only once every table above exists.
			bIsClosed = false;
        }

		#region delegate 伺服器傳遞封包
		// 與伺服器的連線超時
		public event 字串結果訊息 連線超時;
		// 有重要訊息需要顯示時通知遊戲
		public event 字串結果訊息 重要訊息;
		// 有字串訊息要給 Lobby 時通知
		public event 字串結果訊息給LOBBY 給LOBBY字串訊息;
		// 有封包要給遊戲時通知
		public event 目前伺服器傳遞封包 傳遞封包;
		// 有封包要給 Lobby 時通知
		public event 目前伺服器傳遞封包OP給LOBBY 傳遞封包給LOBBY;
		// 與伺服器連線中斷
		public event 與伺服器連線中斷 連線中斷;
		// 伺服器傳來結果訊息
		public event 伺服器傳訊息 收到伺服器訊息;
		// 給Lobby公告封包
		public event 字串結果訊息 公告訊息;
		#endregion
    }





    /// <summary> AA ********************************************************************************************************************* </summary>
    /// <summary> AA 類別: IP類別                                                                                                         </summary>
    /// <summary> AA ********************************************************************************************************************* </summary>
    public sealed class IPClass
    {
        //IP面板的Index位址
        string iIPIndex = string.Empty;

        //IP面板的完整位址
        string iIP = string.Empty;

        /// <summary>遊戲連結 Port 口。</summary>
        int iPortIndex = 9580;




        /// <summary>指定 IP 與 Port 口。</summary>
        public IPClass(string ip, int port)
        {
            // IP is set first and uses the default port 9580. Port is set next and rebuilds FullIP
            // with the port that was passed in.
            IP = ip;
            Port = port;
        }

        /// <summary>從 ByteArray 讀取 4 byte 的 IP 與 2 byte 的 Port 口。</summary>
        public IPClass(ByteArray bt)
        {
            // readUnsignedByte returns 0 once no bytes are left, so a buffer that is too short
            // gives zero octets rather than an exception.
            byte ip0 = bt.readUnsignedByte();
            byte ip1 = bt.readUnsignedByte();
            byte ip2 = bt.readUnsignedByte();
            byte ip3 = bt.readUnsignedByte();
            IP = ip0.ToString() + "." + ip1.ToString() + "." + ip2.ToString() + "." + ip3.ToString();
            // The two bytes are read big-endian, with the high byte first. For example, 0x25 then
            // 0x6C gives 37*256+108 = 9580.
            Port = ByteArray.readInt(bt, 2);
        }



        //完整的 IP:Port 位址。
        public string FullIP
        {
            get { return iIP; }
            // This writes the combined string directly and does not update IP or Port. A later set
            // of either one overwrites it.
            set { iIP = value; }
        }

        /// <summary>設置或取得 IP。</summary>
        public string IP
        {
            get { return iIPIndex; }
            set
            {
                iIPIndex = value;
                // The string is rebuilt from the current port, so changing IP alone keeps the old
                // port in FullIP.
                iIP = iIPIndex + ":" + iPortIndex.ToString();
            }
        }

        /// <summary>設置或取得 Port 口。</summary>
        public int Port
        {
            get { return iPortIndex; }
            set
            {
                iPortIndex = value;
                iIP = iIPIndex + ":" + iPortIndex.ToString();
            }
        }



    }






    /// <summary> AA ********************************************************************************************************************* </summary>
    /// <summary> AA 類別: IP列表類別                                                                                                     </summary>
    /// <summary> AA ********************************************************************************************************************* </summary>
    public sealed partial class IPListClass
    {
        public static bool 目前伺服器正常運作;

        private IndexTable 索引表;

        /// <summary>
        /// Field initializers run before the constructor body, so this entry exists before the
        /// endpoint loop starts.
        /// </summary>
        private IPClass 遊戲服端 = new IPClass ("203.0.113.20", 9580);


        private Hashtable 索引表詢問用 = new Hashtable();

        private int 目前索引 = -1;


        /// <summary>新增 IP列表守護者 連線而得之 IP 物件。</summary>
        public IPListClass ()
        {
            // Each endpoint's IP and Port are passed to ne, in array order.
            NetworkClass.EndPointInfo[] endPoints = NetworkClass.ot();
            for (int i = 0; i < endPoints.Length; i++)
            {
                // EndPointInfo is a struct, so this local holds a copy of the array element.
                NetworkClass.EndPointInfo endPoint = endPoints[i];
                ne(endPoint.IP, endPoint.Port);
            }
        }


        private sealed class IndexTable
        {
            private Hashtable table;

            /// <summary>
            /// This stores a reference to the caller's Hashtable, not a copy, so changes made on
            /// either side show up in both.
            /// </summary>
            public IndexTable(Hashtable table)
            {
                this.table = table;
            }
        }
    }


	/// <summary> AA ********************************************************************************************************************* </summary>
	/// <summary> AA 類別: ServiceData儲存                                                                                                </summary>
	/// <summary> AA ********************************************************************************************************************* </summary>
	public sealed class ServiceDataClass
	{
		/// <summary>是否是斷線連線 </summary>
		public bool bIsDisconnect;

		/// <summary>連線 ObjectSocket 的 遠端主機點。</summary>
		public IPEndPoint Service_EndPoint;

		/// <summary>第二個遠端主機點。</summary>
		public IPEndPoint Second_EndPoint;

		/// <summary>判斷封包是不是最新的。</summary>
		public int iProtocolVersionNum = 1;
		public int iLoginProtocolVersiinNum = 1;

		/// <summary>伺服器編號。</summary>
		public int iProtocolVersionIndex;

		/// <summary>伺服器編號。</summary>
		public byte[] iProtocolVersionIndexBytes;

		/// <summary>包含封包訊息的System.Collections.ArrayList。</summary>
		public ArrayList 封包收集 = new ArrayList();

		/// <summary>等待封包處理旗號。</summary>
		public object 封包旗號 = new object();

		/// <summary>避免重覆登入封包。</summary>
		public System.DateTime StartTime = System.DateTime.Now;

		/// <summary> 後備使用的時間判斷 </summary>
		public System.DateTime SecondTime = System.DateTime.Now;

		/// <summary>上回送出封包的時間</summary>
		public System.DateTime LastTime = System.DateTime.Now.AddSeconds(-100.0);

		/// <summary>此服務使用的連線物件。</summary>
		public az ServiceSocket;

		public bool bIsConnected;

		public bool bIsLogin;



		/// <summary>初始化 ServiceDataClass 物件。</summary>
		public ServiceDataClass(ByteArray Header)
		{
			// readInt with a count of 4 reads four bytes big-endian from Header's current position
			// and moves that position forward by 4. For example, bytes 0,0,1,2 give 258.
			iProtocolVersionIndex = ByteArray.readInt(Header, 4);

			// This copy reads from index 0 no matter where Header's position is. It and the
			// readInt above cover the same bytes only when the position started at 0.
			ByteArray b = new ByteArray(Header, 0, 4);
			iProtocolVersionIndexBytes = b.ToArray();



			// These lines use the list indexer on bytes 4 to 15 directly, so Header needs at least
			// 16 bytes or an ArgumentOutOfRangeException is thrown. The port is high*256+low, so
			// bytes 0x25 and 0x6C give 9580.
			Service_EndPoint = new IPEndPoint(IPAddress.Parse(Header[4] + "." + Header[5] + "." + Header[6] + "." + Header[7]), (Header[8] * 256) + Header[9]);	//其他人的IP和Port
			// The second endpoint uses the same layout as the first, six bytes further on: four
			// octets at 10 to 13, then a big-endian port at 14 and 15.
			Second_EndPoint = new IPEndPoint(IPAddress.Parse(Header[10] + "." + Header[11] + "." + Header[12] + "." + Header[13]), (Header[14] * 256) + Header[15]);



		}
	}

    /// <summary> AA ********************************************************************************************************************* </summary>
    /// <summary> AA 類別: ConnectClass                                                                                                   </summary>
    /// <summary> AA ********************************************************************************************************************* </summary>
    public sealed class ConnectClass
    {

        /// <summary>取得數值決定是否 triple 封包。</summary>
        public byte[] 封包取號;
        
        /// <summary>編號要到幾才會回歸 0。</summary>
        public int 主編號順序;
        
        /// <summary>在 Lobby 裡面使用這個字串標示資訊。</summary>
        public string LobbyCode;
        
        /// <summary>每一服務保存的資料。</summary>
        public Hashtable 服務資料;

        /// <summary>物件旗號。</summary>
        public object 封包旗號 = new object();

        /// <summary>初始化 ConnectClass 物件。</summary>
        public ConnectClass()
        {
            // Until entries are added, the Hashtable indexer returns null for any key instead of
            // throwing.
            服務資料 = new Hashtable();
        }
    }

    /// <summary> AA ********************************************************************************************************************* </summary>
    /// <summary> AA 類別: SendClass                                                                                                      </summary>
    /// <summary> AA ********************************************************************************************************************* </summary>
    public sealed class SendClass
    {
        /// <summary>送封包種類。</summary>
        public int 封包種類;
        
        /// <summary>送封包內容。</summary>
        public ByteArray 封包內容;
        
        /// <summary>送出封包的時間</summary>
        public System.DateTime LastTime;

        /// <summary>送封包的事項。</summary>
        public SendClass()
        {
        }


        public SendClass(int a, ByteArray b)
        {
            封包種類 = a;
            封包內容 = b;
            // The timestamp is taken when the object is built, not when anything is sent.
            LastTime = System.DateTime.Now;
        }
    }

    /// <summary> AA ********************************************************************************************************************* </summary>
    /// <summary> AA 類別: ServiceClass                                                                                                   </summary>
    /// <summary> AA ********************************************************************************************************************* </summary>
    public sealed class ServiceClass
    {

        #region 宣告ServiceClass Class變數.

        /// <summary>這個連線物件的唯一識別標籤。</summary>
        public int ObjectTag;

        /// <summary>伺服器編號。</summary>
        public ByteArray ServiceTag;

        /// <summary>這個連線物件保留前端傳入的Tag代號。</summary>
        private int FrontEndHistoryTag;

        /// <summary>雜湊表索引。</summary>
        public int HashtableIndex;

        /// <summary>包含封包訊息的System.Collections.ArrayList。</summary>
        private ArrayList ServicePacket;

        /// <summary>判斷送出封包時有沒有超過 Session 時間。</summary>
        private int iSessionTime = 60000;

        /// <summary>等待封包處理旗號。</summary>
        private object ServicePacketLock = new object();

        /// <summary>加密封包存取的集合。</summary>
        public Hashtable EncryptDic = new Hashtable();

        /// <summary>解密封包存取的集合。</summary>
        public Hashtable DecryptDic = new Hashtable();

        /// <summary>編碼表值判斷。</summary>
        public object EncryptLock = new object();

        #endregion

        #region ServiceClass Init func.
        
        /// <summary>初始化 ServiceClass 物件。</summary>
        public ServiceClass (int _ObjectTag)
        {
            ObjectTag = _ObjectTag;
            // writeInt keeps only the low two bytes, in big-endian order. For example, 300 gives
            // 0x01,0x2C, 65541 gives 0x00,0x05 and -1 gives 0xFF,0xFF.
            ServiceTag = ByteArray.writeInt (ObjectTag, 2);
            ServicePacket = new ArrayList();
            FrontEndHistoryTag = 0;
            // The index starts at 1, not 0.
            HashtableIndex = 1;
        }

        #endregion
    }






    /// <summary> AA ********************************************************************************************************************* </summary>
    /// <summary> AA 類別: Network Class                                                                                                  </summary>
    /// <summary> AA ********************************************************************************************************************* </summary>
    public sealed partial class NetworkClass
    {
        public NetworkClass()
        {
        }

        public struct EndPointInfo
        {
            public string IP;
            public int Port;

            /// <summary>
            /// A struct constructor with parameters has to assign every field, which is why both IP
            /// and Port are set here.
            /// </summary>
            public EndPointInfo(string ip, int port)
            {
                IP = ip;
                Port = port;
            }
        }
    }

	/// <summary> AA ********************************************************************************************************************* </summary>
	/// <summary> AA 類別: 第二步 Socket                                                                                                  </summary>
	/// <summary> AA ********************************************************************************************************************* </summary>
	public sealed class FrontEndClass : az
	{
        /// <summary>Stream Socket 物件。</summary>
        private System.Net.Sockets.Socket MainSocket;

		/// <summary>判斷為是否是連線中斷。</summary>
		private bool bIsDisconnect;

		/// <summary>判斷斷線的判斷時間。</summary>
		public System.DateTime DropMark;

		/// <summary>Stream Socket 物件的遠端位址。</summary>
		private IPClass Service_EndPoint;

		/// <summary>封包暫存 Lock。</summary>
		private object PacketLock = new object();

		/// <summary>封包暫存的 ArrayList。</summary>
		private System.Collections.ArrayList PacketList = new System.Collections.ArrayList();

		/// <summary>客戶端 Stream Socket 物件，等待Listener的ThreadLock。</summary>
		private object ListenerLock = new object();

		/// <summary>Network類別第一道門所收到的 字節數目。</summary>
		private int ReceiveByteLength;

		/// <summary>暫存 Socket 的緩衝陣列。</summary>
		private byte[] ReceiveBytesArray;

		/// <summary>緩衝陣列目前的讀取位置。</summary>
		private int ReceiveOffset;

		/// <summary>
		/// This starts at -1, which is outside any zero-based index range.
		/// </summary>
		public int slaveindex = -1;



		/// <summary>初始化 FrontEndClass 物件。</summary>
		public FrontEndClass()
		{
		}
	}
}
