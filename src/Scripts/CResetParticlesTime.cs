/*
 * On Start, rewinds each listed particle system to time zero and stops it. resetParticleTime
 * rewinds them and plays them again, so the effect restarts from its beginning.
 */
using UnityEngine;

/// <summary>
/// 重置Particle游戏时间
/// </summary>
public class CResetParticlesTime : MonoBehaviour {

    [SerializeField]
    private ParticleSystem[] m_psAryToReset;

	
    /// <summary>
    /// 重置
    /// </summary>
	void Start () 
	{
        for (int i = 0; i < m_psAryToReset.Length; i++)
        {
            m_psAryToReset[i].time = 0;
            m_psAryToReset[i].Stop();
        }
	}

    public void resetParticleTime()
    {
        for (int i = 0; i < m_psAryToReset.Length; i++)
        {
            m_psAryToReset[i].time = 0;
            m_psAryToReset[i].Play();
        }
    }
}
