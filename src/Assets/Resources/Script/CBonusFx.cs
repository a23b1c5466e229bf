/*
 * Shows a bonus image whose alpha is driven by a tween that follows a supplied animation curve.
 * Call init first: it places the object, hides the image and stores the curve. showBonusFX then
 * shows the image at zero alpha and starts the tween, which only advances while updateTween is
 * called each frame. resetBonusFX hides the image again.
 */
using UnityEngine;
using UnityEngine.UI;
using AcTween;
using UnityEngine.Events;

public class CBonusFx : MonoBehaviour {

    [SerializeField]
    private Image m_imgBonusFX;

    private AnimationCurve m_aniCurveFade;

    private CAcTweenCore m_fadeTween = new CAcTweenCore(1, 0, 1);

    public void init(Vector3 _v3LocalPoaition, AnimationCurve _aniCurveFade)
    {
        transform.localPosition = _v3LocalPoaition;
        transform.localScale = Vector3.one;

        // 關閉圖片
        m_imgBonusFX.enabled = false;

        // A fresh tween on each init means callbacks set by an earlier showBonusFX are no longer
        // attached.
        m_fadeTween = new CAcTweenCore(1, 0, 1);

        m_aniCurveFade = _aniCurveFade;
    }

    public void updateTween()
    {
        m_fadeTween.UpdateTween();
    }

    public void showBonusFX(float _durationTime, UnityAction _endCallback)
    {        
        m_imgBonusFX.enabled = true;
        // The image starts fully transparent; setAlpha then writes each tween value into the alpha
        // channel.
        m_imgBonusFX.color = new Color(1, 1, 1, 0);
        // 開始表演淡出UI
        m_fadeTween.setAnimationCurve(m_aniCurveFade).setDurationTime(_durationTime).setUpdateCallBack(setAlpha).
        setAniEndCallBack(_endCallback).playTween();
    }

    private void setAlpha(float _fAlpha)
    {
        m_imgBonusFX.color = new Color(1, 1, 1, _fAlpha);
    }

    public void resetBonusFX()
    {
        m_imgBonusFX.color = new Color(1, 1, 1, 0);
        m_imgBonusFX.enabled = false;
    }
}
