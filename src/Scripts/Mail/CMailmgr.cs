/*
 * Runs the mail dialog as a lazily created singleton that holds the active tab source (reward,
 * request or post behind IMail), the unread-tip flags and the view. InitBundle binds a MailView,
 * subscribes to its toggle, check-data and reply events, then calls Initial. Initial starts on the
 * reward tab and either shows data already fetched or sends an inquiry under a loading overlay.
 * Parsed network data lands in CMailData and comes back through GetDataOver, which redraws the
 * page. The tip flags drive both the lobby toolbar marker and the view's tab markers.
 */
using UnityEngine;


namespace Mail
{
	public class CMailMgr  {

		
		
		
		private MailView m_VMail;
		
		
		private CMailMgr ()
		{}
		
		static CMailMgr m_Mail = null;
		
		/// <summary>
		/// Created on first access; doDestroy clears it, and Initial points it at the instance it
		/// runs on.
		/// </summary>
		public static CMailMgr _instance
		{
			get{
				if(m_Mail == null)
				{
					m_Mail = new CMailMgr ();
				}
				return (m_Mail);
			}
		}

		private CMailData m_MailData;
		
		private uint m_iMailCount;
		
		private uint iPostCount;
		
		public uint m_iPostCount
		{
			get{ return iPostCount;}
			set{ iPostCount = value;}
		}
		
		
		private uint iRewardCount;
		
		public uint m_iRewardCount
		{
			get{ return iRewardCount;}
			set{ iRewardCount = value;}
		}
		
		private uint iRequestCount;
		
		public uint m_iRequestCount
		{
			get{ return iRequestCount;}
			set{ iRequestCount = value;}
		}
		
		public bool m_bFirstOpen = true;
		
		public bool bFirstOpen
		{
			get {return m_bFirstOpen;}
		}
		
		public static void doDestroy()
		{
			m_Mail = null;
		}
		
		private bool m_bMailEnable;
		public void InitBundle (UnityEngine.GameObject _gameObject)
		{
			// Initial is called last, so the view events are already subscribed by the time data
			// arrives.
			m_VMail = _gameObject.GetComponent(typeof(MailView)) as MailView;
			m_VMail.Initial ();
			m_VMail.InitTip (m_bRewardTip, m_bRequsetTip, m_bPostTip);
			// The reward tab opens first, so its tip is used up here while the request and post
			// tips stay.
			m_bRewardTip = false;
			m_VMail.m_OnToggleEvent += OnEvent;
			m_VMail.m_CheckDataAndShow += CheckDataAndShow;
			m_VMail.m_OnGetReplyOver += GetReplyOver;
			m_bMailEnable = true;

			Initial();
		}
		
	
		
		private IMail m_IMail;
		private int m_iType;
		public void Initial ()
		{
			m_Mail = this;
			
			IMail rIMail = CReward._instance;
			
			m_iType = 0;
			m_IMail = rIMail;
			if(m_IMail.IsGetData())
			{
				
				// With no bound view, the lobby mail dialog is opened instead of refreshing a
				// page.
				if(!m_bMailEnable)
				{
					CreateMail();
				}
				else
				{
					UpdateView ();
				}
					
			}
			else
			{
				sendInquiry ();
			}
			
		}

		public void Close()
		{
			m_bMailEnable = false;
		}

		private void UpdateView()
		{
			OnDataReady ();
			ShowPage ();
		}

		private void sendInquiry()
		{
			UILoading.ShowSimple(0.0f);
			m_IMail.Inquiry();
		}

		public void GetDataOver()
		{
			UILoading.Cancel();
			if(!m_bMailEnable)
			{
				CreateMail();
			}
			// ReceiveData runs after any dialog is opened and before UpdateView, so the page is
			// built from the new data.
			m_IMail.ReceiveData();
			if(m_bMailEnable) UpdateView();
		}

		private void OnDataReady()
		{
			m_IMail.OnDataReady();
		}

		private void CreateMail()
		{
			DlgInfo eff =  DialogViewSetUp.openLobbyMail();


		}
		
		
		private void ComputePage()
		{
			int iPage = 0;
	
			m_iMailCount = m_IMail.getMailCount();
			// Twenty mails per page: 41 mails gives ceil(2.05) = 3 pages, and an empty box still
			// shows one page.
			if(m_iMailCount > 0)
				iPage = Mathf.CeilToInt(m_iMailCount*0.05f);
			else
				iPage = 1;
			m_VMail.setPage (iPage);
		}
		
