/*
 * Plays a frame-by-frame sprite animation on a SpriteRenderer, with a trail and a particle object
 * that setFX switches on and off together. initSpritesAni loads the frames and playSpriteAni arms
 * playback. The owner must call UpdateSprite each frame to advance it.
 */
using UnityEngine;

public class CSpriteAni : MonoBehaviour {
	[SerializeField] private SpriteRenderer m_sprRan;		// 2D sprite renderer 
	[SerializeField] private TrailRenderer m_trailRenderer;		// 拖影
	[SerializeField] private GameObject m_goParcitleSystem;		// particle system
	private Sprite[] m_sprAryAniSprite;
	private int m_iSlowDownRate;
	private bool m_bLoop;
	private int m_iNowSprIndex = 0;
	private bool m_bPlaying = false;
	private int m_iFrameCount = 0;

	public void initCoin() {
		setFX(false);
		this.gameObject.SetActive (false);
	}

	/// <summary>
	/// A null array is ignored, so the earlier frames and the shown sprite stay.
	/// </summary>
	public void initSpritesAni(Sprite[] _sprAryAniSprite) {
		if (_sprAryAniSprite != null) {
			m_sprAryAniSprite = _sprAryAniSprite;
			m_sprRan.sprite = m_sprAryAniSprite [0];
		}
	}

	public void playSpriteAni(bool _bLoop, int _iStartIndex = 0, int _iSlowDownRate = 0) {
		if (m_sprAryAniSprite != null) {
			this.gameObject.SetActive (true);
			setFX (true);
			// Resets the tint to opaque white, which undoes any earlier setAlpha fade.
			m_sprRan.color = Color.white;
			m_bLoop = _bLoop;
			m_iNowSprIndex = _iStartIndex;
			m_iSlowDownRate = _iSlowDownRate;
			m_bPlaying = true;
		}
	}

	public void stopSpriteAni() {
		m_bPlaying = false;
		m_bLoop = false;
		m_iNowSprIndex = 0;
		this.gameObject.SetActive (false);
	}

	public void setAlpha(float _fAlpha) {
		m_sprRan.color = new Color (1f, 1f, 1f, _fAlpha);
	}

	public void setFX(bool _bON) {
		m_trailRenderer.enabled = _bON;
		m_goParcitleSystem.SetActive (_bON);
	}

	public void UpdateSprite() {
		if (m_bPlaying) {
			//  調整動畫速度
			if (m_iFrameCount == 0) {
				m_sprRan.sprite = m_sprAryAniSprite [m_iNowSprIndex];
				m_iNowSprIndex++;
				if (m_iNowSprIndex >= m_sprAryAniSprite.Length) {
					if (m_bLoop) {
						m_iNowSprIndex = 0;
					} else {
						// Without looping, the index stays at the array length and the last frame
						// stays shown.
						m_bPlaying = false;
					}
				}
			}
			m_iFrameCount++;
			if (m_iSlowDownRate <= m_iFrameCount) {
				m_iFrameCount = 0;
			}
		}
	}
}
