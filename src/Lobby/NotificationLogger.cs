/*
 * Queues notifications and hands them one at a time to the registered ANoticeView. addData queues
 * an item and tries to show it at once. addWaitQueueData holds items while a game is playing until
 * waitQueueToDataQueue releases them. An item is shown only when a view is set, none is open and
 * no scene change is running; the view calls closeActive when done, which frees the slot for the
 * next.
 */
using System.Collections.Generic;
using Utility;
using UnityEngine;
using Public;

namespace Lobby
{
	public class NotificationLogger
	{
		public struct Data
		{
			public enum EType
			{
				NONE,
				AVATAR,
				BIG_WIN,
				HUGE_WIN,
				MEGA_WIN,
			}

			public string m_sMainMessage;
			public string m_sSecondaryInformation;
			public EType m_eType;
			public Sprite m_spriteHead;

			public Data(string _sMainMessage, EType _eType = EType.NONE, Sprite _spriteHead = null, string _sSecondaryInformation = "")
			{
				m_sMainMessage = _sMainMessage;
				m_sSecondaryInformation = _sSecondaryInformation;
				m_eType = _eType;
				m_spriteHead = _spriteHead;
			}

			public Data(string _sMainMessage, int _iMoney, EType _eType = EType.NONE, Sprite _spriteHead = null)
			{
				m_sMainMessage = _sMainMessage;
				// The money is formatted by convertThousandToKMG into the secondary text, which
				// win notices draw with the char generator.
				m_sSecondaryInformation = CStringConversionTool.convertThousandToKMG(_iMoney, 0);
				m_eType = _eType;
				m_spriteHead = _spriteHead;
			}
		}
		
		private static NotificationLogger                      m_notificationlogger = null                          ;
		private Queue<Data>                                    m_dataQueue                                          ;
		private Queue<Data> m_queueDataWaitGameEnd;
		/// <summary>
		/// True from the moment an item is passed to the view until closeActive.
		/// </summary>
		private bool                                           m_bOpenActive        = false                         ;
		private ANoticeView                                    m_view                                               ;
		/// <summary>
		/// Keeps the per-frame retry delegate from being added more than once during one scene
		/// change.
		/// </summary>
		private bool m_bWaitRumActicve      = false;

		private NotificationLogger()
		{
			m_dataQueue = new Queue<Data>();
			m_queueDataWaitGameEnd = new Queue<Data>();
		}

		//因為是否和主畫布連接，會影響到箭頭遊戲是做那些效果
		public bool getInprogress()
		{
			return m_bOpenActive;
		}

		public static NotificationLogger _instance			
		{							
			get
			{
				if (m_notificationlogger == null)
				{
					m_notificationlogger = new NotificationLogger();
				}

				return m_notificationlogger;
			}
		}

		public void setView(ANoticeView _inoticeview)
		{
			m_view = _inoticeview;
			rumActive();
		}

		public void destroyView()
		{
			m_view = null;
			rumActive();
		}

		public void addData(Data _data)
		{
			m_dataQueue.Enqueue(_data);
			rumActive();
		}

		public void addWaitQueueData(Data _data)
		{
			if(CGameControlStructure.isPlaying())
			{
				m_queueDataWaitGameEnd.Enqueue(_data);
			}
			else
			{
				addData(_data);
			}
		}

		public void waitQueueToDataQueue()
		{
			// The count is read once; addData only fills the main queue, so each held item moves
			// over in order.
			for(int iIndex = m_queueDataWaitGameEnd.Count , i = 0 ; i < iIndex ; ++i)
			{
				addData(m_queueDataWaitGameEnd.Dequeue());
			}
		}

		public void closeActive()
		{
			m_bOpenActive = false;
			rumActive();
		}
				
		public static void doDestroy()
		{
			if(m_notificationlogger != null)
			{
				// Removes any pending retry and empties the main queue; the next _instance call
				// builds a new, empty logger.
				CCoroutine.getInstance().removeUpdateDelegate(m_notificationlogger.waitRumActicve);
				m_notificationlogger.m_dataQueue.Clear();
				m_notificationlogger = null;
			}
		}
		
		private void rumActive()
		{
			// At most one item is dequeued per call.
			if (m_dataQueue.Count > 0 && !m_bWaitRumActicve)
			{
				if (null != m_view && !m_bOpenActive)
				{
					if (DialogMgr._eCurrentScene == EExcutedScene.CHANGING)
					{
						// Nothing is dequeued during a scene change; waitRumActicve runs each
						// frame and retries once it is over.
						m_bWaitRumActicve = true;
						CCoroutine.getInstance().addUpdateDelegate(waitRumActicve);
					}
					else
					{
						m_bOpenActive = true;
						m_view.runActive(m_dataQueue.Dequeue());
					}
				}
			}
		}

		private void waitRumActicve()
		{
			if (DialogMgr._eCurrentScene != EExcutedScene.CHANGING)
			{
				CCoroutine.getInstance().removeUpdateDelegate(waitRumActicve);
				m_bWaitRumActicve = false;
				rumActive();
			}
		}
	}
}
