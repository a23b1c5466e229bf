/*
 * Building logo contract: data, a drag value, move up, moving and move down steps, a start index
 * and a colour toggle.
 */
namespace LobbyMap
{
  public interface IBuildingLogo
  {
    void SetData(BuildingData data);

    void DragTarget(float rr);

    void MoveUp();

    void Moving();

    void MoveDown();

    void Startup(int i);

    void SetColorful(bool bColorful);
  }
}
