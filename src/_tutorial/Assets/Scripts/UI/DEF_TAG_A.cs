/// <summary>
/// 遊戲連線電文的代碼(電文第一個 byte)中，遊戲架構(GameFramework / GameInstance)處理的部分；
/// 各遊戲自己的電文由 0x0B(初始盤面)起，0x13 紅利，0x14、0x15... 為回合結果
/// </summary>
public enum DEF_TAG_A : byte
{
    GAME_LOGIN_FAIL = 0x08,         // 登入遊戲失敗
    GAME_LOGIN_SUCCESS = 0x09,      // 登入遊戲成功(其後可帶上次的盤面)
    GAME_LOGOUT_SUCCESS = 0x0A,     // 登出遊戲
    NOTIFY_FREESPIN_TIMES = 0x19,   // 免費旋轉：剩餘次數(1)、押注(2)
}
