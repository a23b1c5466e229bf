/*
 * Holds sprites assigned in the inspector for a GameHelp panel and pushes them in through
 * setHelpBtns. When m_bAutoSet is on, Start does this itself, running init first. The disabled
 * sprites are not serialized and nothing shown assigns them, so they are passed as null.
 */
using UnityEngine;

public class GameHelpSetter : MonoBehaviour
{
    [SerializeField]
    private bool m_bAutoSet;

    [SerializeField]
    private GameHelp m_gameHelp;

    [SerializeField]
    private Sprite m_sprBG;

    [Header("Previous Button:")]
    [SerializeField]
    private Sprite m_sprPreviousNormal;
    [SerializeField]
    private Sprite m_sprPreviousPressed;
    private Sprite m_sprPreviousDisabled;

    [Header("Next Button:")]
    [SerializeField]
    private Sprite m_sprNextNormal;
    [SerializeField]
    private Sprite m_sprNextPressed;
    private Sprite m_sprNextDisabled;

    [Header("Exit Button:")]
    [SerializeField]
    private Sprite m_sprExitNormal;
    [SerializeField]
    private Sprite m_sprExitPressed;
    private Sprite m_sprExitDisabled;

    private void Start()
    {
        if (m_bAutoSet)
        {
            // Runs init first so the panel's Image and Button references exist before sprites are
            // applied. The panel's Awake may not have run yet if it is inactive.
            m_gameHelp.init();
            setHelpBtns(m_gameHelp);
        }
    }

    public void setHelpBtns(GameHelp _gameHelp)
    {
        // A null background sprite makes the panel hide its background image.
        _gameHelp.SetBg(m_sprBG);

        _gameHelp.SetBtnPreviousSprite(m_sprPreviousNormal,
                                             m_sprPreviousPressed,
                                             m_sprPreviousDisabled);

        _gameHelp.SetBtnNextSprite(m_sprNextNormal,
                                         m_sprNextPressed,
                                         m_sprNextDisabled);

        _gameHelp.SetBtnExitSprite(m_sprExitNormal,
                                         m_sprExitPressed,
                                         m_sprExitDisabled);
    }
}
