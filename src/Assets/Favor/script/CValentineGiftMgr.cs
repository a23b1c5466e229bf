/*
 * Builds three gift boxes from a prefab in a row and reports which one the player picks. A click
 * disables every box button, records the clicked index in _iClickIndex and fires the registered
 * click delegate with this manager's object. Later calls use that index: the picked box shows the
 * selected score, and each other box takes a score from the given list as a dark box.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class CValentineGiftMgr : CAbstractGiftBoxView 
{
	[SerializeField]
	private GameObject m_prefGiftBox;

	private CAbstractGiftBoxView.DelegateClickGift m_onEventClickGift;

	private CValentineGiftBox[] m_aryGiftBox = new CValentineGiftBox[3];

	private void Awake()
	{
		for (int i = 0; i < 3; i++) 
		{
			m_aryGiftBox[i] = GameObject.Instantiate (m_prefGiftBox, transform).GetComponent<CValentineGiftBox>();
			// Places the boxes at x = -366, 0 and 366.
			m_aryGiftBox[i].transform.localPosition = new Vector3( -366 + i * 366 , 0, 0);
			m_aryGiftBox[i].transform.localScale = Vector3.one;
			m_aryGiftBox[i].gameObject.name = "giftBox" + (i+1);
		}

		// Each listener passes its own box's object so onClicnButton can match it back to an
		// index.
		m_aryGiftBox[0].m_btnClick.onClick.AddListener(()=>onClicnButton( m_aryGiftBox[0].gameObject));
		m_aryGiftBox[1].m_btnClick.onClick.AddListener(()=>onClicnButton( m_aryGiftBox[1].gameObject));
		m_aryGiftBox[2].m_btnClick.onClick.AddListener(()=>onClicnButton( m_aryGiftBox[2].gameObject));
	}

	private void onClicnButton(GameObject obj )
	{
		for (int i = 0; i < m_aryGiftBox.Length ; i++) 
		{
			m_aryGiftBox[i].m_btnClick.interactable = false;
			if( obj  == m_aryGiftBox[i].gameObject )
			{
				_iClickIndex = i;
			}
		}
		if( m_onEventClickGift != null )
		{
			m_onEventClickGift( this.gameObject );
		}
	}

	public override 	void setSelectGiftScore( uint iScore )
	{
		m_aryGiftBox [ _iClickIndex ].setSelectGiftScore ( iScore );
	}
	public override 	void setBlackGiftScore(List<uint> listScore)
	{
		for (int i = 0; i < m_aryGiftBox.Length; i++) 
		{
			if (_iClickIndex != i) 
			{
				// Takes scores from the front of the caller's list and removes them, so the list
				// needs one entry per unpicked box (two); an empty list throws here.
				uint iScore = listScore [0];
				listScore.RemoveAt (0);
				m_aryGiftBox [i].setBlackGiftScore (iScore);
			}
		}
	}
	public override 	Transform getSelectTransform()
	{
		return m_aryGiftBox[_iClickIndex].transform;
	}
	public override 	void AddDelegateClickGiftEvent( DelegateClickGift  _event )
	{
		// Removing first keeps a repeated registration of the same handler from firing twice.
		m_onEventClickGift -= _event;
		m_onEventClickGift += _event;
	}

}
