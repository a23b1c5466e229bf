using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// OptionButton選項流程管理Class：當前選項Button的狀態Queue，每次執行一個狀態Action，
/// 最後一個狀態時執行完成ActionQueue並隱藏 (各選項流程見 OptionFlow_*.cs)
/// </summary>
public partial class OptionFlowMgr : MonoBehaviour
{
    /// <summary>
    /// 選項Button
    /// </summary>
    public UIButton m_btnOptionSound;
    public UIButton m_btnOptionPiggyBank;
    public UIButton m_btnOptionSetting;

    /// <summary>
    /// 各主模式當前active的Button
    /// </summary>
    public UIButton[] m_btnStatusActive;

    /// <summary>
    /// 自動或機會模式閱讀中，不能快速播放或暫停
    /// </summary>
    public bool m_bAutoAndChanceReading;

    /// <summary>
    /// 當前Button是否為自動模式
    /// </summary>
    public bool m_bCurButtonModeauto;

    /// <summary>
    /// 當前選項Button的狀態位置
    /// </summary>
    public int OptionButtonIndex;

    /// <summary>
    /// 當前選項Button的狀態Queue
    /// </summary>
    public Queue<UnityAction> m_CurStateQueue = new Queue<UnityAction>();

    /// <summary>
    /// 狀態Queue執行完時要執行的ActionQueue
    /// </summary>
    public List<UnityAction> m_AccomplishActionQueue = new List<UnityAction>();

    /// <summary>
    /// 停留等待的Button
    /// </summary>
    public List<UIButton> _buttonWaitQueue = new List<UIButton>();

    /// <summary>
    /// 完成時是否回到主模式的Button
    /// </summary>
    public bool _bRetButtonNgMode;

    /// <summary>
    /// 當前主模式
    /// </summary>
    public int _nMainModeIndex;

    void Awake()
    {
        //一定要執行的ActionQueue
        m_AccomplishActionQueue.Add(resetOptionButtonIndex);
    }

    /// <summary>
    /// 取得當前StateQueue
    /// </summary>
    private Queue<UnityAction> obtainCurStateQueue()
    {
        return m_CurStateQueue;
    }

    private bool isCurButtonModeauto()
    {
        return m_bCurButtonModeauto;
    }

    /// <summary>
    /// 取得主模式當前active的Button
    /// </summary>
    private UIButton obtainCurStatusActiveButton(int _nModeIndex)
    {
        return m_btnStatusActive[_nModeIndex];
    }

    private void resetOptionButtonIndex()
    {
        OptionButtonIndex = 0;
    }

    private void hide()
    {
        gameObject.SetActive(false);
    }
}
