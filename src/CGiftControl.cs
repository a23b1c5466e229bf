/*
 * Drives the gift game as a step machine. Start subscribes to box clicks, the end of the opening
 * animation and the accept button, then enters GAME_START. A click passes through CLICK_GIFT_BOX
 * straight into WAIT_SHOW_PRIZE_BOX_OPEN_EFFECT, which plays the effect at the picked index. When
 * that animation ends, OPEN_GIFT_BOX shows the prize. tickStep, run every frame, waits 60 frames
 * and then reveals the other scores and the accept button. Accept starts the reward animation, and
 * its callback ends the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class CFestivalActiviteControl : MonoBehaviour {
	public delegate void Delegate_ClickGift(GameObject obj);
	public delegate void Delegate_EndCherubVAnimaoin();

	public Delegate_ClickGift m_onEventClickGift;
	public Delegate_EndCherubVAnimaoin m_onEndCherubAni;

	[SerializeField]
	CFestivalGameView m_gameView;

	public enum E_STEP {
		GAME_START,
		CLICK_GIFT_BOX,
		WAIT_SHOW_PRIZE_BOX_OPEN_EFFECT,
		OPEN_GIFT_BOX,
		SHOW_OTHER_PRIZE_SCORE,
		WAIT_CLICK_ACCEPT,
		RUN_SCORE,
		GAME_END
	}

	public E_STEP m_eStep;

	public uint m_iTimeCount;

	/// <summary>
	/// Runs the entry action for the step; m_iTimeCount is reset afterwards so tickStep counts
	/// frames from entry.
	/// </summary>
	public void setStep(E_STEP eStep) {
		m_eStep = eStep;
		switch (m_eStep) {
			case E_STEP.GAME_START:
				break;
			case E_STEP.CLICK_GIFT_BOX: {
					// The nested call overwrites m_eStep, so CLICK_GIFT_BOX never remains the
					// current step.
					setStep(E_STEP.WAIT_SHOW_PRIZE_BOX_OPEN_EFFECT);
					
					break;
				}

			case E_STEP.WAIT_SHOW_PRIZE_BOX_OPEN_EFFECT: {
					m_gameView.m_giftOpenAni.setObjectActive(true);
					m_gameView.m_giftOpenAni.setPlay(m_gameView.m_giftBox._iClickIndex);
					break;
				}
			case E_STEP.OPEN_GIFT_BOX: {
					
					m_gameView.m_giftBox.setSelectGiftScore(m_gameView.m_activteData.getPrizeScore());

					break;
				}
			case E_STEP.SHOW_OTHER_PRIZE_SCORE: {
					m_gameView.m_giftOpenAni.setObjectActive(false);
					m_gameView.m_giftBox.setBlackGiftScore(m_gameView.m_activteData.getListOtherPrizeScore());

					break;
				}
			case E_STEP.WAIT_CLICK_ACCEPT:

				m_gameView.m_btnAccept.gameObject.SetActive(true);


				break;

			case E_STEP.RUN_SCORE: {
					Transform fromTransform = m_gameView.m_btnAccept.transform;
					CUIRewardBox.addItem(m_gameView.m_activteData.getPrizeRewardItem());
					CUIRewardBox.showJustWashAni(onCollectPrize, fromTransform);
				}
				break;
			case E_STEP.GAME_END:
				m_gameView.setCloseDialog();
				break;
		}
		m_iTimeCount = 0;
	}

	void tickStep() {
		switch (m_eStep) {
			case E_STEP.OPEN_GIFT_BOX:
				// Counts Update frames, not seconds: at 60 fps this is about one second.
				if (m_iTimeCount >= 60) setStep(E_STEP.SHOW_OTHER_PRIZE_SCORE);
				break;
			case E_STEP.SHOW_OTHER_PRIZE_SCORE:
				// SHOW_OTHER_PRIZE_SCORE lasts a single tick before the accept button appears.
				setStep(E_STEP.WAIT_CLICK_ACCEPT);
				break;
		}
		m_iTimeCount++;
	}

	void Start() {
		m_gameView.m_giftBox.AddDelegateClickGiftEvent(onClickGift);

		m_gameView.m_giftOpenAni.AddDelegateAniEndCall(onEndOpenBoxAni);

		m_gameView.m_btnAccept.onClick.AddListener(onClickAccept);

		setStep(E_STEP.GAME_START);
	}

	void Update() {
		tickStep();
	}

	public void onClickGift(GameObject obj) {
		setStep(E_STEP.CLICK_GIFT_BOX);

	}

	public void onEndOpenBoxAni() {
		// The guard ignores animation end events that arrive outside the waiting step.
		if (m_eStep == E_STEP.WAIT_SHOW_PRIZE_BOX_OPEN_EFFECT) {
			setStep(E_STEP.OPEN_GIFT_BOX);
		}
	}

	public void onClickAccept() {
		// Disabling the button stops a second click from adding the reward item again.
		m_gameView.m_btnAccept.interactable = false;
		setStep(E_STEP.RUN_SCORE);
	}

	void onCollectPrize() {
		setStep(E_STEP.GAME_END);
	}

}
