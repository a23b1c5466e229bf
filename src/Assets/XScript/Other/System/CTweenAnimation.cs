/*
 * Drives a DOTween scale pop-in and pop-out for UI transforms. Opening activates the given
 * transforms and scales them from 0.4 to 1.0 over 0.15 seconds. Closing scales from 1.0 to 0.4 and
 * then deactivates the transforms stored by the last successful open. Each start call first
 * validates its array and stores it in _tfArrOpen or _tfArrClose, which the setters read, so
 * validation must come before any tween. Starting one direction kills the other sequence without
 * completing it. m_eTweenAcimationStatus holds OPENING or CLOSING until that sequence's OnComplete
 * sets STOP.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class CTweenAnimation
{
    //动画时间
    private static float    SCALE_TIME = 0.15f;

    /// <summary>
    /// Null until the first open or close. The opposite start call and destroy() kill and clear
    /// these.
    /// </summary>
    private Sequence        m_sequenceOpenTweenAnimation    = null;
    private Sequence        m_sequenceCloseTweenAnimation   = null;

    /// <summary>
    /// Assigned only by a successful verificationOpen or verificationClose. The scale and rotation
    /// setters loop over these arrays, so calling a setter while its array is still null throws.
    /// </summary>
    private Transform[]     _tfArrOpen                      = null;
    private Transform[]     _tfArrClose                     = null;

    //缓动动画状态
    private ETweenAnimationStatus m_eTweenAcimationStatus   = ETweenAnimationStatus.STOP;

    //打开动画完成回调UnityAction 只支持单个方法添加 重复添加无效
    private UnityAction m_unityactionComplete = null;
    

    /// <summary>
    /// 打开动画立即取消接口
    /// </summary>
    public void openTweenAnimationKill()
    {
        // Kill(false) stops the sequence without completing it, so OnComplete never fires.
        // FinishAnimation is skipped and the status keeps OPENING.
        if (null != m_sequenceOpenTweenAnimation)
        {
            m_sequenceOpenTweenAnimation.Kill(false);
        }
    }

    /// <summary>
    /// 打开动画开始接口
    /// </summary>
    /// <param name="_unityaction"></param>
    /// <param name="_tfArr"></param>
    public void openTweenAnimation(UnityAction _unityaction, params Transform[] _tfArr)
    {
        // Passes when at least one element is non-null. A null, empty (no params) or all-null
        // array runs the callback at once and returns, leaving the status and any running sequence
        // untouched.
        if (verificationOpen(_tfArr))
        {
        }
        else
        {
            //没有动画直接执行回调
            if (null != _unityaction)
            {
                _unityaction();
            }
            return;
        }

        //如果正在执行关闭动画 强制结束关闭动画
        if (null != m_sequenceCloseTweenAnimation)
        {
            // Kill(false) skips the close sequence's OnComplete and its pending setActive(false)
            // step, so that close call's callback never runs.
            m_sequenceCloseTweenAnimation.Kill(false);
            m_sequenceCloseTweenAnimation = null;
        }

        //设置动画状态
        m_eTweenAcimationStatus = ETweenAnimationStatus.OPENING;

        // Reactivates the objects a previous close deactivated, so the scale tween is visible.
        setActive(true, _tfArrOpen);

        // Snaps to 0.4 immediately so nothing shows at full size before the sequence starts
        // updating.
        SetterScaleOpen(GetterScaleOpen());

        m_sequenceOpenTweenAnimation = DOTween.Sequence();

        // The getters are constants (0.4 and 1.0), so this always interpolates 0.4 to 1.0. For
        // example, halfway through the 0.15 s with linear ease, the scale is 0.4 + 0.5 × 0.6 =
        // 0.7.
        m_sequenceOpenTweenAnimation.Append
        (
            DOTween.To
            (
                GetterScaleOpen,
                SetterScaleOpen,
                GetterScaleClose(),
                SCALE_TIME
            ).SetEase(Ease.Linear)
        );

        // Stored in a field rather than captured, so a later openTweenAnimation replaces it.
        // FinishAnimation reads it when the sequence completes.
        m_unityactionComplete = _unityaction;

        // Adds a 0.033333335 s pause after the scale reaches 1.0 and before OnComplete runs.
        m_sequenceOpenTweenAnimation.AppendInterval(0.033333335f);

        m_sequenceOpenTweenAnimation.OnComplete(() => 
        {
            FinishAnimation();
        });
    }
    /// <summary>
    /// 打开动画完成处理
    /// </summary>
    private void FinishAnimation()
    {
        // Reached only from the open sequence's OnComplete.
        m_eTweenAcimationStatus = ETweenAnimationStatus.STOP;

        if(null != m_unityactionComplete)
            m_unityactionComplete();
    }

    /// <summary>
    /// 关闭动画立即取消接口
    /// </summary>
    public void closeTweenAnimationKill()
    {
        if (null != m_sequenceCloseTweenAnimation)
        {
            m_sequenceCloseTweenAnimation.Kill(false);
        }
    }

    /// <summary>
    /// 关闭动画开始接口
    /// </summary>
    /// <param name="_unityaction"></param>
    /// <param name="_tfArr"></param>
    public void closeTweenAnimation(UnityAction _unityaction, params Transform[] _tfArr)
    {
        // Same rule as opening: without a usable Transform, the callback runs at once and nothing
        // animates.
        if (verificationClose(_tfArr))
        {
        }
        else
        {
            //没有动画直接执行回调
            if (null != _unityaction)
            {
                _unityaction();
            }
            return;
        }

        //如果正在执行开启动画 强制结束开启动画
        if (null != m_sequenceOpenTweenAnimation)
        {
            // Killing the open sequence this way skips FinishAnimation, so the stored open
            // callback does not run.
            m_sequenceOpenTweenAnimation.Kill(false);
            m_sequenceOpenTweenAnimation = null;
        }

        //设置动画状态
        m_eTweenAcimationStatus = ETweenAnimationStatus.CLOSING;

        // Always starts from 1.0, so an open interrupted at 0.7 jumps to 1.0 before shrinking.
        SetterScaleClose(GetterScaleClose());

        m_sequenceCloseTweenAnimation = DOTween.Sequence();
        m_sequenceCloseTweenAnimation.Append
        (
            DOTween.To
            (
                GetterScaleClose,
                SetterScaleClose,
                GetterScaleOpen(),
                SCALE_TIME
            )
            .SetEase(Ease.Linear)
        );

        // Runs after the shrink and before the pause, acting on _tfArrOpen. If no open has ever
        // passed validation, that array is null and setActive returns without doing anything.
        m_sequenceCloseTweenAnimation.AppendCallback(() => { setActive(false, _tfArrOpen); });


        m_sequenceCloseTweenAnimation.AppendInterval(0.033333335f);

        // The close callback is captured by this lambda, so each close call keeps its own
        // callback.
        m_sequenceCloseTweenAnimation.OnComplete(() =>
        {
            m_eTweenAcimationStatus = ETweenAnimationStatus.STOP;

            //动画结束，执行回调
            if (null != _unityaction)
            {
                _unityaction();
            }
        });
    }

    /// <summary>
    /// 获取 缓动动画状态 接口
    /// </summary>
    /// <returns></returns>
    public ETweenAnimationStatus GetTweenAnimationjStatus()
    {
        return m_eTweenAcimationStatus;
    }


    /// <summary>
    /// 释放
    /// </summary>
    public void destroy()
    {
        // Kills without completing, so no pending open or close callback runs after destroy.
        if (null != m_sequenceOpenTweenAnimation)
        {
            m_sequenceOpenTweenAnimation.Kill(false);
            m_sequenceOpenTweenAnimation = null;
        }

        if (null != m_sequenceCloseTweenAnimation)
        {
            m_sequenceCloseTweenAnimation.Kill(false);
            m_sequenceCloseTweenAnimation = null;
        }
    }

    #region Inner Function

    /// <summary>
    /// 激活状态设置
    /// </summary>
    /// <param name="bActive"></param>
    /// <param name="_tfArr"></param>
    void setActive(bool bActive,Transform[] _tfArr)
    {
        // A null array or null elements are skipped. For example, {a, null, b} toggles only a and
        // b.
        if (null == _tfArr)
        {
            return;
        }
        for (int i = 0; i < _tfArr.Length; i++)
        {
            if (null != _tfArr[i])
            {
                _tfArr[i].gameObject.SetActive(bActive);
            }
        }
    }

    /// <summary>
    /// 打开: 检验可用性
    /// </summary>
    /// <param name="_tfArr"></param>
    /// <returns></returns>
    bool verificationOpen(Transform[] _tfArr)
    {
        bool bIsVerified = false;

        if (null == _tfArr)
        {
            return bIsVerified;
        }

        // Stores the whole array, null elements included, once one usable element is found. On
        // failure the previous _tfArrOpen is kept.
        for (int i = 0; i < _tfArr.Length; i++)
        {
            if (null != _tfArr[i])
            {
                bIsVerified     = true;
                _tfArrOpen      = _tfArr;
                break;
            }
        }
        return bIsVerified;
    }

    /// <summary>
    /// 关闭: 检验可用性
    /// </summary>
    /// <param name="_tfArr"></param>
    /// <returns></returns>
    bool verificationClose(Transform[] _tfArr)
    {
        bool bIsVerified = false;

        if (null == _tfArr)
        {
            return bIsVerified;
        }

        // Same as verificationOpen, but writes _tfArrClose.
        for (int i = 0; i < _tfArr.Length; i++)
        {
            if (null != _tfArr[i])
            {
                bIsVerified = true;
                _tfArrClose = _tfArr;
                break;
            }
        }
        return bIsVerified;
    }

    /// <summary>
    /// 当前缩放值------------ 开启
    /// </summary>
    /// <returns></returns>
    float GetterScaleOpen()
    {
        // Constant open start and close end value. DOTween reads it as the getter, so the tween
        // ignores the transforms' real current scale.
        return 0.4f;
    }

    /// <summary>
    /// 当前缩放值------------ 闭合
    /// </summary>
    /// <returns></returns>
    float GetterScaleClose()
    {
        return 1.0f;
    }

    /// <summary>
    /// 当前旋转值------------ 开启
    /// </summary>
    /// <returns></returns>
    float GetterRotationZOpen()
    {
        // Constant Z endpoints (360 and 0) meant for the rotation setters below.
        return (float)360;
    }

    /// <summary>
    /// 当前旋转值------------ 闭合
    /// </summary>
    /// <returns></returns>
    float GetterRotationZClose()
    {
        return (float)0;
    }

    /// <summary>
    /// 设置缩放值-------------开启
    /// </summary>
    /// <param name="_fValue"></param>
    void SetterScaleOpen(float _fValue)
    {
        // Writes the same value to all three axes, so 0.7 gives localScale (0.7, 0.7, 0.7).
        for (int i = 0; i < _tfArrOpen.Length; i++)
        {
            if (null != _tfArrOpen[i])
            {
                _tfArrOpen[i].localScale = new Vector3(_fValue, _fValue, _fValue);
            }
        }
    }

    /// <summary>
    /// 设置缩放值-------------关闭
    /// </summary>
    /// <param name="_fValue"></param>
    void SetterScaleClose(float _fValue)
    {
        for (int i = 0; i < _tfArrClose.Length; i++)
        {
            if (null != _tfArrClose[i])
            {
                _tfArrClose[i].localScale = new Vector3(_fValue, _fValue, _fValue);
            }
        }
    }

    /// <summary>
    /// 设置旋转值-------------开启
    /// </summary>
    /// <param name="_fValue"></param>
    void SetterRotationZOpen(float _fValue)
    {
        for (int i = 0; i < _tfArrOpen.Length; i++)
        {
            if (null != _tfArrOpen[i])
            {
                // Rotate adds angles to the current rotation, so the Z amount is the target minus
                // the current local Z. For example, current 30 and target 90 rotate by 60. The X
                // and Y amounts are the current local angles themselves.
                _tfArrOpen[i].Rotate
                (
                    _tfArrOpen[i].localRotation.eulerAngles.x,
                    _tfArrOpen[i].localRotation.eulerAngles.y,
                    _fValue - _tfArrOpen[i].localRotation.eulerAngles.z
                );
            }
        }
    }

    /// <summary>
    /// 设置旋转值-------------关闭
    /// </summary>
    /// <param name="_fValue"></param>
    void SetterRotationZClose(float _fValue)
    {
        for (int i = 0; i < _tfArrClose.Length; i++)
        {
            if (null != _tfArrClose[i])
            {
                _tfArrClose[i].Rotate
                (
                    _tfArrClose[i].localRotation.eulerAngles.x,
                    _tfArrClose[i].localRotation.eulerAngles.y,
                    _fValue - _tfArrClose[i].localRotation.eulerAngles.z
                );
            }
        }
    }

    #endregion Inner Function

} // public class CTweenAnimation
