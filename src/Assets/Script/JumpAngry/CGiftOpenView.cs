/*
 * Abstract gift-open effect component that plays by index, toggles visibility and reports
 * animation end.
 */
using UnityEngine;

public abstract class CAbstractGiftOpenView : MonoBehaviour, IFestivalGiftOpen {
	public delegate void Delegate_AniEnd();
	public abstract void AddDelegateAniEndCall(Delegate_AniEnd _event);
	public abstract void setPlay(int index);
	public abstract void setObjectActive(bool b);
}
