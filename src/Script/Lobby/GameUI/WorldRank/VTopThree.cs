/*
 * Fills the three podium slots with the top-three packets of a ranking dataset, and shows
 * placeholder slots where the array or an entry is null. It registers for picture downloads in
 * Awake and unregisters in OnDestroy. Avatar info is cached on each packet's m_Info and in
 * m_listTopItemData, and a finished download updates the matching entry and redraws all three
 * slots. Click listeners on each slot are attached once, guarded by the slot's m_bSetClick flag.
 */
using System;
using UnityEngine;
using Friend;
using Utility;
using Native;
using UnityEngine.UI;
using System.Collections.Generic;
using Lobby;

namespace WorldRanking
{
	public class VTopThree : MonoBehaviour
	{
		/// <summary>
		/// Background sprites, indexed by rank minus one for filled slots and by slot index for
		/// placeholders.
		/// </summary>
		[SerializeField] private Sprite[] m_sprGroupBG;
		[SerializeField] private TopItem[] m_AryTopItem = new TopItem[3];

		public List<CRankItemInfo> m_listTopItemData = new List<CRankItemInfo>();

		/// <summary>
		/// Last array passed to UpdateView. The download callback redraws from it.
		/// </summary>
		private WorldRankPacket[] m_AryTopPacket;

		void Awake()
		{
			//新增Fb頭像刷新
			FbFriendManager.getInstance().AddDelegateFriendPictureData(onCallBackPicDownload);
		}

		public void UpdateView(WorldRankPacket[] _AryTopPacket)
		{
			m_AryTopPacket = _AryTopPacket;

			ClearData();
			ShowTopThree();
		}

		private void ClearData()
		{
			
		}

