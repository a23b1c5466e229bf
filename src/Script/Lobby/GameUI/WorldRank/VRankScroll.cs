/*
 * Drives the scrolling list of world-ranking rows below the top three. It binds a WorldRankingData
 * list to the pooled row objects of a UIScrollOptimize, sizes the content rect to the row count,
 * and keeps a scroll position for each dataset. Row n of the view shows packet n+3, because the
 * first three packets are drawn elsewhere. Avatars are cached in each packet's m_Info and in
 * m_listRankItemData. When a picture download arrives through the FbFriendManager delegate
 * registered in OnPostSetupItems, the matching cache entry gets the sprite and every row is
 * redrawn.
 */
using System;
using System.Collections.Generic;
using Friend;
using UnityEngine;
using Utility;
using Native;
using UITools;
using UnityEngine.UI;
using Lobby;

namespace WorldRanking
{
	/// <summary>
	/// 世界排行榜 database.
	/// </summary>
	[RequireComponent(typeof(UIScrollOptimize))]
	public class VRankScroll : MonoBehaviour,IUIScrollSetup
	{
		/// <summary>
		/// Dataset currently shown. It is null until the first UpdateView, which is why UpdateView
		/// saves the scroll position only when this is set.
		/// </summary>
		public WorldRankingData m_NowWorldRankingData;

		private UIScrollOptimize m_scrollOptimize;
		/// <summary>
		/// Gets the scroll optimize.
		/// </summary>
		/// <value>The scroll optimize.</value>
		private UIScrollOptimize _scrollOptimize
		{
			get
			{
				if(m_scrollOptimize == null) m_scrollOptimize = GetComponent<UIScrollOptimize>();
				return m_scrollOptimize;
			}
		}

		private RectTransform m_rectTransform;

		/// <summary>
		/// Gets the recttransform.
		/// </summary>
		/// <value>The recttransform.</value>
		private RectTransform _rectTransform
		{
			get
			{
				if(m_rectTransform == null)
				{
					m_rectTransform = this.gameObject.GetComponent<RectTransform>();
				}

				return m_rectTransform;
			}
		}

		/// <summary>
		/// All of the item's information
		/// </summary>
		public List<WorldRankPacket> m_listItemInfo = new List<WorldRankPacket>();

		//FB資訊
		public List<CRankItemInfo> m_listRankItemData = new List<CRankItemInfo>();

		[SerializeField]
		private ScrollRect m_ScrollRect;

		[SerializeField]
		private RectTransform m_Rect;

		void Awake()
		{
			// Serialized references fall back to this object's own components when they are left
			// unassigned in the inspector.
			if (null == m_ScrollRect)
				m_ScrollRect = GetComponent<ScrollRect>();

			if (null == m_Rect)
				m_Rect = GetComponent<RectTransform>();
		}

		/// <summary>
		/// Sends the first create.
		/// </summary>
		/// <param name="_WorldRankingData">_ world ranking data.</param>
		public void UpdateView(WorldRankingData _WorldRankingData)
		{
			// Stores the outgoing dataset's anchored position before switching, so returning to
			// that tab later restores where its list was scrolled. refreshDraw(true) then applies
			// the incoming dataset's saved position.
			if(m_NowWorldRankingData != null)
			{
				SavePos();
			}

			m_NowWorldRankingData = _WorldRankingData;
			refreshDraw(true);
		}

		public void SavePos()
		{
			m_NowWorldRankingData.m_vecPos = m_Rect.anchoredPosition;
		}

		/// <summary>
		/// 載入所有的item
		/// </summary>
		void Show()
		{
			// Shares the dataset's list rather than copying it, so avatar info written into its
			// packets' m_Info stays with the dataset.
			m_listItemInfo = m_NowWorldRankingData.m_listWorldRankPacket;
		}

		/// <summary>
		/// Refreshs the draw.
		/// </summary>
		private void refreshDraw(bool bChange =true)
		{
			Show();
			// Content height must match the new list before the rows are rebound and the position
			// is restored.
			updateContentSize();

			foreach(RectTransform item in _scrollOptimize.m_listItem)
			{
				int idx;
				// The name parse only filters which children are rows. The row number comes from
				// the item's m_iCurrentItemNo, the slot it was last bound to.
				if(int.TryParse(item.gameObject.name,out idx))
				{
					CRankItem rankItem = item.GetComponent<CRankItem>();

					OnupdateItem(rankItem.m_iCurrentItemNo, item.gameObject);
				}
			}

			// Passing false, as the picture-download callback does, redraws the rows without
			// moving the scroll position.
			if(bChange && null != m_Rect)
				m_Rect.anchoredPosition = m_NowWorldRankingData.m_vecPos;
		}

