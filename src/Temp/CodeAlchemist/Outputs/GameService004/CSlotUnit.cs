/*
 * One cell of a reel. CSlotColumn sets its anchored Y (X is fixed at 0) and its icon sprite.
 * showIconFX fades the icon's alpha along the curve given to init over m_fFadeFXTime, then calls
 * the end callback. The fade only advances when UpdateTween is called, which the column's Update
 * does every frame.
 */
using AcTween;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace GameService004
{
    public class CSlotUnit : MonoBehaviour
    {
        [SerializeField] private Image              m_imgIcon;

        [SerializeField] private RectTransform      m_rtfUnit;

        [SerializeField] private float              m_fFadeFXTime = 1.5f;

        private AnimationCurve                      m_aniCurveFade;

        private CAcTweenCore                        m_acFadeTween = new CAcTweenCore(1.0f, 0.0f, 1.0f);

        public void init(AnimationCurve _aniCurveFade)
        {
            m_aniCurveFade = _aniCurveFade;
        }

        public void setPositionY(float _fPositionY)
        {
            m_rtfUnit.anchoredPosition = new Vector2(0.0f, _fPositionY);
        }

        public float getPositionY()
        {
            return m_rtfUnit.anchoredPosition.y;
        }

        public void setIcon(Sprite _sprIcon)
        {
            m_imgIcon.sprite = _sprIcon;
        }

        public void showIconFX(UnityAction _endCallack)
        {
            // init must run first, or the fade uses a null curve.
            m_acFadeTween.setDurationTime(m_fFadeFXTime)
                .setAnimationCurve(m_aniCurveFade)
                .setUpdateCallBack(onTweenUpdate)
                .setAniEndCallBack(_endCallack)
                .playTween(true);
        }

        /// <summary>
        /// 更新icon透明度
        /// </summary>
        /// <param name="_fFade">透明度</param>
        private void onTweenUpdate(float _fFade)
        {
            // Only alpha changes. The tint is reset to white on every update.
            m_imgIcon.color = new Color(1.0f, 1.0f, 1.0f, _fFade);
        }

        public void UpdateTween()
        {
            m_acFadeTween.UpdateTween(false);
        }
    }
}
