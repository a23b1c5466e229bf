/*
 * Generic dialog view that shows and closes its dialog through DialogMgr. run() shows a loading
 * indicator, activates the object and parks m_moveBody at (9999, 9999). startShowDialog raises a
 * flag that the next LateUpdate turns into showDialog, which restores the body's saved position,
 * hands it to the IDialog as _tfDialog and calls DialogMgr.ShowDlg. Closing by button or
 * setCloseDialog plays the close sound, invokes registered listeners and asks DialogMgr to close;
 * the return-button path does only the first two. _DlgInfo must be set before startShowDialog
 * receives a callback, and showDialog does nothing while it is null.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CGenerallyDialogView : MonoBehaviour, IDlgAction 
{
    #region IDlgAction

    IDialog m_DlgInfo = null;
    public IDialog _DlgInfo { get { return m_DlgInfo; } set { m_DlgInfo = value; } } //UI 对话框

    #endregion

    #region Inspector var

    //移动的物体
    [SerializeField]
    public Transform    m_moveBody;

    //关闭按钮
    [SerializeField]
    public Button       m_btnClose;
    #endregion

    #region Inspector Property

    [SerializeField]
    private UILoading.ELoadType m_eLoadtype                         = UILoading.ELoadType.Simple;

    //是否可手动关闭
    [SerializeField]
    private bool m_bcanBeForcedOff                                  = true;

    // 是否播放按钮点击声音
    [SerializeField]
    private bool m_bPlayClickSound                                  = true;

    #endregion


    #region Private Property

    private bool m_bShowDialog                                      = false;
    private bool m_bFirstOpen                                       = true;
    private bool m_bClosedDialog                                    = false;

    private Vector2 m_tempVector2Pos;

    //关闭按钮执行内容
    private UnityEvent m_onEventClickReturnAndCloseButton           = new UnityEvent();

    #endregion

    #region Unity API

    protected virtual void Awake()
    {
        // Converting Vector3 to Vector2 drops z, so (10, 20, 5) is saved as (10, 20) and later
        // restored as (10, 20, 0). m_moveBody must be assigned, or this throws.
        m_tempVector2Pos = m_moveBody.localPosition;
        // The close button is optional. Without it, closing depends on calls to setCloseDialog.
        if (null != m_btnClose)
        {
            m_btnClose.onClick.AddListener(onClickButton);
        }
    }

    protected virtual void Start()
    {

    }

    protected virtual void LateUpdate()
    {
        // Clearing the flag first makes each accepted startShowDialog trigger exactly one
        // showDialog, which runs after every Update of that frame.
        if (m_bShowDialog)
        {
            m_bShowDialog = false;
            showDialog();
        }
    }

    #endregion

    #region Public API

    /// <summary>
    /// 开始展示对话框
    /// </summary>
    public void startShowDialog(UnityAction _eventAfterAnimationOpen = null)
    {
        // Only the first call per instance takes effect, because m_bFirstOpen is never set back to
        // true.
        if (!m_bFirstOpen)
            return;

        m_bFirstOpen = false;

        m_bShowDialog = true;

        if (null != _eventAfterAnimationOpen)
        {
            // Removing before adding keeps the same delegate from being chained twice.
            _DlgInfo._unityActionAnimation_AfterOpen -= _eventAfterAnimationOpen;
            _DlgInfo._unityActionAnimation_AfterOpen += _eventAfterAnimationOpen;
        }
    }

    /// <summary>
    /// 关闭对话框 注意:如果不存在对话框限制（ DialogMgr ）,再次调用本接口无法关闭对话框
    /// </summary>
    public void setCloseDialog()
    {
        // m_bClosedDialog is never reset, so the sound, the listeners and CloseDialog run at most
        // once per instance through this method.
        if (m_bClosedDialog)
            return;

        m_bClosedDialog = true;

        clickEscOrCloseBtnProcess();

        bool bCloseState = DialogMgr.CloseDialog(_DlgInfo, true);
    }

    /// <summary>
    /// 是否可以强制关闭对话框
    /// </summary>
    /// <param name="bCanForce"></param>
    public void setCanBeForcedOff(bool bCanForce)
    {
        m_bcanBeForcedOff = bCanForce;
    }

    /// <summary>
    /// 添加关闭事件
    /// </summary>
    /// <param name="_event"></param>
    public void AddEventOnClickReturnAndCloseButton(UnityAction _event)
    {
        // Because RemoveListener runs first, registering the same action twice still invokes it
        // only once.
        m_onEventClickReturnAndCloseButton.RemoveListener(_event);
        m_onEventClickReturnAndCloseButton.AddListener(_event);
    }

    #endregion

    #region Inner Function

    private void onClickButton()
    {
        setCloseDialog();
    }

    //显示Load图片
    void waitLoadAndShowLoading()
    {
        UILoading.ShowLoad(m_eLoadtype);

        base.gameObject.SetActive(true);

        //移动到外面
        moveDialogOutside();
    }

    void showDialog()
    {
        if (null != _DlgInfo)
        {
            _DlgInfo._tfDialog = m_moveBody;

            movieDialogInSide();

            DialogMgr.ShowDlg(_DlgInfo);
        }
    }

    void moveDialogOutside()
    {
        // Keeps the object active while its body sits far from the saved position, until
        // showDialog moves it back.
        m_moveBody.localPosition = new Vector3(9999, 9999);
    }

    void movieDialogInSide()
    {
        m_moveBody.localPosition = m_tempVector2Pos;
    }

    void clickEscOrCloseBtnProcess()
    {
        if(m_bPlayClickSound)
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLOSE_BUTTON);

        //关闭按钮回调
        m_onEventClickReturnAndCloseButton.Invoke();
    }

    #endregion

    #region IDlgAction Callback

    public virtual void run()
    {
        waitLoadAndShowLoading();
    }

    public virtual void close()
    {
    }

    public virtual bool canBeForcedOff()
    {
        // Returns the serialized value unless setCanBeForcedOff has changed it.
        return m_bcanBeForcedOff;
    }

    /// <summary>
    /// Plays the sound and fires the listeners without setting m_bClosedDialog or calling
    /// DialogMgr. It can therefore run repeatedly, and a later setCloseDialog still works.
    /// </summary>
    public virtual void onCloseDialogByReturnButton()
    {
        clickEscOrCloseBtnProcess();
    }

    #endregion
}
