/*
 * Runs one grid cell shown after a spin: its icon, a win-effect sprite loop, an explosion, an
 * arrow and a rate label. UpdateTick, called each frame by the view, runs two timers. The first is
 * an animation window started by PlayAni, which calls the given AniPlay with true, later with
 * false, and then m_CallBack. The second is a delay after which ChangeIcon's icon swap happens.
 * The Do* methods open those windows after a DelayTimer wait, and the rate methods draw and
 * animate the multiplier only when it is above 1. Init must run before SetEffect and before any
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UTimer_Test;
using Bounce;
using Public;
using DG.Tweening;
namespace GameService009
{
	public class PlayUnit : MonoBehaviour
	{
		#region
		public delegate void AniPlay (bool _bEnble);
		public delegate void EndCallBack ();
		private event EndCallBack m_BoomEvent;
		private event EndCallBack m_CallBack;
		#endregion
		#region SerializeField ////////////////////////////////////////////////////////////////
		[SerializeField]
		[Header("序列圖播放速度")]
		//動畫播放速度
		private float AniSpeed = 1.5f;
		[SerializeField]
		private float ExpSpeed = 1.5f;
		[SerializeField]
		[Header("補盤彈跳動畫")]
		private float ReJumpParse = 0.4f;
		[SerializeField]
		private float BounceSpeed = 3f;	
		[SerializeField]
		private float ExpDelayTime = 0.3f;
		[SerializeField]
		private bool m_bFakkDown = true;
		[SerializeField]
		private SpriteGroup m_SpriteGroup;
		[SerializeField]
		private Image m_imgIcon;
		[SerializeField]
		private Image m_imgIconFx;
		[SerializeField]
		private Image m_imgExplosion;
		[SerializeField]
		public GameObject m_objArrow;
	
		[SerializeField]
		private Animator m_RateAni;
		[SerializeField]
		private Image m_ImgRateX;
		[SerializeField]
		private Image m_ImgRateNum1;
		[SerializeField]
		private Image m_ImgRateNum2;
		


		[SerializeField]
		[Header("中獎動畫")]
		private float WinDelayTime;
		[SerializeField]
		private float ChangeDelayTime;
		[SerializeField]
		private float AniDelayTime;

		#endregion
		#region UNITY
		private Transform m_tBg;
		private Vector3 m_RateLeftPos = new Vector3(-31.5f , -23.1f , 0f);
		private SpriteAnim m_SpriteAni;
		private DelayTimer m_timerfake;						//延遲執行的timer (fake)
		private Bounce.doBounce m_Bounce;

		private int m_iRate = -1;
		private int m_iChangeIndex;
		private bool m_bWin;
		private bool m_bLeft;
		private bool m_bChangeIcon;
		private float m_fIconHeight;
		private float m_fDelayTime;
		private float m_fDelayTimer;
		#endregion
		#region 動畫播放時長計時器
		private float m_fAniTimer;
		private bool m_bAni;
		private float m_fTime;
		private AniPlay m_AniPlay;
		#endregion
		#region initial
		public void Init()
		{
			if (null == m_SpriteGroup)
			{
				// SpriteGroup and SpriteAnim are found scene-wide, so units not assigned in the
				// inspector share the same instances.
				m_SpriteGroup = GameObject.FindObjectOfType (typeof(SpriteGroup)) as SpriteGroup;
			}
			if (null == m_SpriteAni) 
			{
				m_SpriteAni = GameObject.FindObjectOfType (typeof(SpriteAnim)) as SpriteAnim;
			}
			if (null == m_timerfake) 
			{
				m_timerfake = this.gameObject.AddComponent (typeof(DelayTimer)) as DelayTimer;
			}
			if (null == m_Bounce) 
			{
				m_Bounce = this.gameObject.AddComponent (typeof(doBounce)) as doBounce;
			}

			if (null == m_tBg) 
			{
				// Requires an object named "Effect" in the scene; SetEffect reparents the effect
				// images under it.
				m_tBg = GameObject.Find ("Effect").GetComponent<Transform>();
			}
			if (null != m_imgIcon) 
			{
				m_fIconHeight = m_imgIcon.rectTransform.sizeDelta.y;
			}
		}
		#endregion
		#region timer，賠率
		public void UpdateTick()
		{
			//啟動動畫時間計時器
			if (m_bAni) {
				//開關
				if (m_fAniTimer == 0) {
					m_AniPlay (true);
				}
				//計時
				m_fAniTimer += Time.deltaTime;
				//結束
				if (m_fAniTimer >= m_fTime) {
					m_AniPlay (false);
					m_bAni = false;
					m_fAniTimer = 0;
					//動畫結束，呼叫callback
					if (m_CallBack != null)
						m_CallBack ();
				}
			}
			if (m_bChangeIcon) 
			{
				if (m_fDelayTimer < m_fDelayTime) 
				{
					m_fDelayTimer += Time.deltaTime;
				}
				else 
				{
					// The flag is cleared before the swap, so a ChangeIcon issued during the swap
					// schedules a new change.
					m_fDelayTimer = 0;
					m_bChangeIcon = false;
					DoChangeIcon (m_iChangeIndex);


				}
			}
		}
			
		//播放動畫時長
		private void PlayAni(float _fTime,AniPlay _AniPlay)
		{
			m_fTime = _fTime;
			m_AniPlay = _AniPlay;
			m_bAni = true;
		}
		#endregion
		#region effect
		public void SetEffect()
		{
			Transform tIFx = m_imgIconFx.transform;
			// Moved under the shared Effect parent but kept at this unit's world position and
			// scale.
			tIFx.SetParent (m_tBg);
			tIFx.localScale = this.transform.localScale;
			tIFx.position = this.transform.position;

			Transform tExp = m_imgExplosion.transform;
			tExp.SetParent(m_tBg);
			tExp.localScale = this.transform.localScale;
			tExp.position = this.transform.position;
		}
		#endregion
		#region SetIcon 改變圖示
		public void setIcon(int _iIndex)
		{
			// Out-of-range indices, negatives included, leave the current sprite unchanged.
			if(_iIndex < m_SpriteGroup.getSprite.Length && _iIndex >= 0)
				this.m_imgIcon.sprite = m_SpriteGroup.getSprite[_iIndex];
		}

		public void ChangeIcon(float _fDelay,int _iIndex,EndCallBack _BoomEvent)
		{
			m_BoomEvent = _BoomEvent;
			m_bChangeIcon = true;
			m_iChangeIndex = _iIndex;
			// The wait adds both inspector delays: 0.5 + 0.2 + 0.1 gives 0.8 s before the swap.
			m_fDelayTime = _fDelay + ChangeDelayTime + AniDelayTime;

		}
		private void DoChangeIcon(int _iIndex)
		{
			if (m_bFakkDown) 
			{
				m_imgIconFx.enabled = false;
				m_SpriteAni.Stop (this.m_imgIconFx,true);
				// The icon is raised by one icon height before doBounce receives it with 0 and
				// ReJumpParse.
				m_imgIcon.transform.localPosition += new Vector3 (0,m_fIconHeight,0);
				setIcon (_iIndex);
				m_Bounce.DoBounce (m_imgIcon.transform, 0, ReJumpParse, EndChange, false, this.BounceSpeed);
			}
			else 
			{
				m_imgIconFx.enabled = false;
				m_SpriteAni.Stop (this.m_imgIconFx,true);
				setIcon (_iIndex);
				EndChange ();
			}
		}
		private void EndChange()
		{
		
		}
		#endregion

		#region WinAni ///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//中獎動畫
		public void DoWinAni(float _fDlelay,float _fTime,EndCallBack _CallBack)
		{
			// Set here and read by JumpRate, which clears it.
			m_bWin = true;
			// Each Do* call replaces m_CallBack, so only the latest one runs when a window ends.
			this.m_CallBack = _CallBack;
			this.m_imgIconFx.enabled = true;
			m_SpriteAni.Play (this.m_imgIconFx,m_SpriteGroup.getSprEffect,AniSpeed,true);
			// The window opens after _fDlelay plus AniDelayTime and lasts _fTime plus
			// WinDelayTime.
			m_timerfake.DelayTimeToDo(_fDlelay+AniDelayTime,()=>{
				PlayAni(_fTime+WinDelayTime,PlayWinAni);
			});
		}

		//婓赫動畫
		public void DoBonusAni(float _fDlelay,float _fTime,EndCallBack _CallBack)
		{
			this.m_CallBack = _CallBack;
			m_timerfake.DelayTimeToDo(_fDlelay,()=>{
				PlayAni(_fTime,PlayBonusAni);
			});

		}	

		public void DoBonusExplosion(float _fDlelay,float _fTime,EndCallBack _CallBack)
		{
			this.m_CallBack = _CallBack;
			m_timerfake.DelayTimeToDo(_fDlelay,()=>{
				// Uses the same window handler as a win, so the arrow and explosion play, but
				// without the effect loop or m_bWin.
				PlayAni(_fTime,PlayWinAni);
			});
		}
		private void PlayWinAni(bool _bEnable)
		{
			if(null != m_objArrow)
			{
				m_objArrow.SetActive(_bEnable);
			}
	
			if (!_bEnable) 
			{
				m_SpriteAni.Stop(this.m_imgExplosion,true);
			} 
			else 
			{
				// The explosion starts ExpDelayTime after the window opens; closing the window
				// hides the arrow and stops the explosion sprites.
				m_timerfake.DelayTimeToDo (ExpDelayTime, PlayExplosion);
			}

		}
		//婓赫動畫
		private void PlayBonusAni(bool _bEnable)
		{
			if (_bEnable) 
			{
				this.m_imgIconFx.enabled = true;
				m_SpriteAni.Play (this.m_imgIconFx,m_SpriteGroup.getSprEffect,AniSpeed,true);
			} 
		}
		private void PlayExplosion()
		{
			this.m_imgExplosion.enabled = true;
			// m_BoomEvent holds the callback last passed to ChangeIcon.
			if (null != m_BoomEvent) 
				m_BoomEvent ();
			m_SpriteAni.Play(this.m_imgExplosion,m_SpriteGroup.getSprExplosion,ExpSpeed,true);
			FateRate(0);
		}
		#endregion
		#region 賠率AniChange

		public void SetRatePos()
		{
			this.m_RateAni.gameObject.transform.localPosition = m_RateLeftPos;
			m_bLeft = true;
		}
		//賠率設定
		public void SetRate(int _iRate)
		{
			m_iRate = _iRate;
			SetRateImg();
		}
		public void ShowRate(int AniID)
		{
			// Rates of 1 or less, including the initial -1, show nothing.
			if (m_iRate <= 1)
				return;
			this.m_RateAni.Play (AniID);
		}

		public void FateRate(int AniID)
		{
			if (m_iRate <= 1)
				return;
			// AniID 0 selects the "Disappear" state by name; any other ID is played as given.
			if(AniID != 0)
			{
				m_RateAni.Play(AniID);
			}
			else m_RateAni.Play("Disappear");
		}

		public void JumpRate(int AniID)
		{
			if (m_iRate > 1 && m_bWin)
				this.m_RateAni.Play(AniID);
			// Cleared on every call, so at most one jump follows each DoWinAni.
			m_bWin = false;
		}
		//設定賠率圖
		private void SetRateImg()
		{		
			if(m_iRate <=1)
				return;
			// Rate 25 shows X, digit 2 in Num1 and digit 5 in Num2. Both scales are restored in
			// case a single-digit layout zeroed them. The digit table must reach index m_iRate /
			// 10.
			if (m_iRate > 9) 
			{
				this.m_ImgRateX.sprite = m_SpriteGroup.getSprRateX;
				this.m_ImgRateX.rectTransform.localScale = new Vector3(1,1,1);
				this.m_ImgRateNum2.rectTransform.localScale = new Vector3(1,1,1);
				this.m_ImgRateNum1.sprite = m_SpriteGroup.getSprRateNum[m_iRate / 10];
				this.m_ImgRateNum2.sprite = m_SpriteGroup.getSprRateNum[m_iRate % 10];
				SetRateNative ();
			} 
			else 
			{
				// m_bLeft is read only here, so SetRatePos must come before SetRate to take
				// effect. The left layout shows X then the digit and hides Num2 by zero scale.
				if(m_bLeft)
				{
					this.m_ImgRateX.sprite = m_SpriteGroup.getSprRateX;
					this.m_ImgRateNum1.sprite = m_SpriteGroup.getSprRateNum[m_iRate];
					this.m_ImgRateNum2.rectTransform.localScale = new Vector3(0,0,0);
					SetRateNative ();
				}
				else 
				{
					// The right layout hides ImgRateX and shows the X in Num1, so the digit sits
					// in Num2.
					this.m_ImgRateX.rectTransform.localScale = new Vector3(0,0,0);
					this.m_ImgRateNum1.sprite = m_SpriteGroup.getSprRateX;
					this.m_ImgRateNum2.sprite = m_SpriteGroup.getSprRateNum[m_iRate];
					SetRateNative ();
				}
			}
		}
		//設定原圖大小
		private void SetRateNative()
		{
			// Native sizes are reapplied after each sprite swap; zero-scaled images stay hidden.
			this.m_ImgRateX.SetNativeSize();
			this.m_ImgRateNum1.SetNativeSize();
			this.m_ImgRateNum2.SetNativeSize();
		}
		#endregion
	}
}
