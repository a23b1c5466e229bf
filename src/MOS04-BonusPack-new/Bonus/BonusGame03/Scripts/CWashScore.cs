/*
 * Counts a displayed score from its current value to a target. setInitScore sets the value and
 * shows it with thousands separators. washScore starts the "ngCounting" sound and tweens m_iScore
 * over m_fWashTime with an OutCubic ease, redrawing the text on every update. When the tween
 * completes, it stops the sound and invokes the stored callback.
 */
using DG.Tweening;
using DG.Tweening.Core;
using Public;
using System;
using UITools;
using UnityEngine;
using UnityEngine.Events;

namespace Bonus03
{
  public class CWashScore : MonoBehaviour, IBonusPause 
  {
    [SerializeField]
    private float m_fWashTime = 0.5f;
    [SerializeField]
    private UIModifiedCharGenerator m_uiMCGScore;
    private UnityAction m_uaEndCallback;
    private int m_iScore;
    private Tween m_tweenBuf;

    [SerializeField]
    private BonusSoundMgr m_SoundMgr;

    public void setInitScore(int _iInitScore)
    {
      this.m_iScore = _iInitScore;
      this.m_uiMCGScore.ShowWords(_iInitScore.ToString("N0"));
    }

    public void washScore(int _iTargetScore, UnityAction _uaEndCallback)
    {
      this.m_uaEndCallback = _uaEndCallback;
      this.m_SoundMgr.playSound("ngCounting", true, false, 1f);

      // The getter reads m_iScore, so each wash starts from wherever the score currently stands.
      // For example, after setInitScore(1000), washScore(2500, ...) rises quickly at first and
      // slows near 2,500. The "N0" format inserts group separators according to the current
      // culture.
      this.m_tweenBuf = (Tween) DOTween.To((DOGetter<int>) (() => this.m_iScore), (DOSetter<int>) (x => this.m_iScore = x), _iTargetScore
          , this.m_fWashTime).OnUpdate(new TweenCallback(this.setScore)).SetEase<Tweener>(Ease.OutCubic).OnComplete(new TweenCallback(this.doEndCallback));
    }

    private void setScore()
    {
      this.m_uiMCGScore.ShowWords(this.m_iScore.ToString("N0"));
    }

    private void doEndCallback()
    {
      this.m_SoundMgr.stopSound("ngCounting");
      if (!((Delegate) this.m_uaEndCallback != (Delegate) null))
        return;
      this.m_uaEndCallback();
    }

    private void OnDestroy()
    {
      if (this.m_tweenBuf == null)
        return;
      this.m_tweenBuf.Kill(false);
    }

    public void pauseAnimation()
    {
      if (this.m_tweenBuf == null)
        return;
      this.m_tweenBuf.Pause<Tween>();
    }

    public void unPauseAnimation()
    {
      if (this.m_tweenBuf == null)
        return;
      this.m_tweenBuf.TogglePause();
    }
  }
}
