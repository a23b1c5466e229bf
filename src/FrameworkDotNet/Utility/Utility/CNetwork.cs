namespace Utility
{
    /// <summary>
    /// 客戶端自行組成的封包
    /// </summary>
    public static class CNetwork
    {
        /// <summary>
        /// 升到新關卡: 以伺服器「解鎖關卡成功」的格式 [11, 0, 1, 關卡(2), 星星數(1)] 組成, 交給過關流程依序處理
        /// </summary>
        public static byte[] clientPacketStageDone(int iStage)
        {
            return new byte[] { 11, 0, 1, (byte)(iStage >> 8), (byte)iStage, 0 };
        }
    }
}
