/*
 * Base for gift box views. _iClickIndex holds the picked box's index and stays 0 until something
 * sets it.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CAbstractGiftBoxView : MonoBehaviour, IFestivalGiftBoxView {
	public delegate void DelegateClickGift(GameObject obj);
	public int _iClickIndex {
		get;
		set;
	}
	public abstract void setSelectGiftScore(uint iScore);
	public abstract void setBlackGiftScore(List<uint> listScore);

	public abstract Transform getSelectTransform();
	public abstract void AddDelegateClickGiftEvent(DelegateClickGift _event);
}
