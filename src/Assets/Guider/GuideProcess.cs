/*
 * Runs one tutorial lesson as a singleton state machine over a cloned TeachingCourse, keeping four
 * nested positions: step index, focus-object index within the step, content index, and message
 * index within the current content. StartLession clones the data, hands it to SearchFcousObject
 * and starts a step. StartWork then sets the indices for a found object and shows the first
 * prompt, and ShowNextPrompt moves the innermost position forward, spilling outward when a level
 * runs out. m_iShowTimes goes up on every transition, so a StartWork that was overtaken while in
 * GetNextFocusObject skips its own ShowContent. When the step index leaves range,
 * FinishThisLession tears everything down and reports the lesson number.
 */
using UnityEngine;

/// <summary>
/// 新手教學的步驟執行：一堂課程(TeachingCourse)的步驟依序開始，每步先由 SearchFcousObject 找到它的物件，
/// 再由 FocusObjectPrompt 遮住畫面(焦點物件除外)、顯示提示與箭頭，等步驟所等的點擊或事件後進到下一個提示；
/// 課程的步驟都完成時通知 m_CallBackFinishLession
/// </summary>
public class GuideProcess
{
    static GuideProcess m_Instance = null;
    /// <summary>
    /// Created lazily on first access; the constructor is private, so this is the only instance.
    /// </summary>
    public static GuideProcess _Instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new GuideProcess();
            return m_Instance;
        }
    }

    public delegate void delegateFinishLession(int iLession);
    public delegateFinishLession m_CallBackFinishLession;

    private bool m_bStart;
    private bool m_bClick;
    /// <summary>
    /// Stays -1 until StartLession runs, and getCurrentCourseProgress and the finish callback
    /// report it as it is.
    /// </summary>
    private int m_iLession = -1;
    private int m_iShowTimes;                   // 每次換提示就加一(用來知道焦點物件是否已找不到而跳過)
    private TeachingCourse m_TeachingCourse;

    private GuideProcess()
    {
    }

    public bool _bClick { get { return m_bClick; } set { m_bClick = value; } }

    public TeachingContents _TeachingContents
    {
        get
        {
            TeachingContents content;
            int iIndex;
            // Only the content is wanted here; the message index that SetupCourseData also yields
            // is dropped.
            SetupCourseData(out content, out iIndex);
            return content;
        }
    }

    private TeachingObjects _TeachingObjects
    {
        get { return m_TeachingCourse == null ? null : m_TeachingCourse.GetCurrentObject(); }
    }

    private TeachingComponents _TeachingComponents
    {
        get { return _TeachingObjects == null ? null : _TeachingObjects.GetCurrentComponent(); }
    }

    public void SetStart(bool bStart)
    {
        m_bStart = bStart;
    }

    // 開始課程 iLession 的第 iStep 步、第 iFocusObject 個焦點物件
    public void StartLession(int iLession, GuideData data, int iStep, int iFocusObject)
    {
        // The course is cloned, so moving its indices never changes the GuideData passed in.
        m_iLession = iLession;
        m_TeachingCourse = new TeachingCourse();
        m_TeachingCourse.Clone(data);
        // The delegate and the search data are set before StartStep because StartStep can start a
        // search at once.
        GuiderObject._Instance.m_delegateMoveToNextStep = MoveToNextStep;
        SearchFcousObject._Instance.SetGuiderData(m_TeachingCourse);
        SearchFcousObject._Instance.Init();
        StartStep(iStep, iFocusObject);
    }

    // 步驟開始：先找課程要的物件，找到後 StartWork
    private void StartStep(int iStep, int iFocusObject)
    {
        m_iShowTimes++;
        // The previous step's catching, moved focus objects and prompt are cleared before the
        // index changes, so none of them carries over into the new step.
        CatchFoucsObject._Instance.Stop();
        GuiderObject._Instance.PutBackAllFocusObjects();
        FocusObjectPrompt._Instance.Hide();
        m_TeachingCourse._Index = iStep;
        // Moving past the last step, for example through StartStep(_Index + 1, 0) from
        // ShowNextPrompt, ends up here and finishes the lesson.
        if (!m_TeachingCourse.IsInRange())
        {
            FinishThisLession();
            return;
        }
        if (m_TeachingCourse.m_listFocusObjectInScene.Count > 0)
            SearchFcousObject._Instance.GetFocusObject(iStep, iFocusObject);
        else
            SearchFcousObject._Instance.InitFocusObject(iStep, iFocusObject);     // 沒有要找的物件：直接開始
    }

    public void StartWork(TeachingCourse teachingCourse, int iStep, int iFocusObject, GameObject goCombineObject)
    {
        teachingCourse._Index = iStep;
        TeachingObjects teachingObjects = teachingCourse.GetCurrentObject();
        // A negative focus-object index is clamped to 0.
        teachingObjects._Index = iFocusObject < 0 ? 0 : iFocusObject;
        TeachingComponents teachingComponents = teachingObjects.GetCurrentComponent();
        // A focus object with no component skips the whole step; the recursion goes on until some
        // step has one or the index leaves range.
        if (teachingComponents == null)
        {
            StartStep(iStep + 1, 0);
            return;
        }
        teachingComponents._Index = 0;
        teachingComponents.GetCurrentContent()._Index = 0;

        // The incremented counter is saved before GetNextFocusObject. If that call causes another
        // transition, the counter no longer matches and this stale prompt is not shown.
        int iShowTimes = ++m_iShowTimes;
        FocusObjectPrompt._Instance.GetNextFocusObject(teachingComponents, goCombineObject);
        if (iShowTimes == m_iShowTimes)
            ShowContent();
    }

    private void ShowContent()
    {
        TeachingContents content;
        int iIndex;
        SetupCourseData(out content, out iIndex);
        FocusObjectPrompt._Instance.SetupFocusObject(_TeachingObjects, content, iIndex);
    }

    // 下一個提示：同一內容的下一則訊息、焦點物件的下一個內容、步驟的下一個焦點物件，或下一步
    public void ShowNextPrompt()
    {
        m_iShowTimes++;
        // The click flag is cleared here, so one click advances exactly one prompt.
        m_bClick = false;
        TeachingComponents teachingComponents = _TeachingComponents;
        if (teachingComponents == null)
            return;
        TeachingContents content = teachingComponents.GetCurrentContent();
        // Example: with 3 messages and the message index at 2, the index becomes 3, which is not
        // below 3, so control falls through to the next content.
        if (content != null && ++content._Index < content.GetNumOfMax())
        {
            ShowContent();
            return;
        }
        teachingComponents._Index++;
        if (teachingComponents.IsInRange())
        {
            // A new content always starts from its first message.
            teachingComponents.GetCurrentContent()._Index = 0;
            ShowContent();
            return;
        }
        TeachingObjects teachingObjects = _TeachingObjects;
        // Next comes the step's next focus object. It restarts through StartWork with no combine
        // object, so its first component and message are reset there.
        if (teachingObjects._Index + 1 < teachingObjects.GetNumOfMax())
        {
            StartWork(m_TeachingCourse, m_TeachingCourse._Index, teachingObjects._Index + 1, null);
            return;
        }
        StartStep(m_TeachingCourse._Index + 1, 0);
    }

    // 往後跳 iStep 步(找不到物件而放棄時)
    private void MoveToNextStep(int iStep)
    {
        // iStep is relative: 1 from step 4 goes to step 5.
        StartStep(m_TeachingCourse._Index + iStep, 0);
    }

    // 進度未滿則跳過這一步
    public void CanGotoNext(float fProgress)
    {
        // Progress of 0.999 or more counts as complete and advances the prompt; anything less
        // abandons the current step.
        if (fProgress >= 0.999f)
            ShowNextPrompt();
        else
            StartStep(m_TeachingCourse._Index + 1, 0);
    }

    public void FinishThisLession()
    {
        // Bumping the counter stops a pending StartWork from showing a prompt after the lesson has
        // ended. Stop runs before the callback, so the callback can start another lesson.
        m_iShowTimes++;
        Stop();
        if (m_CallBackFinishLession != null)
            m_CallBackFinishLession(m_iLession);
    }

    public void Stop()
    {
        // With the course null, Update does nothing and SceneChange returns early.
        m_TeachingCourse = null;
        SearchFcousObject._Instance._eSearchStep = eSEARCH_STEP.NONE;
        CatchFoucsObject._Instance.Stop();
        // These instances are checked for null here, unlike in StartStep, so Stop can also run
        // while the canvas is being destroyed.
        if (GuiderObject._Instance != null)
            GuiderObject._Instance.PutBackAllFocusObjects();
        if (FocusObjectPrompt._Instance != null)
            FocusObjectPrompt._Instance.Hide();
    }

    // 換場景時：進遊戲的步驟完成；其他步驟重新開始(等它的物件再出現)
    public bool SceneChange()
    {
        if (m_TeachingCourse == null)
            return true;
        TeachingContents content = _TeachingContents;
        // A prompt that enters the first level game counts as done on scene change; any other
        // prompt restarts its step from focus object 0 and waits for the objects again.
        if (content != null && content.m_ePromptType == EPromptType.DIRECTLY_ENTER_FIRST_LEVEL_GAME)
            ShowNextPrompt();
        else
            StartStep(m_TeachingCourse._Index, 0);
        return true;
    }

    public void SetupCourseData(out TeachingContents content, out int iContentStringIndex)
    {
        // Both outputs fall back to null and 0 when there is no course or no current component.
        content = _TeachingComponents == null ? null : _TeachingComponents.GetCurrentContent();
        iContentStringIndex = content == null ? 0 : content._Index;
    }

    public string getCurrentCourseProgress()
    {
        if (m_TeachingCourse == null)
            return "Lession:" + m_iLession;
        TeachingObjects teachingObjects = _TeachingObjects;
        TeachingComponents teachingComponents = _TeachingComponents;
        // Example output: "Lession:2 Step:1 FocusObject:0 Content:3", with -1 for any level that
        // is missing.
        return "Lession:" + m_iLession + " Step:" + m_TeachingCourse._Index
            + " FocusObject:" + (teachingObjects == null ? -1 : teachingObjects._Index)
            + " Content:" + (teachingComponents == null ? -1 : teachingComponents._Index);
    }

    public void Update()
    {
        // Nothing ticks until SetStart(true) has been called and a lesson has been started.
        if (!m_bStart || m_TeachingCourse == null)
            return;
        SearchFcousObject._Instance.Update();
        CatchFoucsObject._Instance.Update();
        // _bClick is set from outside and handled here once per frame.
        if (m_bClick)
            ShowNextPrompt();
    }
}
