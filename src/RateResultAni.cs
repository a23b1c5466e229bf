/*
 * Shows the result art for a double-up round. ShowResult picks the win sprites by index, stores
 * the callback and plays the Win_Athena animator state. On a loss it swaps index 0 and 1 and fades
 * a gray shader value from 1 to 0. Inital must run first, because ShowResult writes to the
 * material and property ID that Inital caches.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RateResultAni : MonoBehaviour
{
    [SerializeField]
    private Animator m_Ani;

    private UnityAction m_Callback;

    [SerializeField]
    private Image m_ImgWin;

    [SerializeField]
    private Image m_ImgWinResult;

    [SerializeField]
    private Sprite[] m_sprWin;

    [SerializeField]
    private Sprite[] m_sprWinResult;

    private float m_fGray = 1;

    private string m_sGrayValue = "_GrayValue";

    private Material m_Gray;

    private int m_iGrayValue;

    public void Inital()
    {
        m_Gray = m_ImgWin.material;
        m_iGrayValue = Shader.PropertyToID(m_sGrayValue);
        m_Gray.SetFloat(m_iGrayValue, 1);
    }

    /// <summary>
    /// The stored callback runs only when this is called; each ShowResult call replaces it.
    /// </summary>
    public void DoCallBack()
    {
        if (m_Callback != null)
        {
            m_Callback();
        }
    }

    public void ShowResult(int iWin,bool bWin,UnityAction _CallBack)
    {
        m_Callback = _CallBack;

        if(bWin)
        {
            m_ImgWin.sprite = m_sprWin[iWin];
            m_ImgWinResult.sprite = m_sprWinResult[iWin];
        }
        else
        {
            // A loss shows the other side's art: choice 1 (Big) uses sprite 0, and choice 0 uses
            // sprite 1. Any other value is left unchanged.
            if (iWin == 1)
            {
                iWin = 0;
            }
            else if(iWin == 0)
            {
                iWin = 1;
            }
            m_ImgWin.sprite = m_sprWin[iWin];
            m_ImgWinResult.sprite = m_sprWinResult[iWin];
           
        }

        // The gray value is reset to 1 for every round, so a win after a loss is not shown gray.
        m_Gray.SetFloat(m_iGrayValue, 1);
        m_fGray = 1;

        if (!bWin)
        {
            // The fade starts after 2 seconds and lasts 0.5 seconds, ending at 0 until the next
            // ShowResult resets it.
            DOTween.To(() => m_fGray, x => m_fGray = x, 0, 0.5f).SetDelay(2).OnUpdate(() =>
            {
                m_Gray.SetFloat(m_iGrayValue, m_fGray);
            });
        }

        m_Ani.Play("Win_Athena");

    }

    public void Close()
    {
        m_Ani.Play("Close");
    }
}
