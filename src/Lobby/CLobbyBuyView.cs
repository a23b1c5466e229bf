/*
 * Runs the lobby buy dialog: a set of toggles, each showing its own content panel, and a banner
 * image. The banner rotates through a list built from first-purchase state, coupon status and
 * store items. Awake wires the toggles, selects the first one, builds the banner list and
 * subscribes refreshShowBannerList to the storage center's stored-success event, starting the
 * storage center if needed. Update advances the banner on a frame count and rebuilds the list each
 * time, so coupon or store changes appear on the next rotation.
 */
using System;
using System.Collections.Generic;
using Sound;
using UITools;
using UnityEngine;
using UnityEngine.UI;

namespace Lobby
{
	namespace Buy
	{
		/// <summary>
		///  Lobby Buy 介面
		/// </summary>
		public class CLobbyBuyView : MonoBehaviour
		{
			[SerializeField]private BuyModule[] m_aryBuyModule;

			[SerializeField]private Image m_imageBG_Frame;

			[SerializeField]
			private Sprite[] m_arySpriteFrame;

			/// <summary>
			/// Banner 最後會跑到的那一個，放要顯示的順序
			/// 依序 
			/// 黃金超值
			/// 首購優惠超值
			/// 鑽石蝦幣
			/// 優惠券
			/// </summary>
		    [SerializeField]
		    private Sprite[] m_arySpriteBanner;
            [SerializeField]
            private Image m_imageBanner;

			/// <summary>
			/// False while Awake sets up the toggles, so the initial isOn changes reach
			/// onToggleValueChangeed without playing a click sound.
			/// </summary>
			private bool m_bEnableSound;


			/// <summary>
			/// Counts frames, not time, so the banner's rotation rate follows the frame rate.
			/// </summary>
			private int m_iTimeCount;
			private int m_iBannerIndex;

		    private List<Sprite> m_listSpriteBanner = new List<Sprite>();

		    private IDialog m_DlgInfo = null;
			public IDialog _DlgInfo
			{
				get{ return m_DlgInfo; }
				set{ m_DlgInfo = value; }
			}

		    private void Awake()
		    {
		        for (int i = 0; i < m_aryBuyModule.Length; i++)
		        {
		            // Copied to a local so that each listener captures its own module rather than
		            // the loop index.
		            BuyModule module = m_aryBuyModule[i];
		            m_aryBuyModule[i].m_toggle.onValueChanged.AddListener(b => onToggleValueChangeed(b, module));
		            if (i == 0)
		            {
		                m_aryBuyModule[i].m_toggle.isOn = true;
		            }
		            else
		            {
		                m_aryBuyModule[i].m_toggle.isOn = false;
		            }
		        }
		        m_bEnableSound = true;
		        refreshShowBannerList();
                // The list always has at least one entry (slot 0 or slot 1), so index 0 exists.
                m_imageBanner.sprite = m_listSpriteBanner[0];

		        IAP.CStorageCenter.getInstance.AddDeleteEventStoredSuccessAckToUI(refreshShowBannerList);
		        if (IAP.CStorageCenter.isInitOk() == false)
		        {
		            IAP.CStorageCenter.getInstance.init();
		        }
		    }

			private void Update()
			{
			    runNextBanner();
			}

		    private void runNextBanner()
		    {
		        m_iTimeCount++;
		        // Advances every 151 frames, about 2.5 seconds at 60 fps. The index wraps to 0
		        // before it is used, which also covers a list that has shrunk since the last
		        // rebuild.
		        if (m_iTimeCount > 150)
		        {
		            m_iTimeCount = 0;
		            ++m_iBannerIndex;
                    if (m_iBannerIndex >= m_listSpriteBanner.Count)
                    {
                        m_iBannerIndex = 0;
                    }
                    if (null != m_listSpriteBanner[m_iBannerIndex])
                    {
                        Sprite sprite = m_listSpriteBanner[m_iBannerIndex];
                        if (null != sprite)
                        {
                            m_imageBanner.sprite = m_listSpriteBanner[m_iBannerIndex];
                            refreshShowBannerList();
                        }
                    }
		        }
		    }


