/*
 * Plays icon effects on one Animator by jumping straight to a named state from its start, and
 * reports completion through a stored callback. Each show method replaces the stored callback, so
 * only the latest caller is notified. Nothing in this class calls doEndCallbak, which passes back
 * the index kept by init.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
namespace GameService029
{
    public class CFbxIconFX : MonoBehaviour, IIconFX
    {
        [SerializeField]
        Animator m_FbxAnimalAni;

        [SerializeField]
        Image m_imgWildShadow;
        [SerializeField]
        Image m_imgWild;

        UnityAction<int> m_endCallBack;

        int m_iFxIndex;

        /// <summary>
        /// Inspector context-menu hook; the null sprite clears both wild images.
        /// </summary>
        [ContextMenu("Test_F")]
        void Test_F()
        {
            showForecastFX(null, 3, null);
        }
        [ContextMenu("Test")]
        void Test()
        {
            showIconFX(null, 3, null);
        }

        /// <summary>
        /// The transform argument is ignored; only the index is kept for the end callback.
        /// </summary>
        public void init(Transform _tfTopIconFX, int _iFxIndex)
        {
            m_iFxIndex = _iFxIndex;
        }

        public void showForecastFX(Sprite _sprIcon, int _iIconIndex, UnityAction<int> _endCallBack)
        {
            m_endCallBack = _endCallBack;
            m_imgWildShadow.sprite = _sprIcon;
            m_imgWild.sprite = _sprIcon;
            m_FbxAnimalAni.Play("IconFX_WILD", 0, 0f);
        }

        public void showIconFX(Sprite _sprIcon, int _iIconIndex, UnityAction<int> _endCallBack)
        {
            m_endCallBack = _endCallBack;
            // Indices 0 to 9 each play their own AnimalAni_N state and leave the images untouched;
            // any other index shows the wild effect with the given sprite, e.g. 12 plays
            // IconFX_WILD.
            if (0 <= _iIconIndex && _iIconIndex < 10)
            {
                m_FbxAnimalAni.Play("AnimalAni_" + _iIconIndex, 0, 0f);
            }
            else
            {
                m_imgWildShadow.sprite = _sprIcon;
                m_imgWild.sprite = _sprIcon;
                m_FbxAnimalAni.Play("IconFX_WILD", 0, 0f);
            }
        }

        public void showFakeIcon(Sprite _sprIcon, int _iIconIndex, UnityAction<int> _endCallBack)
        {
            m_endCallBack = _endCallBack;
            // Only the front image changes here; the shadow keeps its last sprite.
            m_imgWild.sprite = _sprIcon;
            m_FbxAnimalAni.Play("IconFX_Fake", 0, 0f);
        }

        //================================== Public ==================================//
        public void doEndCallbak()
        {
            if (null != m_endCallBack)
                m_endCallBack(m_iFxIndex);
        }
    }
}
