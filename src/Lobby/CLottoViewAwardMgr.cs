/*
 * Coordinates the award screen. init initializes the lotteries panel and gives the switcher two
 * callbacks that forward the start and end of each move to that panel. It then spawns six award
 * rows and resets the panel with show(0). Most later calls pass straight through to the panel or
 * the switcher. doActionStatus maps a drawn-number count of 0 to START and 6 to END, while show
 * triggers WINNING for any nonzero number. runUpdate must run every frame to advance both
 * children.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Lobby
{
    public class CLottoViewAwardMgr : MonoBehaviour
    {
        private static int AWARD_WANNING_ANIMATION_COUNT = 0;

        [SerializeField]
        private GameObject m_goAwardPrefab = null;

        [SerializeField]
        private CLottoViewAwardLotteries m_lottolotteries = null;

        [SerializeField]
        private CLottoViewAwardSwitcher m_lottoswitcher = null;

        [SerializeField]
        private RectTransform m_recttfAward = null;

        /// <summary>
        /// Filled in init, one award row per entry of m_v3ArrLottoAward.
        /// </summary>
        private CLottoViewUnitAward[] m_lottoawardArr = new CLottoViewUnitAward[6];

        /// <summary>
        /// Row offsets under m_recttfAward, 78 units apart: row i sits at y = -38 - 78 * i.
        /// </summary>
        private Vector3[] m_v3ArrLottoAward = new Vector3[]
        {
            new Vector3(0f, -38f),
            new Vector3(0f, -116f),
            new Vector3(0f, -194f),
            new Vector3(0f, -272f),
            new Vector3(0f, -350f),
            new Vector3(0f, -428f)
        };

        public void init()
        {
            GameObject goNew = null;
            
            m_lottolotteries.init();

            m_lottoswitcher.init(doStartSwitcher, doEndSwitcher);

            for (int i = 0; i < 6; ++i)
            {
                goNew = CLottoViewMgr.addGameObject(m_goAwardPrefab, m_recttfAward, m_v3ArrLottoAward[i]); //copy award
                m_lottoawardArr[i] = goNew.GetComponent(typeof(CLottoViewUnitAward)) as CLottoViewUnitAward;

                m_lottoawardArr[i].init();
                // Rows are numbered in reverse: the top row (i = 0) gets 6 and the bottom row gets
                // 1.
                m_lottoawardArr[i].show(6 - i);
            }

            // Passing 0 skips WINNING, so the panel starts idle but the unit is still given a
            // value.
            this.show(0);
        }

        public void runUpdate()
        {
            m_lottolotteries.runUpdate();
            m_lottoswitcher.runUpdate();
        }

        public RectTransform getMoneyRectTransform()
        {
            return this.m_lottolotteries.getMoneyRectTransform();
        }

        public void setNumberValue(int iPosition, int iValue)
        {
            this.m_lottolotteries.setNumberValue(iPosition, iValue);
        }

        public void doActionStatus(int iWinningNumberCount)
        {
            // Counts 1 to 5 do nothing here; only the first and the sixth drawn number change the
            // panel state.
            if(0 == iWinningNumberCount)
            {
                m_lottolotteries.doActionStatus(CLottoViewAwardLotteries.EStatus.START);
            }
            else if(6 == iWinningNumberCount)
            {
                m_lottolotteries.doActionStatus(CLottoViewAwardLotteries.EStatus.END);
            }
        }

        public void show(int iWinningNumber)
        {
            // Zero skips WINNING but is still forwarded to the panel's show.
            if(0 != iWinningNumber)
            {
                m_lottolotteries.doActionStatus(CLottoViewAwardLotteries.EStatus.WINNING);
            }
            
            m_lottolotteries.show(iWinningNumber);
        }

        public void glowing(int iValue)
        {
            m_lottolotteries.glowing(iValue);
        }

        public void setSwitchInteractable(bool bInteractable)
        {
            this.m_lottoswitcher.setSwitchInteractable(bInteractable);
        }

        public void openSwitch(bool bOpenSwicth, UnityAction unityactionCallback)
        {
            this.m_lottoswitcher.openSwitch(true, unityactionCallback);
        }

        /// <summary>
        /// bUpDown is the switcher's new toggled state, reported as its move starts.
        /// </summary>
        private void doStartSwitcher(bool bUpDown)
        {
            this.m_lottolotteries.switcherStartShow(bUpDown);
        }

        /// <summary>
        /// Called when the move ends, with the same toggled state.
        /// </summary>
        private void doEndSwitcher(bool bUpDown)
        {
            this.m_lottolotteries.switcherEndShow(bUpDown);
        }
    }
}
