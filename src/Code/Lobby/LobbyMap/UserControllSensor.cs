/*
 * Turns Unity drag events into scrolling on a SectorController. OnBeginDrag clears the accumulated
 * delta and passes the press position to the controller. Each OnDrag adds the pointer delta and
 * forwards it only while the running horizontal total keeps growing in the same direction;
 * otherwise it stops forwarding until the next drag begins. OnEndDrag releases the controller, and
 * NoticeToEndDrag lets outside code stop forwarding in the middle of a drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LobbyMap
{
	public class UserControllSensor : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		[SerializeField]
		private SectorController m_SectorController = null;
		public SectorController _SectorController
		{
			get
			{
				// When no controller is assigned, this falls back to a scene search.
				if (m_SectorController == null)
					m_SectorController = FindObjectOfType<SectorController>();
				return m_SectorController;
			}
			set
			{
				m_SectorController = value;
			}
		}

		// 在 SectorController  realse 主鍵時通知Sector 結束移動功能
		// 在 Choose 時在該func進行
		public void NoticeToEndDrag()
		{
			m_bDrag = false;
		}

		private Vector2 m_vDragDelta = new Vector2(0f, 0f);
		protected bool m_bDrag = false;
		protected float m_fMovement = 0;

		//使用者開始拖曳
		public void OnBeginDrag(PointerEventData eventData)
		{
			m_bDrag = true;
			m_vDragDelta.x = 0;
			m_vDragDelta.y = 0;

			//2015.10.03 若沒有停止滑行動作開始拖曳就應停止滑行動作
			m_fMovement = 0;
			m_SectorController.BeginPressMouseKey(Input.mousePosition);
		}

		//使用者結束拖曳
		public void OnEndDrag(PointerEventData eventData)
		{
			m_SectorController.MouseButtonUp();
			m_bDrag = false;
			m_vDragDelta.x = 0;
			m_vDragDelta.y = 0;
		}

		// 有拖曳事件物件+
		public void OnDrag(PointerEventData eventData)
		{
			m_vDragDelta += eventData.delta;

			if (m_bDrag)
			{
				if (!m_SectorController._isAutoRolling)
				{
					// 比較數值決定是否要移動 : 是 -> 移動
					if ((m_vDragDelta.x > 0 && m_vDragDelta.x > m_fMovement) || (m_vDragDelta.x < 0 && m_vDragDelta.x < m_fMovement))
					{
						m_SectorController.OnDraggingMap(m_vDragDelta);
					}
					else // 否 -> 停止移動機制
					{
						m_bDrag = false;
						m_vDragDelta.x = 0;
						m_vDragDelta.y = 0;
					}
				}
				else // 滑動過程無法接受任何拖拉資料 -> 依原方 Func 應該是不會觸發此處 - 起碼從 Log 看
				{
					m_bDrag = false;
					m_vDragDelta.x = 0;
					m_vDragDelta.y = 0;
				}
			}

			// The running total is stored so the next call can compare against it. Totals of 10
			// then 15 keep the map moving, but a drop to 8 or a return to 0 stops it.
			m_fMovement = m_vDragDelta.x;
		}
	}
}
