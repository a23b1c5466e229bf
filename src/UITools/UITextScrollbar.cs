/*
 * Fits a text box between a minimum and a maximum frame size. Awake works out a growth step from
 * the max minus min range and the font size, then re-anchors the background to stretch. Setting
 * text resets the frame to its minimum and grows it by that step until the text's preferred height
 * fits. If a maximum is reached first, the frame is clamped and the mask and scrollbars are turned
 * on. The first assignment waits one frame through a coroutine before resizing; later assignments
 * resize at once.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Utility;

namespace UITools
{
    /// <summary>
    /// 可以設定最尺寸或最大尺寸，之內能拉伸至可接受文字量最大化。
    /// 超過之上終就出現捲軸能橫向或縱向拖拉。
    /// </summary>
    public class UITextScrollbar : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect      m_scrollrect;       // ScrollView
        [SerializeField]
        private RectTransform   m_recttf;           // 文字背景
        [SerializeField]
        private RectTransform   m_recttfText;       // 要滾動之文字內容
        [SerializeField]
        private Text            m_text;             // 顯示的文字
        [SerializeField]
        private RectMask2D      m_mask;             // 文字背景遮罩
        [SerializeField]
        private RectTransform   m_recttfFrame;      // 底圖，可被設定動態調整尺寸
        [SerializeField]
        private Vector2 m_v2FrameMin= new Vector2(400, 300);// 底框的最小寬與高長度
        [SerializeField]
        private Vector2 m_v2FrameMax =new Vector2(900, 600);// 底框的最大寬與高長度

        /// <summary>
        /// Amount added to the frame's sizeDelta on each loop pass in doResize. It is set only in
        /// Awake.
        /// </summary>
        private Vector2 m_v2Aliquot = new Vector2(0, 0);    // 該字型之每一次增長尺寸，重量值之字彙

        /// <summary>
        /// Cleared only inside doIEnumeratorResize after its one-frame wait, so two assignments in
        /// that same frame both take the deferred path.
        /// </summary>
        private bool    m_bIsFirst  = true;                 // 是否為第一次更改 顯示的文字

        public RectTransform _recttfFrame
        {
            get
            {
                return m_recttfFrame;
            }

            set
            {
                m_recttfFrame = value;
            }
        }
        /// <summary>
        /// The step is computed only in Awake, so changing the min or max afterwards leaves the
        /// growth step unchanged.
        /// </summary>
        public Vector2 _v2FrameMin
        {
            get
            {
                return m_v2FrameMin;
            }

            set
            {
                m_v2FrameMin = value;
            }
        }
        public Vector2 _v2FrameMax
        {
            get
            {
                return m_v2FrameMax;
            }

            set
            {
                m_v2FrameMax = value;
            }
        }
        /// <summary>
        /// Because Awake stretches m_recttf's anchors, this returns its offset from the parent size
        /// rather than its actual width and height.
        /// </summary>
        public Vector2 _v2TextSpacingSize
        {
            get
            {
                return m_recttf.sizeDelta;
            }
        }

        /// <summary>
        /// 開始時將自己的之座標錨點處理為中心，
        /// 並依需求設定取得最小之尺寸計算要用(每增加字型大小的單位)。
        /// </summary>
        private void Awake()
        {
            // 取得初使之尺寸資料
            float fInitWidth = m_recttf.rect.width;
            float fInitHeight = m_recttf.rect.height;

            // Example: min (400,300), max (900,600), font size 30 gives a range of (500,300).
            // Since x > y, x = 500 * (30/300) = 50 and y = 30, so the range's ratio is kept and
            // the shorter axis grows by one font size. Ten steps then take the frame from
            // (400,300) to (900,600).
            m_v2Aliquot = m_v2FrameMax - m_v2FrameMin;                  // 最大尺寸和最小尺寸之間的值
            if (m_v2Aliquot.x > m_v2Aliquot.y)                           // 高出最小尺寸多少
            {
                // If x wins and the y range is 0 or less, x becomes the font size and y keeps the
                // raw difference. A y step of 0 is never tested against the maximum in doResize.
                if (0 >= m_v2Aliquot.y)                                 // 防除 0
                    m_v2Aliquot.x = m_text.font.fontSize;
                else
                {
                    m_v2Aliquot.x = m_v2Aliquot.x * (m_text.font.fontSize / m_v2Aliquot.y);
                    m_v2Aliquot.y = m_text.font.fontSize;
                }
            }
            else
            {
                if (0 >= m_v2Aliquot.x)                                 // 防除 0
                    m_v2Aliquot.y = m_text.font.fontSize;
                else
                {
                    m_v2Aliquot.y = m_v2Aliquot.y * (m_text.font.fontSize / m_v2Aliquot.x);
                    m_v2Aliquot.x = m_text.font.fontSize;
                }
            }
            // 為保有初使尺寸之設定
            m_recttf.anchorMin = new Vector2(0, 0);
            m_recttf.anchorMax = new Vector2(1, 1);
            m_recttf.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fInitWidth);
            m_recttf.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fInitHeight);
            m_recttf.pivot = new Vector2(0.5f, 0.5f);

            // Clamped stops the content from being dragged past its edges.
            m_scrollrect.movementType = ScrollRect.MovementType.Clamped;// 避免顯示多餘時表現錯誤
        }


        /// <summary>
        /// Only the first call yields one frame before resizing.
        /// </summary>
        public IEnumerator doIEnumeratorResize()
        {
            if (m_bIsFirst)
            {
                yield return null;
                m_bIsFirst = false;
            }

            doResize();
        }

        /// <summary>
        /// 先看 文字尺寸 是否小於 線框
        /// 再依 增長尺寸 逐步放大底框，直到文字能完整顯示或達到最大尺寸。
        /// </summary>
        private void doResize()
        {
            // Resets to the starting state: mask off, text moved to the top, frame at its minimum,
            // and both scrollbars deactivated and scaled to zero. Only the max-size branch below
            // scales them back to one.
            m_mask.enabled = false;
            m_recttfText.localPosition = new Vector3(0, 0, 0);//確保顯示時於頂部
            m_recttfFrame.sizeDelta = m_v2FrameMin;

            m_scrollrect.verticalScrollbar.gameObject.SetActive(false);
            m_scrollrect.horizontalScrollbar.gameObject.SetActive(false);
            m_scrollrect.verticalScrollbar.transform.localScale = Vector3.zero;
            m_scrollrect.horizontalScrollbar.transform.localScale = Vector3.zero;

            bool bFirstInLoop = true;
            // The first pass tests the minimum size without growing it, and each later pass adds
            // m_v2Aliquot. The loop ends when the text's preferred height fits the background
            // rect.
            do
            {
                if (bFirstInLoop)
                    bFirstInLoop = false;
                else
                    m_recttfFrame.sizeDelta += m_v2Aliquot;


                // An axis reaching its maximum counts only if its step is nonzero. With step
                // (50,30) from (400,300), the tenth pass reaches (900,600), so the frame is
                // clamped and the mask and scrollbars are shown.
                if ((m_recttfFrame.sizeDelta.x >= _v2FrameMax.x && m_v2Aliquot.x != 0) ||
                     (m_recttfFrame.sizeDelta.y >= _v2FrameMax.y && m_v2Aliquot.y != 0))
                {
                    m_mask.enabled = true;
                    m_scrollrect.verticalScrollbar.transform.localScale = Vector3.one;
                    m_scrollrect.horizontalScrollbar.transform.localScale = Vector3.one;
                    m_recttfFrame.sizeDelta = _v2FrameMax;
                    break;
                }
            } while (m_text.preferredHeight > m_recttf.rect.height);

            // The text rect height becomes the larger of the preferred height and the background
            // height, filling the view when short and extending for scrolling when long. Its width
            // is unchanged.
            m_text.rectTransform.sizeDelta =
                new Vector2(m_text.rectTransform.sizeDelta.x,
                (m_text.preferredHeight > m_recttf.rect.height ? m_text.preferredHeight : m_recttf.rect.height));

        }

        public void backInPlace()
        {
            m_recttfText.anchoredPosition = new Vector2(0, 0);
        }
        public String text
        {
            get
            {
                return m_text.text;
            }

            set
            {
                // Identical non-empty text is skipped, while an empty string always reassigns and
                // resizes.
                if (m_text.text.Equals(value) && value.Length != 0)
                    return;

                m_text.text = value;

                if(m_bIsFirst)
                {
                    Coroutine coroutine = CCoroutine.getInstance().RunStartCoroutine(doIEnumeratorResize());
                }
                else
                    doResize();
            }
        }
    }
}
