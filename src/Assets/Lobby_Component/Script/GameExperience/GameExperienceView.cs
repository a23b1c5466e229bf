/*
 * Shows the game-experience banner dialog and tracks it in a static field like the other lobby
 * dialogs. openGameExperienceView stores the play callback statically and opens the dialog only
 * when none exists; otherwise it just cancels the loading overlay. Play shows loading, and if a
 * callback is set, disables the button and invokes the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Lobby.GameExperience
{
	public class GameExperienceView : MonoBehaviour
	{
		[SerializeField]
		private Button m_btnPlayNow;
		[SerializeField]
		private CGenerallyDialogView m_dialogView;
		private static UnityAction m_OnPlayNowClick;

		private static GameExperienceView m_GameExperienceView = null;

		private void Awake()
		{
			m_GameExperienceView = this;
			if (null == m_dialogView)
			{
				m_dialogView = GetComponent<CGenerallyDialogView>();
			}
			GameExperienceMgr._instaince.revGameExperienceButtonPrefab();
			m_btnPlayNow.onClick.AddListener(onClickPlay);
		}

		private void Start()
		{
			m_dialogView.startShowDialog(null);
		}

		private void onClickPlay()
		{
			UILoading.Show(0);

			if ( m_OnPlayNowClick != null )
			{
				// Disabling the button stops further clicks from invoking the callback again while
				// the request is pending.
				m_btnPlayNow.interactable = false;
				m_OnPlayNowClick();
			}
		}

		public static void openGameExperienceView( UnityAction _OnPlayNowClick)
		{
			m_OnPlayNowClick = _OnPlayNowClick;
			if (null == m_GameExperienceView)
			{
				DlgInfo dlgInfo = DialogViewSetUp.openLobbyGameExperience();
			}
			else
			{
				UILoading.Cancel();
			}
		}
		public static void doCloseDialog()
		{
			// Does nothing while no banner is open.
			if (null == m_GameExperienceView)
			{
				return;
			}
			m_GameExperienceView.m_dialogView.setCloseDialog();
		}
	}
}
