/*
 * Holds one pending guide condition at a time. Each Init method replaces it through Listen, which
 * also clears the end action. When Update finds the condition true, it stops listening, restarts
 * the focus prompt, runs the end action, and shows the next prompt.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 新手教學 LISTEN_EVENT 的偵測：等到條件成立(視窗關完、轉輪停下、按鈕可按、進度滿、時間到...)，
/// 再讓教學進到下一個提示
/// </summary>
public class CatchFoucsObject
{
    static CatchFoucsObject m_Instance = null;
    public static CatchFoucsObject _Instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new CatchFoucsObject();
            return m_Instance;
        }
    }

    private Func<bool> m_funcCondition;     // 偵測中的條件
    private UnityAction m_unityactionEnd;   // 條件成立時先執行的
    private float m_fTime;
    private Vector3 m_vLast;

    private CatchFoucsObject()
    {
    }

    // 等 DialogMgr 的視窗都關了(bEmpty)或有視窗打開
    public void InitCheckDialogMgr(bool bEmpty)
    {
        Listen(() => DialogMgr.DoesCloseAllDialogs() == bEmpty);
    }

    // 等物件停止轉動
    public void InitRotate(RectTransform rtf)
    {
        ListenStill(rtf, () => rtf.localEulerAngles);
    }

    // 等物件停在定點
    public void InitPoistion(RectTransform rtf)
    {
        ListenStill(rtf, () => rtf.position);
    }

    // 等物件不再縮放
    public void InitScale(RectTransform rtf)
    {
        ListenStill(rtf, () => rtf.localScale);
    }

    // 等按鈕可以按
    public void InitIteractable(Button btn)
    {
        // A missing button counts as satisfied, so the guide does not wait forever.
        Listen(() => btn == null || btn.interactable);
    }

    // 等進度條到 100%
    public void InitWait100Pecent(RectTransform rtf)
    {
        Image img = rtf == null ? null : rtf.GetComponent<Image>();
        // A missing image is satisfied at once; 0.999 allows for a fill that never reaches exactly
        // 1.
        Listen(() => img == null || img.fillAmount >= 0.999f);
    }

    public void InitWaittingTime(float fTime)
    {
        ListenTime(fTime);
    }

    // 獎勵訊息顯示數秒後自動消失
    public void InitRewardMessageForTime(float fTime)
    {
        ListenTime(fTime);
    }

    // 等整個畫面的物件消失
    public void InitAllScreen(GameObject go, UnityAction unityactionRecover)
    {
        Listen(() => go == null || !go.activeInHierarchy);
        // Must follow Listen, because Listen clears the end action.
        m_unityactionEnd = unityactionRecover;
    }

    // 搜尋到的焦點物件可按時，步驟開始
    public void CatchTargetFoucsObject()
    {
        Transform[] tfFocus = GuiderObject._Instance._FocusObject;
        Button btn = (tfFocus == null || tfFocus.Length == 0 || tfFocus[0] == null) ? null : tfFocus[0].GetComponent<Button>();
        // Starts the step when the first focus object has no button or its button is interactable;
        // otherwise the search step is left unchanged.
        if (btn == null || btn.interactable)
            SearchFcousObject._Instance._eSearchStep = eSEARCH_STEP.START_WORKING;
    }

    void ListenTime(float fTime)
    {
        m_fTime = 0;
        // Time is added only when Update checks the condition, so fTime 2 needs two seconds of
        // checked frames.
        Listen(() => (m_fTime += Time.deltaTime) >= fTime);
    }

    void ListenStill(RectTransform rtf, Func<Vector3> funcValue)
    {
        // "Still" means equal in two consecutive checks. The first check compares with the value
        // at setup, so an object that is not moving passes on the first Update; Unity's Vector3
        // equality allows tiny differences.
        m_vLast = rtf == null ? Vector3.zero : funcValue();
        Listen(() =>
        {
            if (rtf == null)
                return true;
            Vector3 v = funcValue();
            bool bStill = v == m_vLast;
            m_vLast = v;
            return bStill;
        });
    }

    void Listen(Func<bool> funcCondition)
    {
        m_funcCondition = funcCondition;
        m_unityactionEnd = null;
    }

    public void Stop()
    {
        m_funcCondition = null;
        m_unityactionEnd = null;
    }

    public void Update()
    {
        if (m_funcCondition == null || !m_funcCondition())
            return;
        // The end action is copied before Stop clears it. Stopping first means a new listen
        // started by the end action or the next prompt is not wiped.
        UnityAction unityactionEnd = m_unityactionEnd;
        Stop();
        if (FocusObjectPrompt._Instance != null)
            FocusObjectPrompt._Instance.ReStartProcess();
        if (unityactionEnd != null)
            unityactionEnd();
        GuideProcess._Instance.ShowNextPrompt();
    }
}
