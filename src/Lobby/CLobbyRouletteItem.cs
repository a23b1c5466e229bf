/*
 * Displays one slot of a prize wheel. It rotates the slot to its angle, shows a coin or other-type
 * icon with a shortened value label, and can run a looping glow on the icon. setItem fills the
 * slot and openShine starts the glow. closeShine stops the glow and takes the glow material off
 * the icon, undoing openShine.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UITools;

namespace Lobby
{
    public class CLobbyRouletteItem : MonoBehaviour
    {
        [SerializeField]
        private UIModifiedCharGenerator m_uiMCGValue;
        [SerializeField]
        private Image m_itemType;
        [SerializeField]
        private Sprite[] m_spriteItem;
        [SerializeField]
        private Material m_materialShine;
        /// <summary>
        /// Looping fade started by openShine; closeShine checks it before killing it.
        /// </summary>
        private Tween m_tweenShine;

        public Transform getNumTransform()
        {
            return m_uiMCGValue.transform;
        }

        /// <summary>
        /// Rotation is about Z only, in degrees, and replaces any previous local rotation.
        /// </summary>
        public void setAngle(float _fAngle)
        {
            this.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, _fAngle));
        }

        public void setItem(EWheelItemType _eType, int _iVaule)
        {
            m_itemType.sprite = getTypeSprite(_eType);
            // Values of a million or more are shown in millions with an M suffix: 1500000 shows as
            // 1.5M and 2000000 as 2M. One decimal appears only when there is a fraction.
            if (_iVaule >= 1000000)
            {
                float ftemp = _iVaule / 1000000f;
                if (ftemp % 1f > 0)
                {
                    m_uiMCGValue.ShowWords(ftemp.ToString("N1") + "M");
                }
                else
                {
                    m_uiMCGValue.ShowWords(ftemp.ToString("N0") + "M");
                }
            }
            else if (_iVaule >= 1000)
            {
                // The same shortening applies to thousands: 1234 gives 1.234, shown as 1.2K, and
                // 3000 gives 3K.
                float ftemp = _iVaule / 1000f;
                if (ftemp % 1f > 0)
                {
                    m_uiMCGValue.ShowWords(ftemp.ToString("N1") + "K");
                }
                else
                {
                    m_uiMCGValue.ShowWords(ftemp.ToString("N0") + "K");
                }
            }
            else
            {
                m_uiMCGValue.ShowWords(_iVaule.ToString("N0"));
            }
        }

        /// <summary>
        /// GLOD_COIN maps to sprite 0 and every other type to sprite 1, so the array needs at least
        /// two sprites.
        /// </summary>
        private Sprite getTypeSprite(EWheelItemType _eType)
        {
            Sprite sprite = m_spriteItem[0];
            if (_eType == EWheelItemType.GLOD_COIN)
            {
                sprite = m_spriteItem[0];
            }
            else
            {
                sprite = m_spriteItem[1];
            }
            return sprite;
        }

        public void openShine()
        {
            m_itemType.material = m_materialShine;
            m_itemType.material.color = Color.white;
            m_tweenShine = m_itemType.material.DOFade(1.4f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetAutoKill(false).SetEase(Ease.InSine);
        }

        public void closeShine()
        {
            if (m_tweenShine != null)
            {
                m_tweenShine.Kill(false);
                m_itemType.material.color = Color.white;
                m_itemType.material = null;
            }
            if (m_itemType.material)
            {
                m_itemType.material.color = Color.white;
                m_itemType.material = null;
            }

        }
    }
}
