/*
 * Extends the glyph renderer with a replaceable sprite array, an alpha setter and the measurements
 * of the last ShowWork, for placing other images beside the text. Replacing the array alone does
 * not rebuild the character map; CatchSpriteNameToArray resets it and redraws the current string.
 */
using UnityEngine;

namespace UITools
{
    /// <summary>
    /// 修改版圖字產生器：字圖陣列可整組替換(換後呼叫 CatchSpriteNameToArray 重取圖名)，
    /// 另可設透明度、取得字串寬度與頭尾位置，方便在字旁擺放其他圖。
    /// </summary>
    public class UIModifiedCharGenerator : UICharGenerator
    {
        public Sprite[] _ArrSpriteWords
        {
            get
            {
                return m_arySpriteWork;
            }
            set
            {
                m_arySpriteWork = value;
            }
        }

        public string _sWords
        {
            get
            {
                return sWork;
            }
        }

        /// <summary>
        /// 由字圖陣列的圖名重新取得對應的字
        /// </summary>
        public void CatchSpriteNameToArray()
        {
            // Clearing the map makes the next lookup rebuild it from the new array.
            resetSpriteWork();
            ShowWords(sWork);
        }

        public void ShowWords(string _sWords)
        {
            ShowWork(_sWords);
        }

        public void SetColor(Color _color)
        {
            SetWorkColor(_color);
        }

        public void SetAlpha(float _fAlpha)
        {
            Color color = m_colorWork;
            // Keeps the current RGB and changes only alpha.
            color.a = _fAlpha;
            SetWorkColor(color);
        }

        /// <summary>
        /// 整串字的寬度
        /// </summary>
        public float GetTextWidth()
        {
            return m_fWidth;
        }

        /// <summary>
        /// 第一個字左緣的位置(父物件座標)
        /// </summary>
        public Vector3 getFirstSprietPos()
        {
            // m_fStartX is in local units, so it is scaled by localScale.x: start -27 at scale 2
            // puts the left edge 54 units left of this object.
            return transform.localPosition + new Vector3(m_fStartX * transform.localScale.x, 0, 0);
        }

        /// <summary>
        /// 最後一個字右緣的位置(父物件座標)
        /// </summary>
        public Vector3 getLastSpriteEndPos()
        {
            // The right edge is the start plus the full width, with the same scaling.
            return transform.localPosition + new Vector3((m_fStartX + m_fWidth) * transform.localScale.x, 0, 0);
        }
    }
}
