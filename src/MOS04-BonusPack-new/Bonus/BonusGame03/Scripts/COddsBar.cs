/*
 * Drives a row of odds images with one effect overlay. init must run first to hide the overlay and
 * animator and to reset the level to 0. oddsUp then moves the overlay onto the slot for the
 * current level, greys the slot before it and plays that level's animator state from the start.
 * onOddsShowEnd puts the slot's highlighted sprite in place, advances the level, hides the overlay
 * again and invokes the stored callback. Pausing sets the animator speed to 0, and unpausing sets
 * it back to 1.
 */
using DG.Tweening.Core;
using Public;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Bonus03
{
  public class COddsBar: MonoBehaviour, IBonusPause
  {
    [SerializeField]
    private Image[] m_imgAryOdds;
    [SerializeField]
    private Sprite[] m_sprAryOddsFX;
    [SerializeField]
    private Animator m_aniOddsFX;
    [SerializeField]
    private Image m_imgOddsAni;
    private UnityAction m_Callback;
    private int m_iOddsLevel;
    /// <summary>
    /// These are animator state names indexed by odds level, so level 0 plays "FX_X2". The level
    /// must stay below both this array's 8 entries and the number of odds images.
    /// </summary>
    private readonly string[] m_sAryOddsAniPreName = new string[8]
    {
      "FX_X2",
      "FX_X5",
      "FX_X8",
      "FX_X10",
      "FX_X15",
      "FX_X20",
      "FX_X25",
      "FX_X50"
    };

    public void init()
    {
      this.m_aniOddsFX.enabled = false;
      this.m_imgOddsAni.enabled = false;
      this.m_iOddsLevel = 0;
    }

    public void oddsUp(UnityAction _Callback)
    {
      this.m_Callback = _Callback;
      this.m_imgOddsAni.transform.localPosition = this.m_imgAryOdds[this.m_iOddsLevel].transform.localPosition;
      this.m_aniOddsFX.enabled = true;
      this.m_imgOddsAni.enabled = true;
      // At level 0 there is no earlier slot, so nothing is greyed. At level 3, slot 2 turns gray.
      if (this.m_iOddsLevel - 1 >= 0)
        this.m_imgAryOdds[this.m_iOddsLevel - 1].color = Color.gray;
      this.m_aniOddsFX.Play(this.m_sAryOddsAniPreName[this.m_iOddsLevel], 0, 0.0f);
    }

    private void onOddsShowEnd()
    {
      this.m_imgAryOdds[this.m_iOddsLevel].sprite = this.m_sprAryOddsFX[this.m_iOddsLevel];
      this.m_imgAryOdds[this.m_iOddsLevel].SetNativeSize();
      // The level stops at the last slot index. Further oddsUp calls then replay the last slot's
      // animation instead of running past the array.
      if (this.m_iOddsLevel + 1 < this.m_imgAryOdds.Length)
        ++this.m_iOddsLevel;
      this.m_aniOddsFX.enabled = false;
      this.m_imgOddsAni.enabled = false;
      this.doCallback();
    }

    private void doCallback()
    {
      if (!((Delegate) this.m_Callback != (Delegate) null))
        return;
      this.m_Callback();
    }

    public void pauseAnimation()
    {
      this.m_aniOddsFX.speed = 0.0f;
    }

    public void unPauseAnimation()
    {
      this.m_aniOddsFX.speed = 1f;
    }
  }
}
