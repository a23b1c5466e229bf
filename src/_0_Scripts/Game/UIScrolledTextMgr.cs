using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// A marquee: each background's text slides between two ends over m_fDuration with cubic ease-out,
/// then runs back the other way.
/// </summary>
public class UIScrolledTextMgr : MonoBehaviour
{
    [SerializeField]
    private List<RectTransform> m_rtfScrolledTextBG;//走馬燈背景
    /// <summary>
    /// Built lazily through _listTweenText. Must stay index-aligned with m_rtfScrolledTextBG.
    /// </summary>
    private List<TweenText> m_listTweenText;
    [SerializeField]
    private float m_fDuration = 4f;
    bool m_bPlay;

    //status order //-1stop //0initialize //1step //2turn over
    int m_iStatus;

    float m_fStartTime;
    float m_fEndTime;
    int m_iTweenTextCount;//operation limit number
    float m_fParameter;
    bool m_bLeftToRight = true;


    //===================================
    //public method
    //===================================
    /// <summary>
    /// add new element in frame
    /// </summary>
    /// <param name="rtf"></param>
    public void Add(RectTransform rtf)
    {
        if (rtf != null)
        {
            // The tween list is touched first so that a lazy build runs before rtf joins the
            // background list. In the other order rtf would get two tweens.
            _listTweenText.Add(new TweenText(rtf));
            m_rtfScrolledTextBG.Add(rtf);
        }
    }

    /// <summary>
    /// 刪除 List
    /// </summary>
    /// <param name="rtf"> the specific instant </param>
    /// <returns> if Success return true </returns>
    public bool Remove(RectTransform rtf)
    {
        int iRemoveIndex = -1;
        bool bResult = false;

        // Both lists lose the entry at the first matching index, keeping them aligned.
        if (m_rtfScrolledTextBG.Contains(rtf))
        {
           iRemoveIndex = m_rtfScrolledTextBG.IndexOf(rtf);
            _listTweenText.RemoveAt(iRemoveIndex);
            m_rtfScrolledTextBG.Remove(rtf);
            bResult = true;;
        }
        return bResult;
    }

    /// <summary>
    /// 刪除 List by index
    /// </summary>
    /// <param name="iIndex">index in list</param>
    /// <returns> if Success return true </returns>
    public bool RemoveAt(int iIndex)
    {
        bool bResult = false;
        if (iIndex >= 0 && iIndex < m_rtfScrolledTextBG.Count)
        {
            _listTweenText.RemoveAt(iIndex);
            m_rtfScrolledTextBG.RemoveAt(iIndex);
            bResult = true;
        }
        return bResult;
    }

    /// <summary>
    /// 清除 List 內容
    /// </summary>
    public void Clear()
    {
        if (m_listTweenText != null)
            m_listTweenText.Clear();

        if(m_rtfScrolledTextBG != null)
            m_rtfScrolledTextBG.Clear();

        Stop();
    }

    /// <summary>
    /// refresh specific element which show a different info
    /// </summary>
    /// <param name="iIndex">the index in list</param>
    /// <param name="strText">the new Info ,String</param>
    public void Refresh(int iIndex, String strText)
    {
        // iIndex must be inside the list; no range check is made here.
        _listTweenText[iIndex].SetText(strText, m_bLeftToRight);
    }

    /// <summary>
    /// read from setting instant
    /// </summary>
    public void Init(List<RectTransform> listRtfTextBackground)
    {
        // The caller's list is stored itself, so Add and Remove also change it. Tweens are rebuilt
        // on next access.
        m_rtfScrolledTextBG = listRtfTextBackground;
        m_listTweenText = null;
    }

    /// <summary>
    /// start Scroll
    /// </summary>
    public void Play()
    {
        // Status 0 restarts the cycle from the current positions.
        m_iStatus = 0;
        m_bLeftToRight = true;
    }

    /// <summary>
    /// stop Instant
    /// </summary>
    public void Stop()
    {
        // No Update case matches -1, so nothing moves until Play.
        m_iStatus = -1;// set to stop
    }

    //===================================
    //private method
    //===================================
    //Awake
    private void Awake()
    {
        // A non-positive duration falls back to 4 seconds.
        if (m_fDuration <= 0)
            m_fDuration = 4f;

        m_bPlay = true;
    }

    //List auto fill
    private List<TweenText> _listTweenText
    {
        get
        {
            if (m_listTweenText == null)
            {
                m_listTweenText = new List<TweenText>();
                if (m_rtfScrolledTextBG != null)
                {
                    for (int i = 0; i < m_rtfScrolledTextBG.Count; i++)
                    {
                        m_listTweenText.Add( new TweenText(m_rtfScrolledTextBG[i]) );
                    }
                }
            }
            return m_listTweenText;
        }
    }
    //Tween Cubic
    private float CubicEaseOut(float t)
    {
        // Maps 0 to 0, 0.5 to 0.875 and 1 to 1: fast start, slow finish.
        t -= 1;
        return t * t * t + 1;
    }

