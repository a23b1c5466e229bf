/*
 * Gives the four card suits the values 0 to 3 in declaration order.
 */
namespace Bonus03
{
    /// <summary>
    /// 撲克牌花色(順序同CPokerSprite.EPokerSuit，0為黑桃)
    /// </summary>
    public enum ECardSuit
    {
        SPADES,
        HEARTS,
        DIAMONDS,
        CLUBS,
    }
}
