/*
 * Parses one server reply. The constructor reads two 32-bit amounts stored most-significant byte
 * first and fifteen single-byte values from fixed offsets, and passes the amounts and raw bytes to
 * GameService010Main when an instance exists. divideFreeGameData later splits the bytes from
 * offset 25 onward into fifteen-value free-game grids. The array needs at least 25 bytes for the
 * constructor's reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameService010
{
    public class ServerData
    {
        public byte[] m_byteAryData;

        public int[] m_arrServerData = new int[15];

        public List<int[]> m_FreeGameData = new List<int[]>();

        private string m_RcvData;

        private uint m_iMoney;

        private uint m_iWinMoney;

        private byte[] m_arrTemp = new byte[4];

        /// <summary>
        /// Holds the caller's array itself, not a copy, so divideFreeGameData sees any later
        /// changes to it.
        /// </summary>
        private byte[] m_arrFreeGameInfo;

        public uint _iMoney
        {
            get
            {
                return this.m_iMoney;
            }
        }

        public uint _iWinMoney
        {
            get
            {
                return this.m_iWinMoney;
            }
        }

        public ServerData(ref byte[] data)
        {
            this.m_iMoney = 0u;
            this.m_iWinMoney = 0u;
            this.m_RcvData = string.Empty;
            this.m_arrFreeGameInfo = data;
            for (int i = 0; i < data.Length; i++)
            {
                this.m_RcvData = this.m_RcvData + data[i] + ",";
            }
            for (int j = 0; j < this.m_arrTemp.Length; j++)
            {
                this.m_arrTemp[j] = data[j + 2];
            }
            // Reversing before BitConverter.ToUInt32 reads the bytes most-significant first on a
            // little-endian machine: bytes 0,0,1,0 give 256.
            Array.Reverse(this.m_arrTemp);
            this.m_iMoney = BitConverter.ToUInt32(this.m_arrTemp, 0);
            for (int k = 0; k < this.m_arrTemp.Length; k++)
            {
                this.m_arrTemp[k] = data[k + 6];
            }
            Array.Reverse(this.m_arrTemp);
            this.m_iWinMoney = BitConverter.ToUInt32(this.m_arrTemp, 0);
            uint iMoney = this.m_iMoney;
            uint iWinMoney = this.m_iWinMoney;
            if (null != GameService010Main.Instance)
            {
                GameService010Main.Instance.setServerGameResult(ref data, iMoney, iWinMoney);
            }
            // Bytes 10 to 24 become one int per byte, so each value is between 0 and 255.
            for (int l = 0; l < this.m_arrServerData.Length; l++)
            {
                this.m_arrServerData[l] = (int)data[10 + l];
            }
        }

        /// <summary>
        /// Cuts bytes 25 onward into consecutive blocks of 15 and rebuilds m_FreeGameData on each
        /// call. The tail must be a whole number of blocks, since a partial block reads past the
        /// end of the array. A 55-byte reply gives two blocks, bytes 25 to 39 and 40 to 54.
        /// </summary>
        public void divideFreeGameData()
        {
            int num = 25;
            this.m_FreeGameData.Clear();
            while (num < this.m_arrFreeGameInfo.Length)
            {
                int[] array = new int[15];
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = (int)this.m_arrFreeGameInfo[num];
                    num++;
                }
                this.m_FreeGameData.Add(array);
            }
        }
    }
}
