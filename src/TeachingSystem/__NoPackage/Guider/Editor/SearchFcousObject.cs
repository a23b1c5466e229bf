/*
 * Runs a lazily created singleton state machine, advanced by an outside per-frame Update call. It
 * finds the focus objects a teaching course step needs: active scene GameObjects looked up by
 * name, or the open dialog whose bundle prefab name contains the wanted name. SetGuiderData must
 * supply the course before any non-NONE step runs, and GetFocusObject or _eSearchStep starts it.
 * Each found transform goes into the _FocusObject array shared with GuiderObject. Once enough are
 * found, the record, move-to-guide and mask steps run with 0.05 s waits between them, and then
 * GuideProcess.StartWork takes over. An optional per-step time limit abandons the search and asks
 * GuiderObject to move one step on.
 */
using UnityEngine;
using System;
// 搜尋目標物件
// 依搜尋目標, 區分出場景物間和打開的介面兩種
public class SearchFcousObject 
{
    #region variable
    private eSEARCH_STEP m_eSearchStep;
    eSEARCH_STEP m_eNextSearchStep;
    string m_strSearchObjectName = string.Empty;
    /// <summary>
    /// Length of the current WAIT_FOR_0_5S state, replaced by every WaitintForSecond call.
    /// </summary>
    float m_fWaittingTime = 0.05f;

    // 是否搜尋場景物件 || 打開的UI
    bool m_bSceneObject;

    // 搜尋端點的index
    int m_iSearchObjectIndex;

    FocusObjectInScene m_CurrentSearchedObjectData;
    GameObject m_CurrentSearchingObject;
    /// <summary>
    /// Step index used to read the step's object type and time limit, and passed with the focus
    /// object index to StartWork; both are set by GetFocusObject.
    /// </summary>
    int m_iSearch_Step;
    int m_iSearch_FocusObject;

    int m_iNumOfSearchObject;
    bool bChangeLession;
    float fTime;

    TeachingCourse m_TeachingCourse;
    GuideProcess m_GuideProcess;
    FocusObjectPrompt m_FocusObjectPrompt;

    public delegateInitCatchObject m_delegateInitCatchObject;

    bool m_bLimitedFoundTime;
    float m_fLimitedFoundTime;
    float m_fCurrentLimitedTime;

    int m_iNumOfHadFoundFocusObject;

    /// <summary>
    /// Holds the most recently found object when the course lists more than one focus object;
    /// cleared whenever the next search target is set up.
    /// </summary>
    GameObject m_goCombineObject;
    #endregion

    private SearchFcousObject()
    {
    }

    #region property
    public eSEARCH_STEP _eSearchStep { set { m_eSearchStep = value; } }

