/*
 * Spawns a particle effect at the cursor on each left click, with clicks limited by a 0.15 second
 * cooldown counted in unscaled time. The effect is placed 20 units in front of the camera and
 * parented to the camera. Finished effects are kept in a pool and reused. A new copy is
 * instantiated only when every pooled effect is still active. Each frame, any active effect whose
 * particle playback time passes 0.6 seconds is deactivated, which returns it to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class CClickOnEffects : MonoBehaviour {

    [SerializeField]
    private GameObject m_goEffect;
    private Camera m_camera;
    private Transform m_CamTransform;
    /// <summary>
    /// Starts at the full cooldown, so clicks in the first 0.15 seconds after start are ignored.
    /// </summary>
    private float m_fCooldown = 0.15f;
    private const float EFFGECT_TIME = 0.6f;
    private const float COOLDOWN     = 0.15f;
    private Quaternion m_quaternion = new Quaternion(1, 1, 0, 0);
    private Vector3 m_v3Effect = new Vector3(0, 0, 0);
    private GameObject m_goGenerateEffect = null;
    private List<ParticleSystem> m_psListGenerateEffect = new List<ParticleSystem>();

    void Start()
    {
        m_camera = XMain.m_instance.m_mainCamera;
        m_CamTransform = m_camera.transform;
    }	
	void Update ()
    {
        if(m_fCooldown >0)
        {    
            // Unscaled time keeps the cooldown running even when Time.timeScale is zero.
            m_fCooldown -= Time.unscaledDeltaTime;
        }  
        if (Input.GetMouseButtonDown(0) && m_fCooldown<=0 )
        {
            m_v3Effect = Input.mousePosition;
            // ScreenToWorldPoint reads z as the distance from the camera, so the effect appears 20
            // units in front of it.
            m_v3Effect.z = 20;
            m_v3Effect = m_camera.ScreenToWorldPoint(m_v3Effect);
            m_goGenerateEffect = getGenerateEffect();
            if(null == m_goGenerateEffect)
            {//-- if no effect in the list, to generate a effect.
                m_goGenerateEffect = Instantiate(m_goEffect, m_v3Effect, m_quaternion, m_CamTransform) as GameObject;
                // The pool stores the ParticleSystem component of each instance, so the prefab
                // needs one on its root object.
                m_psListGenerateEffect.Add(m_goGenerateEffect.GetComponent(typeof(ParticleSystem)) as ParticleSystem);
            }
            else
            {
                m_goGenerateEffect.SetActive(true);
                m_goGenerateEffect.transform.position = m_v3Effect;
            }
            m_fCooldown = COOLDOWN;
        }
        //-- check the time of each particle effects and the active of each effects, if the time is over the breakpoint -- reset the state.
        for (int i=0; i < m_psListGenerateEffect.Count;i++ )   
        {
            if(m_psListGenerateEffect[i].gameObject.activeSelf)
            {
                // An effect whose playback time exceeds EFFGECT_TIME is switched off here, and
                // getGenerateEffect can then hand it out again.
                if(m_psListGenerateEffect[i].time > EFFGECT_TIME)
                {
                    m_psListGenerateEffect[i].gameObject.SetActive(false);
                }
            }
        }
	}
    /// <summary>
    /// Returns the first inactive pooled effect, or null when the pool is empty or every effect is
    /// active.
    /// </summary>
    private GameObject getGenerateEffect()
    {
        GameObject goResult = null;
        for (int i = 0; i < m_psListGenerateEffect.Count;i++ )
        {
            if(!m_psListGenerateEffect[i].gameObject.activeSelf)
            {
                goResult = m_psListGenerateEffect[i].gameObject;
                break;
            }
        }
        return goResult;
    }
}
