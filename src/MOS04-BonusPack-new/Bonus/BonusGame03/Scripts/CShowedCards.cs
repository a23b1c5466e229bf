/*
 * Animates dealing a card into a fanned row of shown cards. addCard copies a source card's
 * position and sprites onto the spare m_newCard, and putCard builds a DOTween sequence that slides
 * it to the anchor origin while rotating it and the existing cards into a fan. The cards are
 * spaced INTERVAL_ANGLE degrees apart. While a slot is free, the new card fills the next one. Once
 * every slot is full, the oldest card rotates onto a folded-card image, the rest shift down one
 * slot and the new card takes the last slot. Both paths end by invoking the stored callback.
 */
using DG.Tweening;
using DG.Tweening.Core;
using Public;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Bonus03
{
  public class CShowedCards : MonoBehaviour, IBonusPause
  {
    [SerializeField]
    private float m_fAddCardTime = 1f;
    private static float INTERVAL_ANGLE = 15f;
    [SerializeField]
    private CCard[] m_aryShowedCards;
    [SerializeField]
    private CCard m_newCard;
    [SerializeField]
    private Image[] m_aryFoldedCard;
    private int m_iCardCount;
    private int m_iFoldCount;
    private float m_fFirstCardAngle;
    private UnityAction m_Callback;
    private Sequence m_seqPutCardAni;

    public void init()
    {
      this.m_iCardCount = 0;
    }

    public void addCard(CCard _Card, UnityAction _Callback)
    {
      this.m_Callback = _Callback;
      this.m_newCard.m_rtfCard.position = _Card.m_rtfCard.position;
      this.m_newCard.m_rtfCard.localRotation = new Quaternion();
      this.m_newCard.setCard(_Card.getFaceSprite(), _Card.getSuitSprite(), _Card.getNumSprite());
      this.m_newCard.setActive(true);
      this.putCard();
    }

    private void putCard()
    {
      this.m_seqPutCardAni = DOTween.Sequence();
      this.m_seqPutCardAni.Append(this.m_newCard.m_rtfCard.DOAnchorPos(new Vector2(0.0f, 0.0f), this.m_fAddCardTime, false));
      if (this.m_iCardCount < this.m_aryShowedCards.Length)
      {
        // The fan is centred on 0 degrees. For example, with 2 cards already shown the first angle
        // is 2*15*0.5 = 15. The existing cards go to 15 and 0, and the new card goes to 15-30 =
        // -15.
        this.m_fFirstCardAngle = (float) ((double) this.m_iCardCount * (double) CShowedCards.INTERVAL_ANGLE * 0.5);
        this.m_seqPutCardAni.Join(this.m_newCard.m_rtfCard.DOLocalRotate(new Vector3(0.0f, 0.0f, this.m_fFirstCardAngle - (float) this.m_iCardCount * CShowedCards.INTERVAL_ANGLE), this.m_fAddCardTime, RotateMode.Fast));
        for (int index = 0; index < this.m_iCardCount; ++index)
          this.m_seqPutCardAni.Join(this.m_aryShowedCards[index].m_rtfCard.DOLocalRotate(new Vector3(0.0f, 0.0f, this.m_fFirstCardAngle - (float) index * CShowedCards.INTERVAL_ANGLE), this.m_fAddCardTime, RotateMode.Fast));
        // The new card only becomes a slot card when the sequence completes. m_iCardCount is
        // raised there, so it stays unchanged while the sequence runs.
        this.m_seqPutCardAni.OnComplete(new TweenCallback(this.addNewCardToDeck));
      }
      else
      {
        // In the full branch, m_fFirstCardAngle keeps the value set on the last call that still
        // had room. With 5 slots that was 4*15*0.5 = 30, so the new card goes to 30-4*15 = -30.
        this.m_seqPutCardAni.Join(this.m_newCard.m_rtfCard.DOLocalRotate(new Vector3(0.0f, 0.0f, this.m_fFirstCardAngle - (float) ((double) this.m_aryShowedCards.Length - 1.0) * CShowedCards.INTERVAL_ANGLE), this.m_fAddCardTime, RotateMode.Fast));
        // foldCard assigns a fresh sequence to m_seqPutCardAni. The rotations joined below and the
        // OnComplete handler therefore attach to that fold sequence.
        this.foldCard();
        // The loop starts at 1 because slot 0 is folding away. Each remaining slot i rotates to
        // the angle of slot i-1, so the fan closes up by one step.
        for (int index = 1; index < this.m_aryShowedCards.Length; ++index)
          this.m_seqPutCardAni.Join(this.m_aryShowedCards[index].m_rtfCard.DOLocalRotate(new Vector3(0.0f, 0.0f, this.m_fFirstCardAngle - (float) (index - 1) * CShowedCards.INTERVAL_ANGLE), this.m_fAddCardTime, RotateMode.Fast));
        this.m_seqPutCardAni.OnComplete(new TweenCallback(this.setAllCardsFace));
      }
    }

    private void foldCard()
    {
      this.m_seqPutCardAni = DOTween.Sequence();
      // The oldest card turns to the rotation of the current folded-card image. When that turn
      // finishes, the image itself is shown.
      this.m_seqPutCardAni.Join(this.m_aryShowedCards[0].m_rtfCard.DOLocalRotateQuaternion(this.m_aryFoldedCard[this.m_iFoldCount].rectTransform.localRotation, this.m_fAddCardTime).OnComplete(new TweenCallback(this.desplayFlodCard)));
    }

    private void desplayFlodCard()
    {
      this.m_aryFoldedCard[this.m_iFoldCount].gameObject.SetActive(true);
      // The fold index stops at the last folded image, so later folds show that image again.
      if (this.m_iFoldCount + 1 >= this.m_aryFoldedCard.Length)
        return;
      ++this.m_iFoldCount;
    }

    private void setAllCardsFace()
    {
      // Each slot takes the rotation and sprites of the slot after it. This frees the last slot,
      // which addNewCardToDeck fills with the new card.
      int length = this.m_aryShowedCards.Length - 1;
      CCard aryShowedCard = (CCard) null;
      for (int index = 0; index < length; ++index)
      {
        aryShowedCard = this.m_aryShowedCards[index + 1];
        this.m_aryShowedCards[index].m_rtfCard.localRotation = aryShowedCard.m_rtfCard.localRotation;
        this.m_aryShowedCards[index].setCard(aryShowedCard.getFaceSprite(), aryShowedCard.getSuitSprite(), aryShowedCard.getNumSprite());
      }
      this.addNewCardToDeck();
    }

    private void addNewCardToDeck()
    {
      // When the row is full, the new card always lands in the last slot. Otherwise it takes index
      // m_iCardCount.
      int index = this.m_iCardCount >= this.m_aryShowedCards.Length ? this.m_aryShowedCards.Length - 1 : this.m_iCardCount;
      this.m_aryShowedCards[index].m_rtfCard.localRotation = this.m_newCard.m_rtfCard.localRotation;
      this.m_aryShowedCards[index].setCard(this.m_newCard.getFaceSprite(), this.m_newCard.getSuitSprite(), this.m_newCard.getNumSprite());
      this.m_aryShowedCards[index].setActive(true);
      this.m_newCard.setActive(false);
      if (this.m_iCardCount < this.m_aryShowedCards.Length)
        ++this.m_iCardCount;
      this.doCallback();
    }

    private void doCallback()
    {
      if (!((Delegate) this.m_Callback != (Delegate) null))
        return;
      this.m_Callback();
    }

    private void OnDestroy()
    {
      if (this.m_seqPutCardAni == null)
        return;
      this.m_seqPutCardAni.Kill(false);
    }

    public void pauseAnimation()
    {
      if (this.m_seqPutCardAni == null)
        return;
      this.m_seqPutCardAni.Pause<Sequence>();
    }

    public void unPauseAnimation()
    {
      if (this.m_seqPutCardAni == null)
        return;
      // TogglePause resumes a sequence that pauseAnimation has paused.
      this.m_seqPutCardAni.TogglePause();
    }
  }
}
