/*
 * Manages the winning-number strip: two rows of balls built from a prefab, one for the current
 * draw and one for the previous draw. setLottoData loads new numbers into the current row and
 * keeps it hidden. showAllBall reveals and places those balls and passes each to an optional
 * callback. recordingBall copies the current row into the previous row and starts an animation
 * that shrinks it and moves it aside. init must run first, and the owner must call runUpdate each
 * frame to drive that animation.
 */
using UnityEngine;
using Utility;
using UnityEngine.UI;

namespace Lobby
{
    public class CLottoViewWinningNumber : MonoBehaviour
    {
		private static float SCALE = 1.2f;
        [SerializeField] private GameObject m_goBallPrefab                          = null;
        [SerializeField] private RectTransform m_recttfWinningNumberBallLastTime    = null; 
        [SerializeField] private RectTransform m_recttfWinningNumberBall            = null;
        [SerializeField] private Image m_imgBg                                      = null;
        [SerializeField] private Image m_imgWinningNumberBg                         = null;
        [SerializeField] private Image m_imgWinningNumberWord                       = null;

        private static float DELAT_TIME_POSITITON = 0.2f;
        private CDelatTimeUpdate m_updateMoveAndScale = null;

        /// <summary>
        /// Both arrays have six entries, and every loop runs to CLotto.WINNING_BALL_COUNT, so that
        /// count must not exceed six; the position table below also holds six entries.
        /// </summary>
        private CLottoViewUnitBall[] m_lottoballArrWinning = new CLottoViewUnitBall[6];
        private CLottoViewUnitBall[] m_lottoballArrWinningLastTime = new CLottoViewUnitBall[6];

        /// <summary>
        /// Local positions 110 apart on x, shared by both rows.
        /// </summary>
        private readonly Vector3[] m_v3ArrBallWinning = { 
                                                          new Vector3(-310f, 5f), 
                                                          new Vector3(-200f, 5f), 
                                                          new Vector3(-90f, 5f), 
                                                          new Vector3(20f, 5f), 
                                                          new Vector3(130f, 5f), 
                                                          new Vector3(240f, 5f)  };

        /// <summary>
        /// Start and end points of the previous row's move, from (-268, 0) to (-490, 74).
        /// </summary>
        private Vector3 m_v3MinValue = new Vector3(-268, 0f);
        private Vector3 m_v3MaxValue = new Vector3(-490, 74f);

        public void init()
        {
            m_imgBg.sprite = CLottoViewMgr.getResource("lottery_strip_mask") as Sprite;
            m_imgWinningNumberBg.sprite = CLottoViewMgr.getResource("lottery_strip_bg") as Sprite;
            m_imgWinningNumberWord.sprite = CLottoViewMgr.getResource("lottery_strip") as Sprite;

            GameObject goWinningNumberBall = null;
            for (int i = 0; i < CLotto.WINNING_BALL_COUNT; i++)
            {
                goWinningNumberBall = CLottoViewMgr.addGameObject(m_goBallPrefab, m_recttfWinningNumberBall, m_v3ArrBallWinning[i]);
                m_lottoballArrWinning[i] = goWinningNumberBall.GetComponent(typeof(CLottoViewUnitBall)) as CLottoViewUnitBall;
                // Placeholder number i gives each ball sprites and a cached RectTransform before
                // real data arrives.
                m_lottoballArrWinning[i].setNumber(i);
                m_lottoballArrWinning[i].setActive(false);

                goWinningNumberBall = CLottoViewMgr.addGameObject(m_goBallPrefab, m_recttfWinningNumberBallLastTime, m_v3ArrBallWinning[i]);
                m_lottoballArrWinningLastTime[i] = goWinningNumberBall.GetComponent(typeof(CLottoViewUnitBall)) as CLottoViewUnitBall;
                m_lottoballArrWinningLastTime[i].setNumber(i);
                m_lottoballArrWinningLastTime[i].setActive(false);
            }

            m_updateMoveAndScale = new CDelatTimeUpdate(DELAT_TIME_POSITITON, runUpdateMoveAndScale, runUpdateMoveAndScaleEnd);
        }

