/*
 * Concatenates the given byte parts into one array. The first part is copied unchanged, and every
 * byte of the later parts is XOR-ed with KEY, so XOR-ing those bytes with KEY again restores them.
 */
namespace Utility.Cryptograph
{
    /// <summary>
    /// 簡易 XOR 編碼: 第一段(封包命令)不變, 之後的內容逐 byte 與金鑰 XOR
    /// </summary>
    public static class SimpleXOR
    {
        public const byte KEY = 0x5A;

        public static byte[] Encode(byte[][] aryParts)
        {
            ByteArray bt = new ByteArray();
            for (int i = 0; i < aryParts.Length; i++)
            {
                byte[] aryPart = aryParts[i];
                for (int j = 0; j < aryPart.Length; j++)
                    bt.writeByte(0 == i ? aryPart[j] : (byte)(aryPart[j] ^ KEY));
            }
            return bt.ToArray();
        }
    }
}