    //Update
    private void Update()
    {
        //一次供迴圈運作處理值
        if (!m_bPlay || m_rtfScrolledTextBG == null || _listTweenText == null || m_rtfScrolledTextBG.Count == 0)
            return;

        //狀態機
        switch (m_iStatus)
        {
            // m_iStatus starts at 0, so playback begins on the first Update even without Play.
            case 0://初始化 Initialize
                m_iStatus = 1;
                //List total resize
                m_fStartTime = Time.time;
                m_fEndTime = m_fStartTime + m_fDuration;
                // Only tweens present at cycle start are moved. Ones added mid-cycle wait for the
                // next cycle.
                m_iTweenTextCount = _listTweenText.Count;
                break;
            // InverseLerp clamps, so the parameter stays within 0 to 1 even past the end time.
            case 1:
                //setp
                m_fParameter = CubicEaseOut(Mathf.InverseLerp(m_fStartTime, m_fEndTime, Time.time));

                for (int i = 0; i < m_rtfScrolledTextBG.Count; i++)
                {
                    // Inactive backgrounds are not moved but are still swapped at turn over.
                    if (m_rtfScrolledTextBG[i].gameObject.activeInHierarchy == false)
                        continue;

                    if (_listTweenText != null)
                    {
                        if (i < m_iTweenTextCount)
                        {
                            if (_listTweenText[i] != null)
                            {
                                _listTweenText[i].MoveToNewPosition(m_fParameter);
                            }
                        }
                    }
                }

                //time of tween
                if (Time.time >= m_fEndTime)
                    m_iStatus = 2;

                break;
            // Swaps every tween and flips the direction. The next frame starts the reverse run.
            case 2:
                //turn over 
                for (int i = 0; i < m_rtfScrolledTextBG.Count; i++)
                {
                    _listTweenText[i].SwapPos();
                }
                m_iStatus = 0;
                m_bLeftToRight = !m_bLeftToRight;

                break;
        }
    }

    //Tween Part class
    private class TweenText
    {
        public TweenText(RectTransform rtfBG, string strMsg = null)
        {
            m_rtfBG = rtfBG;
            Vector2 vBgAnch = m_rtfBG.anchoredPosition;
            // A centred pivot is moved to the left edge. x is set to minus half the width rather
            // than shifted by it.
            if (m_rtfBG.pivot.x == 0.5f)
            {
                m_rtfBG.pivot = new Vector2(0f, 0.5f);
                vBgAnch.x = -m_rtfBG.sizeDelta.x / 2f;
                m_rtfBG.anchoredPosition = vBgAnch;
            }
            // Without a Text child, no text setup is done.
            m_ScrolledText = rtfBG.GetComponentInChildren<Text>();

            //start position setup
            if (m_ScrolledText != null)
            {
                m_rtfText = m_ScrolledText.gameObject.GetComponent<RectTransform>();
                m_rtfText.anchorMax = new Vector2(0, 0.5f);
                m_rtfText.anchorMin = new Vector2(0, 0.5f);
                m_rtfText.pivot = new Vector2(0, 0.5f);
                // A null or empty message keeps the text already on the component.
                if (strMsg != null)
                {
                    if (strMsg.Length > 0)
                    {
                        SetText(strMsg, true);
                        return;
                    }
                }
                SetText(m_ScrolledText.text, true);
            }
        }
       
        public void SetText(string strMsg, bool bLeftToRight)
        {
            m_ScrolledText.text = strMsg;
            // Overflow makes preferredWidth the full single-line width, which becomes the text
            // rect's width.
            m_ScrolledText.horizontalOverflow = HorizontalWrapMode.Overflow;
            Vector2 vTxtSize = m_rtfText.sizeDelta;
            vTxtSize.x = m_ScrolledText.preferredWidth;
            m_rtfText.sizeDelta = vTxtSize;
            // Only x is reset. y and z keep their values.
            StartPos.x = 0;
            m_rtfText.localPosition = StartPos;

            // Text that fits is never moved. With background 300 and text 500, EndPos.x is -200,
            // so the right ends meet.
            if (m_rtfBG.sizeDelta.x >= m_ScrolledText.preferredWidth)
            {
                //if the text do not need to move
                m_bCanTween = false;
            }
            else
            {
                //if text is too long,tween will start on text's correct line.
                EndPos.x = m_rtfBG.sizeDelta.x - m_ScrolledText.preferredWidth;
                m_bCanTween = true;
            }

            //swap start position and end position.
            if (bLeftToRight == false)
            {
                // Right-to-left starts from the far end. This has no effect when the text fits.
                SwapPos();
            }
        }

        /// <summary>
        /// v comes from the eased parameter, so the position stays between the two ends.
        /// </summary>
        public void MoveToNewPosition(float v)
        {
            //if the tween is useless
            if (m_bCanTween == false)
                return;
            //Tween Posistion
            m_pos = Vector3.LerpUnclamped(StartPos, EndPos, v);
            m_rtfText.localPosition = m_pos;
        }

        public void SwapPos()
        {
            //if the tween is useless
            if (m_bCanTween == false)
                return;
            //swap start position and end position.            
            TempVector3 = StartPos;
            StartPos = EndPos;
            EndPos = TempVector3;
        }
        Text m_ScrolledText;
        RectTransform m_rtfText;
        RectTransform m_rtfBG;
        Vector3 StartPos = new Vector3(0, 0, 0);
        Vector3 EndPos = new Vector3(0, 0, 0);
        Vector3 m_pos = new Vector3(0, 0, 0);
        Vector3 TempVector3;
        bool m_bCanTween = false;
    }
}
