/*
 * Holds the reel icon sprites and flash-frame sprites in one static instance; Awake keeps the
 * first and destroys any later duplicate's GameObject.
 */
using UnityEngine;

namespace GameService005
{
public class SpriteCollection : MonoBehaviour {
    public static SpriteCollection instance;
    public Sprite[] slotIcons;      //滾輪圖示
    public Sprite[] flashFrameIcons;    //Flash特效Frame圖示

    void Awake() {
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
        }     
    }
}
}
