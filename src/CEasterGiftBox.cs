/*
 * Shows one gift box in the picker. It has a button, a gift image whose sprite is picked from
 * m_arySprite by the enum value, a light that spins while visible, and a char generator that
 * prints a score. Start hides the light and the text and shows the closed box. setSelectGiftScore
 * then opens the box, shows the score with a scale-up tween and turns the light on, while
 * setBlackGiftScore shows the score on a closed black box with the light off.
 */
using DG.Tweening;
using UITools;
using UnityEngine;
using UnityEngine.UI;

public class CEasterGiftBox : MonoBehaviour {
	[SerializeField]
	Image m_imgLight;
	[SerializeField]
	Image m_imgGift;
	[SerializeField]
	UIModifiedCharGenerator m_charGenerator;

	[SerializeField]
	public Button m_btnClick;

	[SerializeField]
	Sprite[] m_arySprite;

	Tweener m_tweenCharScale;
	private Vector3 m_vector3Rotate = Vector3.forward;

	/// <summary>
	/// Values other than GIFT_PLAY_EGG_OPENING are used as indexes into m_arySprite, so that array
	/// needs at least four sprites; GIFT_PLAY_EGG_OPENING hides the image instead of indexing.
	/// </summary>
	public enum E_GIFT_SPRITE {
		GIFT_BOX = 0,
		GIFT_OPENED = 1,
		GIFT_BLACK_BOX_OPENED = 2,
		GIFT_BLACK_BOX_CLOSE = 3,
		GIFT_PLAY_EGG_OPENING = 4,
	}

	static float GIFT_LIGHT_ROTATE_SPEED;

	void Start() {
		m_imgLight.gameObject.SetActive(false);
		setGiftBoxStatus(E_GIFT_SPRITE.GIFT_BOX);
		m_charGenerator.gameObject.SetActive(false);
	}

	void Update() {
		if (m_imgLight.gameObject.activeSelf) {
			// A negative z turns the light clockwise at 20 degrees per second, scaled by frame
			// time so the speed does not depend on frame rate.
			m_vector3Rotate.z = -Time.deltaTime * 20f;
			m_imgLight.transform.Rotate(m_vector3Rotate);
		}
	}

	public void showValueScale() {
		m_charGenerator.gameObject.SetActive(true);
		m_charGenerator.transform.localScale = new Vector3(0.4f, 0.4f);
		// The tween is stored so OnDestroy can kill it if the box is destroyed while it is still
		// scaling from 0.4 to 1 over half a second.
		m_tweenCharScale = m_charGenerator.transform.DOScale(1f, 0.5f).SetEase(Ease.InCubic);
	}

	void OnDestroy() {
		if (m_tweenCharScale != null) {
			m_tweenCharScale.Kill();
			m_tweenCharScale = null;
		}
	}

	void setScore(uint iScore) {
		m_charGenerator.gameObject.SetActive(true);
		// "n0" adds group separators and no decimals for the current culture, e.g. 12345 becomes
		// "12,345" under en-US.
		m_charGenerator.ShowWords(iScore.ToString("n0"));
	}

	public void setSelectGiftScore(uint iValue) {
		setScore(iValue);
		
		setGiftBoxStatus(E_GIFT_SPRITE.GIFT_OPENED);
		showValueScale();
		m_imgLight.gameObject.SetActive(true);
	}
	public void setBlackGiftScore(uint iScore) {

		setScore(iScore);

		setGiftBoxStatus(E_GIFT_SPRITE.GIFT_BLACK_BOX_CLOSE);
		m_imgLight.gameObject.SetActive(false);

	}

	public void AddEventClickBtn(UnityEngine.Events.UnityAction _event) {
		// Removing first means a repeated call with the same delegate still leaves a single
		// listener.
		m_btnClick.onClick.RemoveListener(_event);
		m_btnClick.onClick.AddListener(_event);
	}

	public void setGiftBoxStatus(E_GIFT_SPRITE eGift) {
		if (eGift == E_GIFT_SPRITE.GIFT_PLAY_EGG_OPENING) m_imgGift.gameObject.SetActive(false);
		else {
			m_imgGift.gameObject.SetActive(true);
			m_imgGift.sprite = m_arySprite[(int)eGift];
			m_imgGift.SetNativeSize();
		}
	}
}
