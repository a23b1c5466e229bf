public interface IFestivalGiftOpen {
	void AddDelegateAniEndCall(CAbstractGiftOpenView.Delegate_AniEnd _event);
	void setPlay(int index);
	void setObjectActive(bool b);
}
