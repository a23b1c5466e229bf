/*
 * Runs the spin wheel of the bonus game. Steps are built around the wheel from m_sprAryStepValue,
 * the wheel pops open, and the spin button hands the click to the caller, who then calls
 * showWheelSpin with the result index. The spin rotates m_rtfSnap to the result angle and
 * m_rtfGear the opposite way in one sequence, lighting the step under the gear on each frame. When
 * the spin ends, the chosen CWheelStep plays its reward and forwards the end callback. initWheel
 * must run once before use, since it registers the button listener and hides the wheel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

namespace BonusGame05
{
	public class CWheel : MonoBehaviour , Public.IBonusPause
	{
	
		[SerializeField] GameObject m_prefabStep_Y;
		[SerializeField] GameObject m_prefabStep_R;
		[SerializeField] RectTransform m_rtfContent;
		[SerializeField] Image m_imgBlackBG;
		[SerializeField] Sprite[] m_sprAryStepValue;
		[SerializeField] Sprite m_sprNormalBG;
		[SerializeField] Sprite m_sprGameOverBG;
		[SerializeField] int m_iStepNum;
		[SerializeField] CWheelStep[] m_aryWheelStep;
		[SerializeField] Button m_btnSpin;
		[SerializeField] CBtnShine m_cbtnShine;

		private UnityAction m_uaSpinCallback;

		[SerializeField] RectTransform m_rtfWheel;
		[SerializeField] float m_fOpenTime = 0.2f;
		[SerializeField] AnimationCurve m_aniCurveSpin = new AnimationCurve();   
		private Tween m_twOpenAni;
		/// <summary>
		/// Saved by showWheelSpin so onSpinEnd knows which step plays its reward.
		/// </summary>
		private int m_iResultStepIndex;

		/// <summary>
		/// Both are written by createStep: the angle of step 0, and 360 divided by the step count.
		/// </summary>
		[SerializeField] float m_fGameOverAngle;
		[SerializeField] float m_fIntervalAngle;

		[SerializeField] RectTransform m_rtfSnap;
		[SerializeField] RectTransform m_rtfGear;

		[SerializeField] CSpark m_snapSpark;

		[SerializeField] float m_fSpinTime = 1.0f;
		[SerializeField] float m_fBaseSpinAngle = 360.0f;

		private Sequence m_seqSpinAni;

		private UnityAction m_uaSpinEndCallback;

		[SerializeField] Transform m_tfFx; //parent
		[SerializeField] Transform m_tfShineFX; //parent
		[SerializeField] Transform m_tfGlowFX; //parent

		[SerializeField] BonusSoundMgr m_SoundMgr = null;

        public void setSpinClickCallback( UnityAction _uaSpinCallback )        
        {
			m_uaSpinCallback = _uaSpinCallback;
		}
		
		/// <summary>
		/// Editor rebuild run from the inspector's context menu; it recreates every step instance
		/// and stores the count and angles that the spin math relies on.
		/// </summary>
		[ContextMenu("重新生成Step")]
		 void createStep()
		{
			if (m_aryWheelStep != null && m_aryWheelStep.Length>0) {
				destroyStep();
			}

			if(null != m_sprAryStepValue)
			{
				GameObject newObject = null;

				m_iStepNum = m_sprAryStepValue.Length;
				float fAngle = 0;
				// E.g. six value sprites give 60 degrees per step; step i sits at 60*(i-1), so
				// step 0 is at -60 and step 5 at 240.
				m_fIntervalAngle = 360.0f/m_iStepNum;
				m_aryWheelStep = new CWheelStep[m_iStepNum];

				if(m_iStepNum > 0)
				{
					for(int i = 0 ; i < m_iStepNum ; i++)
					{
						// Step 0 uses the red prefab, the game-over background and a red shine;
						// every other step uses the yellow prefab, the normal background and a
						// white shine.
						if(0 == i)
						{
							newObject = GameObject.Instantiate(m_prefabStep_R,m_rtfContent ) as GameObject;
							m_aryWheelStep[i] = newObject.GetComponent(typeof(CWheelStep)) as CWheelStep;
							fAngle = -m_fIntervalAngle+m_fIntervalAngle*i;
							m_aryWheelStep[i].initStep(fAngle , m_sprGameOverBG ,  m_sprAryStepValue[i] , "StepAni" , Color.red);
							m_fGameOverAngle = fAngle;
						}
						else
						{
							newObject = GameObject.Instantiate(m_prefabStep_Y,m_rtfContent ) as GameObject;
							m_aryWheelStep[i] = newObject.GetComponent(typeof(CWheelStep)) as CWheelStep;
							fAngle = -m_fIntervalAngle+m_fIntervalAngle*i;
							m_aryWheelStep[i].initStep(fAngle , m_sprNormalBG ,  m_sprAryStepValue[i] , "StepAni" ,  Color.white);
						}

						// Each step's FX, shine and glow objects move under the shared parents
						// m_tfFx, m_tfShineFX and m_tfGlowFX.
						m_aryWheelStep[i].setFXParent(m_tfFx);

						m_aryWheelStep[i].setShineFXParent(m_tfShineFX);
						m_aryWheelStep[i].setGlowFXParent(m_tfGlowFX);

					}
				}

			}

		}

		void destroyStep()
		{
			for(int i = 0 ;i < m_aryWheelStep.Length ; i++)
			{
				m_aryWheelStep[i].destroyStep();
			}

			m_iStepNum = 0;
			m_fIntervalAngle = 0;
		}

		public void initWheel()
		{
			m_imgBlackBG.enabled = false;
			m_rtfWheel.localScale = Vector3.zero;
			setButtonON(false);
			m_cbtnShine.stopShine();
			// Adds a listener on each call, so initWheel is meant to run only once per wheel.
			m_btnSpin.onClick.AddListener(onSpinClick);
		}

		public void showWheelOpen(TweenCallback _endCallback)
		{
			m_imgBlackBG.enabled = true;
			// Rotations go back to zero so every spin starts from the same pose that
			// getTargetAngle measures from.
			resetWheel();
			m_rtfWheel.localScale = Vector3.zero;
			setButtonON(false);
			m_twOpenAni =  m_rtfWheel.DOScale(1 , m_fOpenTime).SetEase(Ease.OutBack).OnComplete(()=>{
				
				// The button becomes usable only after the opening scale finishes.
				setButtonON(true);
				if(null != _endCallback){
					_endCallback();
				}
			});
		}

		public void showWheelClose()
		{
			m_imgBlackBG.enabled = false;
			m_rtfWheel.localScale = Vector3.zero;
		}

		public void setButtonON(bool _bON)
		{
			m_btnSpin.interactable = _bON;
			if(_bON)
			{
				m_cbtnShine.startShine();
			}
		}

		void onSpinClick()
		{
			// Turned off on click so a second press cannot request another spin; it stays off
			// until setButtonON(true) runs again, as it does in showWheelOpen.
			setButtonON(false);
			if(null != m_uaSpinCallback){
				m_uaSpinCallback();
			}
		}

		public void showWheelSpin(int _iResultValue ,UnityAction _uaSpinEndCallback)
		{
			// An index outside 0 to m_iStepNum-1 does nothing: no spin, no sound, and the end
			// callback is never called.
			if(0  <= _iResultValue && m_iStepNum > _iResultValue)
			{
				m_uaSpinEndCallback = _uaSpinEndCallback;
				m_iResultStepIndex = _iResultValue;
				Vector3 v3Target = new Vector3(0 , 0 , getTargetAngle(_iResultValue));
				// FastBeyond360 keeps the full turns in the target instead of taking the shortest
				// path; snap and gear share the same duration and curve so they turn in step.
				m_seqSpinAni = DOTween.Sequence().Append(m_rtfSnap.DOLocalRotate(v3Target , m_fSpinTime , RotateMode.FastBeyond360).SetEase(m_aniCurveSpin)).Join(m_rtfGear.DOLocalRotate(-v3Target, m_fSpinTime , RotateMode.FastBeyond360).SetEase(m_aniCurveSpin)).OnUpdate(onSpinUpdate).OnComplete(onSpinEnd);
                m_snapSpark.showSpark();
                m_SoundMgr.playSound("ngSpin", false, false, 1.0f);
                m_SoundMgr.playSound("ngRoll", true, false, 1.0f);
            }
        

		}

		void onSpinUpdate()
		{
			// E.g. with six steps of 60 degrees, a gear angle of 100 gives (130/60)=2, plus 1, mod
			// 6 = 3, so only step 3 shines this frame.
			int iResultIndex = ((int)((m_rtfGear.localRotation.eulerAngles.z + 30f) / m_fIntervalAngle) + 1) % m_iStepNum;
			
			for(int i = 0 ; i < m_iStepNum ; i++)
			{
				m_aryWheelStep[i].swichShineFX(i == iResultIndex);
			}
            
		}

		void onSpinEnd()
		{
            m_SoundMgr.stopSound("ngRoll");
            m_SoundMgr.playSound("ngStop", false, false, 1.0f);

            // The step plays its reward and calls m_uaSpinEndCallback when its onShowRewardEnd
            // runs.
            m_aryWheelStep[m_iResultStepIndex].showReward(m_uaSpinEndCallback);
		}

		float getTargetAngle(int _iResultValue)
		{
			// E.g. with six steps (game-over angle -60, interval 60), result 2 gives 60 - 120 -
			// 360 = -420 degrees; m_fBaseSpinAngle adds one full extra turn.
			return -m_fGameOverAngle - m_fIntervalAngle * _iResultValue - m_fBaseSpinAngle;
		}

		void resetWheel()
		{
			m_rtfSnap.localRotation = Quaternion.Euler(0, 0, 0);
			m_rtfGear.localRotation = Quaternion.Euler(0, 0, 0);
			for(int i = 0 ; i < m_iStepNum ; i++)
			{
				m_aryWheelStep[i].swichShineFX(false);
			}
			
		}

		void OnDestroy()
		{
			if(null != m_twOpenAni)
			{
				m_twOpenAni.Kill(false);
			}
			if(null != m_seqSpinAni)
			{
				m_seqSpinAni.Kill(false);
			}
		}

		public void pauseAnimation()
		{
			if ( null != m_twOpenAni )
			{
				Tween TWOpenAni = m_twOpenAni.Pause();
			}

			if ( null != m_seqSpinAni )
			{
				Sequence SQSSpinAni = m_seqSpinAni.Pause();
			}
		}

		public void unPauseAnimation()
		{
			if ( null != m_twOpenAni )
			{
				m_twOpenAni.TogglePause();
			}

			if ( null != m_seqSpinAni )
			{
				m_seqSpinAni.TogglePause();
			}
		}
	}	
}
