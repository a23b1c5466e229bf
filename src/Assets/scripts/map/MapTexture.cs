/*
 * Inspector holder for a map texture, a decoration prefab and two sprite arrays.
 */
using UnityEngine;

public class MapTexture : MonoBehaviour {
    public Texture2D m_Texture;

    public GameObject m_prefabMapDecoration;
    public Sprite[] m_SmallLogo;
    public Sprite[] m_RoundLogo;

}