            /// <summary>
            /// 是否還有首購優惠獎掹
            /// </summary>
            /// <returns></returns>
		    private bool isFristStoredPrize()
		    {
                // Once a stored purchase has succeeded, the first-purchase banner is not offered,
                // whatever the bonus amounts.
                if (CGameMgr._instacne._playerMgr._bStoredSuccess)
		            return false;
		        if (CGameMgr._instacne._playerMgr._iFirstStoredMoney > 0)
		            return true;
                if (CGameMgr._instacne._playerMgr._iFirstStoredDiamond > 0)
                    return true;
		        return false;
		    }

            /// <summary>
            /// 決定要秀皮的要在otherItem page 上看
            /// </summary>
		    public void refreshShowBannerList()
		    {
                m_listSpriteBanner.Clear();
                // Slots follow the order in the m_arySpriteBanner summary. Slot 1 replaces slot 0
                // while a first-purchase bonus remains, and slot 3 is added for any coupon status
                // other than NOTHING.
                if(isFristStoredPrize())
                    m_listSpriteBanner.Add(m_arySpriteBanner[1]);
                else
		            m_listSpriteBanner.Add(m_arySpriteBanner[0]);

                //有兌換券
		        if (CCouponMgr._instance.m_eStatus != CCouponMgr.E_STATUS.NOTHING)
		        {
		            Sprite spr = m_arySpriteBanner[3];
		            if (spr != null)
		            {
		                m_listSpriteBanner.Add(m_arySpriteBanner[3]);
		            }
		        }

                //add CStoreShowItemList  other item 顯示的東西
		        List<string> listName = CStoreShowItemList._instance.getListStoreBannerName();
		        for (int i = 0; i < listName.Count; i++)
		        {
		            // Matches sprites to store banner names by asset name and takes the first
		            // match per name. Sprites already added are skipped.
		            for (int j = 0; j < m_arySpriteBanner.Length; j++)
		            {
		                if (m_arySpriteBanner[j].name == listName[i])
		                {
		                    if (!m_listSpriteBanner.Contains(m_arySpriteBanner[j]))
		                    {
		                        m_listSpriteBanner.Add(m_arySpriteBanner[j]);
		                    }
		                    break;
		                }
		            }
		        }
		    }

		    private void OnDestroy()
		    {
		        IAP.CStorageCenter.getInstance.removeEventStoredSuccessAckToUI(refreshShowBannerList);
		    }

		    private void onToggleValueChangeed(bool bStatus, BuyModule module)
			{
				// The click sound plays only when the new toggle state differs from the panel's
				// current active state and sounds are enabled.
				if ( bStatus != module.m_goBuyModule.activeSelf )
				{
					if ( m_bEnableSound )
					{
						CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_PAG);
					}
				}


				module.m_goBuyModule.SetActive( bStatus );

				// The first module's toggle, compared by name, selects frame 0, and any other
				// toggle that turns on selects frame 1. Turning a toggle off leaves the frame
				// unchanged.
				if ( bStatus && module.m_toggle.name == m_aryBuyModule[0].m_toggle.name )
				{
					m_imageBG_Frame.sprite = m_arySpriteFrame[0];
				}
				else if(bStatus)
				{
					m_imageBG_Frame.sprite = m_arySpriteFrame[1];
				}
			}

			/// <summary>
			/// Editor context-menu test: sets the player's server store list to 1, 2, 3, 7, 8, 9
			/// and shows the special-offer tip.
			/// </summary>
			[ContextMenu("測試server送商品")]
			private void testServerSendItem()
			{
				List<byte> listByte = new List<byte>();
				for (int i = 0; i < 3; i++)
				{
					listByte.Add((byte)(1+i));
				}
				for (int i = 0; i < 3; i++)
				{
					listByte.Add((byte)(7 + i));
				}
				CGameMgr._instacne._playerMgr._listStoreShowFormServer = listByte;
				CLobbyBuyDialogView.showNewSpecialOfferTip();
			}

			[ContextMenu("測試server關閉商品")]
			private void testServerCloseItem()
			{
				// Editor test that replaces the server store list with an empty one and refreshes
				// the tip.
				CGameMgr._instacne._playerMgr._listStoreShowFormServer = new List<byte>() ;
				CLobbyBuyDialogView.showNewSpecialOfferTip();
			}


			/// <summary>
			/// Serializable so that each toggle and its panel can be paired in the Inspector.
			/// </summary>
			[Serializable]
			private struct BuyModule
			{
				public Toggle m_toggle;
				public GameObject m_goBuyModule;
			}
		}
	}
}
