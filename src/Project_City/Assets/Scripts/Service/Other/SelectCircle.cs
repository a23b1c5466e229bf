/*
 * Positions a selection marker. init caches the RectTransform and hides the marker, and must run
 * before setPositionAndActive, which moves the marker by anchored position and shows it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bonus02
{
    public class SelectCircle : MonoBehaviour
    {
        private RectTransform m_rtfSelectCircle;

        public void init()
        {
            m_rtfSelectCircle = GetComponent(typeof(RectTransform)) as RectTransform;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 不管此格子狀態，將選擇圈移到指定位置並且更改為顯示狀態
        /// </summary>
        public void setPositionAndActive(Vector2 _pos)
        {
            m_rtfSelectCircle.anchoredPosition = _pos;
            if (gameObject.activeSelf==false)
            {
                gameObject.SetActive(true);
            }
        }

        public void setActive(bool _bActive)
        {
            gameObject.SetActive(_bActive);
        }
    }
}
