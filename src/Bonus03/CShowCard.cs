/*
 * Plays a card reveal: playStart or playDrawCard stores one callback and starts an Animator clip,
 * and the clip's end handler runs that callback through doCallback. addCardToShowed then moves the
 * top card into the showed cards, optionally after a delay kept by a tween timer that Update
 * advances. Pausing halts both the Animator and that timer.
 */
using AcTween;
using System;
using UnityEngine;
using UnityEngine.Events;
using Public;

namespace Bonus03
{
  public class CShowCard : MonoBehaviour, IBonusPause 
  {
    [SerializeField]
    private Animator m_aniShowCard;
    [SerializeField]
    private CCard m_TopCard;
    [SerializeField]
    private CShowedCards m_showedCards;
    /// <summary>
    /// Only one pending callback is kept; each play call overwrites it, so a new clip started early
    /// drops the earlier callback.
    /// </summary>
    private UnityAction m_showCardCallback;
    private CVirtualTween m_showCardTimer = new CVirtualTween();
    private bool m_bTimerActive = true;

    public void init(CPokerSprite _pokerSprite)
    {
      this.m_aniShowCard.enabled = false;
      this.m_TopCard.initCard(_pokerSprite);
      this.m_showedCards.init();
    }

    public void playStart(UnityAction _callback)
    {
      this.m_showCardCallback = _callback;
      this.m_aniShowCard.enabled = true;
      this.m_aniShowCard.Play("Start", 0, 0.0f);
    }

    private void onStartAniEnd()
    {
      this.m_aniShowCard.enabled = false;
      this.doCallback();
    }

    public void playDrawCard(SPokerCard _sPokerCard, UnityAction _callback, bool _bWin = true)
    {
      this.m_showCardCallback = _callback;
      // The card is set face down before its value changes, so the new face stays hidden until
      // flipCard turns it up.
      this.m_TopCard.setFaceUp(false);
      this.m_TopCard.setCard(_sPokerCard);
      this.m_aniShowCard.enabled = true;
      this.m_aniShowCard.SetBool("bWin", _bWin);
      this.m_aniShowCard.Play("ShowCard", 0, 0.0f);
      this.m_TopCard.gameObject.SetActive(true);
    }

    private void flipCard()
    {
      this.m_TopCard.setFaceUp(true);
    }

    private void onDrawCardAniEnd()
    {
      this.doCallback();
    }

    public void addCardToShowed(UnityAction _callback, float _fShowCardDelay = 0.5f)
    {
      // With the default 0.5 the card moves after half a second; zero or a negative delay moves it
      // at once.
      if ((double) _fShowCardDelay > 0.0)
        this.m_showCardTimer.delayToCallback(_fShowCardDelay, (UnityAction) (() =>
        {
          this.m_showedCards.addCard(this.m_TopCard, _callback);
          this.m_TopCard.gameObject.SetActive(false);
        }));
      else
      {
        this.m_showedCards.addCard(this.m_TopCard, _callback);
        this.m_TopCard.gameObject.SetActive(false);
      }
    }

    private void doCallback()
    {
      if (!((Delegate) this.m_showCardCallback != (Delegate) null))
        return;
      this.m_showCardCallback();
    }

    private void Update()
    {
      if (!this.m_bTimerActive)
        return;
      this.m_showCardTimer.UpdateTween(false);
    }

    public void pauseAnimation()
    {
      this.m_aniShowCard.speed = 0.0f;
      // With this flag cleared, Update stops advancing the delay timer, so a pending
      // addCardToShowed waits for unPauseAnimation.
      this.m_bTimerActive = false;
    }

    public void unPauseAnimation()
    {
      this.m_aniShowCard.speed = 1f;
      this.m_bTimerActive = true;
    }
  }
}
