/*
 * Plays a score pop-up through an Animator. playAddScoreAni stores the text and the callback and
 * restarts the ScoreAni state from time 0 on layer 0. Two private methods, reached as animation
 * events, write the text at that point in the clip and, at the end, disable the Animator and fire
 * the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace  Bonus02
{
    public class ScoreAni : MonoBehaviour
    {
        [SerializeField]
        private Animator m_aniScore;
        [SerializeField]
        private Text m_textScoreValue;

        private string m_sScore;

        private ScoreAniEndCallBack m_CallBack;
    
        /// <summary>
        /// 播放加分動畫
        /// </summary>
        public void playAddScoreAni(int _iScore,ScoreAniEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            m_sScore = _iScore.ToString();
            m_aniScore.enabled = true;
            m_aniScore.Play("ScoreAni",0,0);

        }

        /// <summary>
        /// AniStateMachine事件:更新分數文字
        /// </summary>
        private void updateScoreText()
        {
            m_textScoreValue.text = m_sScore;
        }

        /// <summary>
        /// AniStateMachine事件:分數動畫以播放完畢
        /// </summary>
        private void onAddScoreAniEnd()
        {
            m_aniScore.enabled = false;
            if (m_CallBack != null)
            {
                m_CallBack();
            }
        }

        public delegate void ScoreAniEndCallBack();
    }
}
