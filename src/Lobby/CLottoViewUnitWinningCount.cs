/*
 * Shows the player's winning result: a match text and coin amount drawn by glyph generators over a
 * background, a one-shot win particle effect, a looping particle effect and a scale pop. init must
 * run first; it creates the generators, instantiates both effect prefabs and sets up a
 * CDelatTimeUpdate. The owner then calls runUpdate every frame to advance the scale pop, which
 * show starts for an animated win. show maps a match count to a particle material, a scale range,
 * an amount and a text.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;
using Utility;

namespace Lobby
{
    public class CLottoViewUnitWinningCount : MonoBehaviour
    {
        private static float DELAT_TIME_SCALE = 0.2f;

        [SerializeField] private GameObject m_goContent = null;
        [SerializeField] private GameObject m_goAmount  = null;
        [SerializeField] private Image      m_imgBg = null;
        [SerializeField] private Transform  m_tfEffectsWin  = null;
        [SerializeField] private Transform  m_tfEffectsLoop = null;

        private GameObject  m_goEffectsWin   = null;
        private ParticleSystemRenderer m_particlesystemEffectsWin = null;
        /// <summary>
        /// Set true by an animated win and false by show(0); a non-animated win leaves it
        /// unchanged. setSwitchEffectsLoopActive(true) restores the loop effect only while this is
        /// true.
        /// </summary>
        private bool        m_bEffectsLoop             = false;
        private GameObject  m_goEffectsLoop  = null;
        private ParticleSystemRenderer m_particlesystemEffectsLoop = null;

        private UICharGenerator m_uichargeneratorContent = null;
        private UICharGenerator m_uichargeneratorAmount  = null;

        private RectTransform m_tfActoin = null;

        private CDelatTimeUpdate m_updateScale = null;

        /// <summary>
        /// Scale range for the pop. runUpdateScale moves from max down to min, and show sets both
        /// values for each tier.
        /// </summary>
        private float m_fScaleMax = 1.5f;
        private float m_fScaleMin = 1f;

        public void init()
        {
            m_imgBg.sprite = CLottoViewMgr.getResource("lottery_message_word_bg") as Sprite;

            // The same letter set as the award texts. It covers every character of show's texts
            // except the space.
            string[] sArrKey = { "1", "2", "3", "4", "5", "6", "a", "b", "c", "e", "h", "m", "n", "r", "s", "t", "u"};

            m_tfActoin = gameObject.GetComponent<RectTransform>();
            m_uichargeneratorContent = m_goContent.AddComponent(typeof(UICharGenerator)) as UICharGenerator;
            CLottoViewMgr.setUICharGenerator(m_uichargeneratorContent, "lottery_message_word_", sArrKey, string.Empty, UICharGenerator.EAlinmentType.Center, 10f, -8f);

            string[] sArrKey2 = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "44" };

            m_uichargeneratorAmount = m_goAmount.AddComponent(typeof(UICharGenerator)) as UICharGenerator;
            CLottoViewMgr.setUICharGenerator(m_uichargeneratorAmount, "lottery_coin_number_", sArrKey2);
            // Maps '$' to the coin icon sprite, so the "$ " prefix that showAction adds is drawn
            // as a coin.
            m_uichargeneratorAmount.SetSpriteWork('$', CLottoViewMgr.getResource("lottery_icon_coin") as Sprite);

            m_goEffectsWin = CLottoViewMgr.addGameObject(CLottoViewMgr.getResource("Dot_Win") as GameObject, m_tfEffectsWin);        
            m_particlesystemEffectsWin = m_goEffectsWin.GetComponent(typeof(ParticleSystemRenderer)) as ParticleSystemRenderer;
            // Both effects start inactive; showAction and setSwitchEffectsLoopActive turn them on.
            m_goEffectsWin.gameObject.SetActive(false);

            m_goEffectsLoop = CLottoViewMgr.addGameObject(CLottoViewMgr.getResource("Dot_loop") as GameObject, m_tfEffectsLoop);
            m_particlesystemEffectsLoop = m_goEffectsLoop.GetComponent(typeof(ParticleSystemRenderer)) as ParticleSystemRenderer;
            m_goEffectsLoop.gameObject.SetActive(false);

            m_updateScale = new CDelatTimeUpdate(DELAT_TIME_SCALE, runUpdateScale, runUpdateScaleEnd);
        }

        public void runUpdate()
        {
            m_updateScale.runUpdate();
        }

        public RectTransform getMoneyRectTransform()
        {
            return m_goAmount.GetComponent(typeof(RectTransform)) as RectTransform;
        }

        /// <summary>
        /// Hiding also turns off the win effect but leaves the loop effect in its current state.
        /// </summary>
        public void setActive(bool bActive)
        {
            gameObject.SetActive(bActive);
            if (false == bActive)
            {
                m_goEffectsWin.SetActive(false);
            }
        }

        public void setSwitchEffectsLoopActive(bool bStatus)
        {
            if (bStatus)
            {
                m_goEffectsLoop.gameObject.SetActive(m_bEffectsLoop);
            }
            else
                m_goEffectsLoop.gameObject.SetActive(false);
        }

        /// <summary>
        /// Tiers 1–6 set a particle material, a maximum scale of 2 and a minimum scale from 1.0 up
        /// to 1.1 in steps of 0.02, then show the amount and text. A count of 0 clears the texts,
        /// background and loop effect. Any other count changes nothing.
        /// </summary>
        public void show(int iWinningNumber, bool bShowAction)
        {
            switch (iWinningNumber)
            {
                case 6:
                    setParticleSystemMateroal("Dot_05");
                    m_fScaleMin = 1.1f;
                    m_fScaleMax = 2f;
                    showAction(bShowAction, 100000000, "6 numbers match");
                    break;
                case 5:
                    setParticleSystemMateroal("Dot_04");
                    m_fScaleMin = 1.08f;
                    m_fScaleMax = 2f;
                    showAction(bShowAction, 10000000, "5 numbers match");
                    break;
                case 4:
                    setParticleSystemMateroal("Dot_03");
                    m_fScaleMin = 1.06f;
                    m_fScaleMax = 2f;
                    showAction(bShowAction, 1000000, "4 numbers match");
                    break;
                case 3:
                    setParticleSystemMateroal("Dot_02");
                    m_fScaleMin = 1.04f;
                    m_fScaleMax = 2f;
                    showAction(bShowAction, 250000, "3 numbers match");
                    break;
                case 2:
                    setParticleSystemMateroal("Dot_01");
                    m_fScaleMin = 1.02f;
                    m_fScaleMax = 2f;
                    showAction(bShowAction, 100000, "2 numbers match");
                    break;
                case 1:
                    setParticleSystemMateroal("Dot_06");
                    m_fScaleMin = 1f;
                    m_fScaleMax = 2f;
                    showAction(bShowAction, 50000, "1 number match");
                    break;
                case 0:
                    m_bEffectsLoop = false;
                    // show(0) does not change m_fScaleMin, so this resets the scale to the
                    // previous tier's minimum.
                    runUpdateScaleEnd();
                    m_goEffectsLoop.SetActive(false);
                    m_imgBg.gameObject.SetActive(false);
                    m_uichargeneratorAmount.ShowWork(string.Empty);
                    m_uichargeneratorContent.ShowWork(string.Empty);
                    break;
            }
        }

		private void setParticleSystemMateroal(string sMateroalFile)
		{
			Material mat = CLottoViewMgr.getResource(sMateroalFile) as Material;
			m_particlesystemEffectsWin.material  = mat;
			m_particlesystemEffectsLoop.material = mat;
		}

        private void runUpdateScale(float fNowTime)
        {
            // fNowTime 0 gives the maximum and 1 gives the minimum. For tier 6 at 0.5, Lerp(2,
            // 1.1, 0.5) = 1.55.
            float f = Mathf.Lerp(m_fScaleMax, m_fScaleMin, fNowTime);      
            m_tfActoin.localScale = new Vector3(f, f, f);
        }

        /// <summary>
        /// Snaps to the minimum so the pop ends exactly at the tier's resting size.
        /// </summary>
        private void runUpdateScaleEnd()
        {
            m_tfActoin.localScale = new Vector3(m_fScaleMin, m_fScaleMin, m_fScaleMin);
        }

        private void showAction(bool bShowAction, int iAmount, string sContent)
        {
            // The amount is comma-grouped by CStringConversionTool and prefixed with "$ ".
            m_uichargeneratorAmount.ShowWork("$ " + CStringConversionTool.convertThousandToComma(iAmount));
            m_uichargeneratorContent.ShowWork(sContent);
            m_imgBg.gameObject.SetActive(true);
            if (bShowAction)
            {
                // Turning each effect off before turning it on makes the activation happen again
                // even when the effect was already active.
                m_goEffectsWin.gameObject.SetActive(false);
                m_goEffectsWin.gameObject.SetActive(true);
                m_bEffectsLoop = true;
                m_goEffectsLoop.gameObject.SetActive(false);
                m_goEffectsLoop.gameObject.SetActive(true);
                m_updateScale.startUpdate();
            }
            else
            {
                // Without animation, both effects are hidden and the current scale is left
                // unchanged.
                m_goEffectsWin.gameObject.SetActive(false);
                m_goEffectsLoop.gameObject.SetActive(false);
            }        
        }
    }
}
