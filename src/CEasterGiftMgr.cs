/*
 * Builds three gift boxes from a prefab in a row and records which one the player picks. A click
 * disables every button, hides the picked box's image and stores its index in _iClickIndex before
 * notifying the subscriber. setSelectGiftScore, setBlackGiftScore and getSelectTransform all read
 * that index, so they give the intended box only after a click.
 */
using UnityEngine;
using System.Collections.Generic;

public class CEasterGiftMgr : CAbstractGiftBoxView {

	[SerializeField]
	private GameObject m_prefGiftBox;

	DelegateClickGift m_onEventClickGift;

	CEasterGiftBox[] m_aryGiftBox = new CEasterGiftBox[3];
	void Awake() {

		for (int i = 0; i < 3; i++) {
			m_aryGiftBox[i] = Instantiate(m_prefGiftBox, transform).GetComponent<CEasterGiftBox>();
			// i = 0, 1, 2 gives x = -366, 0, 366, the same spacing CEasterGiftOpenView.setPlay
			// uses to place the opening effect.
			m_aryGiftBox[i].transform.localPosition = new Vector3(-366 + (i * 366), -10, 0);
			m_aryGiftBox[i].transform.localScale = Vector3.one;
			m_aryGiftBox[i].gameObject.name = "giftBox" + (i + 1);
		}
		
		// Each lambda passes its own box's GameObject so onClicnButton can find the index by
		// comparing objects.
		m_aryGiftBox[0].m_btnClick.onClick.AddListener(() => { onClicnButton(m_aryGiftBox[0].gameObject); });
		m_aryGiftBox[1].m_btnClick.onClick.AddListener(() => { onClicnButton(m_aryGiftBox[1].gameObject); });
		m_aryGiftBox[2].m_btnClick.onClick.AddListener(() => { onClicnButton(m_aryGiftBox[2].gameObject); });


	}

	void onClicnButton(GameObject obj) {
		for (int i = 0; i < m_aryGiftBox.Length; i++) {
			m_aryGiftBox[i].m_btnClick.interactable = false;
			if (obj == m_aryGiftBox[i].gameObject) {
				m_aryGiftBox[i].setGiftBoxStatus(CEasterGiftBox.E_GIFT_SPRITE.GIFT_PLAY_EGG_OPENING);
				_iClickIndex = i;
			}
		}

		if (m_onEventClickGift != null) {
			// The subscriber receives this manager's GameObject, not the clicked box; the box is
			// found through _iClickIndex.
			m_onEventClickGift(gameObject);
		}
	}

	public override void setSelectGiftScore(uint iScore) {
		m_aryGiftBox[_iClickIndex].setSelectGiftScore(iScore);
	}

	/// <summary>
	/// Takes one score for each unpicked box from the front of listScore and removes it, so the
	/// caller's list loses two entries and must hold at least two. Example: picked index 1, list
	/// [5, 9] gives box 0 the score 5 and box 2 the score 9.
	/// </summary>
	public override void setBlackGiftScore(List<uint> listScore) {
		for (int i = 0; i < m_aryGiftBox.Length; i++) {
			if (_iClickIndex != i) {
				uint iShowData = listScore[0];
				listScore.RemoveAt(0);
				m_aryGiftBox[i].setBlackGiftScore(iShowData);
			}
		}
	}

	public override Transform getSelectTransform() {
		return m_aryGiftBox[_iClickIndex].transform;
	}

	public override void AddDelegateClickGiftEvent(CAbstractGiftBoxView.DelegateClickGift _event) {
		// Removing before adding keeps one subscription even if the same handler is added twice.
		m_onEventClickGift -= _event;
		m_onEventClickGift += _event;
	}
}
