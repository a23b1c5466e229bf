/**
	@brief 簽到神秘盒子介面。
*/
using UnityEngine;
using UnityEngine.UI;
using UITools;

namespace Lobby
{
	/// <summary>
	/// Drives the daily sign-in mystery box. Three box animation objects are shown one at a time.
	/// The open animation then reveals a prize background and the amount of the stored reward.
	/// </summary>
	public class CSignMyseryBoxView : MonoBehaviour
	{
		#region 變數宣告
		// 以下委派事件。
		public delegate void Delegate_OnAniEnd();
		/// <summary>
		/// Invoked after the box-in animation ends (once the view has switched to standby) and
		/// again after the open animation ends.
		/// </summary>
		private Delegate_OnAniEnd m_eventAniEnd;

		[SerializeField]
		private GameObject m_day5TipEffect;
		[SerializeField]
		private GameObject m_tapToOpen;
		[SerializeField]
		private GameObject m_boxIn;
		[SerializeField]
		private GameObject m_boxStandby;
		[SerializeField]
		private GameObject m_boxOpen;
		[SerializeField]
		private Image m_imagePrizeBg;
		[SerializeField]
		private UIModifiedCharGenerator[] m_aryCharGenerator;
		// [0] : 金額 s, [1] : 鑽石 r, [2] : Easy 彩卷 l。
		[SerializeField]
		private Sprite[] m_arySpritePrizeKind;

		/// <summary>
		/// Defaults to WORLD_MONEY with value 0 until setRewardItem is called; the prize handlers
		/// read it during the open animation, so set it before playing BOX_OPEN.
		/// </summary>
		private UIRewardBox.SRewardItem m_rewardItem;

		// 盒子動畫類別。
		public enum E_BOX : int
		{
			BOX_IN = 0,
			BOX_STANDBY,
			BOX_OPEN,
		};
		#endregion
		#region 初始函式。
		void Awake ()
		{
			init ();
		}
		private void init ()
		{
			m_rewardItem = new UIRewardBox.SRewardItem (UIRewardBox.ERewardType.WORLD_MONEY, 0);
			// Box-in registers a single handler with null as the second; box-open registers both
			// the prize reveal and the end handler, and AnimationEndCallBack decides when each
			// runs.
			m_boxIn.gameObject.GetComponent< AnimationEndCallBack > ().setEndCallBack (onBoxInAniEnd, null);
			m_boxOpen.gameObject.GetComponent< AnimationEndCallBack > ().setEndCallBack (onWaitShowPrizeContent, onBoxOpenAniEnd);
			// Hides every part, so nothing shows until setMyeryBoxAni is called.
			reset ();
		}
		#endregion
		#region 私有函式。
		private void closeAllMeryBoxAni ()
		{
			m_boxIn.gameObject.SetActive (false);
			m_boxStandby.gameObject.SetActive (false);
			m_boxOpen.gameObject.SetActive (false);
		}
		private void closeAllCharGenertor ()
		{
			for (int i = 0; i < m_aryCharGenerator.Length; i++) {
				m_aryCharGenerator [i].gameObject.SetActive (false);
			}
		}

		private void openPrizeBg ()
		{
			m_imagePrizeBg.gameObject.SetActive (true);
			m_imagePrizeBg.sprite = m_arySpritePrizeKind [_getPrizeKindToSpriteIndex];
			m_imagePrizeBg.SetNativeSize ();
		}

		/// <summary>
		/// Maps WORLD_MONEY to 0, DIAMOND to 1 and LOTTERY_TICKET to 2; any other type falls back
		/// to 0. For example, a DIAMOND reward selects the second sprite and the second char
		/// generator.
		/// </summary>
		private int _getPrizeKindToSpriteIndex {
			get {
				int index = 0;
				if (m_rewardItem.m_eRewardType == UIRewardBox.ERewardType.WORLD_MONEY) {
					index = 0;
				} else if (m_rewardItem.m_eRewardType == UIRewardBox.ERewardType.DIAMOND) {
					index = 1;
				}
				if (m_rewardItem.m_eRewardType == UIRewardBox.ERewardType.LOTTERY_TICKET) {
					index = 2;
				}
				return index;
			}
		}

		private void showPrizeValue ()
		{
			closeAllCharGenertor ();
			m_aryCharGenerator [_getPrizeKindToSpriteIndex].gameObject.SetActive (true);
			// "n0" gives group separators and no decimals, so 12500 shows as "12,500" under a
			// culture that uses commas.
			m_aryCharGenerator [_getPrizeKindToSpriteIndex].ShowWords (m_rewardItem.m_uintRewardValue.ToString ("n0"));
		}
		#endregion
		#region 動畫事件
		private void onBoxInAniEnd ()
		{
			setMyeryBoxAni (E_BOX.BOX_STANDBY);
			onAniPlayEndAndSendEvent ();
		}
		private void onWaitShowPrizeContent ()
		{
			openPrizeBg ();
			showPrizeValue ();
		}
		private void onBoxOpenAniEnd ()
		{
			// Only the box objects are hidden here; the prize background and value stay visible.
			closeAllMeryBoxAni ();
			onAniPlayEndAndSendEvent ();
		}
		private void onAniPlayEndAndSendEvent ()
		{
			if (m_eventAniEnd != null) {
				m_eventAniEnd ();
			}
		}
		#endregion
		#region 公用函式
		private void reset ()
		{
			closeDay5TipEffect ();
			closeAllMeryBoxAni ();
			closeAllCharGenertor ();
			m_imagePrizeBg.gameObject.SetActive (false);
			m_tapToOpen.gameObject.SetActive (false);
		}

		public void openDay5TipEffect ()
		{
			m_day5TipEffect.gameObject.SetActive (true);
		}

		public void closeDay5TipEffect ()
		{
			m_day5TipEffect.gameObject.SetActive (false);
		}

		public void setMyeryBoxAni (E_BOX eBoxType)
		{
			// Clearing first leaves exactly one box object active after the call. BOX_STANDBY does
			// not touch m_tapToOpen, so it stays as BOX_IN left it.
			closeAllMeryBoxAni ();
			if (eBoxType == E_BOX.BOX_IN) {
				m_tapToOpen.gameObject.SetActive (true);
				m_boxIn.gameObject.SetActive (true);
			} else if (eBoxType == E_BOX.BOX_STANDBY) {
				m_boxStandby.gameObject.SetActive (true);
			} else if (eBoxType == E_BOX.BOX_OPEN) {
				m_tapToOpen.gameObject.SetActive (false);
				m_boxOpen.gameObject.SetActive (true);
			}
		}

		public void setRewardItem (UIRewardBox.SRewardItem rewardItem)
		{
			m_rewardItem = rewardItem;
		}
		public void addDelegateAniPlayEnd (Delegate_OnAniEnd _event)
		{
			// Removing before adding keeps at most one subscription per handler, so registering
			// the same method twice does not make it fire twice.
			m_eventAniEnd -= _event;
			m_eventAniEnd += _event;
		}

		public Transform getTransFormBigPrizeKindBg ()
		{
			return m_imagePrizeBg.transform;
		}
		#endregion
	}
}
