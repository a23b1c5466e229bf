// Stand-in for BravoVia (a game-service utility library not in src/): CGameServiceUtility.WriteMessage, which src/ calls to report a data error.
using UnityEngine;

namespace BravoVia
{
    public static class CGameServiceUtility
    {
        public enum MessageType
        {
            Error
        }

        public static void WriteMessage(object _sender, MessageType _eType, string _sMessage)
        {
            Debug.LogError("[" + _sender.GetType().Name + "] " + _sMessage);
        }
    }
}