		private void ShowPage()
		{
			ComputePage ();

			CheckMailCount();
			m_VMail.ShowView(m_iType);
			m_VMail.openAllReceive(m_IMail.IsIndexCanAllAccept());
		}
		
		
		
		
		
		
		
		
	
		
		public bool m_bRewardTip;
		public bool m_bRequsetTip;
		public bool m_bPostTip;
		
		
		private void CheckDataAndShow()
		{
			if(m_IMail.IsNeedNewData())
			{
				sendInquiry ();
				
			}
			else
			{
				ShowPage ();
			}
		}
		
		/// <summary>
		/// Reads the reward count and then the request count. Reset runs first, which swaps in the
		/// data holder and resets all three sources. A count that differs from the stored one
		/// raises that tab's tip.
		/// </summary>
		public void ReceiveMailCount(ByteArray _btData)
		{
			
			uint iReward = _btData.readUInt(2);
			uint iRequest = _btData.readUInt(2);
			
			Reset ();
			
			if(m_iRewardCount != iReward)
			{
				m_bRewardTip = true;
				m_iRewardCount = iReward;
			}
			
			
			if(m_iRequestCount != iRequest)
			{
				m_bRequsetTip = true;
				m_iRequestCount = iRequest;
			}
			
			
			
			CheckMailCount();
			
		}


		public void ReceivePostData(ByteArray _btData)
		{
			 // m_MailData is set only in Reset, so a count message or a Reset call must come
			 // before any list message.
			 m_MailData.ReceivePostData(_btData);
			// Any post record at all raises the post tip, including records kept from earlier
			// messages.
			if(m_MailData.m_listPostPacket.Count > 0)
			{
				m_bPostTip = true;
			}
			CheckMailCount();
		}


		public void ReceiveRewardData(ByteArray _btData)
		{
			m_MailData.ReceiveRewardData(_btData);
			GetDataOver();
		}
		
		public void ReceiveRequestData(ByteArray _btData)
		{
			m_MailData.ReceiveRequestData(_btData);
			GetDataOver();
		}
		
		public void OnGetReply()
		{
			m_VMail.OnGetReply ();
		}
		
		
		/// <summary>
		/// After a reply, data is fetched again if the source says it is stale; otherwise the
		/// current page is redrawn.
		/// </summary>
		private void GetReplyOver()
		{
			if(m_IMail.IsNeedNewData())
			{
				sendInquiry ();
				
			}
			else
			{
				UpdateView();
			}
			
			
			
		}
		
		/// <summary>
		/// Indexes 0, 1 and 2 select reward, request and post and clear that tab's tip; any other
		/// index keeps the current source but still changes m_iType.
		/// </summary>
		private void OnEvent(int _iToggleIndex)
		{
			switch(_iToggleIndex)
			{
			case 0:
				m_IMail = CReward._instance;
				m_bRewardTip = false;
				break;
			case 1:
				m_IMail = CRequest._instance;
				m_bRequsetTip = false;
				break;
			case 2:
				m_IMail = CPost ._instance;
				m_bPostTip = false;
				break;
			}
			m_iType = _iToggleIndex;
			if(m_IMail.IsGetData())
			{
				ShowPage ();
			}
			else
			{
				sendInquiry();
			}
			

		}
		public void CheckMailCount()
		{
			// The toolbar marker is on whenever any tab has an unread tip.
			if(m_bRewardTip || m_bRequsetTip || m_bPostTip)
				Lobby.CLobbyToolbarPingingTipMgr.setToolBarUpTip(Lobby.CLobbyToolbarPingingTipMgr.E_LOBBY_PINYING.MAIL,true);
			else
				Lobby.CLobbyToolbarPingingTipMgr.setToolBarUpTip(Lobby.CLobbyToolbarPingingTipMgr.E_LOBBY_PINYING.MAIL,false);

			// check tip and show effect
			if (null != m_VMail)
			{
				m_VMail.ShowTip(m_bRewardTip, m_bRequsetTip, m_bPostTip);
			}
		}
		
		public void Reset()
		{
			// Points m_MailData at the player manager's copy, so all later list parsing writes
			// there.
			m_MailData = CGameMgr._instacne._playerMgr.MailData;
			CReward._instance.Reset ();
			CRequest ._instance.Reset();
			CPost._instance.Reset ();
		}
		
		public bool IsGetData()
		{
			return m_IMail.IsGetData ();
		}

	}
}
