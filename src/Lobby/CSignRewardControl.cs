/*
 * Runs the lobby sign-in reward dialog as a frame-driven state machine over the lists in
 * CSignRewardMgr. Awake builds five prize views in a row and wires the buttons and animation-end
 * events to flags. Start enters INIT, and every Update calls tickStep, which moves on when a frame
 * count, the animation-end flag or the click flag allows. setStep runs the entry action of a step
 * and then clears the counter and both flags, so only events after entry count. Days 1 to 4 go
 * mark-on, collect, prize. Day 5 adds a tip wait and a mystery box that must be opened before the
 * collect button appears.
 */
using UnityEngine;
using UnityEngine.UI;
using IxrorenDev;
using Utility;
using UnityEngine.Events;
using DG.Tweening;
using OnlineSystem.Shell;

namespace Lobby
{
  public class CSignRewardControl : MonoBehaviour
  {
    public static byte MAX_DAYS;
    /** 顯示獎品種類限制數量. */
    public static byte MAX_DISKPLAY_ITEM;
    [SerializeField]
    private CGenerallyDialogView m_dialogView;
    [SerializeField]
    private CSignMyseryBoxView m_myseryBoxView;
    [SerializeField]
    private GameObject m_prefabPrizeItem;
    [SerializeField]
    private Transform m_transFormPrizeItemParent;
    [SerializeField]
    private Button m_btnCollect;
    [SerializeField]
    private Button m_btnMyeryBoxCollider;
    [SerializeField]
    private AudioClip[] m_aryAudioSource;

    private Transform m_transRunScorePos;
    /// <summary>
    /// Index 0 to 4 stands for days 1 to 5.
    /// </summary>
    private CSignPrizeItemView[] m_aryPrizeItem = new CSignPrizeItemView[5]; //5種獎品
    private E_STEP m_eStep;
    private bool m_bClickCollect;
    private bool m_bWaitAniEnd;
    /// <summary>
    /// Counts ticks since the last setStep; INIT and WAIT_DAY5_TIP use it as a frame delay.
    /// </summary>
    private uint m_iTimeCount;

    private void Awake()
    {
      if (null == m_dialogView)
        m_dialogView = GetComponent<CGenerallyDialogView>();

      for (int i = 0; i < 5; ++i)
      {
        m_aryPrizeItem[i] = Instantiate(m_prefabPrizeItem, m_transFormPrizeItemParent).
          GetComponent<CSignPrizeItemView>();
        m_aryPrizeItem[i].name = "PrizeItem" + (i + 1).ToString();
        Vector3 tmpPos = m_aryPrizeItem[i].transform.localPosition;
        // The views sit 146 apart: i = 0 gives -292 and i = 4 gives 292, so the row is centred on
        // x = 0.
        tmpPos.x = -292 + i * 146; /*Define :每一個圖片與圖片之間間隔範圍.*/
        tmpPos.y = -172; /*Define:每一個的圖片的Y值.*/
       
        m_aryPrizeItem[i].transform.localPosition = tmpPos;
        m_aryPrizeItem[i].transform.localScale = Vector3.one;
        
        // All five views and the mystery box share onWaitAniEnd, so whichever animation ends first
        // sets the flag.
        m_aryPrizeItem[i].AddEventEndMarkOnAni(onWaitAniEnd);
      }
      m_btnCollect.onClick.AddListener(onClickCollect);
      // Both buttons start hidden; they are shown only by the steps that wait for a click.
      m_btnCollect.gameObject.SetActive(false);
      m_btnMyeryBoxCollider.onClick.AddListener(onClickCollect);
      m_btnMyeryBoxCollider.gameObject.SetActive(false);
      m_myseryBoxView.addDelegateAniPlayEnd(onWaitAniEnd);
    }

    private void Start()
    {
      setStep(E_STEP.INIT);
      m_dialogView.startShowDialog();
    }

    private void Update()
    {
      tickStep();
    }

    private void setStep(E_STEP eStep)
    {
      m_eStep = eStep;
      switch (m_eStep)
      {
        case E_STEP.INIT:
          setViewPrize();
          setAllMaskAndMarkOn();
          break;
        case E_STEP.MARK_ON:
          playMarkOnAni();
          break;
        case E_STEP.OPEN_CLICK_COLLECT_BTN:
          openCollectBtn();
          break;
        case E_STEP.GET_PRIZE:
          showPrizeProcess();
          break;
        case E_STEP.WAIT_DAY5_TIP:
          break;
        case E_STEP.DISPLAY_MYSERY_BOX_ANI_AND_CLOSE_FRAME:
          closeFrameBg();
          dispalyerMyseryBoxAniAndCloseDay5Tip();
          break;
        case E_STEP.OPEN_BTN_MYERYBOX_COLLIDER:
          openBtnMyseryBoxCollider();
          break;
        case E_STEP.OPEN_MYSERY_BOX:
          openMyseryBox();
          break;
        case E_STEP.END_SIGN_REWARD:
          m_dialogView.setCloseDialog();
          break;
      }

      // The reset comes after the entry action, so a flag raised during that action is lost. A
      // click made during a step that does not check it is also dropped at the next step change.
      m_iTimeCount = 0;
      m_bWaitAniEnd = false;
      m_bClickCollect = false;
    }

