/*
 * Counts a score up from a start value to an end value on two character-generator texts, fading
 * the second text in as it goes. Play records the range and finish callback, then SetScoreBuffer
 * resets the current score, the step size and the fade step. RunWashScore starts the coroutine,
 * which takes one step every 0.03 seconds until it reaches the target. EndWashScore hides the
 * object and invokes the stored callback, so the callback fires only if EndWashScore is called.
 */
using UnityEngine;
using System.Collections;
using UITools;
using UnityEngine.Events;

public class AirPort_Win : MonoBehaviour {
    public UIModifiedCharGenerator m_txtScore;
    public UIModifiedCharGenerator m_txtShineyScore;

    public GameObject m_ShineyScore;
    [HideInInspector]
    public bool bIsPlaying=false;

    /// <summary>
    /// Play(start, end, callback) overwrites these defaults, and SetScoreBuffer recomputes the step
    /// from them.
    /// </summary>
    int iSourceScore = 20000;
    int iTargetScore = 30000;
    int iNumOfSteps = 30;

    int m_CurrentScore = 20000;
    int m_iDelta = 500;

    UnityAction m_unityActionFinishAnimation;

    float m_fAlpha = 0f;
    float m_fDeltaAlpha = 0.05f;

    // 播放跑分 並在完成後呼叫自訂Action
	public void Play(int start,int end,UnityAction unityEventFinishAnimation){
		bIsPlaying=true;

		iSourceScore=start;
		iTargetScore=end;
		m_unityActionFinishAnimation=unityEventFinishAnimation;

		Play ();
	}

    // 播放跑分
    public void Play()
    {
		bIsPlaying=true;
        SetScoreBuffer();
		gameObject.SetActive(true);
    }

	public void EndWashScore(){
		bIsPlaying=false;
		gameObject.SetActive(false);
		// 跑分結束呼叫自訂Action
		if(m_unityActionFinishAnimation!=null)
			m_unityActionFinishAnimation();
    }

    // 跑分動作
    public void RunWashScore() {
        Coroutine cor = StartCoroutine(WashSocre());
    }

    IEnumerator WashSocre()
    {
        string strText = string.Empty;
        do
        {
            m_CurrentScore += m_iDelta;
            // An overshooting step is clamped to the target, and the step shrinks by the
            // overshoot. For example, 20000 to 30000 in 30 steps uses a step of 334, so the 30th
            // step reaches 30020 and is clamped to 30000.
            if (m_CurrentScore > iTargetScore)
            {
                m_iDelta -= (m_CurrentScore - iTargetScore);
                m_CurrentScore = iTargetScore;
            }
            strText = string.Format("{0:N0}", m_CurrentScore);

            m_txtScore.ShowWords(strText);
            m_txtShineyScore.ShowWords(strText);

            m_fAlpha += m_fDeltaAlpha;
            // Thirty additions of 1/30 can land just below 1 in float arithmetic, so the 0.99
            // threshold still ends at full opacity.
            if (m_fAlpha >= 0.99)
            {
                m_fAlpha = 1;
            }

            m_txtShineyScore.SetAlpha(m_fAlpha);
            yield return new WaitForSeconds(0.03f);
        } while (m_CurrentScore < iTargetScore);

        m_ShineyScore.SetActive(true);
        m_fAlpha = 0;
    }

    // 跑分設定 起始,終止,間格
    public void SetScoreBuffer(){
		int iCount = iTargetScore - iSourceScore;

		if (iCount > 0) {
			// Rounding up means the target is reached within iNumOfSteps steps. When end is not
			// above start, the step is 0 and the coroutine's single pass leaves the score at the
			// target.
			m_iDelta = Mathf.CeilToInt((float) iCount / iNumOfSteps);
			if (m_iDelta < 1) {
				m_iDelta = 1; //make sure we at least have an increment of 1
			}

		}
		else {
			m_iDelta = 0;
		}

		m_CurrentScore = iSourceScore;
		m_fDeltaAlpha = 1f/iNumOfSteps;
        m_ShineyScore.SetActive(false);
        m_txtShineyScore.SetAlpha(0f);
    }

    // 將起始分數填入
    public void SetInitScore() {
        // This uses a plain ToString with no group separators, unlike the N0 format used while
        // counting.
        string strText = iSourceScore.ToString();
        m_txtScore.ShowWords(strText);
        m_txtShineyScore.ShowWords(strText);
        m_txtShineyScore.SetAlpha(0f);
        m_ShineyScore.SetActive(false);
    }
}
