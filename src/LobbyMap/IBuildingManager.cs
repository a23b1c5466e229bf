/*
 * Building manager contract: setup and position calls keyed by map index, index and logo swaps,
 * and move up, moving and colour-flagged move down calls.
 */
namespace LobbyMap
{
  public interface IBuildingManager
  {
    void SetCurrentPos(float rr, int currentIndex);

    void MoveDown(bool bColorful);

    void MoveUp();

    void SwapIndex();

    void Moving();

    void SetBuildingLogoPosition();

    void InitBuildingLogoPosition(int mapIndex);

    void SetScreenSizeData(int mapIndex, float upperbound);

    void SetInitPageIndex(int mapIndex);

    void InitCurrentLogo(int mapIndex);

    void SwapLogo(int mapIndex);

    void ToolAssignedBuildingLogoPosition(int mapIndex);
  }
}
