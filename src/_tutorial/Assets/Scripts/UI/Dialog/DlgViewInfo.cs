/*
 * DlgInfo holds what is needed to show one dialog: the bundle prefab name, type, priority, allowed
 * scene, layer and callbacks, plus the loaded GameObject and its IDlgAction component. On first
 * use, run loads the prefab through a CDataProcessingChain queued on CExcutionStatusManager; on
 * later calls it reactivates the existing object. When loading ends, one of three setup routines
 * receives the object: onFinishAnimationLoadingSetup for ANIMATION dialogs, a caller-supplied
 * replacement, or onFinishLoadingSetup otherwise. close notifies the component and the close
 * callback, destroys the object and clears m_bRun, so the next run loads again.
 */
using UnityEngine;
using UnityEngine.Events;
using Utility;
using Utility.Data;
using Utility.AppGlobalData;

/// <summary>
/// The Information of Dialogs
/// 
/// If you have been created, please use [DialogMgr.OpenDialogView] Function
/// If you haven't been created yet, you can use [DialogMgr.OpenPrefabDialogView] Function
/// </summary>
public class DlgInfo : IDialog
{
    /// <summary>
    /// Receives the loaded GameObject. onFinishAnimationLoadingSetup calls it before reparenting,
    /// and onFinishLoadingSetup calls it after resetting the transform but before assigning the
    /// camera.
    /// </summary>
    public delegate void delegateOnEndBundleLoad(GameObject _go);

    /// <summary> 開啟Dialog前自己想執行的Function </summary>
    private delegateOnEndBundleLoad m_ExecuteBeforeDefaultEndleLoad = null;

    /// <summary> 自定義Prefab呼叫創建的委托 </summary>
    private CBundleLoadMgr.EventCreateComplete m_ReplaceFinishLoadingSetup = null;

    /// <summary> 關閉的委托 </summary>
    private UnityAction m_unityActionCloseEvent = null;

    /// <summary> 開啟的委托</summary>
    private UnityAction m_unityActionRunEvent = null;

    /// <summary> 繼續的委托 </summary>
    private UnityAction m_unityActionContinueEvent = null;

    /// <summary> Dialog在UI 3D Cavnas上的Layer </summary>
    private int m_iLayer = 0;

    /// <summary>
    /// True from load until close. run uses it to choose between reusing the dialog and loading it.
    /// </summary>
    private bool m_bRun = false;
    /// <summary>
    /// Copied from m_bDriectlyShow in run and load. The setup routines read it to decide whether to
    /// cancel the loading UI and run the component.
    /// </summary>
    private bool m_bShow = false;
    /// <summary>
    /// Only run sets this to true. A bare load on a new instance leaves it false, so the dialog is
    /// loaded without being shown.
    /// </summary>
    private bool m_bDriectlyShow = false;
    private bool m_bMutualExclusion = true;

    private string m_sBundlePrefabName = string.Empty;
    private EDialogType m_eType = EDialogType.ANIMATION;
    /// <summary>
    /// Only onFinishLoadingSetup assigns this. Until then, the null checks in run, close and
    /// canBeForcedOff skip it.
    /// </summary>
    private IDlgAction m_DlgAction = null;
    private EPriority m_ePriority = EPriority.NORMAL;
    private EExcutedScene m_eExcutedScene = EExcutedScene.All;
    private Transform m_tfDialog = null;
    private CTweenAnimation m_animationTween = null;
    private UnityAction m_unityActionAnimation_AfterOpen = null;
    private UnityAction m_unityActionAnimation_AfterClose = null;
    private UnityAction m_unityActionAnimation_BeforeOpen = null;
    private UnityAction m_unityActionAnimation_BeforeClose = null;
    private bool m_bOpened = false;
    private GameObject m_goDialog = null;
    private bool m_bSpecialDlg = false;

