/*
 * Starts or stops an odds animation by enabling or disabling its Animator.
 */
using UnityEngine;

public class COdder : MonoBehaviour
{
    [SerializeField]
    private Animator m_aniOdds;

    public void turnOnOddsRun()
    {
        m_aniOdds.enabled = true;
    }

    public void turnOffOddsRun()
    {
        m_aniOdds.enabled = false;
    }

}
