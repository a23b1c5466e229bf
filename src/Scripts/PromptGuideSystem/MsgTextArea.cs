/*
 * Sizes and places a prompt text box, with an arrow pointing at a focus object, for one of eight
 * direction indices. SetText and SetDirection both end in Resize, which grows the box from Min
 * toward Max until the wrapped text fits. It then calls SetDirector to position the box and arrow,
 * and AdjustSize to shrink the box if it crosses the half-reference-resolution bounds. Awake must
 * run first, because it caches the text transform, screen half-size, parent and pointer used by
 * every later call. VScale, set during each resize, links the vertical scrollbar to the text's
 * scroll offset.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Represents the msg text area.
/// </summary>
public class MsgTextArea : MonoBehaviour
{
    public Scrollbar m_H;
    
    public Scrollbar m_V;

    public Text m_Text;

    public RectTransform m_rectTextArea;

    public RectTransform m_parent;

    [SerializeField]
    Arrow m_Arrow;

    [SerializeField]
    CanvasScaler m_CanvasScaler;

    [SerializeField]
    GameObject m_Tap;

    [SerializeField]
    RectTransform m_rectParent;

    [SerializeField]
    PromptDlg m_PromptDlg;

    RectTransform m_rectDirector;

    PromptPointer m_PromptPointer;

    /// <summary>
    /// Smallest box size; Resize always starts from here.
    /// </summary>
    Vector2 Min = new Vector2(250, 125);

    /// <summary>
    /// Largest box size, reached after ScaleSize growth steps.
    /// </summary>
    Vector2 Max = new Vector2(700, 450);

    /// <summary>
    /// Vertical padding added to the text's preferred height: 45 normally, and 80 when SetText
    /// shows the tap indicator.
    /// </summary>
    float m_iMarginalHigh = 45;

    /// <summary>
    /// Number of growth steps from Min to Max; with the defaults each step adds (450/20, 325/20) =
    /// (22.5, 16.25).
    /// </summary>
    int ScaleSize = 20;

    int DistanceBetweenFocusObject = 70;

    float m_fArrowAngle = 30;

    /// <summary>
    /// How far the text is taller than the box; OnChangeValue_V multiplies the scrollbar value by
    /// it.
    /// </summary>
    float VScale;

    RectTransform m_rectText;

    /// <summary>
    /// Selects a case in SetDirector; values outside 0–7 leave the box and arrow where they are.
    /// </summary>
    int m_CurrentDirection = 0;

    /// <summary>
    /// Half the reference resolution, so the usable bounds are ±m_ScreenSize around the parent's
    /// origin.
    /// </summary>
    Vector2 m_ScreenSize;
    
    public void SetText(string value, bool bTap = false)
    {
        // The margin must be set before Resize, because Resize reads it in its fit test.
        if(bTap)
        {
            m_iMarginalHigh = 80;
            m_Tap.SetActive(true);
        } else 
        {
            m_iMarginalHigh = 45;
            m_Tap.SetActive(false);
        }

        m_Text.text = value;
        Resize();
    }

    public void SetBorader(Vector2 Vertical, Vector2 Hirzontal, Vector2 distance)
    {
    }

    /// <summary>
    /// Resize this instance.
    /// </summary>
    public void Resize()
    {
        Vector2 newSize = Min;
        // Resets to Min so the text's preferred height is measured at the minimum width before any
        // growth.
        m_rectTextArea.sizeDelta = Min;

        Vector2 scaleUnit = (Max - Min) / (float)ScaleSize;

        float preferredHeight = 0;
        int i = 0;

        // Short text keeps the minimum width, and the height shrinks to the text plus padding,
        // e.g. 60 + 45 = 105.
        if (m_Text.preferredHeight + m_iMarginalHigh <= Min.y)
        {
            newSize.y = m_Text.preferredHeight + m_iMarginalHigh;
            m_rectTextArea.sizeDelta = newSize;
        }
        else
        {
            preferredHeight = m_Text.preferredHeight;
            // Each step widens and heightens the box, so the text rewraps and its preferred height
            // can drop. The loop stops once the text fits or after 20 steps. Example: text 300
            // tall with padding 45 needs a height of at least 345, which takes 14 steps (125 +
            // 14×16.25 = 352.5) if the wrapping does not shorten the text.
            do
            {
                newSize += scaleUnit;
                m_rectTextArea.sizeDelta = newSize;
                if (preferredHeight != m_Text.preferredHeight)
                {
                    preferredHeight = m_Text.preferredHeight;
                }
                i++;
            }
            while (m_Text.preferredHeight + m_iMarginalHigh > newSize.y && i < ScaleSize);
        }

        m_rectTextArea.sizeDelta = newSize;

        // Positive only when the text overflows, e.g. text 500 in a 450 box with padding 45 gives
        // 95.
        VScale = m_Text.preferredHeight - newSize.y + m_iMarginalHigh;
        Vector2 v2 = m_rectText.sizeDelta;
        // The text rect takes the full text height and is scrolled back to the top.
        v2.y = m_Text.preferredHeight;
        m_rectText.sizeDelta = v2;
        m_rectText.anchoredPosition = new Vector2(0f, 0f);
        // The scrollbar is hidden and reset on every resize.
        m_V.gameObject.SetActive(false);
        m_V.value = 0;
        // The box is placed at its new size first, so AdjustSize measures its real edges.
        SetDirector();
        AdjustSize();
    }


    private void AdjustSize()
    {
        Vector2 v2 = m_rectTextArea.sizeDelta;
        Vector3 v3Center = m_rectParent.anchoredPosition;
        // The box's corners in the parent's space: the box offset plus the parent offset, ± half
        // the size.
        Vector2 v2TextAreaPos = m_rectTextArea.anchoredPosition + (Vector2)v3Center;
        Vector2 v21 = v2TextAreaPos + v2 / 2;
        Vector2 v22 = v2TextAreaPos - v2 / 2;

        bool bChange = false;

        float XOut = 0;
        float YOut = 0;
        // Overflow on both sides adds up. Example: centre x 800, width 700 and half-width 960 give
        // a right edge of 1150, so XOut is 190 and the width becomes 510.
        if(v21.x > m_ScreenSize.x)
        {
            XOut = v21.x - m_ScreenSize.x;
        }

        if (v22.x < -m_ScreenSize.x)
        {
            XOut += -m_ScreenSize.x - v22.x;
        }

        if (v21.y > m_ScreenSize.y)
        {
            YOut = v21.y - m_ScreenSize.y;
        }

        if (v22.y < -m_ScreenSize.y)
        {
            YOut += -v22.y - m_ScreenSize.y;
        }

        if(XOut > 0.1f)
        {
            v2.x -= XOut;
            bChange = true;
        }
        if(YOut > 0.1f)
        {
            v2.y -= YOut;
            bChange = true;
        }

        // Shrinking moves the box's centre, so it is placed again and VScale is recomputed. The
        // edges are not checked a second time.
        if(bChange)
        {
            m_rectTextArea.sizeDelta = v2;
            SetDirector();
            VScale = m_Text.preferredHeight - v2.y + m_iMarginalHigh;
            Vector2 v12 = m_rectText.sizeDelta; v12.y = m_Text.preferredHeight; m_rectText.sizeDelta = v12;
            m_rectText.anchoredPosition = new Vector2(0f, 0f);
        }
    }

    void Awake()
    {
        m_rectText = m_Text.GetComponent<RectTransform>();
        // Uses the scaler's reference resolution, not the device screen size.
        m_ScreenSize = m_CanvasScaler.referenceResolution / 2;
        Transform tf = m_rectTextArea.parent;
        m_rectParent = tf.GetComponent<RectTransform>();
        m_rectDirector = m_Arrow.GetComponent<RectTransform>();
        m_PromptPointer = m_Arrow.m_Pointer.GetComponent<PromptPointer>();
    }

    public void OnChangeValue_V()
    {
        // A scrollbar value of 0..1 shifts the text upward by up to VScale.
        float v = m_V.value * VScale;
        m_rectText.anchoredPosition = new Vector2(0f, v);
    }

    /// <summary>
    /// pos is not used; this overload acts like SetDirection(int).
    /// </summary>
    public void SetDirection(Vector3 pos, int index)
    {
        m_CurrentDirection = index;
        Resize();
    }

    public void SetDirection(int index)
    {
        m_CurrentDirection = index;
        Resize();
    }

    /// <summary>
    /// Call it when parent need to change the direction of director
    /// </summary>
    private void SetDirector()
    {
        // Each case puts the box's centre half its size plus the offset (70·cos30°, 70·sin30°) ≈
        // (60.6, 35) away from the origin, corrected by the PromptDlg offsets. The signs pick the
        // quadrant, and the arrow gets a hand-tuned corner offset and rotation. Example: a 250×125
        // box gives v2 = (125, 62.5), so case 0 sets x = 125 + 60.6 − m_Vertical.x.
        Vector2 v2;
        Vector2 v3 = new Vector2(0, 0);
        v2 = m_rectTextArea.sizeDelta / 2;
        switch(m_CurrentDirection)
        {
            case 0:
                float fX = DistanceBetweenFocusObject * Mathf.Cos(Mathf.Deg2Rad * m_fArrowAngle);
                float fY = DistanceBetweenFocusObject * Mathf.Sin(Mathf.Deg2Rad * m_fArrowAngle);

                Vector2 pos = v3 + new Vector2(v2.x + fX - m_PromptDlg.m_Vertical.x, -(v2.y + fY - m_PromptDlg.m_Vertical.y));
                m_rectTextArea.anchoredPosition = pos;
                SetArrowPosition(pos, -new Vector2(v2.x - 11f, -v2.y + 47), 135);
                break;
            case 1:
                v2 = m_rectTextArea.sizeDelta / 2;

                fX = DistanceBetweenFocusObject * Mathf.Cos(Mathf.Deg2Rad * m_fArrowAngle);
                fY = DistanceBetweenFocusObject * Mathf.Sin(Mathf.Deg2Rad * m_fArrowAngle);
                
                pos = v3 + new Vector2(v2.x + fX - m_PromptDlg.m_Vertical.x, v2.y + fY - m_PromptDlg.m_Vertical.y);
                m_rectTextArea.anchoredPosition =  pos;
                SetArrowPosition(pos, -new Vector2(v2.x + 5f, v2.y - 47.2f), -47f);
                break;
            case 2:
                // The negated angle makes fY about −35, so the vertical offset flips compared with
                // cases 0 and 1.
                fX = DistanceBetweenFocusObject * Mathf.Cos(Mathf.Deg2Rad * -m_fArrowAngle);
                fY = DistanceBetweenFocusObject * Mathf.Sin(Mathf.Deg2Rad * -m_fArrowAngle);
                
                pos = v3 + new Vector2(v2.x - fX - m_PromptDlg.m_Hirzontal.x, v2.y - fY + m_PromptDlg.m_Hirzontal.y);
                m_rectTextArea.anchoredPosition = pos;
                SetArrowPosition(pos, -new Vector2(v2.x - 43f, v2.y - 12f), 45);
                break;
            case 3:
                fX = DistanceBetweenFocusObject * Mathf.Cos(Mathf.Deg2Rad * -m_fArrowAngle);
                fY = DistanceBetweenFocusObject * Mathf.Sin(Mathf.Deg2Rad * -m_fArrowAngle);
                
                pos = v3 + new Vector2(-(v2.x - fX - m_PromptDlg.m_Hirzontal.x), v2.y - fY + m_PromptDlg.m_Hirzontal.y);
                m_rectTextArea.anchoredPosition = pos;
                SetArrowPosition(pos, new Vector2(v2.x - 44f, -(v2.y - 12f)), 45);
                break;
            case 4:
                fX = DistanceBetweenFocusObject * Mathf.Cos(Mathf.Deg2Rad * m_fArrowAngle);
                fY = DistanceBetweenFocusObject * Mathf.Sin(Mathf.Deg2Rad * m_fArrowAngle);
                
                pos = v3 - new Vector2(v2.x + fX - m_PromptDlg.m_Vertical.x, -(v2.y + fY - m_PromptDlg.m_Vertical.y));
                m_rectTextArea.anchoredPosition = pos;
                SetArrowPosition(pos, new Vector2(v2.x - 11f, -(v2.y - 47f)), -45);
                break;
            case 5:
                fX = DistanceBetweenFocusObject * Mathf.Cos(Mathf.Deg2Rad * m_fArrowAngle);
                fY = DistanceBetweenFocusObject * Mathf.Sin(Mathf.Deg2Rad * m_fArrowAngle);
                
                pos = v3 - new Vector2(v2.x + fX - m_PromptDlg.m_Vertical.x, v2.y + fY - m_PromptDlg.m_Vertical.y);
                m_rectTextArea.anchoredPosition = pos;
                SetArrowPosition(pos, new Vector2(v2.x - 11f, v2.y - 36f), -45);
                break;
            case 6:
                fX = DistanceBetweenFocusObject * Mathf.Cos(Mathf.Deg2Rad * m_fArrowAngle);
                fY = DistanceBetweenFocusObject * Mathf.Sin(Mathf.Deg2Rad * m_fArrowAngle);
                
                pos = v3 - new Vector2(v2.x - fX - m_PromptDlg.m_Hirzontal.x , v2.y + fY + m_PromptDlg.m_Hirzontal.y);
                m_rectTextArea.anchoredPosition = pos;
                SetArrowPosition(pos, new Vector2(v2.x - 47f, v2.y - 11f), -135);
                break;
            case 7:
                fX = DistanceBetweenFocusObject * Mathf.Cos(Mathf.Deg2Rad * m_fArrowAngle);
                fY = DistanceBetweenFocusObject * Mathf.Sin(Mathf.Deg2Rad * m_fArrowAngle);
                
                pos = v3 - new Vector2(-(v2.x - fX - m_PromptDlg.m_Hirzontal.x) , v2.y + fY + m_PromptDlg.m_Hirzontal.y);
                m_rectTextArea.anchoredPosition = pos;
                SetArrowPosition(pos, new Vector2(-v2.x + 32f, v2.y - 11f), -135);
                break;

        }
    }

    private void SetArrowPosition(Vector2 p1, Vector2 v3Position, float fAngle)
    {
        Vector2 p2;
        Vector3 rotatePos;

        float fTextAngle = 0;

        // The arrow is placed relative to the box. The pointer goes at the box position plus that
        // offset, rotated by fAngle about the origin.
        m_rectDirector.anchoredPosition = v3Position;
        p2 = p1 + v3Position;

        rotatePos = Quaternion.Euler(0, 0, fAngle) * p2;
        m_Arrow.m_Pointer.anchoredPosition = rotatePos;
        // The text angle mirrors the arrow angle: 135 gives 45, −47 gives −133, and 0 stays 0.
        if(fAngle < 0)
        {
            fTextAngle = -180 - fAngle;
        }else if(fAngle > 0)
        {
            fTextAngle = 180 - fAngle;
        }

        m_rectDirector.localEulerAngles = new Vector3(0, 0, fTextAngle);

        // The pointer is told to update its size after it moves.
        m_PromptPointer.ReSize();
    }
}
