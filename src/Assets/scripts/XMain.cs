/*
 * Persistent root object that drives networking and scene changes. Awake registers the static
 * instance, resets the connection state, keeps the object across scene loads, and applies the
 * frame rate and the saved audio switches. Every frame, Update refreshes dialog data and ticks the
 * lobby service and each registered game service. Game services are stored by number in a
 * dictionary. BackToLogin closes them all, shows any pending server message and loads the login
 * scene. loadSceneWithLoading tells DialogMgr which kind of scene is coming, shows loading, and
 * loads asynchronously, clearing _disView until the load is done.
 */
using System.Collections;
using System.Collections.Generic;
using A;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 程式的根物件: 大廳連線(MainService)與遊戲服務的連線、場景切換(帶 Loading)、每幀的更新
/// </summary>
public class XMain : MonoBehaviour
{
    public static XMain m_instance = null;

    /// <summary>與 server 有連上才能斷線</summary>
    public static bool _bConnectToServer = false;
    /// <summary>server 結束連線時要顯示的訊息</summary>
    public static string _sTerminatedAckMsg = string.Empty;
    /// <summary>畫面已可顯示(場景切換完成)</summary>
    public static bool _disView = true;

    public bool m_bTestMode = false;
    public Sprite m_blackSprite = null;
    public Camera m_mainCamera = null;
    public GameObject m_prefLoading = null;

    public CMainController m_mainController = new CMainController();

    private Dictionary<int, NetWork> m_dictionaryService = new Dictionary<int, NetWork>();
    /// <summary>
    /// Holds each camera's first orthographic size, so repeated compensation scales from the
    /// original size instead of compounding.
    /// </summary>
    private static Dictionary<Camera, float> m_dictionaryCameraSize = new Dictionary<Camera, float>();

    private const float DESIGN_ASPECT = 16f / 9f;
    private const int FRAME_RATE = 30;

    void Awake()
    {
        m_instance = this;
        _bConnectToServer = false;
        _sTerminatedAckMsg = string.Empty;
        // Survives scene loads, so the services and the static instance outlive each scene change.
        DontDestroyOnLoad(gameObject);
        setGameFrameRate();

        // 音樂、音效開關: 開始時套用玩家的設定(設定頁存在裝置上的)
        SoundPlayer.SetMusicVolumn(CGameMgr._instacne._sysSettingMgr._musicSwitch ? 1 : 0);
        SoundPlayer.SetSoundVolumn(CGameMgr._instacne._sysSettingMgr._soundSwitch ? 1 : 0);
    }

    /// <summary>開始: 下載版本清單與必要檔案, 完成後進入登入場景</summary>
    void Start()
    {
        Utility.CDownloadFileManager.getInstance().runDownloadVerList();
    }

    void OnDestroy()
    {
        if (m_instance == this)
            m_instance = null;
    }

    void Update()
    {
        DialogMgr.UpdateDlgListData();

        if (null != m_mainController.mainService)
        {
            m_mainController.mainService.tick();
            m_mainController.mainService.graphicThreadTick();
        }

        // Loops over a copy, so a service added or removed during a tick does not invalidate the
        // loop.
        foreach (NetWork service in new List<NetWork>(m_dictionaryService.Values))
        {
            service.tick();
            service.graphicThreadTick();
        }
    }

    #region 靜態介面
    /// <summary>送封包到大廳 server</summary>
    public static bool sendMessage(byte[] message)
    {
        // Returns false before Awake or after this object is destroyed.
        if (null == m_instance)
            return false;

        return m_instance.m_mainController.SendMessage(message);
    }

    public static void quit()
    {
        Application.Quit();
    }

    public static void setGameFrameRate()
    {
        Application.targetFrameRate = FRAME_RATE;
    }

