/*
 * Places line images over a six-column grid of cells to show scoring lines. initLineShower finds
 * the SpriteGroup under the game canvas and removes any earlier lines. Each Show call clones a
 * horizontal or oblique prefab under this object, picks a sprite by color and length, and places
 * it from the line number, start cell and length. Hide destroys the images and resets the write
 * index, so the Show calls between two Hide calls fill the list in order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameService016;

// 線段顯示
namespace GameService016
{
    /// <summary>線段顯示</summary>
    public class LineShower : MonoBehaviour
    {
        /// <summary> 每條線的影像內容 </summary>
        private List<GameObject> aLineContent;

        /// <summary> 水平線 </summary>
        public GameObject aHorizontal;

        /// <summary> 斜線 </summary>
        public GameObject aOblique;

		/// <summary> 圖片管理 </summary>
		private SpriteGroup m_SpriteGroup;

        /// <summary>
        /// Index of the image Show has just appended to aLineContent; Hide empties the list and
        /// zeroes this together, so the two stay in step.
        /// </summary>
        private int m_iIndex;

        /// <summary>初始化線段 </summary>
        public void initLineShower()
        {
            Transform _Canvas = GameObject.Find("GameService16Main/Canvas").transform;
			// The SpriteGroup lookup runs only while the reference is unset; later calls reuse the
			// cached component.
			if(m_SpriteGroup == null) 
			{
				m_SpriteGroup = _Canvas.Find("SpriteGroup").GetComponent<SpriteGroup>();
			}
			aLineContent = new List<GameObject>();
            Hide();
        }

        /// <summary>取得一條水平影像</summary>
        public GameObject getHorizontal()
        {
            GameObject cNewImage = Instantiate(aHorizontal);
            cNewImage.transform.SetParent(gameObject.transform);
            // Scale and position are reset after reparenting so the clone starts at this object's
            // origin; Show then sets its final placement.
            cNewImage.transform.localScale = new Vector3(1, 1, 1);
            cNewImage.transform.localPosition = new Vector3(0, 0, 0);                       
            return cNewImage;
        }

        /// <summary>取得一條斜向影像</summary>
        public GameObject getOblique()
        {
            GameObject cNewImage = Instantiate(aOblique);
            cNewImage.transform.SetParent(gameObject.transform);
            cNewImage.transform.localScale = new Vector3(1, 1, 1);
            cNewImage.transform.localPosition = new Vector3(0, 0, 0);            
            return cNewImage;
        }

        /// <summary>顯示位置start之後的length個連線圖(連線開始的位置position、起始位置、長度、顏色)</summary>
        public void Show(int position, int start, int length, int nColor)
        {
            float fX=0;
            float fY=0;

            if (position >= 0 && position <= 11)
            {
                aLineContent.Add(getHorizontal());
            }
            else if (position >= 12 && position <= 25)//斜線線段
            {
                aLineContent.Add(getOblique());
            }

            if (position >= 0 && position <= 5)
            {
                // Cells are 101 wide and 83 high, with column start % 6 and row start / 6. x goes
                // negative per column, and the image centre shifts half a cell for each unit of
                // length past 3. Example: position 3, start 2, length 3 gives fX = -202 - 101 =
                // -303 and fY = 3 * 83 = 249.
                fX = (start % 6) * -101 - (101 * (1 + ((length - 3) * 0.5f)));
                fY = (position * 83);
            }
            else if (position >= 6 && position <= 11)
            {
                fX = (position-6) * -101;
                fY = (start / 6) * 83 + (83 * (1 + ((length - 3) * 0.5f)));
                // Column lines reuse the horizontal image, turned -90 degrees and narrowed to 0.82
                // along its length.
                aLineContent[m_iIndex].transform.localScale = new Vector3(0.82f, 1f, 1);
                aLineContent[m_iIndex].transform.localRotation = Quaternion.Euler(0, 0, -90);
            }
            else if (position >= 12 && position <= 18)
            {
                fX = (start % 6) * -101 + (101 * (1 + ((length - 3) * 0.5f)));   
                fY = (start / 6) * 83 + (83 * (1 + ((length - 3) * 0.5f)));
            }
            else if (position >= 19 && position <= 25)
            {
                fX = (start % 6) * -101 - (101 * (1 + ((length - 3) * 0.5f)));
                fY = (start / 6) * 83 + (83 * (1 + ((length - 3) * 0.5f)));
                // A y scale of -1 mirrors the oblique image so that it slants the other way.
                aLineContent[m_iIndex].transform.localScale = new Vector3(1, -1, 1);
            }

            aLineContent[m_iIndex].gameObject.SetActive(true);
            Image aLine = aLineContent[m_iIndex].GetComponent<Image>();
            if (position >= 12)
            {
                // m_Line holds eight sprites per color, starting at color 1. Offsets 0–3 are
                // straight lines of length 3–6, and offsets 4–7 are diagonals. Example: color 2
                // with a diagonal of length 5 picks 8 + 2 + 4 = 14.
                aLine.sprite = m_SpriteGroup.m_Line[(nColor - 1) * 8 + (length - 3) + 4];
            }
            else
            {
                aLine.sprite = m_SpriteGroup.m_Line[(nColor - 1) * 8 + (length - 3)];
            }
            // Called after the sprite swap so the image takes the new sprite's pixel size.
            aLine.SetNativeSize();
            // y is negated so that higher row numbers are placed further down.
            aLineContent[m_iIndex].transform.localPosition = new Vector3(fX, -fY, 0);
            m_iIndex++;
        }

        /// <summary>隱藏線</summary>
        public void Hide()
        {
            // Destroys and removes the first entry Count times, emptying the list from the front.
            for (int index = aLineContent.Count; index > 0; index--)
            {
                Destroy(aLineContent[0]);
                aLineContent.RemoveAt(0);
            }
            aLineContent.Clear();
            m_iIndex = 0;
        }
    }
}
