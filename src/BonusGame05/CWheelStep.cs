/*
 * Represents one slot of the wheel. initStep places the slot at its angle and sets its sprites and
 * shine colour, and the shine image is switched on and off while the wheel spins. showReward plays
 * the reward, shine and glow animators. The reward ends only when onShowRewardEnd runs, which
 * turns those effects off again and calls the callback stored by showReward.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

namespace BonusGame05
{
	public class CWheelStep : MonoBehaviour , Public.IBonusPause
	{
	
		[SerializeField] RectTransform m_rtfWheelStep;
		[SerializeField] Image m_imgStepBG;
		[SerializeField] Image m_imgStepValue;
		[SerializeField] Image m_imgShineFX;
		[SerializeField] Image m_imgGlowFX;

		[SerializeField] Animator m_aniWheelReward;

		private string m_strRewardAni = "StepAni";

		[SerializeField] Transform m_stepFX;
		[SerializeField] Animator m_aniShineFX;
		[SerializeField] Animator m_aniGlowFX;

		private UnityAction m_uaCallback;
		
		public void initStep(float _fAngle , Sprite _sprBG , Sprite _sprValue , string _strStepAni, Color _color)
		{
			// The slot is rotated by -angle and its background by +angle, the opposite amount.
			m_rtfWheelStep.localRotation = Quaternion.Euler(0, 0, -_fAngle);
			m_imgStepBG.rectTransform.localRotation = Quaternion.Euler(0 , 0 , _fAngle);
			m_imgStepBG.sprite = _sprBG;
			m_imgStepValue.sprite = _sprValue;
			m_imgShineFX.enabled = false;
			m_imgShineFX.color = _color;
			// The reward animator stays disabled until showReward, so its clip does not play at
			// start.
			m_aniWheelReward.enabled = false;

			m_strRewardAni = _strStepAni;
		}

		public void setFXParent(Transform _tfParent)
		{
			// With worldPositionStays true, the effect keeps its world placement when it moves
			// under the wheel's shared parent.
			m_stepFX.SetParent(_tfParent , true);
		}
		
		public void setShineFXParent(Transform _tfParent)
		{
			m_imgShineFX.transform.SetParent(_tfParent , true);

		}
		
		public void setGlowFXParent(Transform _tfParent)
		{
			m_imgGlowFX.transform.SetParent(_tfParent , true);

		}

		public void destroyStep()
		{

		}

		public void swichShineFX(bool _bON)
		{
			m_imgShineFX.enabled = _bON;
		}

		public void showReward(UnityAction _uaEndCallback)
		{
			m_uaCallback = _uaEndCallback;
			m_aniWheelReward.enabled = true;
			// Plays from normalized time 0 on layer 0, so a repeated reward restarts from the
			// beginning.
			m_aniWheelReward.Play(m_strRewardAni , 0 , 0);
			if(null != m_stepFX){
				m_stepFX.gameObject.SetActive(true);
			}
			m_aniShineFX.enabled = true;
			m_aniShineFX.Play("ShineFX" , 0 , 0);
			m_aniGlowFX.enabled = true;
		}

		public void onShowRewardEnd()
		{
			if (null != m_stepFX)
			{
				m_stepFX.gameObject.SetActive(false);
			}

			m_aniShineFX.enabled = false;
			m_aniGlowFX.enabled = false;
			m_aniWheelReward.enabled = false;
			if(null != m_uaCallback)
			{
				m_uaCallback();
			}
		}

		public void pauseAnimation()
		{
			// Only the reward animator is frozen; the shine and glow animators keep their speed.
			m_aniWheelReward.speed = 0;
		}

		public void unPauseAnimation()
		{
			m_aniWheelReward.speed = 1;
		}

	}
}
