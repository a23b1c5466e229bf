namespace Friend
{
    /// <summary>
    /// 好友資訊的種類 (數值為伺服器好友封包 12 的子命令)
    /// </summary>
    public enum E_FRIEND_INFO_TYPE
    {
        TYPE_PLAYER_SELF        = 0,    // 玩家自己
        TYPE_SUGGUEST_FRIEND    = 10,   // 建議好友
        TYPE_FRIEND             = 11,   // 好友
        TYPE_INVITED            = 12,   // 已送出邀請
        TYPE_BE_INVITED         = 13,   // 被邀請
        TYPE_ASK_PLAYER_INFO    = 15,   // 索取玩家詳細資料
    }
}
