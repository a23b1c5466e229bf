/// <summary>
/// 新手教學提示內容的種類：按下焦點物件執行、進遊戲、顯示訊息(點任意處繼續)、偵測事件...
/// </summary>
public enum EPromptType
{
    /// <summary>
    /// Unity serializes enum fields by number, so inserting or reordering members changes saved
    /// prompt data.
    /// </summary>
    EXECUTE_FUNCTION,
    ENTER_GAME,
    EXECUTE_FUNCTION_AND_FINGER_POINT,
    SHOW_MESSAGE,
    LONG_PRESS_AUTO_SPIN,
    AUTO_EXECUTE,
    HIDE_IDOL,
    LISTEN_EVENT,
    DIRECTLY_ENTER_FIRST_LEVEL_GAME,
}
