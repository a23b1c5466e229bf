using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UITools;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// [Using wizard] 
/// <BR> (1) item's parent size: (X,Y) => (height , width) : The parent's size must set in "same as" contentSize
/// <BR> (2) create a new content obj
/// <BR> (3) create a new item obj : add class <like UIScrollOptimize_TestItem> , the objects in the class must bee nullabled
/// <BR> (4) attach UIScrollOptimize.cs , CScrollGameSelectMgr.cs to content obj , attach the item obj to UIScrollOptimize_.prefab
/// <BR> (5) unactive the content obj, adjust the items's amount in UIScrollOptimize_TestItem.cs
/// <BR> (6) setup the init item's script :  director to onUpdateItem(int iIndex, GameObject obj)
/// <BR> (7) make sure the objects in UIScrollOptimize_TestItem.cs updated when onUpdateItem
/// <BR> (8) active the content obj 


namespace Lobby
{
	[RequireComponent(typeof(UIScrollOptimize))]
	public class CScrollGameSelectMgr : MonoBehaviour, IUIScrollSetup
	{
		static CScrollGameSelectMgr m_testGameSelect = null;
		private UIScrollOptimize m_scrollOptimize;
		UIScrollOptimize _scrollOptimize
		{
			get{
				if(m_scrollOptimize == null)
				{
					m_scrollOptimize = GetComponent<UIScrollOptimize>();
				}
				return m_scrollOptimize;
			}
		}

		private RectTransform m_rectTransform;
		RectTransform _rectTransform
		{
			get{
				if(null == m_rectTransform)
				{
					m_rectTransform = gameObject.GetComponent<RectTransform>();
				}
				return m_rectTransform;
			}
		}

		public class CGameSelectItemInfo
		{
			public int m_iGameNO;
			public int m_iServerNO;
			public string m_sMachinName;

			public bool m_bServerOpen;
		}

		public List<CGameSelectItemInfo> m_listData = new List<CGameSelectItemInfo>();

		void Awake()
		{
			m_testGameSelect = this;
			_scrollOptimize.onUpdateItem.AddListener(OnupdateItem);

			foreach(var item in CGameDataMgr.getGameMachine())
			{
				CGameSelectItemInfo itemInfo = new CGameSelectItemInfo();
				itemInfo.m_iGameNO		= item.Key;
				itemInfo.m_iServerNO	= item.Value._iServiceNo;
				itemInfo.m_sMachinName	= item.Value._sMachineName;
				m_listData.Add(itemInfo);
			}

			refreshDraw();
		}

		void OnDestroy()
		{
			m_testGameSelect = null;
		}

		public void OnPostSetupItems()
		{
			int iBarIdx = 0;
			foreach(RectTransform item in _scrollOptimize.m_listItem)
			{
				if(int.TryParse(item.gameObject.name, out iBarIdx))
				{
					CGameSelectUnitGroup gameUnitGroup = item.GetComponent<CGameSelectUnitGroup>();
					gameUnitGroup.m_iCurrentBarIdx = iBarIdx;
					for(int i = 0, count = gameUnitGroup.m_aryItem.Length; i < count; ++i)
					{
						var obj = gameUnitGroup.m_aryItem[i];
						var tempBtnx = obj.GetComponent<Button>();
						tempBtnx.onClick.AddListener(()=> {onBtnClickSelectGame(obj);});
					}
					OnupdateItem(iBarIdx, gameUnitGroup.gameObject);
				}
			}
		}

		public void OnupdateItem(int iBarIdx, GameObject obj)
		{
			CGameSelectUnitGroup item = obj.GetComponent<CGameSelectUnitGroup>();
			item.m_iCurrentBarIdx = iBarIdx;
			int iMaxItem = item.m_aryItem.Length;
			if(iBarIdx < 0 || iBarIdx >= getMaxShowBarItem())
			{
				item.gameObject.SetActive(false);
				return;
			}
			item.gameObject.SetActive(true);

			for(int i = 0; i < iMaxItem; ++i)
			{
				int index = iBarIdx * iMaxItem + i;
				if(index >= m_listData.Count)
				{
					item.m_aryItem[i].gameObject.SetActive(false);
					continue;
				}
				item.m_aryItem[i].gameObject.SetActive(true);
				item.m_aryItem[i].GetComponentInChildren<Text>().text = "Game" + m_listData[index].m_iGameNO.ToString("000") + "\n"
					+ CGameDataMgr.getGameNoToStringGameServiceNo ( m_listData[index].m_iGameNO ) + "\n"
					+ "[" + m_listData[index].m_sMachinName + "]";
				item.m_aryItem[i].GetComponent<Button>().interactable = m_listData[index].m_bServerOpen;
			}
		}

		void onBtnClickSelectGame(GameObject obj)
		{
			string sGameNO = obj.GetComponentInChildren<Text>().text;
			string[] splitStr = sGameNO.Split('\n');
			int iGameNO = int.Parse(splitStr[0].Remove(0, 4));
			Lobby.m_lobby.onClickEnterGameStandAlone(iGameNO);
		}

		public static void setGameServiceStatus(bool bOpen, int iGameService)
		{
			if(null == m_testGameSelect)
				return;

			foreach(var item in m_testGameSelect.m_listData)
			{
				if(item.m_iServerNO == iGameService)
				{
					item.m_bServerOpen = bOpen;
				}
			}

			m_testGameSelect.refreshDraw();
		}

		private void updateContentSize()
		{
			Vector2 v2Size = _rectTransform.sizeDelta;
			v2Size.x = (_scrollOptimize._fItemSize) * getMaxShowBarItem();
			_rectTransform.sizeDelta = v2Size;
		}
		private int getMaxShowBarItem()
		{
			int iMaxBarItem = (m_listData.Count / 3);
			if(m_listData.Count % 3 != 0)
			{
				iMaxBarItem++;
			}
			return iMaxBarItem;
		}

		public void refreshDraw()
		{
			updateContentSize();
			foreach(var item in _scrollOptimize.m_listItem)
			{
				CGameSelectUnitGroup requireGroup = item.GetComponent<CGameSelectUnitGroup>();
				OnupdateItem(requireGroup.m_iCurrentBarIdx, requireGroup.gameObject);
			}
		}
	}
}
