namespace Bonus03
{
    /// <summary>
    /// 猜大或猜小(順序同PokerGameView.EButton)
    /// </summary>
    public enum EBetType
    {
        BIG,
        SMILL,
    }
}
