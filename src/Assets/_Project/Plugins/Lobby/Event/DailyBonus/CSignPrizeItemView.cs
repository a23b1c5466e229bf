/**
	@brief 簽到獎勵項目介面。
*/
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UITools;

namespace Lobby
{
	/// <summary>
	/// One daily reward slot. It shows its reward amount and a mark stamp, which can appear
	/// instantly or animate in. The animated path ends by showing a mask and raising an event.
	/// </summary>
	public class CSignPrizeItemView : MonoBehaviour
	{
		#region 變數宣告
		public delegate void Delegate_EndMarkOnAni();
		/// <summary>
		/// Raised when the mark-on tween sequence completes, after the mask is shown.
		/// </summary>
		private Delegate_EndMarkOnAni m_eventEndMarkOnAni;

		[SerializeField]
		private Image m_mask;
		[SerializeField]
		private Image m_markOn;
		[SerializeField]
		private UIModifiedCharGenerator m_charGenerator;
		/// <summary>
		/// Kept so OnDestroy can kill a sequence that is still running.
		/// </summary>
		private Sequence m_sequenceTween;
		#endregion // 變數宣告
		void Awake ()
		{
			reset ();
		}
		void OnDestroy ()
		{
			removePlayTween ();
		}
		#region 公用函式
		public void setItemRewardItem (UIRewardBox.SRewardItem rewardItem)
		{
			m_charGenerator.gameObject.SetActive (true);
			string strScore;
			if (rewardItem.m_eRewardType == UIRewardBox.ERewardType.WORLD_MONEY) {
				// Only money gets the "$" prefix, so 1000 becomes "$1,000"; other types show just
				// "1,000".
				strScore = "$" + rewardItem.m_uintRewardValue.ToString ("n0");
			} else {
				strScore = rewardItem.m_uintRewardValue.ToString ("n0");
			}
			m_charGenerator.ShowWords (strScore);
		}

		public void setMarkOn ()
		{
			// Shows the mark immediately, with no tween, mask or event, unlike playMarkOnAni.
			m_markOn.gameObject.SetActive (true);
		}

		public void CloseMarkOn ()
		{
			m_markOn.gameObject.SetActive (false);
		}

		public void playMarkOnAni ()
		{
			playSequenceTweenMarkOn ();
		}
		#endregion
		#region 私有函式
		private void playSequenceTweenMarkOn ()
		{
			m_markOn.gameObject.SetActive (true);
			// The resting position is captured before the mark is moved, so the tween can return
			// it there.
			Vector3 vecInitPostion = m_markOn.rectTransform.localPosition;
			// Requires a Canvas among the parents; without one, parentCanvas is null and the next
			// lines throw.
			Canvas parentCanvas = gameObject.GetComponentInParent< Canvas > ();
			// The mark starts at 200 times its size over the canvas position. Two joined tweens
			// then shrink it to scale 1 and slide it back over the same 0.2 seconds.
			m_markOn.rectTransform.localScale = new Vector3 (200f, 200f);
			m_markOn.rectTransform.localPosition = m_markOn.transform.InverseTransformPoint (parentCanvas.transform.position);

			m_sequenceTween = DOTween.Sequence ();
			m_sequenceTween.Append (m_markOn.transform.DOScale (1f, 0.2f));
			m_sequenceTween.Join (m_markOn.transform.DOLocalMove (vecInitPostion, 0.2f));
			// Runs only after both joined tweens have finished.
			m_sequenceTween.AppendCallback (onOpenMarkOnPlayEnd);
		}
		// 移除所有補間動畫。
		private void removePlayTween ()
		{
			if (m_sequenceTween != null) {
				// Passing false kills the sequence without completing it, so onOpenMarkOnPlayEnd
				// and the event do not fire.
				m_sequenceTween.Kill (false);
			}
		}
		#endregion
		#region 介面函數。
		/// <summary>
		/// 顯示遮罩。
		/// </summary>
		public void setMaskOn ()
		{
			m_mask.gameObject.SetActive (true);
		}

		/// <summary>
		/// 關閉遮罩。
		/// </summary>
		private void CloseMask ()
		{
			m_mask.gameObject.SetActive (false);
		}

		/// <summary>
		/// 重置。
		/// </summary>
		private void reset ()
		{
			CloseMarkOn ();
			CloseMask ();
			m_charGenerator.gameObject.SetActive (false);
		}
		#endregion

		#region 事件
		private void onSendEvent ()
		{
			if (m_eventEndMarkOnAni != null) {
				m_eventEndMarkOnAni ();
			}
		}
		private void onOpenMarkOnPlayEnd ()
		{
			setMaskOn ();
			onSendEvent ();
		}
		#endregion
		/// <summary>
		/// 加訂獎項Mark on 動畫結束事件。
		/// </summary>
		/// <param name="_event">Event.</param>
		public void AddEventEndMarkOnAni (Delegate_EndMarkOnAni _event)
		{
			// Remove-then-add keeps a single subscription per handler.
			m_eventEndMarkOnAni -= _event;
			m_eventEndMarkOnAni += _event;
		}
	}
}
