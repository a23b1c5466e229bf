/*
 * Plays a frame-by-frame sprite animation on a UI Image through a coroutine, showing one sprite
 * per update interval until the duration runs out or, when not looping, the last frame has shown.
 * playSequenceSpriteAni starts playback; calling it again during playback ends it early through
 * doCallBack, which hides the object and invokes the stored callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace GameService015
{
	/// <summary>
	/// Sequence sprite ani.
	/// </summary>
    public class SequenceSpriteAni : MonoBehaviour
    {
		public delegate void SequenceSpriteAniEndCallback();


		[SerializeField]
		private Image m_imgTarget = null;
		/// <summary>
		/// 一個循環更新時間。
		/// </summary>
		[SerializeField]
		private float m_fUpdateTime = 0.02f;
		/// <summary>
		/// 動畫總時間。
		/// </summary>
		[SerializeField]
		private float m_fDurationTime = 1.0f;
		/// <summary>
		/// 貼圖動畫組。
		/// </summary>
		[SerializeField]
		private Sprite[] m_sprSequence = null;
		/// <summary>
		/// 是否為循環動畫。
		/// </summary>
		[SerializeField]
		private bool m_bLoop = false;

		private int m_iSpriteIndex = 0;
		private float m_fAniTime = 0;
		private bool m_bActive = false;
		private SequenceSpriteAniEndCallback m_aniEndCallBack = null;

		/// <summary>
		/// 播放動畫。
		/// </summary>
		/// <param name="_aniEndCallBack">Ani end call back.</param>
		/// <param name="_fDurationTime">If set to <c>true</c> f duration time.</param>
		public void playSequenceSpriteAni(SequenceSpriteAniEndCallback _aniEndCallBack, float _fDurationTime = -1)
		{
			m_aniEndCallBack = _aniEndCallBack;
			// Non-positive values, including the default -1, keep the current duration.
			if (0.0f < _fDurationTime)
			{
				m_fDurationTime = _fDurationTime;
			}

			if (!m_bActive)
			{
				// Needs a non-empty m_sprSequence; frame 0 shows at once and again on the
				// coroutine's first step.
				m_iSpriteIndex = 0;
				m_imgTarget.sprite = m_sprSequence[m_iSpriteIndex];
				gameObject.SetActive(true);
				StartCoroutine(PlayAnimation());
			}
			else
			{
				m_bActive = false;
				doCallBack();
			}
		}

		public void setLoop(bool _bLoop)
		{
			m_bLoop = _bLoop;
		}

		/// <summary>
		/// 進行動畫。
		/// </summary>
		IEnumerator PlayAnimation() 
		{
			WaitForSeconds _waitTime = new WaitForSeconds(m_fUpdateTime);
			int _iCount = m_sprSequence.Length;
			m_fAniTime = 0;
			m_bActive = true;

			// With the defaults (0.02 s step, 1.0 s duration) this runs about 50 steps, fewer when
			// a non-looping sequence runs out of frames.
			while (m_fAniTime < m_fDurationTime)
			{
				m_fAniTime += m_fUpdateTime;
				m_imgTarget.sprite = m_sprSequence[m_iSpriteIndex];
				m_iSpriteIndex++;
				if (m_iSpriteIndex >= _iCount)
				{
					if (m_bLoop)
					{
						m_iSpriteIndex = 0;
					}
					else
					{
						break;
					}
				}
				yield return _waitTime;
			}

			m_bActive = false;
			doCallBack();
		}

		private void doCallBack()
		{
			// Deactivating the object also stops any coroutine still running on it.
			gameObject.SetActive(false);
			if (null != m_aniEndCallBack)
			{
				m_aniEndCallBack();
			}
		}
    }
}
