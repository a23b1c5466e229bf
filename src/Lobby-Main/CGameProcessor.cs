/// <summary>
/// 大廳送給伺服器的封包組裝: 字串為 2 byte 長度 (big-endian) 加 UTF-16 內容
/// </summary>
public class CGameProcessor
{
    private static CGameProcessor m_dessage = new CGameProcessor();

    public static CGameProcessor _dessage { get { return m_dessage; } }

    public byte[] se(string s)
    {
        return A.be.se(s);
    }

    public byte[] sd(string s)
    {
        return A.be.sd(s);
    }

    /// <summary> 依序串接成一個封包 </summary>
    public byte[] sd(byte[][] aryParts)
    {
        return A.be.sd(aryParts);
    }
}
