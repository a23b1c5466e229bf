/// <summary>
/// 好友封包 (命令 12) 的位置與子命令
/// </summary>
public class GameCmd
{
    /// <summary>
    /// 回覆封包的位置: [命令, 子命令, 回覆(0:失敗 1:成功), 內容 或 錯誤代碼(3 byte)]
    /// </summary>
    public enum Position
    {
        CMS_Cmd                 = 0,
        CMS_ProtoType           = 1,
        CMS_Reply               = 2,
        CMS_LoadingErrorCode    = 2,    // 錯誤代碼長度 - 1
        ExtendReply             = 2,    // 沒有回覆位元的封包, 內容的開始位置
    }

    /// <summary>
    /// 清單封包的位置: [命令, 子命令, 筆數, 資料...]
    /// </summary>
    public enum Real
    {
        Real_Cmd                = 0,
        Real_ProtoType          = 1,
        Real_Other              = 2,
    }

    /// <summary>
    /// 伺服器回覆的子命令 (與客戶端送出的子命令相同)
    /// </summary>
    public enum CMD_InformationInquiry_SC
    {
        Friend_Reply_ClientAskPlayerToAdd           = 1,    // 同意加入好友
        Friend_Reply_ClientInviteToadd              = 2,    // 送出好友邀請
        Friend_Reply_ClientDeleteFriend             = 3,    // 刪除好友
        Friend_Reply_FriendDeleteClient             = 4,    // 被好友刪除
        Friend_Reply_GiftMessage                    = 5,    // 禮物訊息
        Friend_Reply_ClientSendGift                 = 6,    // 送出禮物
        Friend_Reply_ClientSendGiftDecide           = 7,    // 禮物收下或退還
        Friend_Reply_ClientSearchFriend             = 8,    // 搜尋好友
        Friend_Reply_FriendStatusChanged            = 9,    // 好友狀態變更
        Friend_Reply_BasicFriendsList               = 10,   // 建議好友清單
        Friend_Reply_FriendsList                    = 11,   // 好友清單
        Friend_Reply_SendInvitationList             = 12,   // 已送出邀請清單
        Friend_Reply_BeInvitedList                  = 13,   // 被邀請清單
        Friend_Reply_GiftReMessage                  = 14,   // 禮物退還
        Friend_Reply_FriendDetailedInformation      = 15,   // 玩家詳細資料
        Friend_Reply_InformationsOfMatchup          = 16,   // 歷史戰績
        Friend_Reply_BirthdayMessage                = 17,   // 生日訊息
        Friend_Reply_GmMail                         = 18,   // 私人訊息
    }
}
