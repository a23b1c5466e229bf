/*
 * Animates a material's _MosaicSize with a counter that steps by 2 and wraps back to 1 once it
 * passes 60.
 */
using UnityEngine;

public class MosaicScript : MonoBehaviour
{
	public Material m_material;
	float m_time = 0;

	public int current = 1;
	public int Speed = 200;

	void Start()
	{
	}

	void Update()
	{
		if(m_material != null)
		{
			m_time += Time.deltaTime;
			
			if(m_time > 0.03f)
			{
				current += 2;
				if(current > 60){
					current = 1;
				}
				m_material.SetFloat("_MosaicSize",current );
				m_time -= 0.3f;
			}
		}
	}

}
