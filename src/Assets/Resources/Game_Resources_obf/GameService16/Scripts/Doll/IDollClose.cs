namespace GameService016
{
    /// <summary>
    /// 合起的娃娃 (DollClose)
    /// </summary>
    public interface IDollClose
    {
    }
}
