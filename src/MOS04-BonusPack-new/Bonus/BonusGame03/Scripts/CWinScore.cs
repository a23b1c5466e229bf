/*
 * Counts a score up from 0 in a text display. playScoreAni activates the object and tweens
 * m_iScore to the target over m_fRunTime with an InCubic ease. The text is redrawn with thousands
 * separators on each update, and the callback is invoked when the count ends.
 */
using DG.Tweening;
using DG.Tweening.Core;
using Public;
using UITools;
using UnityEngine;
using UnityEngine.Events;

namespace Bonus03
{
  public class CWinScore : MonoBehaviour, IBonusPause
  {
    [SerializeField]
    private float m_fRunTime = 2f;
    [SerializeField]
    private UIModifiedCharGenerator m_uiWord;
    private int m_iScore;
    private CWinScore.ScoreAniEndCallBack m_CallBack;
    private Tweener m_AniTweener;

    public void initScoreAni()
    {
      // Clears only the text, so m_iScore keeps its last value until the next play or reset.
      this.m_uiWord.ShowWords(string.Empty);
    }

    /// <summary>
    /// Sets the value back to 0 and immediately redraws it.
    /// </summary>
    public void resetScore()
    {
      this.m_iScore = 0;
      this.updateScore();
    }

    public void playScoreAni(int _iScore, CWinScore.ScoreAniEndCallBack _CallBack)
    {
      this.m_CallBack = _CallBack;
      this.gameObject.SetActive(true);
      this.m_iScore = 0;
      // InCubic starts slowly and speeds up. With the default 2 seconds and a target of 8000, the
      // display reads about 1,000 at 1 second (0.5 cubed is 0.125 of the target).
      this.m_AniTweener = DOTween.To((DOGetter<int>) (() => this.m_iScore), (DOSetter<int>) (x => this.m_iScore = x), _iScore, this.m_fRunTime).SetEase<Tweener>(Ease.InCubic).OnUpdate(new TweenCallback(this.updateScore)).OnComplete(new TweenCallback(this.onScoreAniEnd));
    }

    private void updateScore()
    {
      this.m_uiWord.ShowWords(this.m_iScore.ToString("N0"));
    }

    private void onScoreAniEnd()
    {
      if (this.m_CallBack == null)
        return;
      this.m_CallBack();
    }

    private void OnDestroy()
    {
      if (this.m_AniTweener == null)
        return;
      this.m_AniTweener.Kill(false);
    }

    public void pauseAnimation()
    {
      if (this.m_AniTweener == null)
        return;
      this.m_AniTweener.Pause<Tweener>();
    }

    public void unPauseAnimation()
    {
      if (this.m_AniTweener == null)
        return;
      this.m_AniTweener.TogglePause();
    }

    public delegate void ScoreAniEndCallBack();
  }
}
