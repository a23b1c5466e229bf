/*
 * Shows one icon effect by waking a hidden object and its Animator, then hides both again when an
 * end method runs, passing back the index stored by init. showIconFX and showForecastFX differ
 * only in the state they play, and each pairs with its own end method. Nothing in this class calls
 * either end method.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace GameService029
{
    public class CIconFX57 : MonoBehaviour, IIconFX
    {
        [SerializeField]
        Animator m_aniIconFX;

        [SerializeField]
        Image m_imgIconShadow;

        [SerializeField]
        Image m_imgIcon;

        UnityAction<int> m_endCallBack;

        int m_iFxIndex;

        public void init(Transform _tfTopIconFX, int _iFxIndex)
        {
            // Starts disabled and hidden; the show methods turn both back on.
            m_aniIconFX.enabled = false;
            gameObject.SetActive(false);
            m_iFxIndex = _iFxIndex;
        }

        public void showIconFX(Sprite _sprIcon, int _iIconIndex, UnityAction<int> _endCallBack)
        {
            m_endCallBack = _endCallBack;
            // A null sprite keeps whatever the images showed last.
            if (null != _sprIcon)
            {
                m_imgIcon.sprite = _sprIcon;
                m_imgIconShadow.sprite = _sprIcon;
            }
            gameObject.SetActive(true);
            m_aniIconFX.enabled = true;
            m_aniIconFX.Play("IconFX", 0, 0f);
        }

        public void onIconFXEnd()
        {
            // Hiding before the callback lets the callback start another effect on this object
            // without it being switched off afterwards.
            m_aniIconFX.enabled = false;
            gameObject.SetActive(false);

            if (null != m_endCallBack)
                m_endCallBack(m_iFxIndex);
        }

        public void showForecastFX(Sprite _sprIcon, int _iIconIndex, UnityAction<int> _endCallBack)
        {
            m_endCallBack = _endCallBack;
            if (null != _sprIcon)
            {
                m_imgIcon.sprite = _sprIcon;
                m_imgIconShadow.sprite = _sprIcon;
            }
            gameObject.SetActive(true);
            m_aniIconFX.enabled = true;
            m_aniIconFX.Play("IconFX2", 0, 0f);
        }

        public void onForecastFXEnd()
        {
            m_aniIconFX.enabled = false;
            gameObject.SetActive(false);

            if (null != m_endCallBack)
                m_endCallBack(m_iFxIndex);
        }

        public void showFakeIcon(Sprite _sprIcon, int _iIconIndex, UnityAction<int> _endCallBack)
        {
            if (null != _endCallBack)
                _endCallBack(m_iFxIndex);
        }
    }
}