        public void recordingBall()
        {
            // This copies the current row's numbers, so it must run before setLottoData overwrites
            // them.
            m_recttfWinningNumberBallLastTime.localPosition = m_recttfWinningNumberBall.localPosition;
            for (int i = 0; i < CLotto.WINNING_BALL_COUNT; i++)
            {
                // setNumber also hides each ball's shadow, so shadows from the previous animation
                // stay hidden until the new one ends.
                m_lottoballArrWinningLastTime[i].setNumber(m_lottoballArrWinning[i].iNumber);
                m_lottoballArrWinningLastTime[i].setActive(true);
            }


            m_updateMoveAndScale.startUpdate();
        }

        /// <summary>
        /// Each ball loses its shine material, takes its new number and is hidden, and the strip
        /// word is hidden too. lottodata._iArrWinningNumbers needs at least WINNING_BALL_COUNT
        /// entries.
        /// </summary>
        public void setLottoData(CLotto.LottoData lottodata)
        {

            for(int i = 0; i < CLotto.WINNING_BALL_COUNT; i++)
            {
                m_lottoballArrWinning[i].showShineBall(null);
                m_lottoballArrWinning[i].setNumber(lottodata._iArrWinningNumbers[i]);
                m_lottoballArrWinning[i].setActive(false);

                
            }
            

            m_imgWinningNumberWord.gameObject.SetActive(false);
        }

        public CLottoViewUnitBall getBall(int iIndex)
        {
            return m_lottoballArrWinning[iIndex];
        }

        public void showAllBall(LotteryBall lotteryBallCallback)
        {
            CLottoViewUnitBall lottoBall = null;
            for (int i = 0; i < CLotto.WINNING_BALL_COUNT; i++)
            {
                lottoBall = getBall(i);
                lottoBall.setActive(true);
                lottoBall.transform.localPosition = getBallLocalPosition(i);
                lottoBall.transform.localScale = new Vector3(1f, 1f, 1f);

                // The callback runs after position and scale are reset, so any changes it makes
                // are kept.
                if (null != lotteryBallCallback) lotteryBallCallback(lottoBall);

            }
        }

        public Vector3 getBallLocalPosition(int iIndex)
        {
            return m_v3ArrBallWinning[iIndex];
        }

        public void setAllWinningBallActiveFalse()
        {
            for (int i = 0; i < CLotto.WINNING_BALL_COUNT; i++)
            {
                m_lottoballArrWinning[i].setActive(false);
            }

        }

        public void setAllWinningBallLastTimeActiveFalse()
        {
            for (int i = 0; i < CLotto.WINNING_BALL_COUNT; i++)
            {
                m_lottoballArrWinningLastTime[i].setActive(false);
            }

        }

        public void runUpdate()
        {
            m_updateMoveAndScale.runUpdate();
        }

        private void runUpdateMoveAndScale(float fNowTime)
        {
            // Scale goes from 1 to 0.4 while position moves from m_v3MinValue to m_v3MaxValue. At
            // 0.5, scale is 0.7 and position is (-379, 37).
            float f = Mathf.Lerp(1, 0.4f, fNowTime);
            m_recttfWinningNumberBallLastTime.localScale = new Vector3(f, f, f);
            m_recttfWinningNumberBallLastTime.localPosition = new Vector3(Mathf.Lerp(m_v3MinValue.x, m_v3MaxValue.x, fNowTime), Mathf.Lerp(m_v3MinValue.y, m_v3MaxValue.y, fNowTime));
        }

        /// <summary>
        /// Snaps to the final position and scale, then turns on each previous ball's shadow.
        /// </summary>
        private void runUpdateMoveAndScaleEnd()
        {
            m_recttfWinningNumberBallLastTime.localPosition = m_v3MaxValue;
            m_recttfWinningNumberBallLastTime.localScale = new Vector3(0.4f, 0.4f, 0.4f);

            for (int _iTemp = 0; _iTemp < CLotto.WINNING_BALL_COUNT; _iTemp++)
            {
                m_lottoballArrWinningLastTime[_iTemp].showShadowBall(true);
            }
        }

		/// <summary>
		/// Callback type for showAllBall, called once for each ball.
		/// </summary>
		public delegate void LotteryBall(CLottoViewUnitBall _lottoball);
    }

}
