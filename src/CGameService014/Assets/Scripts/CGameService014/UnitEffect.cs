/*
 * Plays a frame animation by swapping the sprite shown on m_img. It steps through arr_sprEffect in
 * order, one frame every m_fFPS seconds, and loops back to the first frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService014
{
    public class UnitEffect : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] arr_sprEffect;
        [SerializeField]
        private Image m_img;

        private float m_ftimer;
        private int index;
        /// <summary>
        /// Seconds that must build up before the next frame is shown.
        /// </summary>
        private float m_fFPS = 0.015f;
        // Use this for initialization
        void Awake()
        {

        }

        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

            // The frame change and the time build-up happen in separate Update calls, so the step
            // is at least two Updates long. At about 60 fps, deltaTime of about 0.0167 passes the
            // threshold in one Update, and the sprite changes on the next one.
            if (m_ftimer >= m_fFPS)
            {
                // Wraps before indexing, so the array needs at least one sprite. With 4 sprites,
                // index goes 0,1,2,3 and then back to 0.
                if (index >= arr_sprEffect.Length)
                    index = 0;
                m_img.sprite = arr_sprEffect[index];
                index++;
                // The timer resets to zero, so any time beyond the threshold is dropped, not
                // carried into the next frame.
                m_ftimer = 0f;
            }
            else
            {
                m_ftimer += Time.deltaTime;
            }
        }
    }
}