    private void tickStep()
    {
      switch (m_eStep)
      {
        case E_STEP.INIT:
          // setStep leaves the counter at 0 and tickStep adds 1 after it, so the check passes when
          // the counter reaches 8, on the ninth Update after Start.
          if (m_iTimeCount > /*Define:停留幾根偵數才進行運字驗.*/ 0x0007)
            setStep(E_STEP.MARK_ON);
          break;
        case E_STEP.MARK_ON:
          if (m_bWaitAniEnd)
          {
            // The shake runs once, as the mark-on animation finishes and before the next step is
            // chosen.
            playShakeFrameEffect();
            if (false == bIsGetMysteryBox())
              setStep(E_STEP.OPEN_CLICK_COLLECT_BTN);
            else
              setStep(E_STEP.WAIT_DAY5_TIP);

          }
          break;
        case E_STEP.OPEN_CLICK_COLLECT_BTN:
          if (m_bClickCollect)
            setStep(E_STEP.GET_PRIZE);
          break;
        case E_STEP.GET_PRIZE:
          if (m_bWaitAniEnd)
            setStep(E_STEP.END_SIGN_REWARD);
          break;
        case E_STEP.WAIT_DAY5_TIP:
          // A transition inside tickStep leaves the counter at 1, so this passes at 61, on the
          // 60th Update after entry.
          if (m_iTimeCount > /*Define:停留幾根柵偵數才進行運字驗.*/ /*(time of frame)*/ 0x3C)
            setStep(E_STEP.DISPLAY_MYSERY_BOX_ANI_AND_CLOSE_FRAME);
          break;
        case E_STEP.DISPLAY_MYSERY_BOX_ANI_AND_CLOSE_FRAME:
          if (m_bWaitAniEnd)
            setStep(E_STEP.OPEN_BTN_MYERYBOX_COLLIDER);
          break;
        case E_STEP.OPEN_BTN_MYERYBOX_COLLIDER:
          if (m_bClickCollect)
            setStep(E_STEP.OPEN_MYSERY_BOX);
          break;
        case E_STEP.OPEN_MYSERY_BOX:
          if (m_bWaitAniEnd)
            setStep(E_STEP.OPEN_CLICK_COLLECT_BTN);
          break;

      }
      m_iTimeCount++;
    }

    private void setViewPrize()
    {
      for (int i = 0; i < CSignRewardMgr._instance.m_listRewrdListItem.Count; ++i)
      {
        // Only the first four lists fill views 0 to 3; on day 5 the extra list goes to the mystery
        // box instead.
        if (i < /*Define:可領取獎品種類最大值.*/ 0x0004)
        {
          UIRewardBox.SRewardItem tmpItem = CSignRewardMgr._instance.m_listRewrdListItem[i][0]; //通常拿第零項就可以了其他三就是廣告'
          m_aryPrizeItem[i].setItemRewardItem(tmpItem);
        }
      }

      if (true == bIsGetMysteryBox())
      {
        m_myseryBoxView.setRewardItem(CSignRewardMgr._instance.getSignRewardItem());
        // The day 5 tip starts during INIT, before the mark-on animation.
        openDay5TipAnip();
      }
      setRunScoreTransormPos();
    }

    private void setAllMaskAndMarkOn()
    {
      // Example: on day 3, i runs 0 and 1, so the two earlier days are masked and marked, and
      // index 2 is left for playMarkOnAni.
      for (int i = 0; i < CSignRewardMgr._instance._byteLoginDays - 1/*(day5,為it's day4,所以要-1)*/; ++i)
      {
        if (i < /*Define:可領取獎品種類最大值.*/ 0x0004)
        {
          m_aryPrizeItem[i].setMaskOn();
          m_aryPrizeItem[i].setMarkOn();
        }
      }
    }

    private void playMarkOnAni()
    {
      m_aryPrizeItem[_getDaysToArrayIndex].playMarkOnAni(); //拿今天的獎品印出來才有效益
      AudioPlayer pAudioPlayer = SoundPlayer.PlaySound(getSoundClip(E_AUDIO_SORECE.MARK_ON),
                                                       SoundPlayer.FadeType.None, 
                                                       SoundPlayer.SoundType.Sound, 
                                                       30);
    }

    private void playShakeFrameEffect()
    {
      var mTweener = m_transFormPrizeItemParent.transform.DOShakePosition(0.5f, 5.0f, 10, 90, false, true);
    }

    private bool bIsGetMysteryBox()
    {
      return CSignRewardMgr._instance._byteLoginDays == /*Define:第五天.*/ 0x0005? true : false;
    }

    private UIRewardBox.SRewardItem _SignRewardItem
    {
      get { return CSignRewardMgr._instance.getSignRewardItem(); }
    }

