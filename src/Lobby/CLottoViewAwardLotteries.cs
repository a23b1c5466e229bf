/*
 * Drives the prize-ticket panel: six number slots laid over a background image, a status image, a
 * money raw image and a spawned winning-count unit. init builds the slots and the unit, and it
 * must run before anything else. After that the owner calls doActionStatus to move through START,
 * WINNING and END. It calls setNumberValue to fill slots, glowing to highlight a matched value,
 * and runUpdate every frame; runUpdate spins each slot's glow image only after WINNING has set the
 * run flag. The switcher callbacks hide or restore the money image and the unit's effects, and
 * m_bRawimgMoney remembers whether the money image should come back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lobby
{
    public class CLottoViewAwardLotteries : MonoBehaviour
    {
        [SerializeField]
        private Image m_imageBg = null;

        [SerializeField]
        private RawImage m_rawimgMoney = null;

        [SerializeField]
        private Image m_imgStatus = null;

        [SerializeField]
        private GameObject m_goWanninAwardPrefab = null;

        public enum EStatus
        {
            START,
            WINNING,
            END,
        }

        /// <summary>
        /// Created in init from the prefab under the status image; runUpdate, show and
        /// getMoneyRectTransform forward to it, so they fail before init.
        /// </summary>
        private CLottoViewUnitWinningCount m_lottoawardStatus = null;

        /// <summary>
        /// Spin speed in degrees per second around Z; runUpdate scales it by Time.deltaTime, so a
        /// 0.02 s frame turns each glow 5 degrees.
        /// </summary>
        private float m_fRotate = 250f;

        /// <summary>
        /// One entry per slot, indexed 0 to 5 in the same order as m_v3ArrWinningNumber.
        /// </summary>
        private RelatedData[] m_relateddataArr = null;

        /// <summary>
        /// Set by WINNING and cleared by START; only while it is true does runUpdate rotate the
        /// glow images.
        /// </summary>
        private bool m_bRunStatus = false;
        /// <summary>
        /// Last state reported by the switcher callbacks; show passes it on to the winning-count
        /// unit.
        /// </summary>
        private bool m_bSwitchStatus = false;
        /// <summary>
        /// True after WINNING and false after START; switcherEndShow uses it so that reopening
        /// before a win keeps the money image hidden.
        /// </summary>
        private bool m_bRawimgMoney = false;

        /// <summary>
        /// Reset to 0 by START and raised by one for each successful glowing match.
        /// </summary>
        private int m_iWanningCount = 0;


       /// <summary>
       /// Slot positions under the background, two rows of three: slot i sits in row i / 3 and
       /// column i % 3, so slot 4 is at (1, -174).
       /// </summary>
       private readonly Vector3[] m_v3ArrWinningNumber = new Vector3[]
        {
            new Vector3(-155f, -77f),
            new Vector3(1f,    -77f),
            new Vector3(155f,  -77f),
            new Vector3(-155f, -174f),
            new Vector3(1f,    -174f),
            new Vector3(155f,  -174f)
        };

        public void init()
        {
            m_rawimgMoney.material = CLottoViewMgr.getResource("LogoFlash") as Material;

            m_imageBg.sprite = CLottoViewMgr.getResource("lottery_ticket_bg") as Sprite;

            // Character list given to each slot's char generator.
            string[] num = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

            m_relateddataArr = new RelatedData[6]; 

            GameObject goParent = null;

            for (int i = 0; i < 6; ++i)
            {
                // Each slot gets its own holder with a RectTransform under the background, so the
                // slot is positioned on the holder and its children sit at the holder's origin.
                goParent = new GameObject();

                RectTransform recttfParent = goParent.AddComponent(typeof(RectTransform)) as RectTransform;
                recttfParent.SetParent(m_imageBg.gameObject.transform);
                recttfParent.localScale = Vector3.one;
                recttfParent.localPosition = m_v3ArrWinningNumber[i];

                m_relateddataArr[i] = new RelatedData(num, goParent);
            }

            goParent = CLottoViewMgr.addGameObject(m_goWanninAwardPrefab, m_imgStatus.transform, Vector3.zero);
            m_lottoawardStatus = goParent.GetComponent(typeof(CLottoViewUnitWinningCount)) as CLottoViewUnitWinningCount;
            m_lottoawardStatus.init();

            // The money image stays hidden until WINNING turns it on.
            m_rawimgMoney.gameObject.SetActive(false);
        }

        public void runUpdate()
        {
            // The unit is updated every frame whatever the panel state.
            m_lottoawardStatus.runUpdate();

            if (m_bRunStatus)
            {
                // One rotation step is computed per frame and applied to all six glow images.
                Vector3 v3Rotate = new Vector3(0f, 0f, m_fRotate * Time.deltaTime);

                for (int i = 0; i < 6; ++i)
                {
                    m_relateddataArr[i].setRotate(v3Rotate);
                }
            }
        }


        public void switcherStartShow(bool bStatus)
        {
            m_bSwitchStatus = bStatus;

            // Only a switch to false acts here: the money image and the unit with its effects loop
            // are hidden as soon as the move starts. A switch to true is handled when the move
            // ends, in switcherEndShow.
            if (false == m_bSwitchStatus)
            {
                m_rawimgMoney.gameObject.SetActive(m_bSwitchStatus);

                m_lottoawardStatus.setSwitchEffectsLoopActive(m_bSwitchStatus);
                m_lottoawardStatus.setActive(m_bSwitchStatus);
            }
        }
        

        public void switcherEndShow(bool bStatus)
        {
            m_bSwitchStatus = bStatus;

            // Only a switch to true acts here, once the move has finished. The money image returns
            // to its remembered state and the unit and its effects loop are turned on.
            if (m_bSwitchStatus)
            {
                m_rawimgMoney.gameObject.SetActive(m_bRawimgMoney);

                m_lottoawardStatus.setSwitchEffectsLoopActive(m_bSwitchStatus);
                m_lottoawardStatus.setActive(m_bSwitchStatus);
            }
        }

        public void setNumberValue(int iPosition, int iValue)
        {
            // Positions outside 0 to 5 are ignored; for example, setNumberValue(6, 12) changes
            // nothing.
            if((0 <= iPosition) && (iPosition < 6))
            {
                m_relateddataArr[iPosition].setValue(iValue);
            }
        }

        public void doActionStatus(EStatus eStatus)
        {
            if (EStatus.START == eStatus)
            {
                // START hides the money image, shows the first message at native size, resets the
                // match count, stops rotation and hides all six slots. Hiding a slot also clears
                // its glow.
                m_bRawimgMoney = false;
                m_rawimgMoney.gameObject.SetActive(m_bRawimgMoney);

                m_imgStatus.enabled = true;
                m_imgStatus.sprite = CLottoViewMgr.getResource("lottery_message_0") as Sprite;
                m_imgStatus.SetNativeSize();

                m_iWanningCount = 0;
                m_bRunStatus = false;

                for (int i = 0; i < 6; ++i)
                {
                    m_relateddataArr[i].setActive(false);
                }
            }
            else if (EStatus.WINNING == eStatus)
            {
                // WINNING shows the money image, hides the status image and starts the glow
                // rotation.
                m_bRawimgMoney = true;
                m_rawimgMoney.gameObject.SetActive(m_bRawimgMoney);

                m_imgStatus.enabled = false;
                m_bRunStatus = true;
            }
            else if (EStatus.END == eStatus)
            {
                // The status image is enabled only if no WINNING has come since START, so END
                // swaps in the second message only in that case. After a win, END changes nothing.
                if (m_imgStatus.enabled)
                {
                    m_imgStatus.sprite = CLottoViewMgr.getResource("lottery_message_1") as Sprite;
                    m_imgStatus.SetNativeSize();
                }
            }
        }

        public void show(int iWinningNumber)
        {

            // Forwards the number together with the last switcher state.
            m_lottoawardStatus.show(iWinningNumber, m_bSwitchStatus);

           
        }

        public void glowing(int iValue)
        {
            // Only the lowest-index slot whose value equals iValue glows and counts once. With
            // slot values 3, 7, 7, glowing(7) lights slot 1 only, and a value with no match
            // changes nothing. Slots never given a value hold 0, so glowing(0) can match them.
            for (int i = 0; i < 6; ++i)
            {
                if (m_relateddataArr[i]._iValue == iValue)
                {
                    m_relateddataArr[i].glowing();

                    ++m_iWanningCount;

                    break;
                }
            }
        }

        public RectTransform getMoneyRectTransform()
        {
            return m_lottoawardStatus.getMoneyRectTransform();
        }

        /// <summary>
        /// One number slot. Its char generator is added to the holder object, and a child object
        /// carries the glow image that rotates and lights up.
        /// </summary>
        private sealed class RelatedData
        {
            private int m_iValue;

            private UITools.UICharGenerator m_uichargenerator;

            private Image m_imgGlowing;
            private RectTransform m_recttfGlowing;

            public RelatedData(string[] sArrNumber, GameObject go)
            {
                // A child of the holder for the glow image, placed at the holder origin with unit
                // scale.
                GameObject goNew = new GameObject();
                Transform transCalenberInputItem = goNew.transform;
                transCalenberInputItem.parent = go.transform;
                transCalenberInputItem.localPosition = Vector3.zero;
                transCalenberInputItem.localScale = Vector3.one;

                m_imgGlowing = goNew.AddComponent(typeof(Image)) as Image;
                m_imgGlowing.sprite = CLottoViewMgr.getResource("lottery_ticket_effect") as Sprite;

                // The generator is added to the holder itself, so setActive on its gameObject also
                // hides the glow child.
                m_uichargenerator = go.AddComponent(typeof(UITools.UICharGenerator)) as UITools.UICharGenerator;
                
                CLottoViewMgr.setUICharGenerator(m_uichargenerator, "lottery_ticket_number_", sArrNumber, string.Empty, UITools.UICharGenerator.EAlinmentType.Center, 10f, -1f);
                
                // The glow starts off; only glowing turns it on.
                m_imgGlowing.enabled = false;

                m_recttfGlowing = m_imgGlowing.rectTransform;
            }

            public int _iValue
            {
                get
                {
                    return this.m_iValue;
                }
            }

            public void setActive(bool bActive)
            {
                // The glow is cleared whenever the slot is shown or hidden, so an old highlight
                // does not carry over.
                this.m_imgGlowing.enabled = false;

                this.m_uichargenerator.gameObject.SetActive(bActive);

            }

            public void setValue(int _iValue)
            {
                this.m_imgGlowing.enabled = false;
                this.setActive(true);

                this.m_iValue = _iValue;
                // The stored value is formatted by digitalZeroFilling with width 2 before it is
                // drawn.
                this.m_uichargenerator.ShowWork(CStringConversionTool.digitalZeroFilling(this.m_iValue, 2));
            }

            public void setRotate(Vector3 v3Rotate)
            {
                // Only the child glow image rotates; the digits on the parent holder stay still.
                this.m_recttfGlowing.Rotate(v3Rotate);
            }

            public void glowing()
            {
                this.m_imgGlowing.enabled = true;
            }
            

        }
    }
}
