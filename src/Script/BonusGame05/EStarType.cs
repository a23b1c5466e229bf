namespace BonusGame05
{
    /// <summary>
    /// 格子星星的種類：加分或倍數（也是格子底圖 m_sprAryBG 的 index）
    /// </summary>
    public enum EStarType
    {
        /// <summary>
        /// 加分星星（目標格子的叫法）
        /// </summary>
        STAR = 0,

        /// <summary>
        /// 加分
        /// </summary>
        PLUS = STAR,

        /// <summary>
        /// 倍數
        /// </summary>
        MULT = 1,
    }
}
