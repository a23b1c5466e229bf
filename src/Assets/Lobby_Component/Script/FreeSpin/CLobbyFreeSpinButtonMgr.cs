/*
 * Runs the free-spin button on the lobby toolbar. It shows either the number of free spins or a
 * countdown, depending on CLobbyFreeSpinMgr's mode. Once a second it redraws the countdown, and
 * when the countdown ends it asks the manager once for new data. refreshUI and doDestory reach the
 * single live instance through a static field that Awake sets.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;

namespace Lobby.FreeSpin
{
	/// <summary>
	/// 工具列上的免費旋轉入口：有免費旋轉時顯示次數，沒有時顯示下次的倒數(倒數結束向 server 詢問新資料)，點擊開啟免費旋轉視窗
	/// </summary>
	public class CLobbyFreeSpinButtonMgr : MonoBehaviour
	{
		[SerializeField]
		private Button m_Btn;
		[SerializeField]
		private GameObject m_goFreeSpin;
		[SerializeField]
		private UIModifiedCharGenerator m_charFreeSpin;
		[SerializeField]
		private GameObject m_goCountdown;
		[SerializeField]
		private UIModifiedCharGenerator m_charCountdown;

		public static CLobbyFreeSpinButtonMgr m_freeSpinBtnMgr = null;

		private float m_fDeltaTime = 0.0f;
		private bool m_bAskedNewData = false;

		private void Awake()
		{
			m_freeSpinBtnMgr = this;
		}

		private void Start()
		{
			m_Btn.onClick.AddListener(OnBtnClick);
			refresh();
		}

		private void Update()
		{
			m_fDeltaTime += Time.deltaTime;
			// The timer advances once a second; subtracting 1 keeps the leftover fraction so the
			// ticks don't drift.
			if (m_fDeltaTime < 1.0f)
				return;

			m_fDeltaTime -= 1.0f;
			CLobbyFreeSpinMgr freeSpinMgr = CLobbyFreeSpinMgr._instaince;
			if (freeSpinMgr._eType != CLobbyFreeSpinMgr.E_FREE_SPIN_MODE.WIAT_FREE_SPIN_COUNDOWN)
				return;

			m_charCountdown.ShowWords(freeSpinMgr.m_countdownSec.getSecToStrHMS());
			// The flag makes sure only one request goes out after the countdown ends; refresh
			// clears it again.
			if (freeSpinMgr.m_countdownSec.isCountdownEnd && !m_bAskedNewData)
			{
				m_bAskedNewData = true;
				freeSpinMgr.sendAskNewFreeSpinData();
			}
		}

		private void refresh()
		{
			CLobbyFreeSpinMgr freeSpinMgr = CLobbyFreeSpinMgr._instaince;
			bool bFreeSpin = freeSpinMgr._eType == CLobbyFreeSpinMgr.E_FREE_SPIN_MODE.GET_FREE_SPIN;

			// A refresh, called through refreshUI, allows the next countdown end to send its own
			// request.
			m_bAskedNewData = false;
			m_goFreeSpin.SetActive(bFreeSpin);
			m_goCountdown.SetActive(!bFreeSpin);
			m_charFreeSpin.ShowWords(freeSpinMgr._byteFreeSpin.ToString());
			m_charCountdown.ShowWords(freeSpinMgr.m_countdownSec.getSecToStrHMS());
		}

		private void OnBtnClick()
		{
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_FUNCTION);
			CLobbyFreeSpinMgr._instaince.openFreeSpinBanner();
		}

		public static void refreshUI()
		{
			if (m_freeSpinBtnMgr != null)
				m_freeSpinBtnMgr.refresh();
		}

		public static void doDestory()
		{
			if (m_freeSpinBtnMgr != null)
			{
				// Removes the button from the toolbar's scroll list before the static reference is
				// dropped.
				CGameMgr._instacne.UIMgr.m_gameToolbar.removeEnhanceScrollItem(m_freeSpinBtnMgr.gameObject);
				m_freeSpinBtnMgr = null;
			}
		}

		private void OnDestroy()
		{
			m_freeSpinBtnMgr = null;
		}
	}
}
