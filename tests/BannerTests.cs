/*
 * Exercises the piggy bank, the banners and the banner store through scripted server rules and
 * pushes. Each test enters the lobby, queues replies with "rule" commands, clicks through Host and
 * runs the Loop clock. It then checks widget text, sprite names, the packets the server received
 * and the toolbar's money. For a paid purchase, a test first installs the server's receipt replies
 * with Paid, then arms BillingStandIn with PayNext before the buy click.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The lobby's piggy bank (the toolbar's piggy, packet 2/0x11) and banners (packet 251/13, the toolbar's banner button, the
// banner store), with purchases through the billing stand-in: unpaid unless the test pays.
public class BannerTests
{
    const string Piggy = "PiggyBankView/Body/";
    const string PiggyId = "piggybank_1.99_1_10000_0";
    /// <summary>
    /// A 251/13 push carrying two banners: a type 3 offer with its picture, its product and a 120 s
    /// countdown, then a type 1 store banner. Closing the offer shows the store banner.
    /// </summary>
    const string Limited = "fb 0d 03 \"banner_limited.png\" \"slot_coin_1_10000_0\" u3:120 01 \"banner_store.png\" \"\"";

    static string Words(string path) { return Host.Find(path).GetComponent<UITools.UICharGenerator>().sWork; }
    static bool Active(string path) { GameObject go = Host.Find(path); return go != null && go.activeInHierarchy; }
    /// <summary>
    /// Each command gets two seconds of clock by default, and the countdown asserts below add these
    /// up.
    /// </summary>
    static void Run(string command, float seconds = 2f) { Host.Execute(command); Loop.Run(seconds); }
    // the server's purchase replies (2/1 the transaction accepted, 2/0xFF the product bought): their string is the rest, UTF-16
    static string Paid(string product) { return "rule 02 01 => 02 01 01 " + Utf16("STANDIN.0001") + "; 02 ff " + Utf16(product); }
    /// <summary>
    /// Turns text into space-separated hex of its UTF-16 little-endian bytes, so it can be written
    /// into a rule's packet text; "A" becomes "41 00".
    /// </summary>
    static string Utf16(string text) { return BitConverter.ToString(System.Text.Encoding.Unicode.GetBytes(text)).Replace("-", " "); }

    /// <summary>What the program prints while a command runs (the server's packets, links opened).</summary>
    static string Printed(string command)
    {
        TextWriter was = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // Console.Out is restored in finally, so a failing click still leaves it as it was.
        try { Run(command); } finally { Console.SetOut(was); }
        return output.ToString();
    }

    /// <summary>
    /// The default reply accepts (01) with 12,345 and 50,000 and the product id. Tests pass their
    /// own reply to refuse or to name another product.
    /// </summary>
    static void OpenPiggyBank(string reply = "02 11 01 u3:12345 u3:50000 \"" + PiggyId + "\"")
    {
        BillingStandIn.Clear();
        LobbyTests.EnterLobby(commands: "rule 02 11 => " + reply);
        Run("click PiggyBank(Clone)/Btn");
    }

    [Fact]
    public void ThePiggyShowsItsSavedCoinsAndAnUnpaidBuyLeavesTheMoney()
    {
        OpenPiggyBank();
        Assert.Equal("02 11", LobbyTests.Sent(0));
        Assert.Equal(new[] { "c12,345", "c12,345" }, new[] { Words(Piggy + "NowMoney"), Words(Piggy + "BtnBuy/GetMoney") });
        Assert.Equal("WordSaving", Host.Find(Piggy + "Word").GetComponent<Image>().sprite.name);

        Run("click " + Piggy + "BtnBuy");
        Assert.True(Host.Find(Piggy + "Pig/Crack").GetComponent<Image>().enabled);
        // Only the 02 11 request is on record: the unpaid buy sent no 02 01 receipt.
        Assert.Single(GameServer.Server.received);                     // no receipt
        Assert.Equal("5,000", Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.True(Active(Piggy + "Pig"));

        Run("click " + Piggy + "BtnClose");
        Assert.False(Active("PiggyBankView"));
        Assert.True(Host.Find("PiggyBank(Clone)/Btn").GetComponent<Button>().interactable);
    }

    [Fact]
    public void APaidPiggyBankSendsItsReceiptAndTheServersReplyBreaksThePig()
    {
        OpenPiggyBank();
        // The receipt 02 01 is answered with three packets: the acceptance, the product bought,
        // and a 10/1 money update of 17,345 that the toolbar shows after the break effect.
        Host.Execute(Paid(PiggyId) + "; 0a 01 01 03 u4:17345");                   // and the money (10/1 type 3) credited
        BillingStandIn.PayNext(PiggyId);
        // Only 0.3 s runs here, so the states right after the reply are checked before the 5 s
        // wash-in enables the close button.
        Run("click " + Piggy + "BtnBuy", 0.3f);
        Assert.StartsWith("02 01 ", LobbyTests.Sent(1));                         // {2,1}: the Google receipt
        Assert.False(Active(Piggy + "Pig"));
        Assert.True(Active(Piggy + "PigBreak"));
        Assert.False(Host.Find(Piggy + "BtnClose").GetComponent<Image>().enabled);
        Loop.Run(5f);                                                              // the break effect washes the coins in
        Assert.True(Host.Find(Piggy + "BtnClose").GetComponent<Image>().enabled);  // the wash over: it can close
        Assert.Equal("17,345", Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Theory]
    [InlineData(50, false)]
    [InlineData(100, true)]
    public void TheSavePercentFillsTheToolbarsPiggyAtAHundred(int percent, bool full)
    {
        LobbyTests.EnterLobby();
        // Type 0x11 of the 10/1 update carries the save percent as one byte: 50 shows SaveMoney,
        // and 100 swaps it for Full.
        Run("push 0a 01 01 11 u1:" + percent, 1f);
        Assert.Equal(new[] { full, !full }, new[] { Host.Find("PiggyBank(Clone)/Full").activeSelf, Host.Find("PiggyBank(Clone)/SaveMoney").activeSelf });
    }

    [Fact]
    public void ARefusedPiggyBankOpensNothingAndAnUnknownProductIsNotBought()
    {
        OpenPiggyBank("02 11 00 \"busy\"");
        Assert.Null(Host.Find("PiggyBankView"));

        // Equal values give WordFull, where 12,345 and 50,000 gave WordSaving. The unknown product
        // then gets a message box instead of a purchase.
        OpenPiggyBank("02 11 01 u3:100 u3:100 \"piggy_nosuch\"");
        Assert.Equal("WordFull", Host.Find(Piggy + "Word").GetComponent<Image>().sprite.name);
        Run("click " + Piggy + "BtnBuy");
        Assert.Equal("This item is not in the store.", LobbyTests.Text("XMain/UIMsgBox/Body/Message"));
    }

    [Fact]
    public void ALimitedOfferCountsDownOnTheBannerAndTheToolbarAndItsBuyStaysUnpaid()
    {
        LobbyTests.EnterLobby();
        Run("push " + Limited, 3f);
        Assert.Equal("BtnBuy", Host.Find("BannerView/Main/BtnBuy").GetComponent<Image>().sprite.name);
        Assert.Equal(new[] { "01:58", "01:58" }, new[] { Words("BannerView/Main/TimeLeft"), Words("Banner(Clone)/Btn/TimeLeft") });

        Run("click BannerView/Main/BtnBuy");
        // Nothing was sent at all: no request comes before this buy, and the unpaid purchase sends
        // no receipt.
        Assert.Empty(GameServer.Server.received);
        Assert.Equal("5,000", Words("LobbyToolbar/upBar/imageMoney/Money"));

        Run("click BannerView/Main/BtnClose");                                    // the next banner: the store's
        Assert.Equal("BtnStore", Host.Find("BannerView/Main/BtnBuy").GetComponent<Image>().sprite.name);
        Run("click BannerView/Main/BtnClose");
        Assert.Null(Host.Find("BannerView"));
        Run("click Banner(Clone)/Btn");                                           // the toolbar's button: the offer again
        // Four more two-second runs (the buy, two closes and the reopen) take 8 s off 01:58,
        // leaving 110 s, shown as 01:50. So the countdown kept running while no view was open.
        Assert.Equal("01:50", Words("BannerView/Main/TimeLeft"));
    }

    [Theory]
    [InlineData(0, null)]                                                 // the store (null: its bundle asked for)
    [InlineData(1, null)]
    [InlineData(5, "[application] open https://slot.example/fanpage")]
    [InlineData(4, "[server] <- 00 65 00 08 31 00 30 00 30 00 31 00")]   // Facebook binding: {0, 0x65} with the user's id
    public void ABannersButtonDoesWhatItsTypeSays(int type, string printed)
    {
        LobbyTests.EnterLobby();
        // the store's bundle (preLobbyBuyCanvas) is the store's part: a stand-in entry shows that it is asked for
        Host.table = new Table(Setup.Table("bundle preLobbyBuyCanvas\nLobbyBuyStandIn CGenerallyDialogView\n"));
        // Type 4's binding packet carries the user id given here, as UTF-16 text.
        Facebook.Unity.SignInStandIn.Give("1001", "token1");
        Run("push fb 0d u1:" + type + " \"banner_store.png\" \"\"");
        string output = Printed("click BannerView/Main/BtnBuy");
        if (printed == null) Assert.NotNull(Host.Find("LobbyBuyStandIn"));
        else Assert.Contains(printed, output);
    }

    [Fact]
    public void AGiftCodesBannerHasNoButtonAndOneWhosePictureTheUpdateHostLacksNeverShows()
    {
        LobbyTests.EnterLobby();
        Run("push fb 0d 02 \"banner_gift.png\" \"\"");
        Assert.False(Active("BannerView/Main/BtnBuy"));
        Run("click BannerView/Main/BtnClose");
        Run("push fb 0d 01 \"banner_none.png\" \"\"");
        // The gift banner was closed first, so BannerView being absent here comes only from the
        // missing picture.
        Assert.Null(Host.Find("BannerView"));
    }

    [Fact]
    public void AnOfferThatEndsHidesTheToolbarsBannerButton()
    {
        LobbyTests.EnterLobby();
        // A 2 s offer: still shown after 1 s, gone after 3 s more.
        Run("push fb 0d 03 \"banner_limited.png\" \"slot_coin_1_10000_0\" u3:2", 1f);
        Assert.True(Active("Banner(Clone)"));
        Loop.Run(3f);
        Assert.False(Active("Banner(Clone)"));
    }

    [Fact]
    public void TheBannerStoreShowsItsOfferAndBuysOnlyWhenPaid()
    {
        BillingStandIn.Clear();
        LobbyTests.EnterLobby();
        // The arguments are the product id, an empty string and the price text, which the buy
        // button shows with a dollar sign.
        Lobby.CBannerStoreMgr._instance.initBannerStore("specilawheel_0.99_2_3_0", "", "0.99");
        Loop.Run(2f);
        Assert.Equal("$0.99", Host.Find("BannerStore/Body/BtnBuy/Price").GetComponent<UITools.UIModifiedCharGenerator>().sWork);
        Assert.Equal("adbig08", Host.Find("BannerStore/Body/Picture").GetComponent<Image>().sprite.name);

        Run("click BannerStore/Body/BtnBuy");
        Assert.Empty(GameServer.Server.received);
        Assert.True(Active("BannerStore"));

        Host.Execute(Paid("specilawheel_0.99_2_3_0"));
        BillingStandIn.PayNext("specilawheel_0.99_2_3_0");
        Run("click BannerStore/Body/BtnBuy", 3f);
        // The receipt is Sent(0) because no piggy request came before it. The paid buy also closes
        // the store and clears its running flag.
        Assert.StartsWith("02 01 ", LobbyTests.Sent(0));
        Assert.False(Active("BannerStore"));
        Assert.False(Lobby.CBannerStoreMgr._instance._bBannerStoreRuning);

        Lobby.CBannerStoreMgr._instance.initBannerStore("nosuch_0.99_2_3_0", "", "0.99");   // not in the buy table
        Loop.Run(2f);
        Assert.Null(Host.Find("BannerStore"));
    }
}
