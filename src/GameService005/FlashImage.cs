/*
 * Pulses an Image's alpha between 0 and 0.3 while enabled: after a 0.3 s pause the phase climbs in
 * fixed per-frame steps through half a sine wave, then resets and waits again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService005
{
    public class FlashImage : MonoBehaviour
    {
        private Image image;
        private Color tmpColor;
        private float arc = 0f;
        private bool enableFlash;
        private float currentTime;
        private float lastTime;
        private float waittingDuration = 0.3f; //每次閃爍間隔時間

        void Awake()
        {
            image = GetComponent<Image>();
            // Alpha is zeroed and the flash disabled at Awake, so the image starts hidden.
            tmpColor = image.color;
            tmpColor.a = 0f;
            image.color = tmpColor;
            SetDisable();
        }

        void Update()
        {
            if (image == null)
            {
                return;
            }
            if (enableFlash == false)
            {
                return;
            }
            currentTime += Time.deltaTime;
            tmpColor = image.color;
            if (currentTime - lastTime > waittingDuration)
            {
                // The step is per frame, not per second: π/0.12 ≈ 26.2, so a pulse takes 27
                // frames, about 0.45 s at 60 fps.
                arc += 0.12f;
            }
            if (arc > Mathf.PI)
            {
                lastTime = currentTime;
                arc = 0f;
            }
            // Alpha peaks at 0.3 when arc is π/2; during the pause arc is 0, so alpha is 0.
            tmpColor.a = Mathf.Sin(arc) * 0.3f;
            image.color = tmpColor;
        }

        public void SetEnable()
        {
            image.enabled = true;
            tmpColor = image.color;
            // Alpha 1 holds only until the next Update rewrites it as sin(arc)*0.3, which is 0
            // right after enabling.
            tmpColor.a = 1f;
            image.color = tmpColor;
            enableFlash = true;
        }

        public void SetDisable()
        {
            image.enabled = false;
            tmpColor = image.color;
            tmpColor.a = 0f;
            image.color = tmpColor;
            enableFlash = false;
            // arc resets but currentTime and lastTime keep their values, and currentTime only
            // advances while enabled, so a flash disabled mid-pulse starts its next pulse without
            // the 0.3 s pause.
            arc = 0f;
        }
    }
}