		/// <summary>
		/// 點擊頭像事件
		/// </summary>
		/// <param name="_RankItem">_ rank item.</param>
		private void onClickHead(CRankItem _RankItem)
		{
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			COtherPlayerData.Show(_RankItem.m_sID, null);

		}

		/// <summary>
		/// 對Item按鈕加朋友
		/// </summary>
		/// <param name="_iNum">_i number.</param>
		private void onClickAddFriend(CRankItem _RankItem)
		{
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);

			// A stranger is invited only when the friend status is TYPE_ASK_PLAYER_INFO. The
			// ADD_ME social message is sent in every case.
			if(CFriendsMgr.getFriendStatus(_RankItem.m_sID) == E_FRIEND_INFO_TYPE.TYPE_ASK_PLAYER_INFO )
			{
				CFriendsMgr.invitStranger(_RankItem.m_friendInfo);
			}

			CLobbyPlayerInfoSocialMgr.SendFriendInfo(E_SOCIAL_SEND.ADD_ME ,_RankItem.m_sID);
		}

		/// <summary>
		/// 實作<see cref="IUIScrollSetup"/> 當完成設定Item後呼叫這個
		/// </summary>
		public void OnPostSetupItems()
		{
			//執行lambda分配
			FbFriendManager.getInstance().AddDelegateFriendPictureData(onCallBackPicDownload);

			//取得ScrollOptimize元件
			UIScrollOptimize scrollOptimize = GetComponent<UIScrollOptimize>();
			//加入更新Item時私人執行的
			scrollOptimize.onUpdateItem.AddListener(OnupdateItem);

			// m_listItemInfo must be filled before the rows are bound, because OnupdateItem reads
			// it.
			Show();

			foreach(RectTransform item in _scrollOptimize.m_listItem)
			{
				int idx;
				// Here the row index is taken from the object's name, and click listeners are
				// attached once per pooled row. Each lambda captures its own missionItem, so it
				// acts on whatever player that row holds at click time through m_sID and
				// m_friendInfo.
				if(int.TryParse(item.gameObject.name,out idx))
				{
					OnupdateItem(idx,item.gameObject);

					CRankItem missionItem = item.GetComponent<CRankItem>();

					missionItem.m_btnHead.onClick.AddListener(()=>onClickHead(missionItem));
					missionItem.m_btnAddFriend.onClick.AddListener(()=>onClickAddFriend(missionItem));
				}
			}

			updateContentSize();
		}

