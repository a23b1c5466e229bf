/*
 * One animated icon cell: an animator with icon, shadow and glow images, switched between a hidden
 * state and a playing animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService005
{
    public class CGame47UnitIconFX : MonoBehaviour
    {
        [SerializeField]
        private Animator m_aniIconFX;       //動畫FX

        [SerializeField]
        private Image m_imgIcon;            //Icon本體

        [SerializeField]
        private Image m_imgIconShadow;      //Icon陰影

        [SerializeField]
        private Image m_imgIconFX;          //Icon外框光效

        public void initFX()
        {
            // Starts with the animator off and all three images inactive; closeIconFX returns to
            // this same state.
            m_aniIconFX.enabled = false;

            m_imgIcon.gameObject.SetActive(false);
            m_imgIconShadow.gameObject.SetActive(false);
            m_imgIconFX.gameObject.SetActive(false);
        }

        public void setIcon(Sprite _sprIcon)
        {
            m_imgIcon.sprite = _sprIcon;
            // The shadow uses the same sprite as the icon.
            m_imgIconShadow.sprite = _sprIcon;
        }

        public void showIconFX()
        {
            // Only the animator is switched on and restarted at time 0 on layer 0; the images are
            // not activated here.
            m_aniIconFX.enabled = true;
            m_aniIconFX.Play("IconFX", 0, 0);
        }

        public void closeIconFX()
        {
            m_aniIconFX.enabled = false;

            m_imgIcon.gameObject.SetActive(false);
            m_imgIconShadow.gameObject.SetActive(false);
            m_imgIconFX.gameObject.SetActive(false);
        }
    }
}
