/*
 * Shows the weekly and daily jackpot amounts as counters animated with DOTween. Init registers
 * this view with JPMgr, which then calls SetUp with each parsed packet. Non-null data restarts
 * both 60-second tweens toward the new amounts, and each tween frame writes the current value into
 * its text generator. Null data puts fixed text on both.
 */
using UnityEngine;
using DG.Tweening;
using UITools;

public class JPView : MonoBehaviour {

    [SerializeField]
    UIModifiedCharGenerator m_uiWeeklyJP;
    [SerializeField]
    UIModifiedCharGenerator m_uiDailyJP;
    
    Tweener m_AniWeeklyTweener;
    Tweener m_AniDailyTweener;

    long m_lNowiWeeklyJP = 0;
    long m_lNowiDailyJP = 0;

    bool m_bFirst = false;

    // 跑動過程時間
    float m_fRunTime = 60f;

    // 初始低JP比率！
    float m_fFirstLowRate = 0.9f;

    // 先至管控模塊啟動.
    public void Init() {
        JPMgr._instance.Initial(this);
    }

    //傳入JP金額
    public void SetUp(JPData.JPMoneyData _JPMoneyData) {

        // 無資料則先創建
        if (!m_bFirst) {
            if (_JPMoneyData != null) {
                // The first non-null data starts the counters at 90% of the target so they visibly
                // climb: a weekly amount of 1,000,000 starts at 900,000.
                m_lNowiWeeklyJP = (long)(_JPMoneyData.m_lWeeklyJP * m_fFirstLowRate);
                m_lNowiDailyJP = (long)(_JPMoneyData.m_lDailyJP * m_fFirstLowRate);
                m_bFirst = true;
            }
        }
    
        //若後端來的資料為null，則顯示統計中繼續顯示初始
        if (_JPMoneyData != null) {
            UpdateJP(_JPMoneyData.m_lWeeklyJP, _JPMoneyData.m_lDailyJP);
        }else{
            ShowStatistic();
        }
    }

    void UpdateJP( long _iWeeklyJP ,long _iDailyJP ) {

        // Killing the old tweens stops two tweens from writing the same field. The new ones read
        // the field as their start, so the count continues from the value shown.
        if( m_AniWeeklyTweener != null ){
                m_AniWeeklyTweener.Kill();
        }

        if( m_AniDailyTweener != null ){
            m_AniDailyTweener.Kill();
        }

        m_AniWeeklyTweener = DOTween.To(() => m_lNowiWeeklyJP, x => m_lNowiWeeklyJP = x, _iWeeklyJP, m_fRunTime)
            .SetEase(Ease.InCubic)
            .OnUpdate(RunWeeklyJP);

        m_AniDailyTweener = DOTween.To(() => m_lNowiDailyJP, x => m_lNowiDailyJP = x, _iDailyJP, m_fRunTime)
            .SetEase(Ease.InCubic)
            .OnUpdate(RunDailyJP);
    }

    void RunWeeklyJP() {

        if (null != m_uiWeeklyJP) {
            // Values of zero or below show fixed text instead of a number; N0 adds group
            // separators and no decimals.
            if (m_lNowiWeeklyJP > 0) {
                m_uiWeeklyJP.ShowWords(m_lNowiWeeklyJP.ToString("N0"));
            } else {
                m_uiWeeklyJP.ShowWords("s");
            }
        }
    }

    void RunDailyJP() {

        if (null != m_uiDailyJP) {
            if (m_lNowiDailyJP > 0) {
                m_uiDailyJP.ShowWords(m_lNowiDailyJP.ToString("N0"));
            } else {
                m_uiDailyJP.ShowWords("s");
            }
        }
    }

    //呼叫JP統計
    void ShowStatistic() {
        m_uiWeeklyJP.ShowWords("s");
        m_uiDailyJP.ShowWords("s");
    }

    void OnDestroy() {
        if (m_AniWeeklyTweener != null) {
            m_AniWeeklyTweener.Kill();
        }

        if (m_AniDailyTweener != null) {
            m_AniDailyTweener.Kill();
        }
    }
}
