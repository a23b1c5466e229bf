/*
 * Shows an icon with three effect layers picked by one shared index, and fades the group in when
 * toggled. SetFX chooses sprites by index, and SetEnable shows or hides the images while a DOTween
 * fade runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace GameService007
{
    public class IconEffect : MonoBehaviour
    {

        [SerializeField]
        private Image m_imgIcon;

        [SerializeField]
        private Image m_imgFX01;

        [SerializeField]
        private Image m_imgFX02;

        [SerializeField]
        private Image m_imgFX03;

        [SerializeField]
        private Sprite[] m_sprIcon;

        [SerializeField]
        private Sprite[] m_sprFX01;

        [SerializeField]
        private Sprite[] m_sprFX02;

        [SerializeField]
        private CanvasGroup m_CanvasGroup;


        public void SetFX(int _iIndex)
        {
            // _iIndex must be valid for m_sprIcon, m_sprFX01 and m_sprFX02. The FX01 and FX02
            // images both take their sprite from m_sprFX01, and FX03 takes its sprite from
            // m_sprFX02.
            m_imgIcon.sprite = m_sprIcon[_iIndex];
            m_imgFX01.sprite = m_sprFX01[_iIndex];
            m_imgFX02.sprite = m_sprFX01[_iIndex];
            m_imgFX03.sprite = m_sprFX02[_iIndex];

            // The icon keeps its current size; only the effect images take their sprite's native
            // size.
            m_imgFX01.SetNativeSize();
            m_imgFX02.SetNativeSize();
            m_imgFX03.SetNativeSize();
        }

        public void SetEnable(bool _bEnable)
        {
            // Alpha is zeroed and faded to 1 over 0.8 s whether _bEnable is true or false.
            m_CanvasGroup.alpha = 0;
            var Doalpha = m_CanvasGroup.DOFade(1, 0.8f);
            
            m_imgIcon.enabled = _bEnable;
            m_imgFX01.enabled = _bEnable;
            m_imgFX02.enabled = _bEnable;
            m_imgFX03.enabled = _bEnable;
        }
    }

}
