/*
 * Scrolls the renderer's main texture sideways by setting its offset to elapsed game time times
 * scrollSpeed.
 */
using UnityEngine;

namespace Public
{
    public class UVSpeed01 : MonoBehaviour
    {
        float offset;
        public float scrollSpeed = -1.5f;

        // Update is called once per frame
        void Update()
        {
            offset = Time.time * scrollSpeed;
            GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
        }
    }
}