    private enum E_STEP
    {
      IDLE,
      INIT,
      MARK_ON,
      OPEN_CLICK_COLLECT_BTN,
      GET_PRIZE,
      END_SIGN_REWARD,
      WAIT_DAY5_TIP, /*Dday5提示'您即將收到大額彩金！！'*/
      DISPLAY_MYSERY_BOX_ANI_AND_CLOSE_FRAME, /*閃光特效已顯示，改顯示箱包出現吧*/
      OPEN_BTN_MYERYBOX_COLLIDER, /*就是mask,打開的話可以點擊螢幕上任何區塊執行下一步*/
      OPEN_MYSERY_BOX,
    }

    private enum E_AUDIO_SORECE : byte
    {
      MARK_ON,
      DISPLAY_MYSERY,
      OPEN_MYERYBOX,
    }

    /// <summary>
    /// Day 5 gives index 4; this is the same day minus one that getSignRewardItem uses.
    /// </summary>
    private byte _getDaysToArrayIndex{ get { return (byte)(CSignRewardMgr._instance._byteLoginDays - 1); } }

    private void openCollectBtn()
    {
      m_btnCollect.gameObject.SetActive(true);
      m_btnCollect.interactable = true;
    }

    private void closeCollectBtn()
    { 
      m_btnCollect.gameObject.SetActive(false);
    }

    private void openBtnMyeryBoxCollider()
    { 
      m_btnMyeryBoxCollider.gameObject.SetActive(true);
    }

    private void closeBtnMyeryBoxCollider()
    {
      m_btnMyeryBoxCollider.gameObject.SetActive(false);
    }

    private void onClickCollect()
    {
      CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
      m_bClickCollect = true;
      closeCollectBtn();
      closeBtnMyeryBoxCollider();
    }

    private void onWaitAniEnd()
    {
      m_bWaitAniEnd = true;
    }

    private void openDay5TipAnip()
    {
      m_myseryBoxView.openDay5TipEffect();
    }

    private void closeFrameBg()
    { 
      m_transFormPrizeItemParent.gameObject.SetActive(false);
    }

    private void dispalyerMyseryBoxAniAndCloseDay5Tip()
    {
      m_bWaitAniEnd = false;
      m_myseryBoxView.setMyeryBoxAni(CSignMyseryBoxView.E_BOX.BOX_IN);
      m_myseryBoxView.closeDay5TipEffect();
      AudioPlayer pAudioPlayer = SoundPlayer.PlaySound(getSoundClip(E_AUDIO_SORECE.DISPLAY_MYSERY),
                                                       SoundPlayer.FadeType.None,
                                                       SoundPlayer.SoundType.Sound,
                                                       30);
    }

    private void openBtnMyseryBoxCollider()
    {
      openBtnMyeryBoxCollider();
    }

    private void openMyseryBox()
    {
      m_myseryBoxView.setMyeryBoxAni(CSignMyseryBoxView.E_BOX.BOX_OPEN);
      AudioPlayer pAudioPlayer = SoundPlayer.PlaySound(getSoundClip(E_AUDIO_SORECE.OPEN_MYERYBOX),
                                                       SoundPlayer.FadeType.None,
                                                       SoundPlayer.SoundType.Sound,
                                                       30);
    }

    private void setRunScoreTransormPos()
    {
      m_transRunScorePos = m_aryPrizeItem[_getDaysToArrayIndex].transform;
      // Index 4 has no prize view in use, so the score runs to the mystery box background.
      if (_getDaysToArrayIndex >= /*Define:到第五天Index值.*/ 0x0004)
        m_transRunScorePos = m_myseryBoxView.getTransFormBigPrizeKindBg(); //新位置
    }

    private void showPrizeProcess()
    {
      // Non-ticket prizes use the score-run animation toward m_transRunScorePos and close the
      // dialog when it finishes. Tickets show the full reward box and close the dialog at once.
      if (CSignRewardMgr._instance.getSignRewardItem().m_eRewardType != UIRewardBox.ERewardType.LOTTERY_TICKET)
      {/*非摸彩券那就是走一般跑字流程*/
        CUIRewardBox.addItem(CSignRewardMgr._instance.getSignRewardItem());
        CUIRewardBox.showJustWashAni(m_dialogView.setCloseDialog,
                                     m_transRunScorePos,
                                     null,
                                     new Rect(-60, -30, 120, 60), null);
      }
      else
      {/*摸彩券那就是走顯示獎勵全屏方塊的流程*/
        CUIRewardBox.addItem(CSignRewardMgr._instance.getSignRewardItem());
        CUIRewardBox.showRewardBox(null,
                                   UIRewardBox.ETitleType.NORMAL, null,
                                   null,
                                   EExcutedScene.LOBBYMAP,
                                   null,
                                   EPriority.ABOVE_NORMAL);
        m_dialogView.setCloseDialog();
      }
    }

    private AudioClip getSoundClip(E_AUDIO_SORECE eAudio)
    {
      byte byteAry = (byte)eAudio;
      // The enum value is the array index, so the clips in the inspector must be in the order
      // MARK_ON, DISPLAY_MYSERY, OPEN_MYERYBOX.
      return m_aryAudioSource[byteAry];
    }
  }
}
