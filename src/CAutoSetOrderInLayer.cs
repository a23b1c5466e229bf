/*
 * Holds a serialized list of entries that pair a GameObject with a sorting layer and an order
 * inside that layer, plus cached Canvas and Renderer references and a counter array. The
 * SOrderInLayer constructor turns a Unity SortingLayer into the ESortingLayer enum and logs an
 * error when the layer's value has no matching enum member.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CAutoOrderParticle : MonoBehaviour
{
	private enum EOrderObjType
	{
		CANVAS_OF_THIS = 0,
		CANVAS_IN_CHILDREN,
		RANDERER_OF_OBJECT
	}

	public enum ESortingLayer
	{
		defult,								//預設			0
		OUT_OF_LAYER						//超出範圍
	}
	
	[Serializable]
	public struct SOrderInLayer
	{
		public GameObject gameObjSorter;		// 要設定的GameObject，上面必須要有 SpriteRenderer、Canvas	其中的一個
		public ESortingLayer Layer;				// 圖層
		public int	iOrder;						// 於圖層中的順序

        public SOrderInLayer(int _iIndex, GameObject _gameObjSorter, SortingLayer _Layer, int _iOrder)
        {
            gameObjSorter = _gameObjSorter;
            // Layer values below OUT_OF_LAYER (only 0 here) are cast straight to the enum; any
            // value of 1 or more becomes OUT_OF_LAYER and logs an error naming the entry index.
            if (_Layer.value < (int)ESortingLayer.OUT_OF_LAYER)
                Layer = (ESortingLayer)_Layer.value;
            else
            {
                Layer = ESortingLayer.OUT_OF_LAYER;
                Debug.LogError("Element[" + _iIndex +"] : "+_gameObjSorter.name + "'s Layer value is Out of enum ESortingLayer,please Add your new Layer to the enum.");
            }
            
            iOrder = _iOrder;
        }
	}

    [SerializeField]
    private int                       自動調整基準值 = 0;
	//======================================
	//元件資料
	private Canvas[]				m_canvInChildren;				// 要設定 Canvas 給要被渲染的子物件 (要顯示的物件被開關時可利用)
	private Canvas                  m_canvOfThis;					// 要設定 Canvas
	private Renderer[]              m_renderOfObj;					// 要設定 SpriteRenderer 或 MeshRenderer

	//判斷資料
	private int[]                   m_iAryObjCounter;				
	//======================================
	//遊戲物件欄位資料
	[SerializeField]	
	private List<SOrderInLayer>     m_listOrderState = new List<SOrderInLayer>();		
}
