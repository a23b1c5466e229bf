/*
 * Plays a frame animation on this object's Image, showing the sprites in spriteArray one by one
 * every speed seconds while playback is on. Awake hides the image, the first Update caches the
 * last index, SetEnable shows the image at full alpha and starts playback, and SetDisable hides it
 * and rewinds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService005
{
public class SpriteAnimation : MonoBehaviour {
    public float speed;
    [HideInInspector]
    public Sprite[] spriteArray;
    Image image;
    public Image flashImage;    //Flash特效圖片

    Color tmpColor;
    int index, maxIndex;
    float currentTime, lastTime;
    bool isInit, beChangeIcon;
    bool enableAnimation;
    float angle;

    void Awake() {       
        image = GetComponent<Image>();
        SetDisable();
    }
    void Init() {
        // Read only once, on the first Update, so a later change to spriteArray's length is not
        // picked up.
        maxIndex = spriteArray.Length - 1;
        isInit = true;
    }
    void Update() {
        if (!isInit) {
            Init();
            return;
        }
        if (spriteArray == null) {
            return;
        }
        if (!enableAnimation) {
            return;
        }
        currentTime += Time.deltaTime;       
        // With speed 0.1, the frame changes once more than 0.1s has passed since the last change.
        if (currentTime - lastTime > speed) {
            lastTime = currentTime;
            beChangeIcon = true;
        }
        if (beChangeIcon) {
            image.sprite = spriteArray[index];
            beChangeIcon = false;
            index++;
            // Wraps the frames, so four sprites show 0,1,2,3,0.
            if (index > maxIndex) {
                index = 0;
            }
        }    
    }

    public void SetEnable() {
        image.enabled = true;
        tmpColor = image.color;
        // Alpha is forced to 1 so an image left faded shows fully opaque.
        tmpColor.a = 1;
        image.color = tmpColor;
        enableAnimation = true;        
    }

    public void SetDisable() {
        image.enabled = false;
        enableAnimation = false;
        // Rewinds so the next SetEnable starts from the first sprite.
        index = 0;
        currentTime = 0;
        lastTime = 0;
    }
}
}
