/*
 * Empty behaviour: Start and Update do nothing.
 */
using UnityEngine;

public class ScreenProcess : MonoBehaviour {

 
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}

}