    /// <summary>依螢幕比例補償所有正交攝影機的大小(比設計比例窄時放大)</summary>
    public static void setAllCameraOrthographicCompensation()
    {
        float fAspect = (float)Screen.width / Screen.height;
        // Enlarges only on screens narrower than 16:9: a 4:3 screen gives 1.778 / 1.333, about
        // 1.33; wider screens give 1.
        float fCompensation = Mathf.Max(1f, DESIGN_ASPECT / fAspect);

        foreach (Camera camera in FindObjectsOfType<Camera>())
        {
            if (!camera.orthographic)
                continue;

            if (!m_dictionaryCameraSize.ContainsKey(camera))
                m_dictionaryCameraSize[camera] = camera.orthographicSize;

            camera.orthographicSize = m_dictionaryCameraSize[camera] * fCompensation;
        }
    }
    #endregion

    #region 連線
    /// <summary>連上大廳 server 後開始登入流程</summary>
    public bool Login(string sAccount, string sPassword)
    {
        m_mainController.connect(sAccount, sPassword);

        if (null != global::Login.CLoginMainProcess.m_logMainProcess)
            global::Login.CLoginMainProcess.m_logMainProcess.loginAgain();

        // Reports whether the lobby service is connected right after connect returns.
        return m_mainController.mainService.connected;
    }

    /// <summary>連線中斷: 關閉遊戲服務, 顯示中斷訊息, 回到登入場景</summary>
    public void BackToLogin(string sReason)
    {
        // Copies the keys because removeService deletes entries from the dictionary.
        foreach (int iServiceNo in new List<int>(m_dictionaryService.Keys))
            removeService(iServiceNo);

        _bConnectToServer = false;

        if (!string.IsNullOrEmpty(_sTerminatedAckMsg))
        {
            UIMsgBox.Show(_sTerminatedAckMsg, string.Empty, null);
            // Cleared after showing, so the message appears only once.
            _sTerminatedAckMsg = string.Empty;
        }

        // Avoids reloading when the login scene is already active.
        if (SceneManager.GetActiveScene().name != "preLogin")
            loadSceneWithLoading("preLogin");
    }

    /// <summary>加入遊戲服務並連線</summary>
    public bool addService(NetWork service, int iServiceNo)
    {
        m_dictionaryService[iServiceNo] = service;
        service.connect();
        return service.connected;
    }

    /// <summary>離開遊戲服務: 關閉連線, 由服務的 distroiedACK 接手</summary>
    public void removeService(int iServiceNo)
    {
        NetWork service;
        if (m_dictionaryService.TryGetValue(iServiceNo, out service))
        {
            m_dictionaryService.Remove(iServiceNo);
            service.close("RemoveService");
        }
    }
    #endregion

    #region 場景
    /// <summary>顯示 Loading 後切換場景(對話框改到新場景: 登入、大廳地圖或遊戲)</summary>
    public void loadSceneWithLoading(string sSceneName, int iGameNo = 0)
    {
        // Any scene other than preLogin or preLobby is treated as a game scene.
        DialogMgr.StartChangingScene(sSceneName == "preLogin" ? EExcutedScene.LOGIN : sSceneName == "preLobby" ? EExcutedScene.LOBBYMAP : EExcutedScene.GAME);
        _disView = false;
        UILoading.Show();
        StartCoroutine(loadScene(sSceneName));
    }

    private IEnumerator loadScene(string sSceneName)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(sSceneName);
        yield return operation;

        // Set only after loading finishes, so _disView stays false for the whole load.
        _disView = true;
    }
    #endregion

    #region 返回鍵
    public void onClickExitGame()
    {
        CGameMgr._instacne.UIMgr.m_gameToolbar.onExitToLobby();
    }

    public void onClickLogout()
    {
        // Auto login is set to NOT before the request to leave the main service is sent.
        CGameMgr._instacne._sysSettingMgr.setLoginStatus(CSysSettingsMgr.EAutoLogin.NOT);
        m_mainController.sendExitMainService();
    }

    public void onClickExitAPP()
    {
        quit();
    }
    #endregion
}
