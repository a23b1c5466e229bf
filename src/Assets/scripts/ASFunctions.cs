/// <summary>
/// 封包數值轉換
/// </summary>
public class ASFunctions
{
    /// <summary> 兩個 byte (big-endian) 轉為整數 </summary>
    public static int BytesToInt(byte byteHigh, byte byteLow)
    {
        return (byteHigh << 8) | byteLow;
    }
}
