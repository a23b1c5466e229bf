/*
 * Positions a prompt box next to a target RectTransform and forwards text, margins and arrow
 * direction to a MsgTextArea. Awake publishes the component through the static _Instance, and
 * OnDestroy clears it. SetPositionByObject converts the target's anchored position to its center,
 * then moves to a corner or edge picked by a direction code, and tells the text area which arrow
 * to show. SetPosition moves the box to a given point and SetDirection only changes the arrow,
 * each handing a position and code straight to the text area.
 */
using UnityEngine;
using UnityEngine.UI;

// 提示視窗

public class PromptDlg : MonoBehaviour
{
    #region Property
    /// <summary>
    /// Set by the most recent Awake and nulled in OnDestroy, so _Instance is null before any prompt
    /// wakes and after it is destroyed.
    /// </summary>
    private static PromptDlg m_Instance = null;
    public static PromptDlg _Instance
    {
        get { return m_Instance; }
    }
    #endregion

    #region SerializeField
    [SerializeField]
    RectTransform m_recTransform;   // 提示框Rect

    [SerializeField]
    MsgTextArea m_MsgTextArea;      // 文字物件

    [SerializeField]
    public RectTransform m_rtfTabAnimation; // 箭頭

    /// <summary>
    /// The three margin vectors are read only in SetText, so edits to them take effect on the next
    /// SetText call.
    /// </summary>
    [Header("垂直方向, 與上邊或下邊的距離")]
    [SerializeField]
    public Vector2 m_Vertical = new Vector2(20, 10);

    [SerializeField]
    [Header("水平方向, 與最左或最右的距離")]
    public Vector2 m_Hirzontal = new Vector2(20, 30);

    [SerializeField]
    [Header("提示文字與目標物件之間距離")]
    public Vector2 m_DistanceBetweenFocusObject = new Vector2(15, 20);
    #endregion

    private void Awake()
    {
        m_Instance = this;
    }
    
    // 設定提示方向
    public void SetPositionByObject(RectTransform rt,int dir)
    {
        Vector2 pos = rt.anchoredPosition;
        Vector2 ojSize = rt.sizeDelta/2;
        Vector2 my_ojSize = m_recTransform.sizeDelta / 2;
        Vector2 objPivot = rt.pivot;
        Vector2 objPivotOffset = rt.pivot-new Vector2(0.5f, 0.5f);
        // pos 原始值是以pivot為基準, 修改為以中心點為基準
        pos -= new Vector2(objPivotOffset.x * rt.sizeDelta.x, objPivotOffset.y * rt.sizeDelta.y);
        int arrowIndex = 0;
        Vector2 PivotPos = pos;
        // Example: a target with pivot (0, 1), size (100, 40) and anchored position (200, 300) has
        // center (250, 280); case 0 moves to (200, 300) and case 4 to (300, 260). Codes 14 and 15
        // keep the center, and any code outside 0 to 15 keeps the center with arrow index 0.
        switch (dir)
        {
            case 0: // 右上-->左下
                PivotPos.x -= ojSize.x;
                PivotPos.y += ojSize.y;
                arrowIndex = 4;
                break;
            case 1: // 右下-->左上
                PivotPos.x -= ojSize.x;
                PivotPos.y -= ojSize.y;
                arrowIndex = 5;
                break;
            case 2: // 左下-->右上
                PivotPos.x -= ojSize.x;
                PivotPos.y -= ojSize.y;
                PivotPos.y += 1;        // 因為Y軸多1,所以這邊的算法也有數值修正
                arrowIndex = 6;
                break;
            case 3: // 左上-->右下
                PivotPos.x += ojSize.x;
                PivotPos.y -= ojSize.y;
                PivotPos.y += 1;        // 因為Y軸多1,所以這邊的算法也有數值修正
                arrowIndex = 0;
                break;
            case 4: // 上-->下
                PivotPos.x += ojSize.x;
                PivotPos.y -= ojSize.y;
                arrowIndex = 0;
                break;
            case 5: // 下-->上
                PivotPos.x += ojSize.x;
                PivotPos.y += ojSize.y;
                arrowIndex = 1;
                break;
            case 6: // 左-->右
                PivotPos.x -= ojSize.x;
                PivotPos.y += ojSize.y;
                arrowIndex = 2;
                break;
            case 7: // 右-->左
                PivotPos.x -= ojSize.x;
                PivotPos.y += ojSize.y;
                arrowIndex = 3;
                break;
            case 8: // 箭頭上-->下
                PivotPos.x -= ojSize.x;
                arrowIndex = 5;
                break;
            case 9: // 箭頭下-->上
                PivotPos.y -= ojSize.y;
                arrowIndex = 7;
                break;
            case 10: // 箭頭左-->右
                PivotPos.y -= ojSize.y;
                arrowIndex = 6;
                break;
            case 11: // 箭頭右-->左
                PivotPos.x += ojSize.x;
                arrowIndex = 0;
                break;
            case 12:
                PivotPos.y += ojSize.y;
                arrowIndex = 2;
                break;
            case 13:
                PivotPos.y += ojSize.y;
                arrowIndex = 3;
                break;
            case 14: // 強制往右
                arrowIndex = 2;
                break;
            case 15: // 強制往左
                arrowIndex = 3;
                break;
        }
        m_MsgTextArea.SetDirection(arrowIndex);
        // The result is written as the prompt's own anchored position, so the target's and the
        // prompt's anchored coordinates are treated as one space.
        m_recTransform.anchoredPosition = PivotPos;
    }

    // 設定位置
    public void SetPosition(Vector2 pos,int dir)
    {
        m_MsgTextArea.SetDirection(pos, dir);
        m_recTransform.anchoredPosition = pos;
    }

    // 設定提示訊息
    public void SetText(string msg, bool bTap = false)
    {
        m_MsgTextArea.SetText(msg, bTap);
        // Margins are reapplied on every text change, after the new text is set.
        m_MsgTextArea.SetBorader(m_Vertical, m_Hirzontal, m_DistanceBetweenFocusObject);
    }

    // 設定提示方向
    public void SetDirection(int dir)
    {
        // Unlike SetPosition, this passes the box's world position rather than an anchored one,
        // and it leaves the box where it is.
        m_MsgTextArea.SetDirection(m_recTransform.position, dir);
    }

    public void OnDestroy()
    {
        m_Instance = null;
    }
}
