/*
 * Finds the bounding box of the sprite's UV coordinates once in Start. Each frame it sends the
 * box's bottom edge and height to the material as _startPosY and _sizeY. The Debug.Log calls only
 * report the sprite and texture rects and the computed bounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageScroll : MonoBehaviour
{
    [SerializeField]
    private Image m_imgTest;

    [SerializeField]
    private Material m_material;

    public float m_fScrollSpeed = 0.1f;

    /// <summary>
    /// min starts at 99, above any UV value, so the first vertex always replaces it; max starts at
    /// 0.
    /// </summary>
    private Vector3 min = new Vector3(99, 99, 0);
    private Vector3 max = new Vector3(0, 0, 0);
    private Vector3 size = new Vector3(0, 0, 0);

	void Start ()
    {
        Debug.Log(m_imgTest.sprite.rect.x + ", " + m_imgTest.sprite.rect.y);
        Debug.Log(m_imgTest.sprite.textureRect.x + ", " + m_imgTest.sprite.textureRect.y + "," 
            + m_imgTest.sprite.textureRect.width);

        Vector2[] vecxx = m_imgTest.sprite.uv;
        for(int ii = 0; ii < vecxx.Length; ++ii)
        {
            if(min.x > vecxx[ii].x)
            {
                min.x = vecxx[ii].x;
            }
            if (max.x < vecxx[ii].x)
            {
                max.x = vecxx[ii].x;
            }
            if (min.y > vecxx[ii].y)
            {
                min.y = vecxx[ii].y;
            }
            if (max.y < vecxx[ii].y)
            {
                max.y = vecxx[ii].y;
            }
        }
        Debug.Log(min.x + ", " + min.y);
        Debug.Log((max.x-min.x) + ", " + (max.y-min.y));
        // For example, UVs with y between 0.25 and 0.5 give min.y 0.25 and size.y 0.25.
        size = max - min;
	}

	void Update ()
    {
        // The values are fixed after Start but are written to the material again every frame.
        m_material.SetFloat("_startPosY", min.y);
        m_material.SetFloat("_sizeY", size.y);
    }
}
