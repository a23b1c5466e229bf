/*
 * Value struct holding a purchase item's product id, title type, coin amounts, percent and pay
 * text.
 */
namespace Lobby.Buy
{
  public struct STRUCT_BUY_ITEM
  {
    public string m_sProductID;
    public byte m_byteTitleType;
    public uint m_iCoinsValue;
    public uint m_iPercent;
    public uint m_iTotalCoinsValue;
    public string m_sPayValue;
  }
}
