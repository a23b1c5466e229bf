/*
 * Pairs friend data with an ID and a head sprite for one request.
 */
using Friend;
using UnityEngine;

namespace Mail {
    public class CRequestItemInfo {
        public CFriendInfo m_friendInfo;
        public string m_sID = string.Empty;
        public Sprite m_spriteHead;

        public CRequestItemInfo(CFriendInfo info) {
            // Builds a new CFriendInfo from the argument rather than keeping the passed reference.
            m_friendInfo = new CFriendInfo(info);
        }
    }
}
