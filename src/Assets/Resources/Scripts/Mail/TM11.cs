/*
 * Ramps the material's _Shine up by 0.01 each frame from 0.5 to 1.0, then restarts at 0.5.
 */
using UnityEngine;

public class TestImage01 : MonoBehaviour
{
	public Material m_material;
	public float current = 0.5f;

	void Start()
	{
	}
	
	void Update()
	{
		if(m_material != null)
		{
			current += 0.01f;
			if (current > 1.0f)
				current = 0.5f;
			m_material.SetFloat("_Shine", current);
		}
	}

}
