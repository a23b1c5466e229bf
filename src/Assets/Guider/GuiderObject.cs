/*
 * Holds the tutorial canvas's UI pieces (background mask, tap prompt, arrow, hold finger, talk
 * anchor) and moves the step's focus objects above the mask and back. The call order matters:
 * RecordAndTransformFocusObjects stores each object's parent and sibling index,
 * MoveFocusObjectToGuide moves the objects onto the focus layer, and PutBackAllFocusObjects
 * restores them from those parallel arrays. The last active instance is exposed statically for
 * GuideProcess and FocusObjectPrompt.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手教學畫布(preguidercanvas)上的物件：背景遮罩、"點擊繼續"、指向焦點的手指與長按手勢、人物說話的中心，
/// 以及步驟找到的焦點物件(移到教學畫布上，步驟結束時放回原處)
/// </summary>
public class GuiderObject : MonoBehaviour
{
    public GameObject m_goTapToContinue;
    public GameObject m_goArrowToObject;

    [SerializeField] private RectTransform m_rtfTalkCenter;
    [SerializeField] private GameObject m_goFingerHold;
    [SerializeField] private Image m_imgBG;                 // 整個畫面的背景遮罩
    [SerializeField] private GameObject m_goAllMask;        // 遮罩們
    [SerializeField] private RectTransform m_rtfFocusLayer; // 焦點物件移到這裡，在遮罩之上

    public delegate void delegateMoveToNextStep(int iStep);
    public delegateMoveToNextStep m_delegateMoveToNextStep;

    private static GuiderObject m_Instance = null;
    /// <summary>
    /// Can be null before Awake and after this object is destroyed.
    /// </summary>
    public static GuiderObject _Instance { get { return m_Instance; } }

    private Transform[] m_FocusObject;
    private Transform[] m_OriginalParent;
    private int[] m_iarySiblingIndex;

    /// <summary>
    /// GetComponent runs on every read; nothing is cached.
    /// </summary>
    public Canvas _Canvas { get { return GetComponent<Canvas>(); } }
    public RectTransform _rtfTalkCenter { get { return m_rtfTalkCenter; } }
    public RectTransform _rectArrowToObject { get { return m_goArrowToObject.GetComponent<RectTransform>(); } }
    public GameObject _goFingerHold { get { return m_goFingerHold; } }
    public Color _imgBGColor { set { m_imgBG.color = value; } }
    public Transform[] _FocusObject { get { return m_FocusObject; } set { m_FocusObject = value; } }
    public Transform[] _OriginalParent { get { return m_OriginalParent; } set { m_OriginalParent = value; } }

    void Awake()
    {
        m_Instance = this;
    }

    void OnDestroy()
    {
        // Focus objects are returned first because, as children of the focus layer, they would be
        // destroyed together with this canvas.
        PutBackAllFocusObjects();
        // The static is cleared only if it still points to this object, so a newer instance stays
        // registered.
        if (m_Instance == this)
            m_Instance = null;
    }

    public void ShowAllMask(bool bShow)
    {
        m_goAllMask.SetActive(bShow);
    }

    // 記下焦點物件原來的位置
    public void RecordAndTransformFocusObjects()
    {
        if (m_FocusObject == null)
            return;
        // The arrays are rebuilt to match m_FocusObject entry for entry; null entries keep empty
        // slots.
        m_OriginalParent = new Transform[m_FocusObject.Length];
        m_iarySiblingIndex = new int[m_FocusObject.Length];
        for (int i = 0; i < m_FocusObject.Length; i++)
        {
            if (m_FocusObject[i] == null)
                continue;
            m_OriginalParent[i] = m_FocusObject[i].parent;
            m_iarySiblingIndex[i] = m_FocusObject[i].GetSiblingIndex();
        }
    }

    // 把焦點物件移到教學畫布上(遮罩之上)
    public void MoveFocusObjectToGuide()
    {
        if (m_FocusObject == null)
            return;
        for (int i = 0; i < m_FocusObject.Length; i++)
        {
            if (m_FocusObject[i] != null)
                m_FocusObject[i].SetParent(m_rtfFocusLayer, true);
        }
    }

    // 遮罩的洞移到第一個焦點物件上
    public void MoveMaskToFocusObject()
    {
        // Only the first focus object decides where the mask's hole goes.
        if (m_FocusObject == null || m_FocusObject.Length == 0 || m_FocusObject[0] == null)
            return;
        RectTransform rtfFocus = m_FocusObject[0].GetComponent<RectTransform>();
        RectTransform rtfMask = FocusObjectPrompt._Instance._rectMaskFront;
        if (rtfFocus != null && rtfMask != null)
        {
            rtfMask.position = rtfFocus.position;
            // Position and size are copied straight across, with no conversion between the two
            // rects.
            rtfMask.sizeDelta = rtfFocus.sizeDelta;
        }
    }

    // 焦點物件放回原處
    public void PutBackAllFocusObjects()
    {
        if (m_FocusObject == null || m_OriginalParent == null)
            return;
        for (int i = 0; i < m_FocusObject.Length && i < m_OriginalParent.Length; i++)
        {
            // Objects that are already under their original parent are skipped, so calling this
            // again is harmless.
            if (m_FocusObject[i] == null || m_OriginalParent[i] == null || m_FocusObject[i].parent == m_OriginalParent[i])
                continue;
            m_FocusObject[i].SetParent(m_OriginalParent[i], true);
            // Restoring the sibling index puts the object back in its old draw order among its
            // siblings.
            m_FocusObject[i].SetSiblingIndex(m_iarySiblingIndex[i]);
        }
    }
}
