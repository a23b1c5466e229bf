/*
 * Serializes a list of entries that each pair a GameObject with the Material array to put on its
 * renderer, along with one material to search for and a replacement array. MeshRenderer references
 * and a counter are cached for that work. The SMat constructor only stores the GameObject and the
 * array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CSetMat : MonoBehaviour
{


    //取代的Mat
    [Serializable]
	public struct SMat
	{
		public GameObject       gameObjRenderer;		// 要設定的GameObject，上面必須要有 WdRenderer	其中的一個
		public Material[]		mats;					// 於元件上被改變的材質球

        public SMat(int _iIndex, GameObject _gameObjSorter, Material[] _Mats)
        {
            gameObjRenderer = _gameObjSorter;
            mats = _Mats;
        }
	}

    //尋找並取代資料
    [SerializeField]
    private Material               自動尋找材質球;
    [SerializeField]
    private Material[]             自動取代材質球;
	//======================================
	//元件資料
	private MeshRenderer[]          m_renderOfObj;					// 要設定 SpriteRenderer 或 MeshRenderer

	//判斷資料
	private int                     m_iObjCounter;					// 為於渲染之

	//======================================
	//遊戲物件欄位資料
	[SerializeField]	
	private List<SMat>              m_listOrderState = new List<SMat>();		// 遊戲的 物件欄位
}