    /// <summary>
    ///  The constructor function of [DlgInfo] Class
    /// </summary>
    /// <param name="sBundlePrefabName"> 欲使用 Dialog Prefab Asset Bundle 名稱 </param>
    /// <param name="ExecuteBeforeDefaultEndleLoad"> 開啟Dialog前自己想執行的Function </param>
    /// <param name="unityactionRunEvnet"> 開啟Dialog後自己想執行的Function </param>
    /// <param name="unityactionContinueEvent"> 動畫結束後會執行的Function </param>
    /// <param name="unityactionCloseEvent"> Close Event請呼叫 </param>
    /// <param name="bMutualExclusion"> 是否與其他Dislog彼此排斥 </param>
    /// <param name="ePriority"> Dialog的優先度 </param>
    /// <param name="iLayer"> Dialog在UI 3D Cavnas上的Layer </param>
    /// <param name="eExcutedScene"> Dialog能夠執行的場景 </param>
    /// <param name="bSpecialDlg"> 特殊Dialog，不會排入隊列，而是直接開啟，ex. 排幣機動畫 </param>
    /// <param name="ReplaceFinishLoadingSetup"> Dialog創建後要指定的Function </param>
    public DlgInfo(string sBundlePrefabName, delegateOnEndBundleLoad ExecuteBeforeDefaultEndleLoad = null, UnityAction unityactionRunEvnet = null, UnityAction unityactionContinueEvent = null, UnityAction unityactionCloseEvent = null, bool bMutualExclusion = true, EDialogType eType = EDialogType.FUNCTION_DIALOG, EPriority ePriority = EPriority.NORMAL, int iLayer = 0, EExcutedScene eExcutedScene = EExcutedScene.All, bool bSpecialDlg = false, Utility.CBundleLoadMgr.EventCreateComplete ReplaceFinishLoadingSetup = null)
    {
        // _bReservedWhenChangeScene is not set here, so it starts as false.
        _sBundlePrefabName = sBundlePrefabName;
        _ePriority = ePriority;
        _bMutualExclusion = bMutualExclusion;
        _eExcutedScene = eExcutedScene;
        _bSpecialDlg = bSpecialDlg;
        _eType = eType;
        _iLayer = iLayer;

        m_ReplaceFinishLoadingSetup = ReplaceFinishLoadingSetup;
        m_ExecuteBeforeDefaultEndleLoad = ExecuteBeforeDefaultEndleLoad;
        m_unityActionRunEvent = unityactionRunEvnet;
        m_unityActionContinueEvent = unityactionContinueEvent;
        m_unityActionCloseEvent = unityactionCloseEvent;
    }

    //<summary> Dialog的bundle prefab Name ( 所有) </summary>
    public string _sBundlePrefabName
    {
        get { return m_sBundlePrefabName; }
        set { m_sBundlePrefabName = value; }
    }

    /// <summary> Dialog的優先級 ( 所有 ) </summary>
    public EPriority _ePriority
    {
        get { return m_ePriority; }
        set { m_ePriority = value; }
    }

    /// <summary> Dialog 在 3D UI Canvas上的Layer ( 只有DlgBase才有此屬性 ) </summary>
    public int _iLayer
    {
        get { return m_iLayer; }
        set { m_iLayer = value; }
    }

    /// <summary> 是否與其他Dislog彼此排斥 ( 只有DlgBase才有此屬性 ) </summary>
    public bool _bMutualExclusion
    {
        get { return m_bMutualExclusion; }
        set { m_bMutualExclusion = value; }
    }

    /// <summary> Dialog型態( 所有 ) </summary>
    public EDialogType _eType
    {
        get { return m_eType; }
        set { m_eType = value; }
    }

    /// <summary> Dialog是否要保留或消失 </summary>
    public bool _bReservedWhenChangeScene
    {
        get;
        set;
    }

    /// <summary> Dialog能夠執行的場景( 所有 ) </summary>
    public EExcutedScene _eExcutedScene
    {
        get { return m_eExcutedScene; }
        set { m_eExcutedScene = value; }
    }

    /// <summary> Dialog本身的Transform ( 只有DlgBase才有此屬性 ) </summary>
    public Transform _tfDialog
    {
        get { return m_tfDialog; }
        set { m_tfDialog = value; }
    }

    /// <summary> Dialog轉場動畫 ( 只有AnimationBase才有此屬性 ) </summary>
    public CTweenAnimation _animationTween
    {
        get { return m_animationTween; }
        set { m_animationTween = value; }
    }

    /// <summary> 轉場動畫開啟後會執行的Function ( 只有AnimationBase才有此屬性 )</summary>
    public UnityAction _unityActionAnimation_AfterOpen
    {
        get { return m_unityActionAnimation_AfterOpen; }
        set { m_unityActionAnimation_AfterOpen = value; }
    }

    /// <summary> 轉場動畫關閉後會執行的Function (只有AnimationBase才有此屬性 ) </summary>
    public UnityAction _unityActionAnimation_AfterClose
    {
        get { return m_unityActionAnimation_AfterClose; }
        set { m_unityActionAnimation_AfterClose = value; }
    }

