/*
 * Draws a string as a row of sprite glyphs, with one reusable Image child per character. The
 * character-to-sprite map is built lazily from m_arySpriteWork and can be extended one character
 * at a time. ShowWork looks up each character, measures its width, adds up the row width and
 * places the image centres from a start x set by the alignment. Images are created on demand and
 * kept, so longer strings enlarge the pool and shorter strings deactivate the extra images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    /// <summary>
    /// 圖字產生器：把字串(多為數字，常帶逗號、單位)以一排圖片字顯示，每個字一個 Image 子物件。
    /// 字圖對應的字取自圖名最後一段("_"之後)：一個字元即為該字，數字則為字碼(如 44 為 ',')；
    /// 也可用 SetSpriteWork(字, 圖) 指定。沒有圖的字(如空白)只佔 fBlankApacing 的寬度。
    /// </summary>
    public class UICharGenerator : MonoBehaviour
    {
        public enum EAlinmentType
        {
            Left,
            Center,
            Right,
        }

        [SerializeField]
        protected Sprite[] m_arySpriteWork = new Sprite[0];            // 字圖
        public EAlinmentType eAlinmentType = EAlinmentType.Center;    // 對齊方式
        public float fBlankApacing = 10.0f;                           // 沒有圖的字所佔寬度
        public float fInterval = 2.0f;                                // 字與字的間距
        public string sWork = string.Empty;                           // 目前顯示的字串

        private Dictionary<char, Sprite> m_dicSpriteWork = null;      // 字 -> 字圖
        private List<Image> m_listImage = new List<Image>();          // 每個字的 Image
        protected Color m_colorWork = Color.white;                    // 字的顏色
        protected float m_fStartX = 0;                                // 第一個字的左緣
        protected float m_fWidth = 0;                                 // 整串字的寬度

        private Dictionary<char, Sprite> _dicSpriteWork
        {
            get
            {
                // Built on first access so the inspector array is read; resetSpriteWork sets it to
                // null to force a rebuild.
                if (null == m_dicSpriteWork)
                {
                    m_dicSpriteWork = new Dictionary<char, Sprite>();
                    foreach (Sprite sprite in m_arySpriteWork)
                        SetSpriteWork(sprite);
                }
                return m_dicSpriteWork;
            }
        }

        /// <summary>
        /// 加入字圖，對應的字取自圖名
        /// </summary>
        public void SetSpriteWork(Sprite _sprite)
        {
            // The key is the text after the last '_', or the whole name if there is none. A sprite
            // named num_7 maps to '7', and num_44 is parsed as character code 44, i.e. ','. A
            // longer suffix that is not a number makes int.Parse throw.
            string sKey = _sprite.name.Substring(_sprite.name.LastIndexOf('_') + 1);
            SetSpriteWork(sKey.Length == 1 ? sKey[0] : (char)int.Parse(sKey), _sprite);
        }

        /// <summary>
        /// 指定字的字圖
        /// </summary>
        public void SetSpriteWork(char _cWork, Sprite _sprite)
        {
            // A later sprite for the same character replaces the earlier one.
            _dicSpriteWork[_cWork] = _sprite;
        }

        /// <summary>
        /// 字圖重新取自 m_arySpriteWork
        /// </summary>
        protected void resetSpriteWork()
        {
            m_dicSpriteWork = null;
        }

        /// <summary>
        /// 顯示字串：依序給每個字一個 Image，按寬度、間距與對齊方式排好
        /// </summary>
        public void ShowWork(string _sWork)
        {
            sWork = _sWork;
            // Widths are kept per character for the second pass, which sets positions.
            float[] aryWidth = new float[sWork.Length];
            m_fWidth = 0;
            for (int i = 0; i < sWork.Length; i++)
            {
                Sprite sprite;
                Image image = getImage(i);
                if (_dicSpriteWork.TryGetValue(sWork[i], out sprite))
                {
                    image.sprite = sprite;
                    image.SetNativeSize();
                    aryWidth[i] = sprite.rect.width;
                }
                else
                {
                    image.sprite = null;
                    aryWidth[i] = fBlankApacing;
                }
                // After a failed lookup, sprite is null, so a character without a glyph stays
                // hidden but still takes fBlankApacing of width.
                image.gameObject.SetActive(null != sprite);
                // Adds one interval between each pair of characters: widths 20, 20 and 10 with
                // interval 2 give 54.
                m_fWidth += aryWidth[i] + (i > 0 ? fInterval : 0);
            }
            // Pool images beyond the string's length are hidden, not destroyed.
            for (int i = sWork.Length; i < m_listImage.Count; i++)
                m_listImage[i].gameObject.SetActive(false);

            // Start x is relative to this object: Left starts at 0, Center at -54/2 = -27, and
            // Right at -54.
            if (eAlinmentType == EAlinmentType.Left)
                m_fStartX = 0;
            else if (eAlinmentType == EAlinmentType.Center)
                m_fStartX = -m_fWidth / 2;
            else
                m_fStartX = -m_fWidth;

            float fX = m_fStartX;
            for (int i = 0; i < sWork.Length; i++)
            {
                // Positions are image centres, so half the width is added. For 20, 20, 10 with
                // interval 2, centred, the centres are -17, 5 and 22.
                m_listImage[i].rectTransform.localPosition = new Vector3(fX + aryWidth[i] / 2, 0, 0);
                fX += aryWidth[i] + fInterval;
            }
        }

        /// <summary>
        /// 設定字的顏色
        /// </summary>
        public void SetWorkColor(Color _color)
        {
            m_colorWork = _color;
            // Only existing images are recoloured; new ones take m_colorWork in getImage.
            foreach (Image image in m_listImage)
                image.color = _color;
        }

        private Image getImage(int _iIdx)
        {
            if (_iIdx < m_listImage.Count)
                return m_listImage[_iIdx];

            // A new image is made only when the string is longer than any shown before; it is
            // named by its index.
            GameObject go = new GameObject(_iIdx.ToString());
            go.transform.SetParent(transform, false);
            Image image = go.AddComponent<Image>();
            image.color = m_colorWork;
            m_listImage.Add(image);
            return image;
        }
    }
}
