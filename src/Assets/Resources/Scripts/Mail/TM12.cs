/*
 * Sets the material's _ColorYellow to zero every frame while a material is assigned.
 */
using UnityEngine;

public class TestImage02 : MonoBehaviour
{
	public Material m_material;
	
	void Start()
	{
	}
	
	void Update()
	{
		if(m_material != null)
		{
			m_material.SetFloat("_ColorYellow", 0);
		}
	}
	
}
