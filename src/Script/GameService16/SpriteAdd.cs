using UnityEngine;
using GameService016;


/// <summary>解壓縮時的圖檔庫</summary>
public class SpriteAdd : MonoBehaviour
{
    /// <summary>解壓縮時的下半身圖檔庫</summary>
    public Sprite[] m_sprDollDownBody;
}