		/// <summary>
		/// 顯示前三名
		/// </summary>
		private void ShowTopThree()
		{
			if(null != m_AryTopPacket)
			{
				if(m_AryTopPacket.Length > 0)
				{
					// Slots are indexed in step with the packet array, which WorldRankingData
					// sizes to three.
					for(int i = 0; i < m_AryTopPacket.Length; ++i)
					{
						WorldRankPacket oItem = m_AryTopPacket[i];
						if(oItem == null)
						{
							// A null entry means fewer than three ranked players, so this slot
							// gets its position's background and the default head.
							m_AryTopItem[i].SetBG(m_sprGroupBG[i]);
							m_AryTopItem[i].m_btnHead.image.sprite = CPublicUseResource.getDefaultHead();
							m_AryTopItem[i].SetNull();
						}
						else
						{
							m_AryTopItem[i].m_btnHead.interactable = true;
							m_AryTopItem[i].m_btnAddFriend.interactable = CFriendsMgr.isIdCanAddFriend(oItem.m_sPlayerID);
							m_AryTopItem[i].SetPlayerNickName(oItem.m_sNickName);
							m_AryTopItem[i].ShowScore(oItem.m_iScore);
							m_AryTopItem[i].ShowPrize(oItem.m_iPrize);
							// Rank 1 selects m_sprGroupBG[0]. For filled slots the background
							// follows the packet's rank, not the slot index.
							m_AryTopItem[i].SetBG(m_sprGroupBG[oItem.m_iRank-1]);
							m_AryTopItem[i].m_sID = oItem.m_sPlayerID;

							//是否有緩存過TopItem頭像

							CRankItemInfo topRankItem = m_AryTopPacket[i].m_Info;
							CFriendInfo friendInfo = new CFriendInfo();
							friendInfo.m_account._sAccount = oItem.m_sAccount;
							friendInfo._sID = oItem.m_sPlayerID;
							friendInfo._sNickName = oItem.m_sNickName;
							m_AryTopItem[i].m_friendInfo = friendInfo;

							// Same caching as the scroll list: info is built once per packet and
							// stored in m_Info, and the sprite is looked up by picture ID. A miss
							// gets the default head, is added to m_listTopItemData, and triggers
							// at most one download.
							if(null == topRankItem)
							{
								if(string.Empty != oItem.m_sPlayerID)
								{
									topRankItem = new CRankItemInfo(friendInfo);
									topRankItem.m_spriteHead = getListDataFBSprite(topRankItem.m_friendInfo.m_account._sPictureID);
									m_AryTopPacket[i].m_Info = topRankItem;

									//如果爛排中FB_ID不為空值的話
									if(null == topRankItem.m_spriteHead)
									{
										//找不到FBHead
										topRankItem.m_spriteHead = CPublicUseResource.getDefaultHead();
										//當成有玩家資料,給予預設頭像
										m_listTopItemData.Add(topRankItem);

										//如果該玩家登入類型為FB,抓頭像
										if(topRankItem.m_friendInfo.m_account._bFacebookLogin
											&& !topRankItem.m_bRequestFbHead)
										{
											topRankItem.m_bRequestFbHead = true;
											//執行當下資料抓取
											topRankItem.m_friendInfo.getHeadDownload();
										}
									}

									m_AryTopItem[i].m_btnHead.image.sprite = topRankItem.m_spriteHead;//緩存找到的頭像

								}
							}
							else
							{
								if(null != topRankItem.m_spriteHead)
								{
									m_AryTopItem[i].m_btnHead.image.sprite = topRankItem.m_spriteHead;//緩存找到的頭像
								}
							}

							//加入按鈕事件
							if(!m_AryTopItem[i].m_bSetClick)
							{
								// A per-iteration local is captured so each listener acts on its
								// own slot. The shared loop counter would hold its final value by
								// the time a button is clicked.
								TopItem Item = m_AryTopItem[i];

								Item.m_btnHead.onClick.AddListener(()=>onClickHead(Item));
								Item.m_btnAddFriend.onClick.AddListener(()=>onClickAddFriend(Item));

								m_AryTopItem[i].m_bSetClick = true;
							}
						}
					}
				} 
				else
				{
					// An empty array resets all three slots to placeholders, the same as the null
					// case below.
					for(int i = 0; i < m_AryTopItem.Length; ++i)
					{
						m_AryTopItem[i].SetBG(m_sprGroupBG[i]);
						m_AryTopItem[i].m_btnHead.image.sprite = CPublicUseResource.getDefaultHead();
						m_AryTopItem[i].SetNull();
					}
				}
			} 
			else
			{
				for(int i = 0; i < m_AryTopItem.Length; ++i)
				{
					m_AryTopItem[i].SetBG(m_sprGroupBG[i]);
					m_AryTopItem[i].m_btnHead.image.sprite = CPublicUseResource.getDefaultHead();
					m_AryTopItem[i].SetNull();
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
			int idx = m_listTopItemData.FindIndex(a => a.m_friendInfo.m_account._sPictureID.Equals(_sId));

			if(idx >= 0)
			{
				//抓到頭像後緩存到FBList中
				m_listTopItemData[idx].m_spriteHead = _Sprite;
				m_listTopItemData[idx].m_sID = _sId;
				// Redrawing after the sprite is cached makes each packet take the m_Info branch
				// and show the downloaded image.
				ShowTopThree();
			}
		}

		private Sprite getListDataFBSprite(string _sID)
		{
			Sprite spriteHead = null;
			// Looks up by m_sID, which the callback sets to the picture ID, so only finished
			// downloads are found.
			int idx = m_listTopItemData.FindIndex(a => a.m_sID.Equals(_sID));

			if(idx >= 0)
			{
				spriteHead = m_listTopItemData[idx].m_spriteHead;
			}

			return spriteHead;
		}

		/// <summary>
		/// 點擊頭像事件
		/// </summary>
		/// <param name="_Item">_ item.</param>
		private void onClickHead(TopItem _Item)
		{
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			COtherPlayerData.Show(_Item.m_sID, null);
		}

		/// <summary>
		/// 對Item按鈕加朋友
		/// </summary>
		/// <param name="_Item">_ item.</param>
		private void onClickAddFriend(TopItem _Item)
		{
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);

			// Invites the stranger only when the status is TYPE_ASK_PLAYER_INFO, then sends ADD_ME
			// in every case.
			if(CFriendsMgr.getFriendStatus(_Item.m_sID) == E_FRIEND_INFO_TYPE.TYPE_ASK_PLAYER_INFO )
			{
				CFriendsMgr.invitStranger(_Item.m_friendInfo);
			}

			CLobbyPlayerInfoSocialMgr.SendFriendInfo(E_SOCIAL_SEND.ADD_ME ,_Item.m_sID);
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		void OnDestroy()
		{
			FbFriendManager.getInstance().removeDelegateFriendPictureData(onCallBackPicDownload);
			FbFriendManager.getInstance().ClearFbGameIdList();
		}
	}
}
