using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The lobby a player sees after the login (test mode off): the toolbar, its counters and buttons, and the screens it opens.
public class LobbyTests
{
    /// <summary>A guest logs in (money, diamonds and the login packet's tail as given, after the commands given) and reaches
    /// the lobby's map; the packets sent so far are cleared.</summary>
    internal static void EnterLobby(int money = 5000, int diamonds = 100, params string[] commands)
    {
        Setup.FreshDevice();
        Setup.Boot();
        foreach (string command in commands) if (command != null) Host.Execute(command);
        Host.Execute("rule 00 00 => 00 00 01 \"guest01\" \"tok01\"");
        Host.Execute("rule 01 00 => 01 00 01");
        Host.Execute("rule 0a 00 => 0a 00 \"guest01\" \"Guest\" \"TW\" u4:" + diamonds + " u4:" + money +
                     " u2:3 u2:0 u1:0 u2:2 u3:23 u2:1 u2:1 u1:0 u2:6 u1:0 u1:0; 0d 02 03 u2:7006 u2:7004 u2:7005");
        Host.Click("Login/BtnGuest");
        Assert.True(Loop.RunUntil(() => LobbyMap.MapMgr._Instance != null && LobbyMap.MapMgr._Instance._LobbyMapWork, 5f));
        GameServer.Server.received.Clear();
    }

    internal static string Sent(int i) { return GameServer.Server.Hex(GameServer.Server.received[i]); }
    internal static string Text(string path) { return Host.Find(path).GetComponent<Text>().text; }
}
