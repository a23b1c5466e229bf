/*
 * Holds the lobby game toolbar reference for UI code.
 */
using Friend;
using ValneVik;
using UnityEngine;
using Lobby;

public class CGameUIMgr
{
    public CLobbyGameToolbar m_gameToolbar;
}
