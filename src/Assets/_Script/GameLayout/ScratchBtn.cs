/*
 * Handles one cell of a scratch card. SetActive(true) covers it and hides the number, a click
 * while active asks the layout's callback for that cell's code, and SetNumberImgs and Display fill
 * in the digits and remove the cover. GeneralCode dims cells that were revealed without being
 * scratched.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameService013
{
    /// <summary>
    /// 刮刮卡上的一格: 刮層蓋住號碼, 刮開時向ScratchCardLayout要號碼
    /// </summary>
    public class ScratchBtn : MonoBehaviour, IPointerClickHandler
    {
        public delegate int GetCodeCallBack(int id);

        public Image m_imgScratch;                  //刮層
        public Image[] m_imgNum = new Image[2];     //號碼: [0]個位 [1]十位

        private int m_iID;
        private GetCodeCallBack m_GetCode;
        private bool m_bActive = false;             //可以刮
        private bool m_bOpen = false;               //已刮開

        public void Init(int id, GetCodeCallBack getCode, ScratchCardLayout layout)
        {
            m_iID = id;
            m_GetCode = getCode;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks do nothing until SetActive(true).
            if (m_bActive)
            {
                // The returned code is not used here; showing the number is done through
                // SetNumberImgs and Display.
                m_GetCode(m_iID);
            }
        }

        /// <summary>
        /// 刮層的顏色 (SpritePool.Scratch)
        /// </summary>
        public void SetColorIndex(int index)
        {
            m_imgScratch.sprite = SpritePool._Instatnce.Scratch[index];
        }

        public void SetNumberImgs(byte code, Sprite[] sprites)
        {
            // Example: code 23 shows 3 in the ones image and 2 in the tens image; code 7 shows 7
            // and hides the tens image.
            int iFirstNum = code / 10;

            m_imgNum[0].sprite = sprites[code % 10];
            m_imgNum[0].enabled = true;

            m_imgNum[1].enabled = iFirstNum > 0;
            if (iFirstNum > 0)
            {
                m_imgNum[1].sprite = sprites[iFirstNum];
            }
        }

        public bool IsOpen()
        {
            return m_bOpen;
        }

        /// <summary>
        /// 拿掉刮層
        /// </summary>
        public void Display()
        {
            m_bOpen = true;
            // Only the cover is hidden here; the digit images are enabled by SetNumberImgs.
            m_imgScratch.enabled = false;
        }

        /// <summary>
        /// 一般號碼: 玩家刮開的亮, 結束時才翻開的暗
        /// </summary>
        public void GeneralCode(bool bOpened)
        {
            Color color = bOpened ? Color.white : Color.gray;
            m_imgNum[0].color = color;
            m_imgNum[1].color = color;
        }

        /// <summary>
        /// true: 新卡 (蓋上刮層, 可以刮)  false: 不能刮
        /// </summary>
        public void SetActive(bool bActive)
        {
            m_bActive = bActive;
            // SetActive(false) only stops clicks and leaves whatever is shown on the cell.
            if (bActive)
            {
                m_bOpen = false;
                m_imgScratch.enabled = true;
                m_imgNum[0].enabled = false;
                m_imgNum[1].enabled = false;
            }
        }
    }
}
