/*
 * Declares four view states; WORK is first, so it is the default value.
 */
namespace LobbyMap
{
    // 大廳地圖畫面的顯示狀態(模糊處理用)
    public enum eLobbyMapCanvasViewState
    {
        WORK,
        PAUSE,
        PAUSE_AND_SHOW,
        BLUR,
    }
}
