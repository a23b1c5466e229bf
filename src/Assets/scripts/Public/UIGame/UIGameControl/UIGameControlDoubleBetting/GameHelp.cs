/*
 * A paged help panel for the current game. Awake wires the previous, next and exit buttons. Each
 * time the panel opens or the page changes, it asks the download manager for a PNG for that game,
 * page and language, and puts the result into a RawImage. Page numbers run from 1 to m_iTotalPages
 * and wrap at both ends. Exit plays a close tween and only then fires the extra exit event and
 * hides the panel. GameHelpSetter and the SetBtn methods can replace sprites and click handlers
 * after init.
 */
using Utility;
using Utility.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class GameHelp : MonoBehaviour
{
    private static string FILE_NAME;

    [SerializeField]
    private Canvas m_GameCanvas;

    [SerializeField]
    [Header("上一頁")]
    private GameObject m_goPrevious;
    private Image m_imagePrevious;
    private Button m_btnPrevious;

    [SerializeField]
    [Header("下一頁")]
    private GameObject m_goNext;
    private Image m_imageNext;
    private Button m_btnNext;

    [SerializeField]
    [Header("離開")]
    private GameObject m_goExit;
    private Image m_imageExit;
    private Button m_btnExit;

    [SerializeField]
    [Header("背景")]
    private Image m_imageBg;

    [SerializeField]
    [Header("遮罩")]
    private Image m_imageDusk;

    [SerializeField]
    [Header("說明圖片")]
    private RawImage m_rawimageDescription;

    private int m_iGameId;
    /// <summary>
    /// Created in Awake and destroyed in OnDestroy; used for the open and close transitions on the
    /// background.
    /// </summary>
    private CTweenAnimation m_tweenanimation;

    /// <summary>
    /// Upper bound for page wrapping; pages are 1-based, so 3 means pages 1, 2 and 3.
    /// </summary>
    [SerializeField]
    [Header("總頁數")]
    private int m_iTotalPages = 3;

    /// <summary>
    /// These extra events fire before the page number changes, so listeners still see the old page.
    /// </summary>
    [SerializeField]
    [Header("上一頁按鈕而外事件")]
    private UnityEvent m_unityeventPrevious = new UnityEvent();
    [SerializeField]
    [Header("下一頁按鈕而外事件")]
    private UnityEvent m_unityeventNext = new UnityEvent();
    [SerializeField]
    [Header("離開按鈕而外事件")]
    private UnityEvent m_unityeventExit = new UnityEvent();

    public UnityEvent unityeventPrevious
    {
        get { return m_unityeventPrevious; }
        set { m_unityeventPrevious = value; }
    }
    public UnityEvent unityeventNext
    {
        get { return m_unityeventNext; }
        set { m_unityeventNext = value; }
    }
    public UnityEvent unityeventExit
    {
        get { return m_unityeventExit; }
        set { m_unityeventExit = value; }
    }

    /// <summary>
    /// Not reset by ShowHelp, so reopening the panel shows the page that was last viewed.
    /// </summary>
    private int m_iCurrentPageNumber = 1;

    public int iCurrentPageNumber
    {
        get { return m_iCurrentPageNumber; }
    }

    /// <summary>
    /// Read at call time; init copies it into m_iGameId, which then fixes the download path for
    /// this panel.
    /// </summary>
    protected static int _iCurrentGameNo
    {
        get
        {
            return LobbyMap.MapInfoMgr._iCurrentGameNo;
        }
    }

    private void Awake()
    {
        if (null != m_GameCanvas)
        {
            // Only fills in a camera when none is set and the lobby exists, so a camera assigned
            // in the inspector is kept.
            if (null == m_GameCanvas.worldCamera && null != Lobby.Lobby.m_lobby)
            {
                m_GameCanvas.worldCamera = Lobby.Lobby.m_lobby.m_lobyCamera;
            }
        }

        if (null == m_tweenanimation)
        {
            m_tweenanimation = new CTweenAnimation();
        }

        init();
    }

    private void OnDestroy()
    {
        if (null != m_tweenanimation)
        {
            m_tweenanimation.destroy();
        }
    }

    /// <summary>
    /// Can run more than once, because GameHelpSetter calls it too. SetBtnClick clears listeners,
    /// so handlers do not stack, but any handler set through SetBtnClickX is replaced by the
    /// default.
    /// </summary>
    public void init()
    {
        m_iGameId = _iCurrentGameNo;
        
        if (null != m_goPrevious)
        {
            m_imagePrevious = m_goPrevious.GetComponent(typeof(Image)) as Image;
            m_btnPrevious = m_goPrevious.GetComponent(typeof(Button)) as Button;
            SetBtnClick(m_btnPrevious, onBtnClickPrevious);
        }

        if (null != m_goNext)
        {
            m_imageNext = m_goNext.GetComponent(typeof(Image)) as Image;
            m_btnNext = m_goNext.GetComponent(typeof(Button)) as Button;
            SetBtnClick(m_btnNext, onBtnClickNext);
        }

        if (null != m_goExit)
        {
            m_imageExit = m_goExit.GetComponent(typeof(Image)) as Image;
            m_btnExit = m_goExit.GetComponent(typeof(Button)) as Button;
            SetBtnClick(m_btnExit, onBtnClickExit);
        }

        if (null != XMain.m_instance)
        {
            // The mask's sprite is replaced with the shared black sprite whenever XMain is
            // present.
            m_imageDusk.sprite = XMain.m_instance.m_blackSprite;
        }
    }

    public void SetBg(Sprite _sprite)
    {
        // A null sprite hides the background image instead of clearing it.
        if (null != _sprite)
        {
            m_imageBg.sprite = _sprite;
            m_imageBg.SetNativeSize();
        }
        else
        {
            m_imageBg.enabled = false;
        }
    }

    public void SetBtnPreviousSprite(Sprite _highlightedSprite, Sprite _pressedSprite, Sprite _disabledSprite)
    {
        SetButtonSprite(m_imagePrevious, m_btnPrevious, _highlightedSprite, _pressedSprite, _disabledSprite);
    }

    public void SetBtnNextSprite(Sprite _highlightedSprite, Sprite _pressedSprite, Sprite _disabledSprite)
    {
        SetButtonSprite(m_imageNext, m_btnNext, _highlightedSprite, _pressedSprite, _disabledSprite);
    }

    public void SetBtnExitSprite(Sprite _highlightedSprite, Sprite _pressedSprite, Sprite _disabledSprite)
    {
        SetButtonSprite(m_imageExit, m_btnExit, _highlightedSprite, _pressedSprite, _disabledSprite);
    }

    public void ShowHelp()
    {
        // Toggles visibility from the panel's own active state.
        ShowHelp(!gameObject.activeSelf);
    }

    public void ShowHelp(bool _bShow)
    {
        // Clears the previous page's image first so it is not shown while the new page downloads.
        ClearRawImageDescription();
        gameObject.SetActive(_bShow);

        if (_bShow)
        {
            // The download is started before the opening tween, so the image can arrive during the
            // transition.
            RunDownloadTexture();
            // 打開過場
            m_tweenanimation.openTweenAnimation(null, new Transform[] { m_imageBg.transform });
        }
    }

    public void SetBtnClickPrevious(UnityAction _UnityAction)
    {
        // Passing null restores the built-in handler for this button.
        SetBtnClick(m_btnPrevious, _UnityAction ?? onBtnClickPrevious);
    }

    public void SetBtnClickNext(UnityAction _UnityAction)
    {
        SetBtnClick(m_btnNext, _UnityAction ?? onBtnClickNext);
    }

    public void SetBtnClickExit(UnityAction _UnityAction)
    {
        SetBtnClick(m_btnExit, _UnityAction ?? onBtnClickExit);
    }

    public void onBtnClickPrevious()
    {
        CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
        if (null != m_unityeventPrevious)
        {
            m_unityeventPrevious.Invoke();
        }

        m_iCurrentPageNumber--;

        // Wraps backwards: with 3 pages, page 1 becomes 0 and then 3.
        if (0 == m_iCurrentPageNumber)
        {
            m_iCurrentPageNumber = m_iTotalPages;
        }

        RunDownloadTexture();
    }

    public void onBtnClickNext()
    {
        CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
        if (null != m_unityeventNext)
        {
            m_unityeventNext.Invoke();
        }

        m_iCurrentPageNumber++;

        // Wraps forwards: with 3 pages, page 3 becomes 4, which exceeds the total, so it resets to
        // 1.
        if (m_iTotalPages < m_iCurrentPageNumber)
        {
            m_iCurrentPageNumber = 1;
        }

        RunDownloadTexture();
    }

    public void onBtnClickExit()
    {
        CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLOSE_BUTTON);
        // Hiding is deferred to doBtnClickExit, which the tween calls when it finishes, so the
        // close animation plays on a visible panel.
        m_tweenanimation.closeTweenAnimation(doBtnClickExit, new Transform[] { m_imageBg.transform });
    }

    private void doBtnClickExit()
    {
        if (null != m_unityeventExit)
        {
            m_unityeventExit.Invoke();
        }

        ShowHelp(false);
    }

    private void SetButtonSprite(Image _image, Button _btn, Sprite _highlightedSprite, Sprite _pressedSprite, Sprite _disabledSprite)
    {
        SpriteState sprStateBtnShowControler = new SpriteState();

        sprStateBtnShowControler.highlightedSprite = _highlightedSprite;
        sprStateBtnShowControler.pressedSprite = _pressedSprite;
        sprStateBtnShowControler.disabledSprite = _disabledSprite;

        _btn.spriteState = sprStateBtnShowControler;
        // The highlighted sprite doubles as the image's resting sprite, and SetNativeSize resizes
        // the button to it.
        _image.sprite = _highlightedSprite;
        _image.SetNativeSize();
    }

    private void SetButtonSprite(Button _btn, SpriteState _sprStateBtn)
    {
        _btn.spriteState = _sprStateBtn;
        _btn.image.sprite = _sprStateBtn.highlightedSprite;
        _btn.image.SetNativeSize();
    }

    private void ClearRawImageDescription()
    {
        m_rawimageDescription.texture = null;
        m_rawimageDescription.rectTransform.sizeDelta = Vector2.zero;
    }

    private void RunDownloadTexture()
    {
        // For game 7, page 2 this gives "game007help02.png" under "gamehelp/game007/" followed by
        // the language abbreviation.
        string strFileName = string.Format("game{0}help{1}.png", m_iGameId.ToString().PadLeft(3, '0'), m_iCurrentPageNumber.ToString().PadLeft(2, '0'));
        string strPath = "gamehelp" + "/" + "game" + m_iGameId.ToString().PadLeft(3, '0') + "/" + Language.GetLanguageAbbreviation(Language.GameLanguage);

        // The loading indicator only appears when the file is not already on disk;
        // DownloadCallback cancels it in either case.
        if (!Utility.CDownloadFileManager.getInstance().checkFileDoenload(strFileName, strPath))
        {
            UILoading.ShowSimple();
        }

        CDownloadData data = new CDownloadData(
            strFileName,
            strPath,
            ThreadPriority.Low);

        // The request is queued with the game scene type and answered asynchronously through
        // DownloadCallback.
        data._replyResult = new ADataConverterPackage<CDownloadData.DataStructure, WWW>.replyResult(DownloadCallback);
        CExcutionStatusManager._Instance.addData(data, CExcutionStatusManager.ESceneType.GAME);
    }

    private void DownloadCallback(ADataConverterPackage<CDownloadData.DataStructure, WWW>.Data data)
    {
        SetTexture(data.m_result.m_www.texture, data.m_result.m_sFileName, data.m_sError);
        UILoading.Cancel();
    }

    private void SetTexture(Texture textureData, string sName, string sError)
    {
        // On an error nothing is assigned, so the description stays empty after the earlier clear.
        if (string.IsNullOrEmpty(sError))
        {
            if (null != m_rawimageDescription.texture)
            {
                // Destroys the texture currently shown before replacing it.
                Destroy(m_rawimageDescription.texture);
            }

            m_rawimageDescription.texture = textureData;
            m_rawimageDescription.SetNativeSize();
        }
    }

    private void SetBtnClick(Button _btn, UnityAction _UnityAction)
    {
        // Removing listeners first keeps exactly one handler on each button.
        _btn.onClick.RemoveAllListeners();
        _btn.onClick.AddListener(_UnityAction);
    }
}
