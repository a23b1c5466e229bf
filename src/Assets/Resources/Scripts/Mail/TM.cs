/*
 * Ping-pongs the first Num material floats, each named in m_strParaName, between its own min and
 * max at its own speed; Num must not exceed the array lengths.
 */
using UnityEngine;

public class TM10 : MonoBehaviour
{
	public Material m_material;
	public float[] m_Speed = new float[5];
	public float[] m_current = new float[5];

	public float[] m_Min = new float[5];
	public float[] m_Max = new float[5];

	public string[] m_strParaName = new string[5];

	public int Num = 1;
	void Start()
	{
	}
	
	void Update()
	{
		if(m_material != null)
		{
			for (int i = 0; i < Num; i++) {
				m_current [i] += m_Speed [i]*Time.deltaTime;
				// Speed flips only when moving outward past a bound, so a value already out of
				// range still heads back.
				if ( (m_current [i] > m_Max [i] && m_Speed [i] > 0) || 
					(m_current [i] < m_Min [i] && m_Speed [i] < 0) )
					m_Speed [i] = -m_Speed [i];
				m_material.SetFloat(m_strParaName[i], m_current[i]);
			}
		}
	}

}
