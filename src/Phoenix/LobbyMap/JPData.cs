/*
 * Decodes the server's jackpot packet: after a 2-byte header, a flag byte of 1 is followed by the
 * weekly and daily amounts as 6-byte values. Any other flag leaves m_JPMoneyData null.
 */
using UnityEngine;
using Golden;

public class JPData {

    // 現在JP

    public JPMoneyData m_JPMoneyData = null;

    public class JPMoneyData {
        //週JP金額
        public long m_lWeeklyJP = 0;
        //日JP金額
        public long m_lDailyJP = 0;
    }

    // Server -> Client

    // 先頭[2byte]、JPのFlag[1Byte]、週JP[6Byte]、DailyJP[6Byte]

    public void ParseData( ByteArray bt ) {
        bt.position = 0x2;

        int iReceive = bt.readUnsignedByte();

        // 現在JP確實有彩金
        if (iReceive == 1) {
            //彩金
            m_JPMoneyData = new JPMoneyData();
            //週JP金額
            m_JPMoneyData.m_lWeeklyJP = bt.readLong(6);
            //日JP金額
            m_JPMoneyData.m_lDailyJP = bt.readLong(6);
        }
        // 無JP(流放)
        else {
            // Null makes JPView.SetUp call ShowStatistic instead of animating.
            m_JPMoneyData = null;
        }        
    }
}