    /// <summary> 轉場動畫開啟前會執行的Function ( 只有AnimationBase才有此屬性 )</summary>
    public UnityAction _unityActionAnimation_BeforeOpen
    {
        get { return m_unityActionAnimation_BeforeOpen; }
        set { m_unityActionAnimation_BeforeOpen = value; }
    }

    /// <summary> 轉場動畫關閉前會執行的Function (只有AnimationBase才有此屬性 ) </summary>
    public UnityAction _unityActionAnimation_BeforeClose
    {
        get { return m_unityActionAnimation_BeforeClose; }
        set { m_unityActionAnimation_BeforeClose = value; }
    }

    /// <summary> Dialog是否已被開啟 ( 所有 ) </summary>
    public bool _bOpened
    {
        get { return m_bOpened; }
        set { m_bOpened = value; }
    }

    /// <summary> Dialog實體 ( 所有 )</summary>
    public GameObject _goDialog
    {
        get { return m_goDialog; }
        set { m_goDialog = value; }
    }

    /// <summary> Dialog是否為特殊Dialog，會直接顯示，而不是進入佇列呼叫顯示 </summary>
    public bool _bSpecialDlg
    {
        get { return m_bSpecialDlg; }
        set { m_bSpecialDlg = value; }
    }
    
    /// <summary>
    /// [onFinishLoadingSetup] Wrapper
    /// </summary>
    /// <param name="_gameObject"></param>
    private void onFinishLoadingSetup(GameObject _gameObject)
    {
        // With no object, the routine returns early and _bOpened stays false, as load left it.
        if (null == _gameObject)
        {
            return;
        }

        m_goDialog = _gameObject;
        // The next line dereferences this component, so the prefab root must carry an IDlgAction.
        // The component gets a reference back to this DlgInfo.
        m_DlgAction = _gameObject.GetComponent<IDlgAction>();
        m_DlgAction._DlgInfo = this;

        // 將物件指定給本體
        m_goDialog = _gameObject;
        // The object is detached to the scene root, kept inactive, and reset to zero position and
        // unit scale. This routine never reactivates it.
        m_goDialog.SetActive(false);
        m_goDialog.transform.SetParent(null);
        m_goDialog.transform.localPosition = new Vector3(0, 0, 0);
        m_goDialog.transform.localScale = new Vector3(1, 1, 1);

        // The custom callback sees the object after the transform reset, so changes it makes to
        // position or scale are kept.
        if (m_ExecuteBeforeDefaultEndleLoad != null)
            m_ExecuteBeforeDefaultEndleLoad(_gameObject);
       
        Canvas cavsLobby = m_goDialog.GetComponent<Canvas>();
        if(cavsLobby != null)
        {
            // A root Canvas renders with the lobby camera; objects without a Canvas are left
            // alone.
            cavsLobby.worldCamera = Lobby.Lobby.m_lobby.m_lobyCamera;
        }

        if (m_bShow)
        {
            UILoading.Cancel();

            if (m_DlgAction != null)
                m_DlgAction.run();
        }

        // _bOpened mirrors whether showing was requested. After a load without a run it is false.
        _bOpened = m_bShow;
    }


    /// <summary>
    /// [onFinishAnimationLoadingSetup] Wrapper
    /// </summary>
    /// <param name="_gameObject"></param>
    private void onFinishAnimationLoadingSetup(GameObject _gameObject)
    {
        // Unlike the default routine, the callback runs before the object is parented or
        // activated.
        if (m_ExecuteBeforeDefaultEndleLoad != null)
            m_ExecuteBeforeDefaultEndleLoad(_gameObject);

        m_goDialog = _gameObject;
        // Animation dialogs are placed under the lobby's effect transform instead of the scene
        // root.
        Transform trans = Lobby.Lobby.m_lobby.m_transEffect;
        m_goDialog.transform.SetParent(trans);
        m_goDialog.transform.localPosition = new Vector3(0, 0, 0);
        m_goDialog.transform.localScale = new Vector3(1, 1, 1);
        m_goDialog.SetActive(m_bShow);

        // AnimationSetup is looked for on the root first, then in the children. If neither has
        // one, no end callback is registered.
        AnimationSetup animationSetup = m_goDialog.GetComponent(typeof(AnimationSetup)) as AnimationSetup;
        if (null == animationSetup)
            animationSetup = m_goDialog.GetComponentInChildren(typeof(AnimationSetup)) as AnimationSetup;
        if (null != animationSetup)
            animationSetup.m_AnimationEndCallBack.setEndCallBack(doAnimationFinsih, null);

        // The animation path marks the dialog as opened even when it was only loaded and not
        // shown.
        _bOpened = true;
        if (m_bShow)
        {
            UILoading.Cancel();

            if (m_DlgAction != null)
                m_DlgAction.run();
        }
    }