		/// <summary>
		/// 被呼叫執行更新Item資訊
		/// </summary>
		/// <param name="iItemIdx">item最開始擺到ScrollView裡的位置</param>
		/// <param name="obj">要更新的GameObject</param>
		public void OnupdateItem(int iItemIdx, GameObject obj)
		{
			CRankItem refItem = obj.GetComponent<CRankItem>();

			// Row indices are offset by three. With 10 packets, rows 0 to 6 show packets 3 to 9
			// and row 7 onward is hidden. The index is still stored on hidden rows so that
			// refreshDraw can rebind them later.
			if(iItemIdx < 0 || iItemIdx + 3 >= m_listItemInfo.Count)
			{
				obj.SetActive(false);
				refItem.m_iCurrentItemNo = iItemIdx;
				return;
			}
			else
			{
				obj.SetActive(true);
			}

			WorldRankPacket packet = m_listItemInfo[iItemIdx+3];
			refItem.m_iCurrentItemNo = iItemIdx;
			refItem.m_btnAddFriend.interactable = CFriendsMgr.isIdCanAddFriend(packet.m_sPlayerID);
			refItem.m_sID = packet.m_sPlayerID;

			refItem.SetPlayerID(packet.m_sNickName);
			refItem.ShowRank(packet.m_iRank);
			refItem.ShowScore(packet.m_iScore);
			refItem.ShowPrize(packet.m_iPrize);

			// The default head is set first, so a recycled row does not keep the previous player's
			// avatar when no cached sprite exists.
			refItem.m_btnHead.image.sprite = CPublicUseResource.getDefaultHead();//預設頭像

			//是否有緩存過TopItem頭像

			CRankItemInfo topRankItem = m_listItemInfo[iItemIdx+3].m_Info;
			CFriendInfo friendInfo = new CFriendInfo();
			friendInfo.m_account._sAccount = packet.m_sAccount;
			friendInfo._sID = packet.m_sPlayerID;
			friendInfo._sNickName = packet.m_sNickName;
			refItem.m_friendInfo = friendInfo;

			// First bind of this packet: build its CRankItemInfo, try the picture cache, and store
			// the info in the packet so later binds take the else branch. Packets with an empty
			// player ID get no info and keep the default head.
			if(null == topRankItem)
			{
				if(string.Empty != packet.m_sPlayerID)
				{
					topRankItem = new CRankItemInfo(friendInfo);
					topRankItem.m_spriteHead = getListDataFBSprite(topRankItem.m_friendInfo.m_account._sPictureID);
					m_listItemInfo[iItemIdx+3].m_Info = topRankItem;

					//如果爛排中FB_ID不為空值的話
					if(null == topRankItem.m_spriteHead)
					{
						//找不到FBHead
						topRankItem.m_spriteHead = CPublicUseResource.getDefaultHead();
						//當成有玩家資料,給予預設頭像
						m_listRankItemData.Add(topRankItem);

						//如果該玩家登入類型為FB,抓頭像
						if(topRankItem.m_friendInfo.m_account._bFacebookLogin
							&& !topRankItem.m_bRequestFbHead)
						{
							// The m_bRequestFbHead flag prevents a second download request for the
							// same entry if the row is rebound before the picture arrives.
							topRankItem.m_bRequestFbHead = true;
							//執行當下資料抓取
							topRankItem.m_friendInfo.getHeadDownload();
						}
					}

					refItem.m_btnHead.image.sprite = topRankItem.m_spriteHead;//緩存找到的頭像
					
				}
			}
			else
			{
				// Cached info without a sprite leaves the default head set above.
				if(null != topRankItem.m_spriteHead)
				{
					refItem.m_btnHead.image.sprite = topRankItem.m_spriteHead;//緩存找到的頭像
				}
			}

		}

		/// <summary>
		/// Raises the call back pic download event.
		/// </summary>
		/// <param name="_eFbDataType">_e fb data type.</param>
		/// <param name="_sId">_s identifier.</param>
		/// <param name="_sName">_s name.</param>
		/// <param name="_Sprite">_ sprite.</param>
		/// <param name="sMessage">s message.</param>
		private void onCallBackPicDownload(FbFriendManager.EFbDataType _eFbDataType, string _sId, string _sName, Sprite _Sprite, string sMessage)
		{
			//找出列表中是哪個Item頭像
			int idx = m_listRankItemData.FindIndex(a => a.m_friendInfo.m_account._sPictureID.Equals(_sId));

			// Entries are matched by picture ID. Setting m_sID to that ID lets getListDataFBSprite
			// find the sprite when the same picture ID is looked up for another packet.
			if(idx >= 0)
			{
				//抓到頭像後緩存到FBList中
				m_listRankItemData[idx].m_spriteHead = _Sprite;
				m_listRankItemData[idx].m_sID = _sId;

				refreshDraw(false);
			}
		}

		private Sprite getListDataFBSprite(string _sID)
		{
			Sprite spriteHead = null;
			// Returns null when no cache entry has an m_sID equal to the given picture ID, which
			// OnupdateItem treats as a cache miss.
			int idx = m_listRankItemData.FindIndex(a => a.m_sID.Equals(_sID));

			if(idx >= 0)
			{
				spriteHead = m_listRankItemData[idx].m_spriteHead;
			}

			return spriteHead;
		}

		/// <summary>
		/// 更新ContentSize資訊
		/// </summary>
		void updateContentSize()
		{
			Vector2 sizedelta = _rectTransform.sizeDelta;
			// Height is the item size times the number of rows past the top three. For 10 packets
			// and 80-unit items that is 7 × 80 = 560.
			sizedelta.y = _scrollOptimize._fItemSize * getMaxShowBarItem();
			_rectTransform.sizeDelta = sizedelta;
		}

		int getMaxShowBarItem()
		{
			// Clamped at zero, so a list of three or fewer packets gives a content height of zero.
			return Mathf.Max(m_listItemInfo.Count-3,0);
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		void OnDestroy()
		{
			// Unregisters the picture callback and clears the FbFriendManager game ID list when
			// this list object is destroyed.
			FbFriendManager.getInstance().removeDelegateFriendPictureData(onCallBackPicDownload);
			FbFriendManager.getInstance().ClearFbGameIdList();
		}
	}
}
