/*
 * Both static properties forward to the global GameNetworkMgr, so this namespace reaches the
 * shared connection.
 */
namespace GameService018
{
    /// <summary>
    /// 遊戲的連線：即共用的 GameNetworkMgr
    /// </summary>
    public class GameNetworkMgr
    {
        public static global::GameNetworkMgr Current
        {
            get { return global::GameNetworkMgr.Current; }
        }

        public static bool _bOffline
        {
            get { return global::GameNetworkMgr._bOffline; }
        }
    }
}
