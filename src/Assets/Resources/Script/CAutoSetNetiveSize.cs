/*
 * On start, sets the attached Image to its sprite's native size, and does nothing if there is no
 * Image.
 */
using UnityEngine;
using UnityEngine.UI;
using UIAnimate;

// 動畫初始化尺寸
public class CAutoSetNetiveSize : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Image img = (Image)GetComponent(typeof(Image));
        if (img != null)
        {
            img.SetNativeSize();
        }
	}
}
