/*
 * Contract for a gift box view: clicked index, score setters and registration of a gift-click
 * delegate.
 */
using System.Collections.Generic;

public interface IFestivalGiftBoxView {
	int _iClickIndex {
		get;
	}
	void setSelectGiftScore(uint iScore);
	void setBlackGiftScore(List<uint> listScore);
	void AddDelegateClickGiftEvent(CAbstractGiftBoxView.DelegateClickGift _event);
}
