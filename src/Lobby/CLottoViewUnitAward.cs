/*
 * Shows one lottery prize tier: a title built from two word sprites, a prize amount and match text
 * drawn by glyph generators, and a row of ball icons lit up to the match count. init must run
 * first to add and set up the two UICharGenerator components. show then turns a match count into
 * tier data through getAwardData and hides the whole object when the count has no tier. All
 * sprites are looked up by key through CLottoViewMgr.getResource.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;

namespace Lobby
{
    public class CLottoViewUnitAward : MonoBehaviour
    {
        /// <summary>
        /// Per-tier values filled by getAwardData; an iWinningNumber of 0 marks a count that has no
        /// tier.
        /// </summary>
        private struct AwardData
        {
            public int      iWinningNumber;
            public Sprite   spriteWordBeginning;
            public Sprite   spriteWordEnd;
            public string   sMoney;
            public string   sPeopleNumber;
        }

        [SerializeField] private Image  m_imageWordBeginning = null;
        [SerializeField] private Image  m_imageWordEnd       = null;
        [SerializeField] private Image[]m_imageIcon          = null;
        [SerializeField] private Image  m_imageImage         = null;
        [SerializeField] private GameObject m_goMoney        = null;
        [SerializeField] private GameObject m_goPeopleNumber = null;

        private UICharGenerator m_uichargeneratorMoney        = null;
        private UICharGenerator m_uichargeneratorPeopleNumber = null;

        /// <summary>
        /// show uses the generators created here, so init must run before it. Each call adds one
        /// more UICharGenerator component to the money object and one more to the people-number
        /// object.
        /// </summary>
        public void init()
        {
            m_imageImage.sprite = CLottoViewMgr.getResource("lottery_icon_coin") as Sprite;

            // Glyph keys for the money amount, registered under the "lottery_coin_number_" prefix.
            string[] sArrImage = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "44" };

            m_uichargeneratorMoney = m_goMoney.AddComponent(typeof(UICharGenerator)) as UICharGenerator;
            CLottoViewMgr.setUICharGenerator(m_uichargeneratorMoney, "lottery_coin_number_", sArrImage);

            // Letter and digit keys for the match text. Together they cover every character of the
            // six texts in getAwardData except the space, so a new tier text that uses another
            // letter needs a key here.
            string[] sArrImage2 = { "1", "2", "3", "4", "5", "6", "a", "b", "c", "e", "h", "m", "n", "r", "s", "t", "u" };

            m_uichargeneratorPeopleNumber = m_goPeopleNumber.AddComponent(typeof(UICharGenerator)) as UICharGenerator;
            CLottoViewMgr.setUICharGenerator(m_uichargeneratorPeopleNumber, "lottery_prizes_word_", sArrImage2);
        }

        /// <summary>
        /// Hides the unit or fills every part from the tier data. The order among the setters does
        /// not matter, since each writes a separate image or generator.
        /// </summary>
        public void show(int iWinningNumber)
        {
            AwardData awardData = getAwardData(iWinningNumber);
            // getAwardData leaves iWinningNumber at its default of 0 for any count outside 1–6, so
            // 0, 7 or a negative count all hide the unit.
            if (awardData.iWinningNumber == 0)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            m_uichargeneratorMoney.ShowWork(awardData.sMoney);
            m_uichargeneratorPeopleNumber.ShowWork(awardData.sPeopleNumber);
            m_imageWordBeginning.sprite = awardData.spriteWordBeginning;
            // SetNativeSize is needed because the title sprites differ by tier and each image is
            // resized to its own sprite.
            m_imageWordBeginning.SetNativeSize();
            m_imageWordEnd.sprite = awardData.spriteWordEnd;
            m_imageWordEnd.SetNativeSize();
            setIconCount(awardData);
        }

        /// <summary>
        /// Returns the coin icon's rect, not the rect of the amount text.
        /// </summary>
        public RectTransform getMoneyRectTransform()
        {
            return m_imageImage.rectTransform;
        }

        /// <summary>
        /// Lights the first iWinningNumber icons and dims the rest up to CLotto.WINNING_BALL_COUNT.
        /// For example, 4 matches light icons 0–3 and dim icons 4 onward. m_imageIcon must hold at
        /// least WINNING_BALL_COUNT images.
        /// </summary>
        private void setIconCount(AwardData data)
        {
            int iTemp = 0;

            Sprite spriteIconLight = CLottoViewMgr.getResource("lottery_prizes_ball_0") as Sprite;
            Sprite spriteIconDim = CLottoViewMgr.getResource("lottery_prizes_ball_1") as Sprite;

            for (; iTemp < data.iWinningNumber; iTemp++)
            {
                m_imageIcon[iTemp].sprite = spriteIconLight;
            }

            // iTemp carries over from the first loop, so dimming starts exactly where lighting
            // stopped.
            for (; iTemp < CLotto.WINNING_BALL_COUNT; iTemp++)
            {
                m_imageIcon[iTemp].sprite = spriteIconDim;
            }
        }

        /// <summary>
        /// Builds the display data for a match count of 1–6. Higher counts get larger amounts and
        /// earlier ordinal title sprites, and every tier shares the "prize" end word. sMoney uses
        /// N0, which groups thousands by the current culture; for example, 250000 becomes "250,000"
        /// under en-US.
        /// </summary>
        private AwardData getAwardData(int iWinningNumber)
        {
            AwardData awardData = new AwardData();
            switch (iWinningNumber)
            {
                case 6:
                    awardData.iWinningNumber          = iWinningNumber;
                    awardData.sPeopleNumber           = "6 numbers match";
                    awardData.sMoney                  = 100000000.ToString("N0");
                    awardData.spriteWordBeginning     = CLottoViewMgr.getResource("lottery_prizes_word_regular") as Sprite;
                    awardData.spriteWordEnd           = CLottoViewMgr.getResource("lottery_prizes_word_prize") as Sprite;
                    break;

                case 5:
                    awardData.iWinningNumber          = iWinningNumber;
                    awardData.sPeopleNumber           = "5 numbers match";
                    awardData.sMoney                  = 10000000.ToString("N0");
                    awardData.spriteWordBeginning     = CLottoViewMgr.getResource("lottery_prizes_word_second") as Sprite;
                    awardData.spriteWordEnd           = CLottoViewMgr.getResource("lottery_prizes_word_prize") as Sprite;
                    break;

                case 4:
                    awardData.iWinningNumber          = iWinningNumber;
                    awardData.sPeopleNumber           = "4 numbers match";
                    awardData.sMoney                  = 1000000.ToString("N0");
                    awardData.spriteWordBeginning     = CLottoViewMgr.getResource("lottery_prizes_word_third") as Sprite;
                    awardData.spriteWordEnd           = CLottoViewMgr.getResource("lottery_prizes_word_prize") as Sprite;
                    break;

                case 3:
                    awardData.iWinningNumber          = iWinningNumber;
                    awardData.sPeopleNumber           = "3 numbers match";
                    awardData.sMoney                  = 250000.ToString("N0");
                    awardData.spriteWordBeginning     = CLottoViewMgr.getResource("lottery_prizes_word_fourth") as Sprite;
                    awardData.spriteWordEnd           = CLottoViewMgr.getResource("lottery_prizes_word_prize") as Sprite;
                    break;

                case 2:
                    awardData.iWinningNumber          = iWinningNumber;
                    awardData.sPeopleNumber           = "2 numbers match";
                    awardData.sMoney                  = 100000.ToString("N0");
                    awardData.spriteWordBeginning     = CLottoViewMgr.getResource("lottery_prizes_word_fifth") as Sprite;
                    awardData.spriteWordEnd           = CLottoViewMgr.getResource("lottery_prizes_word_prize") as Sprite;
                    break;

                case 1:
                    awardData.iWinningNumber          = iWinningNumber;
                    awardData.sPeopleNumber           = "1 number match";
                    awardData.sMoney                  = 50000.ToString("N0");
                    awardData.spriteWordBeginning     = CLottoViewMgr.getResource("lottery_prizes_word_sixth") as Sprite;
                    awardData.spriteWordEnd           = CLottoViewMgr.getResource("lottery_prizes_word_prize") as Sprite;
                    break;

                // Any other count returns the default struct, with iWinningNumber 0 and null
                // strings and sprites.
                default:
                    break;
            }

            return awardData;
        }
    }
}
