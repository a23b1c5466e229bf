/*
 * Positions the reel bars and lays static play units over their slots. CreatePlayUnit must run
 * after the bars exist; it gathers three slot units per bar and builds one PlayUnit per slot.
 * setPlayUnitActive switches between the spinning bars and the play units. StartRun hides the play
 * units before the bars spin, and Onstop shows them again. SetResult and ResetAssign write server
 * symbols into the base class's per-bar target arrays. SetResult also copies each symbol onto the
 * play unit with the same flat index.
 */
using Public;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameService032
{
	public class CBarMachine : CBarManager
	{
		[SerializeField]
		private GameObject m_pPlayUnit;
		public PlayUnit[] m_AryPlayUnit;
		private SoundMgr m_SoundMgr;
		private List<CSlotUnit> m_SlotUnit = new List<CSlotUnit>();
		/// <summary>
		/// Horizontal step between neighbouring bars used by SetBarPos.
		/// </summary>
		private Vector2 m_vMorePos = new Vector2(170f, 0f);
		public void SetSoundMgr(SoundMgr _SoundMgr)
		{
			this.m_SoundMgr = _SoundMgr;
		}
		/// <summary>
		/// Bars are laid out left to right from x = -340. With five bars the x values are -340,
		/// -170, 0, 170 and 340, all at y = 173.5.
		/// </summary>
		public void SetBarPos()
		{
			Vector2 vector = new Vector2(-340f, 173.5f);
			for (int i = 0; i < this.m_listBarUnit.Count; i++)
			{
				this.m_listBarUnit[i].transform.localPosition = vector;
				vector += this.m_vMorePos;
			}
		}
		/// <summary>
		/// Each bar's landing event is routed to BarTouchGround. The slot list holds bar i's slot j
		/// at index i*3+j.
		/// </summary>
		public void CreatePlayUnit()
		{
			for (int i = 0; i < this.m_listBarUnit.Count; i++)
			{
				this.m_listBarUnit[i].SetTouchGround(new Public.CBarUnit.VoidDelegate(this.BarTouchGround));
				for (int j = 0; j < 3; j++)
				{
					this.m_SlotUnit.Add(this.m_listBarUnit[i].getSlotUnit(j));
				}
			}
			// The array has fifteen entries. The flat slot index k must stay below 15.
			this.m_AryPlayUnit = new PlayUnit[15];
			for (int k = this.m_SlotUnit.Count - 1; k >= 0; k--)
			{
				// Each clone takes the slot's parent, scale and position. This keeps
				// m_AryPlayUnit[k] over m_SlotUnit[k], and setEffect then places its effect at the
				// same spot.
				Transform transform = UnityEngine.Object.Instantiate<GameObject>(this.m_pPlayUnit).transform;
				Transform transform2 = this.m_SlotUnit[k].transform;
				transform.SetParent(transform2.parent);
				transform.localScale = transform2.localScale;
				transform.position = transform2.position;
				this.m_AryPlayUnit[k] = transform.GetComponent<PlayUnit>();
				this.m_AryPlayUnit[k].Init();
				this.m_AryPlayUnit[k].setEffect(transform);
			}
			this.setPlayUnitActive(false);
		}
		/// <summary>
		/// Only one layer shows at a time. Passing true hides the bar units and activates the play
		/// units; passing false does the reverse.
		/// </summary>
		private void setPlayUnitActive(bool b)
		{
			for (int i = 0; i < this.m_listBarUnit.Count; i++)
			{
				this.m_listBarUnit[i].SetUnitEnable(!b);
			}
			for (int j = 0; j < this.m_AryPlayUnit.Length; j++)
			{
				this.m_AryPlayUnit[j].gameObject.SetActive(b);
			}
		}
		public void StartRun()
		{
			this.setPlayUnitActive(false);
			this.BarStartRun();
		}
		/// <summary>
		/// A running counter walks _iAryResult in row order. For example, with rows of three, row 1
		/// column 0 reads _iAryResult[3], and play unit 3 gets that icon.
		/// </summary>
		public void SetResult(int[] _iAryResult)
		{
			int num = 0;
			for (int i = 0; i < this.m_listLineTarget.Count; i++)
			{
				for (int j = 0; j < this.m_listLineTarget[i].Length; j++)
				{
					this.m_listLineTarget[i][j] = _iAryResult[num];
					this.m_AryPlayUnit[num].setIcon(_iAryResult[num], false);
					num++;
				}
				this.m_listBarUnit[i].setTarget(this.m_listLineTarget[i]);
			}
		}
		private void BarTouchGround()
		{
			this.m_SoundMgr.PlaySound(3, 1f);
		}
		/// <summary>
		/// Each row is filled back to front. For a row of three and targets a, b, c, the row
		/// becomes row[2]=a, row[1]=b, row[0]=c.
		/// </summary>
		public void ResetAssign(int[] _iAryTarget)
		{
			int num = 0;
			for (int i = 0; i < this.m_listLineTarget.Count; i++)
			{
				for (int j = this.m_listLineTarget[i].Length - 1; j >= 0; j--)
				{
					this.m_listLineTarget[i][j] = _iAryTarget[num];
					num++;
				}
				this.m_listBarUnit[i].ResetAssign(this.m_listLineTarget[i]);
			}
		}
		public void Onstop()
		{
			this.setPlayUnitActive(true);
		}
	}
}
