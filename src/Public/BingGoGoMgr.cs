namespace Public
{
    /// <summary>
    /// BingGoGo管理(GameService007Main 以 using static 引用)
    /// </summary>
    public class BingGoGoMgr
    {
    }
}
