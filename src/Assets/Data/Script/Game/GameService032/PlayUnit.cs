/*
 * A single symbol cell that shows an icon and plays a timed win effect. The owner must call
 * UpdateTick every frame, because the class has no Update of its own.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GameService032
{
	public class PlayUnit : Public.CSlotUnit
	{
		/// <summary>
		/// Raised once when a win animation's time runs out.
		/// </summary>
		public delegate void EndCallBack();
		/// <summary>
		/// Receives true at the start of an animation and false at its end.
		/// </summary>
		public delegate void AniPlay(bool _bEnble);
		[SerializeField]
		private Public.SpriteAnim m_SpriteAni;
		[SerializeField]
		private SpriteGroup m_SpriteGroup;
		[SerializeField]
		private Image m_imgIcon;
		public Transform m_tEffect;
		private Transform m_tBg;
		[SerializeField]
		private Image m_ImgEffect;
		private PlayUnit.EndCallBack m_CallBack;
		private float m_fAniTimer;
		private bool m_bAni;
		private float m_fTime;
		private PlayUnit.AniPlay m_AniPlay;
		public void SetUnitEnable(bool _bEnable)
		{
			this.m_imgIcon.enabled = _bEnable;
		}
		/// <summary>
		/// On the first tick of an animation, m_fAniTimer is 0 and the start callback fires. Frame
		/// time then adds up until it reaches m_fTime. For example, with m_fTime 1.5 at 60 fps,
		/// this takes about 90 ticks. After that the end callback runs, the timer resets to 0 and
		/// m_CallBack is raised.
		/// </summary>
		public void UpdateTick()
		{
			if (this.m_bAni)
			{
				if (this.m_fAniTimer == 0f)
				{
					this.m_AniPlay(true);
				}
				this.m_fAniTimer += Time.deltaTime;
				if (this.m_fAniTimer >= this.m_fTime)
				{
					this.m_AniPlay(false);
					this.m_bAni = false;
					this.m_fAniTimer = 0f;
					if (this.m_CallBack != null)
					{
						this.m_CallBack();
					}
				}
			}
		}
		/// <summary>
		/// Only arms the animation. Nothing plays until the next UpdateTick.
		/// </summary>
		private void PlayAni(float _fTime, PlayUnit.AniPlay _AniPlay)
		{
			this.m_fTime = _fTime;
			this.m_AniPlay = _AniPlay;
			this.m_bAni = true;
		}
		/// <summary>
		/// Inspector references are kept when set; otherwise they are looked up in the scene. The
		/// effect image stays hidden until a win animation turns it on.
		/// </summary>
		public void Init()
		{
			if (null == this.m_SpriteAni)
			{
				this.m_SpriteAni = (UnityEngine.Object.FindObjectOfType(typeof(Public.SpriteAnim)) as Public.SpriteAnim);
			}
			if (null == this.m_SpriteGroup)
			{
				this.m_SpriteGroup = (UnityEngine.Object.FindObjectOfType(typeof(SpriteGroup)) as SpriteGroup);
			}
			if (null == this.m_tEffect)
			{
				this.m_tEffect = base.transform.Find("Effect").transform;
			}
			if (null == this.m_tBg)
			{
				this.m_tBg = GameObject.Find("Bg_Front").GetComponent<Transform>();
			}
			this.m_ImgEffect.enabled = false;
		}
		/// <summary>
		/// Moves the effect under Bg_Front and copies the target transform's scale and position.
		/// The effect then shows at the cell's spot on that layer. Init must run first so that
		/// m_tBg and m_tEffect are set.
		/// </summary>
		public void setEffect(Transform t)
		{
			this.m_tEffect.SetParent(this.m_tBg);
			this.m_tEffect.localScale = t.localScale;
			this.m_tEffect.position = t.position;
		}
		/// <summary>
		/// The index is stored even when it is out of range. In that case the previous sprite stays
		/// visible. _bBlur is ignored.
		/// </summary>
		public override void setIcon(int _iIndex, bool _bBlur = false)
		{
			this.m_iIconIndex = _iIndex;
			if (_iIndex < this.m_SpriteGroup.getSprite.Length && _iIndex >= 0)
			{
				this.m_imgIcon.sprite = this.m_SpriteGroup.getSprite[_iIndex];
			}
		}
		/// <summary>
		/// The callback stays stored until the next DoWinAni call.
		/// </summary>
		public void DoWinAni(float _fTime, PlayUnit.EndCallBack _CallBack)
		{
			
			this.m_CallBack = _CallBack;
			this.PlayAni(_fTime, new PlayUnit.AniPlay(this.PlayWinAni));
		}

		/// <summary>
		/// Start shows the effect image and plays the square-effect sprite sequence once on it. End
		/// stops that sequence.
		/// </summary>
		private void PlayWinAni(bool _bEnable)
		{
			if (_bEnable)
			{
				this.m_ImgEffect.enabled = _bEnable;
				this.m_SpriteAni.PlayOnce(this.m_ImgEffect, this.m_SpriteGroup.getSprSquareEffect, 1.5f, true, null);
			}
			else
			{
				this.m_SpriteAni.Stop(this.m_ImgEffect, true);
			}
		}
		private Sprite[] getSprEffectGroup()
		{
			Sprite[] result = null;
			if (this.m_iIconIndex != 1 && this.m_iIconIndex != 2)
			{
				result = this.m_SpriteGroup.getSprSquareEffect;
			}
			else
			{
				result = this.m_SpriteGroup.getSprSquareEffect;
			}
			return result;
		}
	}
}
