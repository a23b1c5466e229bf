/*
 * Animates one reel column: a list of SlotUnit objects scrolls down by moving a head offset, and
 * the bottom unit moves to the top each time the offset passes a unit height. SetRun accelerates
 * the column while showing random icons. SetStop switches to SLOWDOWN, where, after delayStopCount
 * more wraps, the entering units take the values in result. STOP and SHOCK then settle the column
 * with a damped bounce and return it to IDLE, which SlotMachine waits for.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameService005
{
	public class SlotRoller : MonoBehaviour
	{
		//roller state
		public enum RollerState
		{
			IDLE, RUN, SLOWDOWN, STOP,SHOCK
		}

		[HideInInspector]
		public List<SlotUnit> slotUnitList = new List<SlotUnit>();

		public RollerState state = RollerState.IDLE;
		public GameObject slotUnitPrefab;
		// 這轉輪排第幾個
		public int rollerIndex = 0;
		// 單個轉輪有幾個項目物件
		public int slotUnitCount;
		// 起始位置
		public int startPos = 0;
		// UI 寬高
		public int unitWidth = 0;
		public int unitHeight = 0;
		// 停止被轉延遲個數
		public int delayStopCount = 0;
		// 旋轉速度
		private float speed = 1.0f;
		// 原速+量
		private float addSpeed = 5.0f;
		// 最大速度
		private float maxSpeed = 50.0f;

		public bool isMaxSpeed = false;

		[HideInInspector]
		public bool isInit = false;
		[HideInInspector]
		public int[] result;

		private int delayCount;
		private int endCount = 0;
		private int i = 0;
		private float currentHeadPos;
		private float stopDegree = 0;
		private Vector3 tmpVector;

		/// <summary>
		/// Builds slotUnitCount + 1 units, the spare keeping the column filled while wrapping.
		/// Their sprites are random indices 1 to 9, because Random.Range excludes its int maximum.
		/// </summary>
		public void Init()
		{
			// 轉輪停止秒數
			delayCount = delayStopCount;
			result = new int[slotUnitCount];
			state = RollerState.IDLE;
			for (i = 0; i < result.Length; i++)
			{
				result[i] = 0; //預設停止轉動的轉輪中獎都會是 0
			}

			// 生成實體圖示
			for (i = 0; i < slotUnitCount + 1; i++)
			{
				GameObject gaime = Instantiate(slotUnitPrefab) as GameObject;
				gaime.name = "unit" + i;
				SlotUnit unit = gaime.GetComponent<SlotUnit>();
				unit.transform.SetParent(transform);
				unit.transform.localPosition = new Vector3(0, startPos - (unitHeight * i), 0);
				unit.transform.localScale = new Vector3(1, 1, 0);
				unit.icon.sprite = SpriteCollection.instance.slotIcons[UnityEngine.Random.Range(1, 10)];
				slotUnitList.Add(unit);
			}
			isInit = true;
		}

		void Update()
		{
			if (!isInit)
			{
				Init();
			}

			// === 狀態處理(初始化) ===
			#region WaitToStart
			if (state == RollerState.IDLE)
			{
				// 1.轉輪初始位置
				// 2.Motion位置
				return;
			}
			#endregion WaitToStart

			// === 狀態處理(開轉中) ===
			#region Run
			else if (state == RollerState.RUN)
			{
				// Speed is in units per frame. Starting from 1 it reaches the 50 cap on the 10th
				// frame.
				speed += addSpeed;
				if (speed > maxSpeed)
				{
					speed = maxSpeed;
				}

				if (speed == maxSpeed)
				{
					isMaxSpeed = true;
				}

				// 算出移動距離
				currentHeadPos -= speed;

				// 移動圖片位置
				if (currentHeadPos <= 0)
				{
					// Moves the last unit to the front, where it receives a fresh random icon.
					currentHeadPos  += unitHeight;
					slotUnitList.Insert(0, slotUnitList[slotUnitList.Count - 1]);
					slotUnitList.RemoveAt(slotUnitList.Count - 1);
					ChangeIcon(0, false);
				}
				fixPositioning();
			}
			#endregion Run

			// === 狀態處理(準備停止時) ===
			#region SlowDown
			else if (state == RollerState.SLOWDOWN)
			{
				currentHeadPos -= speed;
				// 移動圖片位置
				if (currentHeadPos <= 0)
				{
					currentHeadPos  += unitHeight;
					slotUnitList.Insert(0, slotUnitList[slotUnitList.Count - 1]);
					slotUnitList.RemoveAt(slotUnitList.Count - 1);
					// 計算個數
					if (delayCount > 0)
					{
						delayCount--;
					}
					//印出5個項目後才可停止
					if (delayCount == 0)
					{
						// endCount counts placed results; once all are placed the column coasts to
						// its final position.
						ChangeIcon(0, true);
						if (endCount >= result.Length)
						{
							// 結束，進入停止動畫
							state = RollerState.STOP;
						}
					}
				}
				fixPositioning();
			}
			#endregion SlowDown

			// === 狀態處理(到底部後) ===
			#region Stop
			else if (state == RollerState.STOP)
			{
				// 算出移動距離
				currentHeadPos -= speed;
				// 產出已結果狀態
				if (currentHeadPos <= 0)
				{
					// 還活著但要停住
					state = RollerState.SHOCK;
					stopDegree = 0;
				}
				fixPositioning();
			}
			#endregion Stop

			#region Shock
			else if (state == RollerState.SHOCK)
			{
				// Example: starting from 50, speed drops below 1 after 11 frames, and the cosine
				// offset shrinks with it.
				speed *= 0.7f;
				if (speed < 1.0f)
				{
					currentHeadPos = 0;
					fixPositioning();
					state = RollerState.IDLE;
				}
				else
				{
					currentHeadPos = -speed * Mathf.Cos(stopDegree);
					stopDegree += 0.8f;
					fixPositioning();
				}
			}
			#endregion Shock
		}

		// 更新項目物件位置
		private void fixPositioning()
		{
			for (i = 0; i < slotUnitList.Count; i++)
			{
				tmpVector.y = currentHeadPos - (i * unitHeight) + startPos;
				slotUnitList[i].transform.localPosition = tmpVector;
			}
		}

		//index = 改變的項目物件
		private void ChangeIcon(int index, bool end)
		{
			if (!end)
			{
				int iconIndex = 0;
				// Rollers 0 and 4 retry up to 50 times to avoid showing icon 0 while spinning.
				if (rollerIndex == 0 || rollerIndex == 4)
				{
					for (int i = 0; i < 50; i ++ )
					{
						iconIndex = UnityEngine.Random.Range(0, 11);
						if (iconIndex != 0)
							break;
					}
				}
				else
				{
					iconIndex = UnityEngine.Random.Range(0, 11);
				}
				slotUnitList[index].setIcon (iconIndex);
			}
			//設定狹縫外的圖示
			else
			{
				//改成依序從[2]開始計算
				slotUnitList[index].setIcon( result[slotUnitList.Count - 1 - endCount - 1] );
				endCount++;
			}
		}

		public void SetRun()
		{
			state = RollerState.RUN;
			speed = 1.0f;
			isMaxSpeed = false;
			delayCount = delayStopCount;
		}

		public void SetStop()
		{
			endCount = 0;
			state = RollerState.SLOWDOWN;
		}
	}
}
