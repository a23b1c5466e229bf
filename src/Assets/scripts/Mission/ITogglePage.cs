using UnityEngine;

namespace Mission
{
    // 任務視窗中以分頁按鈕切換的一頁
    public interface ITogglePage
    {
        void initPage();
        void setPageState(bool _bPageOn);
        GameObject getPageInsance();
    }
}
