/*
 * Slides this UI element along its own x axis at one unit per second and reverses whenever its
 * local x passes 600 or −600.
 */
using UnityEngine;  
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Movement : MonoBehaviour {  
	private RectTransform RT;
	private int Vec;
    void Start () {
		RT = this.gameObject.GetComponent<RectTransform> ();
    }

	void Update(){
		// Vec 0 moves toward positive x and any other value moves back.
		if (Vec == 0) {
			RT.Translate(Time.deltaTime*1,0, 0);
			if(RT.localPosition.x > 600.0f){
				Vec = 1;
			}
		} else {
			RT.Translate(Time.deltaTime*-1,0, 0);
			if(RT.localPosition.x < -600.0f){
				Vec = 0;
			}
		}
	}
}
