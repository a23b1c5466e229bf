/*
 * Plays the egg-opening effect over the picked box. Awake hooks the end callback of the animation
 * under the second prefab and hides every prefab. setPlay shows them all, plays the boom clip and
 * moves this view to the picked box's x. When that animation ends, subscribers added through
 * AddDelegateAniEndCall are invoked.
 */
using UnityEngine;

public class CEasterGiftOpenView : CAbstractGiftOpenView {
	Delegate_AniEnd m_onEventEggOpe;

	[SerializeField]
	private GameObject[] m_aryPrefabAni;

	[SerializeField]
	private AudioClip[] m_aryAudioClip;

	void Awake() {
		// Only m_aryPrefabAni[1] reports the end, so the array needs at least two entries and the
		// second must contain an AnimationEndCallBack.
		m_aryPrefabAni[1].gameObject.GetComponentInChildren<AnimationEndCallBack>().setEndCallBack(onAniEndCallback);
		for (int i = 0; i < m_aryPrefabAni.Length; i++) {
			m_aryPrefabAni[i].gameObject.SetActive(false);
		}
	}

	void onAniEndCallback() {
		if (m_onEventEggOpe != null) {
			m_onEventEggOpe();
		}
	}

	public enum E_SOUND {
		BOOM = 0
	}

	void playSound(E_SOUND eSound) {
		AudioClip clip = getAudioClipResource(eSound);
		if (null != clip) {
			AudioPlayer player = SoundPlayer.PlaySound(clip, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 0.5f);
		}
	}

	public override void setPlay(int iCount) {
		for (int i = 0; i < m_aryPrefabAni.Length; i++) {
			m_aryPrefabAni[i].gameObject.SetActive(true);
		}

		if (iCount== 0) {

			// For the leftmost box, index 0, the first prefab is mirrored horizontally.
			m_aryPrefabAni[0].gameObject.transform.localScale = new Vector3(-1f, 1, 1);
		}

		playSound(E_SOUND.BOOM);

		// Uses the same -366 + index * 366 spacing as the gift boxes, with y at 0: index 2 gives x
		// = 366.
		transform.localPosition = new Vector3(-366 + (iCount * 366), 0);
	}

	public override void AddDelegateAniEndCall(Delegate_AniEnd _event) {
		m_onEventEggOpe -= _event;
		m_onEventEggOpe += _event;
	}

	public override void setObjectActive(bool b) {
		gameObject.SetActive(b);
	}

	AudioClip getAudioClipResource(E_SOUND eSound) {
		AudioClip clip = null;
		int iIndex = (int)eSound;
		// E_SOUND values index m_aryAudioClip directly, so BOOM needs at least one clip.
		clip = m_aryAudioClip[iIndex];
		return clip;
	}
}
