/*
 * Plays the win presentation. playWinScore with a positive score turns on the dark background and
 * scales m_rtfWin from 0 to 1. CWinScore then counts the score up. When the count ends, this
 * object starts pulsing endlessly, and after m_fScaleTime a delayed call fires the stored
 * callback. init hides the background, clears the score text and collapses the panel to zero
 * scale.
 */
using DG.Tweening;
using Public;
using UnityEngine;
using UnityEngine.Events;

namespace Bonus03
{
  public class CWin : MonoBehaviour, IBonusPause
  {
    [SerializeField]
    private GameObject m_goBlackBG;
    [SerializeField]
    private RectTransform m_rtfWin;
    [SerializeField]
    private CWinScore m_winScore;
    [SerializeField]
    private float m_fScaleTime = 1f;
    private int m_iWinScore;
    private CWin.WinScoreEndCallback m_Callback;
    private Tween m_AniTweener;
    private Sequence m_seqWaitAni;

    public void init()
    {
      this.m_goBlackBG.SetActive(false);
      this.m_winScore.initScoreAni();
      this.m_rtfWin.localScale = new Vector3(0.0f, 0.0f, 0.0f);
    }

    public void playWinScore(int _iWinScore, CWin.WinScoreEndCallback _Callback)
    {
      this.m_Callback = _Callback;
      this.m_iWinScore = _iWinScore;
      // A score of 0 or less only stores the score and callback. No animation starts, and the
      // callback is not invoked on this path.
      if (this.m_iWinScore <= 0)
        return;
      this.m_goBlackBG.SetActive(true);
      this.m_rtfWin.localScale = new Vector3(0.0f, 0.0f, 0.0f);
      this.m_AniTweener = this.m_rtfWin.DOScale(1f, this.m_fScaleTime).OnComplete(new TweenCallback(this.showScore));
    }

    private void showScore()
    {
      this.m_winScore.playScoreAni(this.m_iWinScore, new CWinScore.ScoreAniEndCallBack(this.onShowScoreEnd));
    }

    private void onShowScoreEnd()
    {
      // The delayed call replaces the finished scale tween in m_AniTweener, so pausing and
      // OnDestroy reach it. The true argument makes it ignore Unity's time scale.
      this.m_AniTweener = DOVirtual.DelayedCall(this.m_fScaleTime, new TweenCallback(this.doCallback), true);
      this.m_seqWaitAni = DOTween.Sequence();
      // This pulses this.transform rather than m_rtfWin. Each cycle goes 1 to 1.1 to 1 to 1.1 to 1
      // in quarter steps, then rests for m_fScaleTime. With the default 1 second, each step lasts
      // 0.25 s and a cycle lasts 2 s. A loop count of -1 repeats the cycle until the sequence is
      // killed, which here happens only in OnDestroy.
      this.m_seqWaitAni.Append(this.transform.DOScale(1.1f, this.m_fScaleTime / 4f).SetEase<Tweener>(Ease.InOutQuad)).Append(this.transform.DOScale(1f, this.m_fScaleTime / 4f).SetEase<Tweener>(Ease.InOutQuad)).Append(this.transform.DOScale(1.1f, this.m_fScaleTime / 4f).SetEase<Tweener>(Ease.InOutQuad)).Append(this.transform.DOScale(1f, this.m_fScaleTime / 4f).SetEase<Tweener>(Ease.InOutQuad)).AppendInterval(this.m_fScaleTime).SetLoops<Sequence>(-1);
    }

    private void doCallback()
    {
      if (this.m_Callback == null)
        return;
      this.m_Callback();
    }

    private void OnDestroy()
    {
      if (this.m_AniTweener != null)
        this.m_AniTweener.Kill(false);
      if (this.m_seqWaitAni == null)
        return;
      this.m_seqWaitAni.Kill(false);
    }

    public void pauseAnimation()
    {
      if (this.m_AniTweener != null)
        this.m_AniTweener.Pause<Tween>();
      if (this.m_seqWaitAni == null)
        return;
      this.m_seqWaitAni.Pause<Sequence>();
    }

    public void unPauseAnimation()
    {
      if (this.m_AniTweener != null)
        this.m_AniTweener.TogglePause();
      if (this.m_seqWaitAni == null)
        return;
      this.m_seqWaitAni.TogglePause();
    }

    public delegate void WinScoreEndCallback();
  }
}
