/*
 * Creates the persistent Lobby from m_prbLobby when none exists; on later loads it re-shows the
 * existing instance's lobby-only content instead of creating a second one.
 */
using UnityEngine;

namespace Lobby
{
    public class CLobbyScene : MonoBehaviour
    {
        public GameObject m_prbLobby;

        void Awake()
        {
            if (null == Lobby.m_lobby)
            {
                GameObject goLobby = (GameObject)GameObject.Instantiate(m_prbLobby);
            }
            else
            {
                Lobby.m_lobby.showOnlyInLobbyScene(true);
            }
        }

        void OnDestroy()
        {

        }
    }
}
