/*
 * Applies the server's achievement packets to the player's trophy list, which CGameMgr's player
 * manager owns. The inquiry handler rebuilds the list. The completion and reward handlers each
 * change one entry's status, and getTrophy creates that entry if the inquiry never listed it. The
 * reward handler also reads the reward items, closes the loading indicator and shows the reward
 * box.
 */
using System.Collections.Generic;

namespace Lobby
{
    /// <summary>
    /// 成就(獎盃): 收伺服器成就封包 14, 更新玩家的成就清單 (CPlayerMgr.m_listTrophyPacket)
    /// </summary>
    public class CLobbyPlayerInfoAchievementMgr
    {
        /// <summary>
        /// The property returns the player manager's own List object, so every handler edits that
        /// shared list in place.
        /// </summary>
        private static List<CTrophyPacket> _listTrophy
        {
            get { return CGameMgr._instacne._playerMgr.m_listTrophyPacket; }
        }

        /// <summary>
        /// 14-0 成就查詢: 筆數 (1), 每筆 成就編號 (2), 進度 (3), 狀態 (1)
        /// </summary>
        public static void ReceiveInquiryData(ByteArray bt)
        {
            // Clearing first means a repeated inquiry replaces the list instead of adding to it; a
            // count byte of 0 leaves the list empty.
            _listTrophy.Clear();
            int iCount = bt.readUnsignedByte();
            for (int i = 0; i < iCount; i++)
            {
                CTrophyPacket packet = new CTrophyPacket();
                packet.m_iNo = (int)bt.readUInt(2);
                packet.m_iValue = bt.readUInt(3);
                packet.m_byteStatus = bt.readUnsignedByte();
                _listTrophy.Add(packet);
            }
        }

        /// <summary>
        /// 14-1 達成一項成就: 改為已解鎖可領
        /// </summary>
        public static void ReviceCompleteAchievement(uint _achId)
        {
            getTrophy((int)_achId).m_byteStatus = CTrophyPacket.STATUS_UNLOCK;
        }

        /// <summary>
        /// 14-2 領取成就獎勵: 成功 (1), 成就編號 (2), 獎勵 (筆數 (1), 每筆 種類 (1) 數量 (4))
        /// </summary>
        public static void ReceiveGetRewardData(ByteArray bt)
        {
            // Offset 3 is past the first three bytes, the last of them the success byte, so the
            // 2-byte achievement number comes next. After it, the reader sits at the reward list
            // that unPackItemData reads.
            bt.position = 3;
            int iNo = (int)bt.readUInt(2);
            getTrophy(iNo).m_byteStatus = CTrophyPacket.STATUS_GOT_REWARD;

            List<UIRewardBox.SRewardItem> listReward = CUIRewardBox.unPackItemData(bt);
            UILoading.Cancel();
            CUIRewardBox.showRewardBox(null, UIRewardBox.ETitleType.NORMAL, listReward);
        }

        private static CTrophyPacket getTrophy(int iNo)
        {
            // An achievement that is not in the list is added with progress 0 and status 0
            // (STATUS_NOT_DONE), so callers can always set the status.
            CTrophyPacket packet = _listTrophy.Find(a => a.m_iNo == iNo);
            if (packet == null)
            {
                packet = new CTrophyPacket();
                packet.m_iNo = iNo;
                _listTrophy.Add(packet);
            }
            return packet;
        }
    }
}
