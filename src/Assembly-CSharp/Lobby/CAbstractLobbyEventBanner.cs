/*
 * Dialog banner for a festival activity. On Start it wires its buttons, claims the first banner
 * entry not yet used and opens through the base dialog. Each frame it shows that entry's countdown
 * and closes itself when the countdown runs out. While a game is running, the go button can offer
 * to queue a return to the lobby through a blackboard flag, and the banner closes afterwards in
 * every case. When the banner is destroyed with an entry claimed, it asks the manager to check
 * activities and open a button.
 */
using UITools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CAbstractLobbyEventBanner : CGenerallyDialogView
{
    [SerializeField]
    private Button m_btnGo;
    [SerializeField]
    private UIModifiedCharGenerator m_charGenerator;
    /// <summary>
    /// Null when no unused banner entry existed; then the countdown and the destroy hook do
    /// nothing.
    /// </summary>
    private CFestivalActivitesDataMgr.CActiveiteData m_activteData;

    private void bannerInit()
    {
        CFestivalActivitesDataMgr.CActiveiteData activteDataForBanner = CFestivalActivitesDataMgr._instance.getNotUseBannerData();
        if (activteDataForBanner != null)
        {
            activteDataForBanner.m_bShowBannered = true;
            this.m_activteData = activteDataForBanner;
        }
    }

    private void onClick(GameObject obj)
    {
        // Only the go button is handled here; the close button's listener also lands in this
        // method but falls through without action.
        if (obj == this.m_btnGo.gameObject)
        {
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
            // The prompt is skipped outside the game scene and when the return is already WAITING,
            // so it is not offered twice.
            if ((DialogMgr._eCurrentScene == EExcutedScene.GAME) && (Public.RecordStatus.CBlackBoardMode.getObjectStatus(Public.RecordStatus.ERecordObject.WAIT_GAME_END_GOBACK_LOBBY) != Public.RecordStatus.ERecordStatus.WAITING))
            {
                UIMsgBox.Show(CMessageLibrary.GetSystemMsg(0x7db), string.Empty, new UnityAction(this.waitGameEndAndGoLobby), null, UIMsgBox.EMsgBoxType.MsgBoxType_OkCancel, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL, string.Empty, string.Empty, EPriority.NONE, EExcutedScene.GAME, true, false, string.Empty);
            }
            // The banner closes whether or not the prompt was shown.
            this.setCloseDialog();
        }
    }

    private void OnDestroy()
    {
        if (this.m_activteData != null)
        {
            CFestivalActivitesDataMgr._instance.checkActiviteAndOpenButton();
        }
    }

    private void refreshTime()
    {
        if (((null != this.m_activteData) && (null != this.m_charGenerator)) && (null != this.m_charGenerator))
        {
            this.m_charGenerator.ShowWords(this.m_activteData._sCountDown);
            // At zero the manager's checkSurvialActiveRemove runs and the banner closes.
            if (this.m_activteData._iCountdownSec <= 0)
            {
                CFestivalActivitesDataMgr._instance.checkSurvialActiveRemove();
                this.setCloseDialog();
            }
        }
    }

    protected override void Start()
    {
        base.Start();
        this.m_btnGo.onClick.AddListener(() => this.onClick(this.m_btnGo.gameObject));
        this.m_btnClose.onClick.AddListener(() => this.onClick(this.m_btnClose.gameObject));
        this.bannerInit();
        this.startShowDialog(null);
    }

    private void Update()
    {
        this.refreshTime();
    }

    private void waitGameEndAndGoLobby()
    {
        // Only records the request; acting on WAITING is left to whatever reads this blackboard
        // flag.
        Public.RecordStatus.CBlackBoardMode.setObjectStatus(Public.RecordStatus.ERecordObject.WAIT_GAME_END_GOBACK_LOBBY, Public.RecordStatus.ERecordStatus.WAITING);
    }
}
