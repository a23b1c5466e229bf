/*
 * Supplies hand-built packets for running the game without a server: an opening grid packet, a
 * result packet picked by a dropdown, and a bonus packet. Each getter builds a new array on every
 * call, laid out the way CGame05Main reads it, so a caller can pass it by ref and change it
 * without affecting later calls.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService005
{
    /// <summary>
    /// 專門拿來Debug
    /// </summary>
    public class CGame05Tester : MonoBehaviour
    {
        [SerializeField]
        private Dropdown m_pgSelector;

        public byte[] btInitPaket
        {
            get
            {
                // A command byte followed by the 19 symbol ids that RcvGameStart copies from bytes
                // 1..19.
                return new byte[]{11, 
                    2, 4, 6, 1, 7, 4, 8, 8, 1, 10,
                    2, 7, 7, 7, 7, 8, 1, 9, 4 };
            }
        }

        public byte[] btArySelectedPaket
        {
            get
            {
                // Dropdown values 0 to 3 pick a packet; any other value falls back to the same
                // bytes as case 0.
                switch (m_pgSelector.value)
                {
                    case 0:
                        // Command 21 with status 1, two four-byte big-endian money fields and ten
                        // bytes of nibble-packed symbols, 20 bytes in all as RcvResult expects.
                        return new byte[] { 21, 1,  // 結算結果
                            0x00, 0x00, 0x7a,0xa2,  // 累積獲得金額
                            0x00, 0x00, 0x00,0x00, // 總共贏分
                            0x92, 0x32, 0x2a, 0x46, 
                            0x77, 0xa6, 0x39, 0x48, 
                            0x46, 0x04};
                    case 1:
                        return new byte[] { 21, 1,  // 結算結果
                            0x00, 0x00, 0x7a,0x3e,  // 累積獲得金額
                            0x00, 0x00, 0x00,0x82, // 總共贏分
                            0x89, 0xb3, 0x84, 0x69, 
                            0x13, 0x55, 0x85, 0x43, 
                            0x97, 0x04};
                    case 2:
                        return new byte[] { 21, 1,  // 結算結果
                            0x00, 0x00, 0x7b,0x4c,  // 累積獲得金額
                            0x00, 0x00, 0x00,0x8c, // 總共贏分
                            0x47, 0x22, 0x6a, 0x63, 
                            0x4a, 0x67, 0xa8, 0x54, 
                            0x54, 0x0a};
                    case 3:
                        return new byte[] { 21, 1,  // 結算結果
                            0x00, 0x00, 0x7a,0x5c,  // 累積獲得金額
                            0x00, 0x00, 0x00,0x00, // 總共贏分
                            0x53, 0xba, 0xb2, 0x62, 
                            0xb6, 0x23, 0xb6, 0x84, 
                            0xb6, 0x02};
                    default:
                        return new byte[] { 21, 1,  // 結算結果
                            0x00, 0x00, 0x7a,0xa2,  // 累積獲得金額
                            0x00, 0x00, 0x00,0x00, // 總共贏分
                            0x92, 0x32, 0x2a, 0x46, 
                            0x77, 0xa6, 0x39, 0x48, 
                            0x46, 0x04};
                }
            }
        }

        public byte[] btAryBonusPaket
        {
            get
            {
                // Starts with command 19, so NetworkHandle routes it to RcvBonus; the bytes after
                // it are left to BonusMgr.
                return new byte[] { 19, 
                    4,  
                    0x00, 0x00, 0x00,0x64, // 累積獲得金額
                    0x00, 0x00, 
                    0x06, 
                    0x40, 
                    0x01, 0x05, 0x0a };
            }
        }
    }
}
