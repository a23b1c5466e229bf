/*
 * Sector mesh contract. Create takes a GameObject, a name, two lengths, a height, MapMassData and
 * a z defaulting to 0. UVs, material and sprite are set separately.
 */
using UnityEngine;

namespace LobbyMap
{
  public interface ISectorMesh
  {
    void SetUVByIndex(Rect rect);

    void SetUVByIndex(MapMassData data);

    void Create(GameObject obj, string name, float lowerLength, float higherLength, float height, MapMassData data, float z = 0.0f);

    void SetMaterial(Material material);

    void SetSprite(Sprite sprite);
  }
}
