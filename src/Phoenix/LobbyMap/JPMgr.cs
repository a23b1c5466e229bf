/// <summary>
/// Lazily created singleton that passes jackpot packets to JPData and the parsed amounts to JPView.
/// Initial rebinds the singleton to this instance and creates the JPData; until then ReceiveData
/// does nothing. doDestroy drops the instance so the next access builds a fresh one.
/// </summary>
public class JPMgr {
    JPView m_JPView;

    //傳入資料緩衝池!!
    JPData m_JPData;

    private JPMgr() {
    }

    // 見構造函數!建構子!

    static JPMgr m_JP = null;

    public static JPMgr _instance {
        get {
            if (m_JP == null) {
                m_JP = new JPMgr();
            }
            return m_JP;
        }
    }

    public static void doDestroy() {
        m_JP = null;
    }

    public void Initial( JPView _JPView ) {
        m_JP = this;

        m_JPView = _JPView;

        m_JPData = new JPData();
    }

    // 給上級 -> 轉入模塊
    // _btData 0~1 => 必須為(<s><c>)

    public void ReceiveData( ByteArray _btData ) {
        // 確實轉收.
        if (m_JPData != null) {
            m_JPData.ParseData(_btData);
            if (null != m_JPView) {
                m_JPView.SetUp(m_JPData.m_JPMoneyData);
            }
        }
    }
}
