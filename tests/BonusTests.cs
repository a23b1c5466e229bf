using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;

// The bonus path from GameService006: a round with three bonus icons asks for the bonus ({0x13}), the server's bonus
// packet starts BonusMgr -> the selector's cutscene -> the bonus game's bundle; the game's record goes back as {18}.
public class BonusTests
{
    /// <summary>Enters GameService006 and plays a round with three bonus icons on line 1; the server answers {0x13} with
    /// the bonus packet [0x13, type, bet(4), score(4), ...]; the round's final money counts the bonus score, as the slot's
    /// check wants. Runs until the bonus game stands (or the loop's time is up).</summary>
    internal static void Enter(string bonusPacket, int money = 5000, int score = 0)
    {
        GameTests.EnterGame(money: money);
        // The bonus request {0x13} is answered with the packet under test.
        Host.Execute("rule game 13 => " + bonusPacket);
        // The slot round's final money already counts the bonus, for example 5,000 - 90 + 2,250 =
        // 7,160.
        Host.Execute("rule game 14 => 14 01 u4:" + (money - 90 + score) + " u4:0 01 02 03 04 05 09 09 09 01 02 03 04 05 06 07");
        Host.Click("AllButton(Clone)/Spin");
        // The result is not asserted, so a bonus whose game never appears can still be checked
        // afterwards.
        Loop.RunUntil(() => Object.FindObjectOfType<Public.BonusGameInstance>() != null, 30f);
    }

    /// <summary>The bonus record sent on the game connection ({18} + the record, XOR-coded), or null.</summary>
    internal static string Record()
    {
        // Takes the latest packet whose first byte is 18, or null when none was sent.
        byte[] p = GameServer.Server.received.LastOrDefault(r => r[0] == 18);
        // Every byte after the id is XORed with 0x5A and then read as UTF-16. An empty record is
        // the id byte alone and reads as "".
        return p == null ? null : System.Text.Encoding.Unicode.GetString(p.Skip(1).Select(b => (byte)(b ^ 0x5A)).ToArray());
    }

    /// <summary>Runs until the slot's round is over after the bonus (its acknowledgement sent).</summary>
    internal static void BackToSlot()
    {
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 60f));
    }

    [Fact]
    public void ABonusWithNoGameInSrcEndsOnTheMissingBundleAsTheCodeDoes()
    {
        // Errors are counted from here, so only the ones raised by this bonus count.
        int errors = Loop.errors;
        Enter("13 01 u4:90 u4:300");                                       // type 1: its bundle prebonus01 is not there
        Assert.True(Loop.errors > errors);                                  // "AssetBundle [prebonus01] has no prefab", then the selector's null
        Assert.False(Host.Find("BonusSelector/Cutscenes").activeSelf);      // the cutscene ended
        Assert.Null(Record());                                              // no game, no record
        // 5,000 - 90, with no bonus score added because the packet's score is 0.
        Assert.Equal(4910u, GameTests.Money);
    }
}
