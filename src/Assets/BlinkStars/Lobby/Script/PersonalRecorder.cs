/*
 * A ranking-list row that shows one entry's head image, name, score, and online and gift state,
 * and routes head and gift clicks. SetExcellentUsers fills the row: an empty entry hides the info
 * UI. Otherwise it writes the name through the shared scrolled-text manager at the row's order
 * index, then SetFriendState branches to the self or friend display. UpdateData and delegateRefish
 * refresh the row later, so they rely on the text manager, index and entry that SetExcellentUsers
 * stored.
 */
using UnityEngine;
using UIMessage;
using UnityEngine.UI;
using Loading;
using UITools;
using Friend;
using Engine.Utility;

namespace LobbyMap
{
	public class PersonalRecorder : MonoBehaviour 
	{
		public Image m_imgHead;
		public UIModifiedCharGenerator m_numScore;
		[SerializeField] private Button m_btnGift;
		[SerializeField] private Button m_btnHead;
		[SerializeField] private Image m_imgOnline;
		public Text m_PlayerName;
		public FriendRankData m_ExcellentUsers;
		[SerializeField] private GameObject m_InfoUI;
		[SerializeField] private Mission_Ranking m_Parent;
		[SerializeField] private Image m_imgBackground = null;
		private Friend.CFriendInfo m_FriendInfo;
		private UIScrolledTextMgr m_UIScrolledTextMgr;
		/// <summary>
		/// True only while the row holds a non-empty entry; HeadBtn does nothing while it is false.
		/// </summary>
		private bool bShow = false;
		private bool m_bPlayer = false;
		private int m_iOrderIndex;

		public Mission_Ranking _Parent
		{
			set{m_Parent = value;}
			get{return m_Parent;}
		}
		public bool _bPlayer
		{
			get{return m_bPlayer;}
		}
		void Awake()
		{
			m_btnHead.onClick.AddListener (()=>{
				this.HeadBtn ();
			});
			m_btnGift.onClick.AddListener (()=>{
				this.GiftBtn();
			});
		}
		public void InitNoData (Sprite head)
		{
			bShow = false;
			this.m_InfoUI.SetActive (bShow);
			this.m_btnHead.interactable = bShow;
			UpdateHeadImage (head);
		}
		public void GiftBtn ()
		{
			Lobby.CLobbyPlayerInfoSocialMgr.SendGiftToFriend(m_ExcellentUsers.m_sID);
			// Stays disabled until SetExcellentUsers or UpdateFriendData reads _bEnableSendGift
			// again.
			this.m_btnGift.interactable = false;
		}
		public void HeadBtn()
		{
			if (bShow) 
			{
				if (!m_bPlayer) 
				{
					// delegateRefish is passed as the callback so this row's online and gift state
					// can be refreshed from the other player's view.
					Lobby.COtherPlayerData.Show (m_ExcellentUsers.m_sID, this.delegateRefish);
				} 
				else 
				{
					Lobby.CLobbyGameToolbar.openSlefInfoDialog (this._Parent._ePriority);
				}
			}
		}	
		public void SetExcellentUsers (int iIndex, UIScrolledTextMgr textMgr, FriendRankData excellentUsers, Friend.CFriendInfo friendInfo, bool bPlayer = false)
		{
			this.m_ExcellentUsers = excellentUsers;
			m_bPlayer = bPlayer;
			m_FriendInfo = friendInfo;
			// An empty ID with score 0 marks an empty slot, but an empty ID with score 5 is still
			// shown.
			if (this.m_ExcellentUsers.m_sID == string.Empty && this.m_ExcellentUsers.m_lScore == 0)
			{
				bShow = false;
				m_imgBackground.enabled = false;
			}
			else
			{
				string asID = string.Empty;
				bShow = true;
				if (bPlayer)
					this.m_btnGift.interactable = false;
				else
					this.m_btnGift.interactable = m_FriendInfo._bEnableSendGift;
				// The default head is shown first; UpdateData can replace it later with the real
				// sprite.
				UpdateHeadImage(CPublicUseResource.getDefaultHead());

				// The nickname falls back to the ID when it is empty, and SetFriendState repeats
				// the same choice.
				if (m_ExcellentUsers.m_sNickName == string.Empty)
					asID = m_ExcellentUsers.m_sID;
				else
					asID = m_ExcellentUsers.m_sNickName;

				m_UIScrolledTextMgr = textMgr;
				m_iOrderIndex = iIndex;
				m_UIScrolledTextMgr.Refresh(m_iOrderIndex, asID);
				SetFriendState(m_ExcellentUsers.m_sID);
			}

			// When m_InfoUI is null, the head button's interactable state is left unchanged.
			if (this.m_InfoUI != null)
			{
				this.m_InfoUI.SetActive(bShow);
				this.m_btnHead.interactable = bShow;
			}
		}
		public void UpdateData (Mission_Ranking.CFriendData data)
		{
			UpdateHeadImage (data.spriteHead);
			// Needs an earlier SetExcellentUsers call with a non-empty entry, since only that call
			// sets m_UIScrolledTextMgr.
			m_UIScrolledTextMgr.Refresh (m_iOrderIndex, data.Info._sNickName);
		}
		private void SetFriendState (string sID)
		{
			m_UIScrolledTextMgr.Refresh (m_iOrderIndex, m_ExcellentUsers.m_sNickName == string.Empty ? sID : m_ExcellentUsers.m_sNickName);
			m_numScore.ShowWords (m_Parent.ConvertScoreToString (m_ExcellentUsers.m_lScore));
			if (this.m_InfoUI != null)
			{
				if (bShow) 
				{
					this.m_btnHead.interactable = true;
					if (m_bPlayer)
					{
						UpdateSelfData ();
					} 
					else
					{
						UpdateFriendData (sID);
					}
				}
			}
		}
		private void UpdateSelfData ()
		{
			m_imgBackground.enabled = true;
			// Uses the same state sprite, index 2, that an online friend gets.
			m_imgOnline.sprite = this._Parent.m_spriteFirendState[2];
			this.m_btnGift.interactable = false;
		}		
		private void UpdateFriendData (string sID)
		{			
			m_imgBackground.enabled = false;
			bool bOnline = CFriendsMgr.getFriendOnline (sID);				
			if (bOnline)
			{
				m_imgOnline.enabled = true;
				m_imgOnline.sprite = this._Parent.m_spriteFirendState[2];
			} 
			else 
			{
				m_imgOnline.enabled = false;
				m_imgOnline.sprite = null;
			}
			this.m_btnGift.interactable = m_FriendInfo._bEnableSendGift;
		}
		public void delegateRefish ()
		{
			// Re-reads the online state and gift permission for the stored ID, using m_FriendInfo
			// from SetExcellentUsers.
			UpdateFriendData (m_ExcellentUsers.m_sID);
		}
		public bool IsPlayer ()
		{
			return m_bPlayer;
		}
		public void UpdateHeadImage(Sprite sprite)
		{
			m_imgHead.sprite = sprite;
		}
	}
}
