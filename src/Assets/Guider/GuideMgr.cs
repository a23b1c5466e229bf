/*
 * Drives the guide from serialized lesson data. A course index packs lesson, step and focus object
 * into digits. Awake publishes the instance, and Update passes each frame to GuideProcess.
 * StartGuiderLession decodes the index and starts that lesson, and each finished lesson chains to
 * the next one. Past the last lesson, FinishGuide sets progress to 0 and destroys the object.
 */
using UnityEngine;

/// <summary>
/// 新手教學(preguidercanvas)的管理：目前的課程以 關卡*100 + 步驟*10 + 焦點物件 表示，
/// 開始或退回某課程，並把可恢復的課程記到玩家的新手教學進度(課程 + 100；1 為新玩家、0 為已完成)
/// </summary>
public class GuideMgr : MonoBehaviour
{
    public Sprite[] m_SpritePool = new Sprite[0];       // 焦點框的圖

    [SerializeField]
    private int[] m_aryGameLession = new int[0];        // 在遊戲館中進行的課程關卡

    [SerializeField]
    private GuideData[] m_aryGuideData = new GuideData[0];  // 課程們(第 N 堂為課程 N*100 起)

    [SerializeField]
    private GameObject m_goIdol;                        // 說明的人物
    [SerializeField]
    private RectTransform m_rtfMaskFront;               // 焦點物件上的遮罩
    [SerializeField]
    private RectTransform m_rtfFocusImage;              // 焦點框

    private static GuideMgr m_Instance = null;
    public static GuideMgr _Instance
    {
        get { return m_Instance; }
    }

    private int m_iCurrentLession = -1;                 // 目前的課程(課程步驟由 GuideProcess 執行)

    void Awake()
    {
        m_Instance = this;
    }

    void Update()
    {
        GuideProcess._Instance.Update();
    }

    void OnDestroy()
    {
        // Only the current instance stops the process, so destroying an older one left behind by a
        // newer Awake does not stop the newer guide.
        if (m_Instance == this)
        {
            GuideProcess._Instance.Stop();
            m_Instance = null;
        }
    }

    public static void doDestroy()
    {
        m_Instance = null;
    }

    public void StartGuiderLession(int iCourseIndex)
    {
        m_iCurrentLession = iCourseIndex;
        gameObject.SetActive(true);
        // Course 213 means lesson 2, step 1, focus object 3; steps and focus objects above 9
        // cannot be encoded.
        int iLession = iCourseIndex / 100;
        // A lesson past the last one ends the whole guide instead of starting.
        if (iLession >= m_aryGuideData.Length)
        {
            FinishGuide();
            return;
        }
        FocusObjectPrompt._Instance.Init(PromptDlg._Instance, m_goIdol, m_rtfMaskFront, m_rtfFocusImage);
        // The finish callback is set before the lesson starts, so a finish is always routed to
        // OnFinishLession.
        GuideProcess._Instance.m_CallBackFinishLession = OnFinishLession;
        GuideProcess._Instance.StartLession(iLession, m_aryGuideData[iLession], iCourseIndex / 10 % 10, iCourseIndex % 10);
    }

    // 一堂課完成：下一堂課
    private void OnFinishLession(int iLession)
    {
        // The next lesson starts at step 0, focus object 0: finishing lesson 1 starts course 200.
        StartGuiderLession((iLession + 1) * 100);
    }

    // 課程都完成：新手教學進度為 0(已完成)，教學畫布移除
    private void FinishGuide()
    {
        GuideProcess._Instance.Stop();
        CGameMgr._instacne._playerMgr._iNoviceGuideLevel = 0;
        Destroy(gameObject);
    }

    public void BackToLession(int iCourseIndex)
    {
        StartGuiderLession(iCourseIndex);
    }

    public bool IsPlayingGame(int iCourseIndex)
    {
        // True when the course's lesson number appears in m_aryGameLession.
        return System.Array.IndexOf(m_aryGameLession, iCourseIndex / 100) >= 0;
    }

    // 記下之後要恢復的課程
    public void SaveGuideLevel(int iLession, int iStepIndex, int iFocusObjectIndex)
    {
        int iCourseIndex = iLession * 100 + iStepIndex * 10 + iFocusObjectIndex;
        // Lesson 1, step 2, focus 0 gives 120 and is stored as 220. The offset keeps course 0 or 1
        // from being read as "finished" or "new player".
        CGameMgr._instacne._playerMgr._iNoviceGuideLevel = (uint)(iCourseIndex + 100);
    }
}