    /// <summary>
    /// 當動畫結束後被呼叫的Function
    /// </summary>
    private void doAnimationFinsih()
    {
        // A continue event replaces the automatic close. If one is given, the dialog stays open
        // after the animation unless that event closes it.
        if (m_unityActionContinueEvent != null)
            m_unityActionContinueEvent();
        else
        {
            DialogMgr.CloseDialog(this, true);
        }
    }

    /// <summary>
    /// 關閉Dlg
    /// </summary>
    private void doClose()
    {
        GameObject.Destroy(m_goDialog);
    }

    /// <summary>
    /// 執行此Dlg
    /// </summary>
    public void run()
    {
        // The show flag is set before branching, so a load started from here shows the dialog when
        // its setup routine runs.
        m_bDriectlyShow = true;
        m_bShow = m_bDriectlyShow;

        // 如果已經執行過一次了，就直接進入Run的狀態
        if (m_bRun)
        {
            if (null != m_goDialog)
            {
                m_goDialog.SetActive(m_bDriectlyShow);
                UILoading.Cancel();
            }
            if (m_DlgAction != null)
            {
                m_DlgAction.run();
            }
        }
        // 如果尚未執行過，則先Load
        else
            load();

        // Called on every run, after whichever branch was taken.
        if (m_unityActionRunEvent != null)
            m_unityActionRunEvent();
    }

    /// <summary>
    /// Dlg Load
    /// </summary>
    public void load()
    {
        _bOpened = false;

        Utility.CBundleLoadMgr.EventCreateComplete finishLoadingSetup = null;
        // 開啟起來後要用何種對嗎來呼叫，前提是在[CBundleLoadMgr]中的handleBundleLoad有先動態開啟
        if (_eType == EDialogType.ANIMATION)
        {
            finishLoadingSetup = onFinishAnimationLoadingSetup;
        }
        else if (m_ReplaceFinishLoadingSetup != null)
        {
            finishLoadingSetup = m_ReplaceFinishLoadingSetup;
        }
        else
        {
            finishLoadingSetup = onFinishLoadingSetup;
        }

        // m_bRun is set before the asset arrives. A second run during loading takes the reuse
        // branch, where the null check on m_goDialog avoids touching an object that is not there
        // yet.
        m_bRun = true;
        m_bShow = m_bDriectlyShow;

        CDataProcessingChain dataChain = new CDataProcessingChain(UILoading.ELoadType.Simple, false);
        // The lambda unwraps data.m_result and captures the routine chosen above.
        dataChain.addData(new CAssetBundleData(m_sBundlePrefabName, CAssetBundleEnum.EDownloadCompleteType.PREFAB, data => finishLoadingSetup(data.m_result), false, true));
        // The chain is queued under ESceneType.OTHER.
        CExcutionStatusManager._Instance.addData(dataChain, CExcutionStatusManager.ESceneType.OTHER);
    }

    /// <summary>
    /// 關閉此Dlg
    /// </summary>
    public void close()
    {
        // m_bRun is cleared so the next run reloads from the bundle. The component closes first,
        // then the close callback runs, and the object is destroyed last, so both can still use
        // it.
        m_bRun = false;
        if (m_DlgAction != null)
        {
            m_DlgAction.close();
        }
        if (m_unityActionCloseEvent != null)
            m_unityActionCloseEvent();

        doClose();
    }

    /// <summary>
    /// Destroys the dialog object without calling the component's close or the close callback, and
    /// leaves m_bRun unchanged.
    /// </summary>
    public void destroyImmediate()
    {
        GameObject.Destroy(m_goDialog);
    }

    public bool canBeForcedOff()
    {
        // A dialog with no component can always be forced off.
        bool ret = true;
        if (m_DlgAction != null)
            ret = m_DlgAction.canBeForcedOff();
        return ret;
    }

    /// <summary>
	/// 接受手機返回時呼叫通知
	/// </summary>
    public void onCloseDialogByReturnButton()
    {
        m_DlgAction.onCloseDialogByReturnButton();
    }
}