    static SearchFcousObject m_Instance = null;
    public static SearchFcousObject _Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new SearchFcousObject();
            }
            return m_Instance;
        }
    }

    public bool _bSceneObject { get { return m_bSceneObject; } }

    /// <summary>
    /// Both arrays live in GuiderObject, so assignments here replace GuiderObject's arrays.
    /// </summary>
    public Transform[] _FocusObject { get { return GuiderObject._Instance._FocusObject; } set { GuiderObject._Instance._FocusObject = value; } }
    public Transform[] _OriginalParent { get { return GuiderObject._Instance._OriginalParent; } set { GuiderObject._Instance._OriginalParent = value; } }

    /// <summary>
    /// Looked up again on each access while still null, so a GuideProcess created later is picked
    /// up.
    /// </summary>
    GuideProcess _GuideProcess
    {
        get
        {
            if(m_GuideProcess == null)
            {
                m_GuideProcess = GuideProcess._Instance;
            }
            return m_GuideProcess;
        }
    }
    FocusObjectPrompt _FocusObjectPrompt
    {
        get
        {
            if (m_FocusObjectPrompt == null) { m_FocusObjectPrompt = FocusObjectPrompt._Instance; }
            return m_FocusObjectPrompt;
        }
    }

    #endregion

    public void SetGuiderData(TeachingCourse teachingCourse)
    {
        m_TeachingCourse = teachingCourse;
    }

    /// <summary>
    /// Until this runs, the INTERACTABLE state has no delegate to call.
    /// </summary>
    public void Init()
    {
        m_delegateInitCatchObject = CatchFoucsObject._Instance.CatchTargetFoucsObject;
    }

    public void Update()
    {
        if (m_eSearchStep == eSEARCH_STEP.NONE) return;
        if (bChangeLession) return;

        switch (m_eSearchStep)
        {
            // 初始化搜索
            case eSEARCH_STEP.SEARCH_INIT:
                m_iNumOfHadFoundFocusObject = 0;
                m_iSearchObjectIndex = 0;
                // The number to find comes from m_iSatisfiedNumberOfFocusObjects, not from the
                // length of m_listFocusObjectInScene.
                m_iNumOfSearchObject = m_TeachingCourse.m_iSatisfiedNumberOfFocusObjects;
                _FocusObject = new Transform[m_iNumOfSearchObject];
                // Called while the state is still SEARCH_INIT, so it clears every m_bFound flag,
                // starts at entry 0 and switches to SEARCHING.
                InitSearchProcess(m_iSearch_Step);

                // With nothing to find, the SEARCHING state set above is overridden, and setup
                // goes straight to recording or to StartWork.
                if (m_iNumOfSearchObject == 0)
                {
                    _eSearchStep = eSEARCH_STEP.NONE;
                    InitFocusObject(m_iSearch_Step, m_iSearch_FocusObject);
                }
                break;
            case eSEARCH_STEP.SEARCHING:
                // 開始搜尋
                if (SearchObjects())
                {
                    // SearchObjects has already counted the find, so count minus one is the slot
                    // for this object; the first find fills slot 0.
                    int iIndex = m_iNumOfHadFoundFocusObject - 1;
                    if (iIndex < 0)
                        iIndex = 0;
                    _FocusObject[iIndex] = m_CurrentSearchingObject.transform;
                    _eSearchStep = eSEARCH_STEP.SEARCH_RESULT;
                }
                break;
            case eSEARCH_STEP.SEARCH_RESULT:
                // Example with three entries and entry 0 just found: the index becomes 1, then
                // FindTheOtherObjects moves on to 2; entry 1 is reached later by wrapping past the
                // end.
                m_iSearchObjectIndex++;
                if (m_iNumOfHadFoundFocusObject < m_iNumOfSearchObject)
                {
                    InitSearchProcess(m_iSearch_Step);
                    return;
                }
                else
                {
                    _eSearchStep = eSEARCH_STEP.NONE;
                    InitFocusObject(m_iSearch_Step,m_iSearch_FocusObject);
                    return;
                }
                
            // The three GuiderObject calls run in this order, each on its own frame with a 0.05 s
            // wait between them, before StartWork.
            case eSEARCH_STEP.RECORD_AND_TRANSFORM:
                GuiderObject._Instance.RecordAndTransformFocusObjects();
                WaitintForSecond(0.05f, eSEARCH_STEP.MOVE_FOCUS_OBJECT_TO_GUIDE);

                break;
            case eSEARCH_STEP.MOVE_FOCUS_OBJECT_TO_GUIDE:
                GuiderObject._Instance.MoveFocusObjectToGuide();
                WaitintForSecond(0.05f, eSEARCH_STEP.MOVE_MASK_TO_FOCUS_OBJECT);

                break;
            case eSEARCH_STEP.MOVE_MASK_TO_FOCUS_OBJECT:
                GuiderObject._Instance.MoveMaskToFocusObject();
                WaitintForSecond(0.05f, eSEARCH_STEP.START_WORKING);
                break;

            case eSEARCH_STEP.START_WORKING:
                _eSearchStep = eSEARCH_STEP.NONE;

                if (_GuideProcess != null)
                {
                    _GuideProcess.StartWork(m_TeachingCourse, m_iSearch_Step, m_iSearch_FocusObject,m_goCombineObject);
                }

                break;
            case eSEARCH_STEP.WAIT_FOR_0_5S:
                // Waits for m_fWaittingTime, not a fixed half second; the strict comparison means
                // more than that much time has passed before the stored next step starts.
                fTime += Time.deltaTime;
                if (fTime > m_fWaittingTime)
                {
                    _eSearchStep = m_eNextSearchStep;
                    fTime = 0;
                }
                break;
            // 搜尋後設定可操作按鈕事件
            case eSEARCH_STEP.INTERACTABLE:
                // The state is not changed here, so the delegate runs on every frame until
                // something else sets a new state.
                if (m_delegateInitCatchObject != null)
                    m_delegateInitCatchObject();
                break;
            case eSEARCH_STEP.NEXT_FOCUSOBJECT:
                // The state is cleared before MoveNextPrompt, so any state that call sets is not
                // overwritten afterwards.
                _eSearchStep = eSEARCH_STEP.NONE;
                _FocusObjectPrompt.MoveNextPrompt();
                break;

        }
    }

    public void WaitintForSecond(float fWaittingTime, eSEARCH_STEP eNextStep)
    {
        fTime = 0;
        m_fWaittingTime = fWaittingTime;
        _eSearchStep = eSEARCH_STEP.WAIT_FOR_0_5S;
        m_eNextSearchStep = eNextStep;
    }

    public void InitFocusObject(int iStep = 0, int iFocusObjectIndex = -1)
    {
        // Both branches replace this default: any listed scene object leads to recording, while an
        // empty list clears the shared arrays and goes straight to StartWork.
        eSEARCH_STEP eSearchStep = eSEARCH_STEP.SEARCH_INIT ;

        if (m_TeachingCourse.m_listFocusObjectInScene.Count > 0)
        {
            eSearchStep = eSEARCH_STEP.RECORD_AND_TRANSFORM;
        }
        else
        {
            _FocusObject = null;
            _OriginalParent = null;
            eSearchStep = eSEARCH_STEP.START_WORKING;
        }
        
        GetFocusObject(iStep, iFocusObjectIndex, eSearchStep);
    }

    public void InitWaittingTime(float fWaittingTime)
    {
    }

    #region 搜尋物件
    void InitSearchProcess(int iStep)
    {
        if (m_eSearchStep == eSEARCH_STEP.SEARCH_INIT)
        {
            for (int i = 0; i < m_TeachingCourse.m_listFocusObjectInScene.Count; i++)
                m_TeachingCourse.m_listFocusObjectInScene[i].m_bFound = false;

            m_iNumOfHadFoundFocusObject = 0;
            m_iSearchObjectIndex = 0;
            SetupNextSearchObject();
        }
        else
        {
            FindTheOtherObjects();
        }

        // The step's object type decides whether the search looks in the scene or at the current
        // dialog.
        m_bSceneObject = m_TeachingCourse.m_listTeachingObjects[iStep].m_eObjectType == EObjectType.SCENE;

        _eSearchStep = eSEARCH_STEP.SEARCHING;

        // The time limit restarts on every call, so after each find the remaining targets get the
        // full limit again.
        m_bLimitedFoundTime = false;
        if (m_TeachingCourse.m_listTeachingObjects[iStep].m_fLimitedFoundTime > 0.0f)
        {
            m_bLimitedFoundTime = true;
            m_fLimitedFoundTime = m_TeachingCourse.m_listTeachingObjects[iStep].m_fLimitedFoundTime;
            m_fCurrentLimitedTime = 0.0f;
        }
        
    }

    void SetupNextSearchObject()  // Setup m_CurrentSearchedObjectData and m_strSearchObjectName
    {
        m_CurrentSearchingObject = null;
        m_goCombineObject = null;
        m_CurrentSearchedObjectData = m_TeachingCourse.m_listFocusObjectInScene[m_iSearchObjectIndex];
        m_strSearchObjectName = m_CurrentSearchedObjectData.m_Name;
    }

    bool SearchObjects()
    {
        bool Found = false;

        string objectName = string.Empty;

        if (m_bSceneObject)
        {
            // Only single-name entries are looked up; for other name types the current object
            // stays null from setup, so nothing is found. GameObject.Find returns only active
            // objects.
            if(m_CurrentSearchedObjectData.m_eObjectNameType == EObjectNameType.SINGLE_NAME)
                m_CurrentSearchingObject = GameObject.Find(m_CurrentSearchedObjectData.m_Name);

            if (m_CurrentSearchingObject != null && m_CurrentSearchingObject.activeSelf == true)
            {
                Found = true;
                LobbyMap.LevelBtn levelBtn = m_CurrentSearchingObject.GetComponent<LobbyMap.LevelBtn>();
                if (levelBtn != null)
                {
                    LobbyMap.MountObjectMgr._Instance.LogoBack(0);
                }
            }
        }
        else //not scene object   Search UI
        {
            if (DialogMgr._dlgCurrent != null)
            {
                if (DialogMgr._dlgCurrent._bOpened)
                {
                    objectName = DialogMgr._dlgCurrent._sBundlePrefabName.ToLower();
                    // A case-insensitive substring match: a wanted name of shop matches a prefab
                    // named dlg_shop_main.
                    if (objectName.Contains(m_CurrentSearchedObjectData.m_Name.ToLower()))
                    {
                        if (DialogMgr._dlgCurrent._bOpened)
                        {
                            Found = true;

                            
                            m_CurrentSearchingObject = DialogMgr._dlgCurrent._goDialog;
                        }
                    }
                }
            }
        }

        bool m_bGiveUpCurrentSeachedObject = false;

        if (!Found)
        {
            if(m_bLimitedFoundTime)
                m_bGiveUpCurrentSeachedObject =  GiveUpCurrentSeachedObject(Found);

            // Without a give-up, a miss rotates to the next unfound entry, so several targets are
            // tried in turn, one per frame.
            if(!m_bGiveUpCurrentSeachedObject)
                FindTheOtherObjects();
        }
        else // find target
        {
            if(m_TeachingCourse.m_listFocusObjectInScene.Count > 1)
            {
                m_goCombineObject = m_CurrentSearchingObject;
            }

            m_CurrentSearchedObjectData.m_bFound = true;
            m_iNumOfHadFoundFocusObject++;
        }

        return Found;
    }

    private bool GiveUpCurrentSeachedObject(bool bFound)
    {
        bool bResult = false;

        // Time accumulates only on frames where the search misses; a 3 second limit at 60 frames
        // per second runs out after about 180 missed frames.
        m_fCurrentLimitedTime += UnityEngine.Time.deltaTime;
        if (m_fCurrentLimitedTime >= m_fLimitedFoundTime)
        {
            if (!bFound)
            {
                // give up searching
                _eSearchStep = eSEARCH_STEP.NONE;
                bResult = true;
                // After giving up, the state is NONE and GuiderObject is asked to advance by 1;
                // the limit is then switched off.
                if (GuiderObject._Instance.m_delegateMoveToNextStep != null)
                    GuiderObject._Instance.m_delegateMoveToNextStep(1);
            }
            m_bLimitedFoundTime = false;
            m_fCurrentLimitedTime = 0.0f;
        }

        return bResult;
    }

    void FindTheOtherObjects()
    {
        
        int iCount = m_TeachingCourse.m_listFocusObjectInScene.Count;
        if (iCount > 1)
        {
            do
            {
                // The loop stops at the first later entry, wrapping round, whose m_bFound is
                // false, so at least one such entry must exist. With one entry or none, the target
                // is left as it is.
                m_iSearchObjectIndex = (m_iSearchObjectIndex + 1) % iCount;
            }
            while (m_TeachingCourse.m_listFocusObjectInScene[m_iSearchObjectIndex].m_bFound);
            SetupNextSearchObject();
        }
    }
    #endregion



    /// <summary>
    /// Only records the values and the state; Update acts on them on its next call.
    /// </summary>
    public void GetFocusObject(int iStep = 0, int iFocusObjectIndex = -1, eSEARCH_STEP eSearchStep = eSEARCH_STEP.SEARCH_INIT)
    {
        m_iSearch_Step = iStep;
        m_iSearch_FocusObject = iFocusObjectIndex;
        _eSearchStep = eSearchStep;
    }

    public delegate void delegateInitCatchObject();

    public void OnDestroy()
    {
        // Drops the singleton, so the next _Instance access builds a new object with all search
        // state reset.
        m_Instance = null;
    }
}
