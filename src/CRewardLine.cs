/*
 * Draws win lines over the slot board in two mirrored sets, one running left to right and one
 * right to left, each through its own CLineManager. init builds every line from a head point, the
 * board positions named by a link rule and a tail point, then registers completion delegates on
 * both managers. showLine reveals one line with its head and tail images. When a manager reports
 * that all its lines are shown, a delayed call fades lines and tails, and the fade-out completion
 * hides the head images again. Head and tail coordinates come from serialized tables that the
 * context-menu method can rebuild from the head images.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Public;

public class CRewardLine : MonoBehaviour
{
    [SerializeField]
    private CLineManager m_LineManager_L = null;

    [SerializeField]
    private CLineManager m_LineManager_R = null;

    [SerializeField]
    private float m_fLineDisplayTime = 1f;          //線呈現的時間

    /// <summary>
    /// Added on the x axis to head image positions in getLinePosition: plus for left heads, minus
    /// for right heads.
    /// </summary>
    [SerializeField]
    private float m_fLineHeadFix = 0;               //線頭位置調整

    /// <summary>
    /// Added on the x axis to tail positions in getLinePosition, mirrored the same way: plus for
    /// left-line tails, minus for right-line tails.
    /// </summary>
    [SerializeField]
    private float m_fLineTailFix = 0;               //線尾位置調整

    [SerializeField]
    private Image[] m_imgLineHead_L = null;         //左邊線頭圖形

    [SerializeField]
    private Image[] m_imgLineHead_R = null;         //右邊線頭圖形

    /// <summary>
    /// Number of link rules, set by init. It stays -1 until then, so showLine, the fade loops and
    /// the test methods do nothing before init.
    /// </summary>
    private int m_iLineLength = -1;                 //線條長度

    /// <summary>
    /// Head points for left lines, indexed by line number; init reads entry i for line i, and
    /// getLinePosition replaces the whole table.
    /// </summary>
    [SerializeField]
    private Vector3[] m_v3AryLineHead_L = new Vector3[]       //左邊線頭座標
    {
            new Vector3(-442f, 3f, 0),
            new Vector3(-442f,153f,0),
            new Vector3(-442f,-145f,0),
            new Vector3(-442f,213f,0),
            new Vector3(-442f,-205f,0),
            new Vector3(-442f,182f,0),
            new Vector3(-442f,-177f,0),
            new Vector3(-442f,123f,0),
            new Vector3(-442f,-116f,0),
            new Vector3(-442f,95f,0),
            new Vector3(-442f,-86f,0),
            new Vector3(-442f,64f,0),
            new Vector3(-442f,33f,0),
            new Vector3(-442f,-26f,0),
            new Vector3(-442f,-57f,0)
    };

    /// <summary>
    /// Left-line tails, indexed like the heads; getLinePosition fills them from the right-side head
    /// images, so a left line ends where the matching right line starts.
    /// </summary>
    [SerializeField]
    private Vector3[] m_v3AryLineTail_L = new Vector3[]       //左邊線尾座標
    {
            new Vector3(425f,3f,0),
            new Vector3(425f,151f,0),
            new Vector3(425f,-148f,0),
            new Vector3(428f,201f,0),
            new Vector3(427f,-198f,0),
            new Vector3(427f,176f,0),
            new Vector3(425f,-171f,0),
            new Vector3(425f,-122f,0),
            new Vector3(425f,125f,0),
            new Vector3(427f,102f,0),
            new Vector3(427f,-98f,0),
            new Vector3(426f,53f,0),
            new Vector3(425f,27f,0),
            new Vector3(425f,-23f,0),
            new Vector3(425f,-50f,0)
    };

    [SerializeField]
    private Vector3[] m_v3AryLineHead_R = new Vector3[]       //右邊線頭座標
    {
            new Vector3(437f, 3f, 0),
            new Vector3(437f,153f,0),
            new Vector3(437f,-145f,0),
            new Vector3(437f,213f,0),
            new Vector3(437f,-210f,0),
            new Vector3(437f,182f,0),
            new Vector3(437f,-177f,0),
            new Vector3(437f,-120f,0),
            new Vector3(437f,126f,0),
            new Vector3(437f,92f,0),
            new Vector3(437f,-86f,0),
            new Vector3(437f,64f,0),
            new Vector3(437f,33f,0),
            new Vector3(437f,-26f,0),
            new Vector3(437f,-57f,0)
    };

    [SerializeField]
    private Vector3[] m_v3AryLineTail_R = new Vector3[]       //右邊線尾座標
    {
            new Vector3(-431f,3f,0),
            new Vector3(-431f,153f,0),
            new Vector3(-431f,-145f,0),
            new Vector3(-433f,205f,0),
            new Vector3(-433f,-195f,0),
            new Vector3(-433f,179f,0),
            new Vector3(-433f,-172f,0),
            new Vector3(-433f,128f,0),
            new Vector3(-433f,-120f,0),
            new Vector3(-433f,105f,0),
            new Vector3(-433f,-94f,0),
            new Vector3(-433f,57f,0),
            new Vector3(-432f,31f,0),
            new Vector3(-433f,-22f,0),
            new Vector3(-433f,-50f,0)
    };

    /// <summary>
    /// Filled by init with the Image on each line's end object so tails can be faded and restored;
    /// the index matches the line number.
    /// </summary>
    private Image[] m_imgLineTail_L;                    //左邊線尾圖形
    private Image[] m_imgLineTail_R;                    //右邊線尾圖形

    /// <summary>
    /// 找尋線頭與線尾時的方法，使用Inspector-Context來使用
    /// </summary>
    [ContextMenu("抓取線頭尾位置")]
    private void getLinePosition()
    {
        // Each table is sized from the image array it is filled from. Left tails take the right
        // head count and right tails the left head count, because each line finishes at the
        // opposite side's head.
        m_v3AryLineHead_L = new Vector3[m_imgLineHead_L.Length];
        m_v3AryLineHead_R = new Vector3[m_imgLineHead_R.Length];
        m_v3AryLineTail_L = new Vector3[m_imgLineHead_R.Length];
        m_v3AryLineTail_R = new Vector3[m_imgLineHead_L.Length];

        for (int i = 0; i < m_imgLineHead_L.Length; ++i)
        {
            m_v3AryLineHead_L[i] = m_imgLineHead_L[i].rectTransform.localPosition + new Vector3(m_fLineHeadFix, 0, 0);
            // The same left head image also supplies the right line's tail, shifted left by the
            // tail fix, while the left head point is shifted right by the head fix.
            m_v3AryLineTail_R[i] = m_imgLineHead_L[i].rectTransform.localPosition + new Vector3(-m_fLineTailFix, 0, 0);
        }
        for (int i = 0; i < m_imgLineHead_R.Length; ++i)
        {
            m_v3AryLineHead_R[i] = m_imgLineHead_R[i].rectTransform.localPosition + new Vector3(-m_fLineHeadFix, 0, 0);
            m_v3AryLineTail_L[i] = m_imgLineHead_R[i].rectTransform.localPosition + new Vector3(m_fLineTailFix, 0, 0);
        }
    }

    /// <summary>
    /// 初始化線條
    /// </summary>
    /// <param name="_v3AryUnitPosition">各個位置的座標</param>
    /// <param name="_iAryLinkRulue">線條鏈結規則</param>
    public void init(Vector3[] _v3AryUnitPosition, int[][] _iAryLinkRulue)
    {
        // The rule count defines how many lines exist. Each head image array must hold exactly one
        // image per rule; otherwise init returns before creating tails or registering delegates.
        m_iLineLength = _iAryLinkRulue.Length;
        //線頭尾的順序事先要照著線條順序，不然會報錯
        if (m_imgLineHead_L.Length != m_iLineLength || m_imgLineHead_R.Length != m_iLineLength)
        {
            return;
        }

        m_imgLineTail_L = new Image[m_iLineLength];
        m_imgLineTail_R = new Image[m_iLineLength];
        Vector3[] vector3Line = null;                               //各中獎線的座標集
        int iLineTotalLength = 0;                                   //線頭串線尾的長度
        int linkRuleLength = 0;                                     //中間通過線的數量

        // For each rule i two lines are built: the left one walks the rule in order, the right one
        // in reverse.
        for (int i = 0; i < m_iLineLength; ++i)
        {
            // Heads stay hidden until showLine enables them.
            m_imgLineHead_L[i].enabled = false;
            m_imgLineHead_R[i].enabled = false;

            // Each line is the head, then the rule's cells, then the tail. For example, a
            // five-cell rule gives a seven-point array with the head at 0, the cells at 1 to 5 and
            // the tail at 6.
            iLineTotalLength = _iAryLinkRulue[i].Length + 2;        //全長加上線頭尾長度
            linkRuleLength = _iAryLinkRulue[i].Length;              //中間通過線的長度
            vector3Line = new Vector3[iLineTotalLength];            //創造座標集
            vector3Line[0] = m_v3AryLineHead_L[i];                  //放入線頭
            //從盤面中取出座標塞進來
            for (int j = 0; j < linkRuleLength; ++j)
            {
                // Rule entries are indices into _v3AryUnitPosition, so each must lie within the
                // board position array.
                vector3Line[j + 1] = _v3AryUnitPosition[_iAryLinkRulue[i][j]];
            }
            // The tail is written at index 6, so each rule must hold exactly five cells for the
            // tail to be the final point.
            vector3Line[6] = m_v3AryLineTail_L[i];                      //放入線尾

            m_LineManager_L.addLine(vector3Line, 0);                    //設置左方線條
            // The end object is fetched by the same index i used for this line, and its Image is
            // kept for fading.
            m_imgLineTail_L[i] = m_LineManager_L.GetLineEndGameObject(i).GetComponent(typeof(Image)) as Image;  //設置左方線條線尾的image

            vector3Line = new Vector3[iLineTotalLength];            //創造座標集
            vector3Line[0] = m_v3AryLineHead_R[i];                  //放入線頭
            //從盤面中取出座標塞進來
            for (int j = 0; j < linkRuleLength; ++j)
            {
                // Reversed walk: with rule {a,b,c,d,e} the right line visits e, d, c, b, a after
                // its head, so it runs from the right head toward the left.
                vector3Line[j + 1] = _v3AryUnitPosition[_iAryLinkRulue[i][linkRuleLength - j - 1]];
            }
            vector3Line[6] = m_v3AryLineTail_R[i];                      //放入線尾

            m_LineManager_R.addLine(vector3Line, 0);                    //設置右方線條
            m_imgLineTail_R[i] = m_LineManager_R.GetLineEndGameObject(i).GetComponent(typeof(Image)) as Image;  //設置右方線條線尾的image
        }
        // Registered after all lines exist. These link each manager's show and fade completions to
        // this component's fade sequence.
        m_LineManager_L.SetDelegateShowAllLineEnd(LlineShowEnd);        //當線條左方秀完後會執行的Delegate
        m_LineManager_R.SetDelegateShowAllLineEnd(RlineShowEnd);        //當線條右方秀完後會執行的Delegate
        m_LineManager_L.SetDelegateShowAllFadeOutEnd(LlineFadeOutEnd);  //當線條左方被DOFade完後會執行的Delegate
        m_LineManager_R.SetDelegateShowAllFadeOutEnd(RlineFadeOutEnd);  //當線條右方被DOFade完後會執行的Delegate
    }

    /// <summary>
    /// 執行顯示線條的動畫
    /// </summary>
    /// <param name="_bFormLeft">是否是左方的線條</param>
    /// <param name="_iLineIndex">線條編號</param>
    public void showLine(bool _bFormLeft, int _iLineIndex)
    {
        // Rejects indices outside 0 to line count minus 1, which includes every index before init
        // sets the count.
        if (0 > _iLineIndex || m_iLineLength <= _iLineIndex)
        {
            return;
        }
        
        if (_bFormLeft)                                     //左方
        {
            m_imgLineHead_L[_iLineIndex].enabled = true;    //顯示線頭
            // Alpha is reset to 1 because the previous fade-out left the tails at 0.
            m_imgLineTail_L[_iLineIndex].color = new Color(1, 1, 1, 1); //線尾恢復不透明
            m_LineManager_L.RunLineAnimation(_iLineIndex);  //執行線條動畫
        }
        else
        {                                                   //右方
            m_imgLineHead_R[_iLineIndex].enabled = true;    //顯示線頭
            m_imgLineTail_R[_iLineIndex].color = new Color(1, 1, 1, 1); //線尾恢復不透明
            m_LineManager_R.RunLineAnimation(_iLineIndex);  //執行線條動畫
        }
    }

    /// <summary>
    /// 左線條秀完要做的事
    /// </summary>
    private void LlineShowEnd()
    {
        // Waits m_fLineDisplayTime seconds, ignoring time scale, then starts the left fade.
        Tween tween = DOVirtual.DelayedCall(m_fLineDisplayTime, doLFadeOut, true); //執行變淡
    }

    /// <summary>
    /// 右線條秀完要做的事
    /// </summary>
    private void RlineShowEnd()
    {
        Tween tween = DOVirtual.DelayedCall(m_fLineDisplayTime, doRFadeOut, true); //執行變淡
    }

    /// <summary>
    /// 左線條要真的變淡了
    /// </summary>
    private void doLFadeOut()
    {
        //整條線變淡
        m_LineManager_L.FadeOut(10, 0.1f, 0.03f);

        //線尾變淡
        for (int i = 0; i < m_iLineLength; ++i)
        {
            // Only tails whose objects are active are faded, to alpha 0 over 0.3 seconds; showLine
            // restores the alpha.
            if (m_imgLineTail_L[i].gameObject.activeSelf)
            {
                m_imgLineTail_L[i].DOFade(0.0f, 0.3f);
            }
        }
    }

    /// <summary>
    /// 右線條要真的變淡了
    /// </summary>
    private void doRFadeOut()
    {
        //整條線變淡
        m_LineManager_R.FadeOut(10, 0.1f, 0.03f);

        //線尾變淡
        for (int i = 0; i < m_iLineLength; ++i)
        {
            // Same tail rule as the left side: only active tails fade.
            if (m_imgLineTail_R[i].gameObject.activeSelf)
            {
                m_imgLineTail_R[i].DOFade(0.0f, 0.3f);
            }
        }
    }

    /// <summary>
    /// 左線條變淡完了
    /// </summary>
    private void LlineFadeOutEnd()
    {
        // Runs when the left manager finishes fading and hides every left head image, including
        // lines that were never shown.
        for (int i = 0; i < m_imgLineHead_L.Length; i++)
        {
            m_imgLineHead_L[i].enabled = false;
        }
    }

    /// <summary>
    /// 右線條變淡完了
    /// </summary>
    private void RlineFadeOutEnd()
    {
        for (int i = 0; i < m_imgLineHead_R.Length; i++)
        {
            m_imgLineHead_R[i].enabled = false;
        }
    }

    /// <summary>
    /// 畫面測試按鈕
    /// </summary>
    [ContextMenu("測試線1")]
    private void TestL()
    {
        // Shows every left line; it only has an effect after init, since before that the loop
        // bound is -1.
        for (int i = 0; i < m_iLineLength; i++)
        {
            this.showLine(true, i);
        }
    }

    /// <summary>
    /// 畫面測試按鈕
    /// </summary>
    [ContextMenu("測試線2")]
    private void TestR()
    {
        for (int i = 0; i < m_iLineLength; i++)
        {
            this.showLine(false, i);
        }
    }
}
