/*
 * Shows a congratulations dialog with the score won during free spins.
 * openUIFreeSpinCongeratulation stores the score in a static field before opening the dialog, and
 * Start later prints it with group separators. OK exits to the lobby through the game toolbar when
 * one exists.
 */
using UnityEngine;
using UnityEngine.UI;

public  class UIFreeSpinCongeratulations : MonoBehaviour  
{
	private static uint m_iWonScore;
	[SerializeField]
	private Button m_btnOk;
	[SerializeField]
	private UITools.UIModifiedCharGenerator m_charWon;
	[SerializeField]
	private CGenerallyDialogView m_dialogView;
	private static UIFreeSpinCongeratulations m_uifreeSpinCongeratulatuion = null;
	private void Awake()
	{
		m_uifreeSpinCongeratulatuion = this;
		if (null == m_dialogView)
		{
			m_dialogView = GetComponent<CGenerallyDialogView>();
		}
		if( null == m_btnOk )
		{
			m_btnOk = this.gameObject.GetComponentInChildren<Button>();
		}
		m_btnOk.onClick.AddListener(goTOLobby);

	}
	private void Start()
	{
		if( null != m_charWon )
		{
			m_charWon.ShowWords( m_iWonScore .ToString("N0") );
		}

		m_dialogView.startShowDialog(null);
	}
	private void OnDestroy()
	{
		m_uifreeSpinCongeratulatuion = null;
		// The score is reset so a later dialog shows zero unless a new score is stored first.
		m_iWonScore = 0;
	}
	private void goTOLobby()
	{
		if( null != CGameMgr._instacne.UIMgr.m_gameToolbar )
		{
			CGameMgr._instacne.UIMgr.m_gameToolbar.onExitToLobby();
		}
	}

	static  public void openUIFreeSpinCongeratulation( uint iScore)
	{
		m_iWonScore = iScore;
		// If a dialog is already open, only the static score changes; the open dialog printed its
		// score in Start and does not redraw.
		if (null == m_uifreeSpinCongeratulatuion)
		{
			DialogViewSetUp.openFreeSpinCongeratulations();
		}
	}
	
}
