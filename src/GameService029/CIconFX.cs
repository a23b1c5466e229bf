/*
 * Plays a highlight effect on one slot icon. One animator brightens the icon and its shadow, while
 * a second sweeps light across a RawImage whose UV window selects the icon's cell in a shared
 * texture. The end handler turns all of this off and reports this effect's index, given in init,
 * to the callback stored at start. The forecast variant plays the same effect, and the fake-icon
 * variant skips the visuals and reports at once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameService029
{
    public class CIconFX : MonoBehaviour, IIconFX
    {
        [SerializeField]
        private Animator m_aniIconFX;

        [SerializeField]
        private Image m_imgIconShadow;

        [SerializeField]
        private Image m_imgIcon;

        [SerializeField]
        private RawImage m_rimgIconFXShader;

        [SerializeField]
        private Animator m_aniIconFXshader;

        private UnityAction<int> m_endCallBack;     //結束呼叫

        private int m_iFxIndex = 0;
        private Vector2 m_v2IconFX_WH = new Vector2(.25f, .25f);

        public void init(Transform _tfTopIconFX, int _iFxIndex)
        {
            // The light RawImage is moved under the given transform, so deactivating this object
            // does not hide it; onFXShowEnd disables it directly.
            m_rimgIconFXShader.rectTransform.SetParent(_tfTopIconFX);
            m_iFxIndex = _iFxIndex;
        }

        /// <summary>
        /// 播放ICON特效
        /// </summary>
        public void showIconFX(Sprite _sprIcon, int _iIconIndex, UnityAction<int> _endCallBack)
        {
            m_imgIconShadow.sprite = _sprIcon;
            m_imgIcon.sprite = _sprIcon;
            m_rimgIconFXShader.uvRect = new Rect(IconIndex2UV(_iIconIndex), m_v2IconFX_WH);
            m_rimgIconFXShader.enabled = true;
            m_endCallBack = _endCallBack;

            this.gameObject.SetActive(true);

            //Icon變亮動畫
            m_aniIconFX.enabled = true;
            // Playing from normalized time 0 on layer 0 restarts the animation even if it is
            // already playing.
            m_aniIconFX.Play("CongoIconFX", 0, 0f);

            //Icon被照射的光動畫
            m_aniIconFXshader.enabled = true;
            m_aniIconFXshader.Play("IconFXShader", 0, 0f);
        }

        /// <summary>
        /// 特效動畫播放結束
        /// </summary>
        public void onFXShowEnd()
        {
            m_aniIconFX.enabled = false;
            m_aniIconFXshader.enabled = false;
            m_rimgIconFXShader.enabled = false;
            this.gameObject.SetActive(false);

            //回報給slot結束
            if (m_endCallBack != null)
            {
                // Reports the index assigned in init, not the icon index.
                m_endCallBack(m_iFxIndex);
            }
        }

        /// <summary>
        /// 取得icon偏移量
        /// </summary>
        /// <param name="_iIndex"></param>
        /// <returns></returns>
        private Vector2 IconIndex2UV(int _iIndex)
        {
            // Maps an icon index to a cell in a 4-by-4 grid of quarter-size cells. For example,
            // index 6 gives x = 0.25 * (6 % 4) = 0.5 and y = 0.25 * (6 / 4) = 0.25, using integer
            // division.
            return new Vector2(m_v2IconFX_WH.x * (_iIndex % 4 ), m_v2IconFX_WH.y * (_iIndex / 4));
        }

        /// <summary>
        /// 顯示預告動畫
        /// </summary>
        /// <param name="_sprIcon"></param>
        /// <param name="_iIconIndex"></param>
        /// <param name="_endCallBack"></param>
        public void showForecastFX(Sprite _sprIcon, int _iIconIndex, UnityAction<int> _endCallBack)
        {
            showIconFX(_sprIcon, _iIconIndex, _endCallBack);
        }

        /// <summary>
        /// 顯示假轉動的Icon
        /// </summary>
        /// <param name="_sprIcon"></param>
        /// <param name="_iIconIndex"></param>
        /// <param name="_endCallBack"></param>
        public void showFakeIcon(Sprite _sprIcon, int _iIconIndex, UnityAction<int> _endCallBack)
        {
            if (_endCallBack != null)
            {
                // Completes immediately with the effect index and plays nothing.
                _endCallBack(m_iFxIndex);
            }
        }
    }
}
