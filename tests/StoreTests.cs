/*
 * Drives the lobby store and its coupons end to end. Helpers open the store as a guest, read shown
 * text from UICharGenerator words, and read what the client sent from the host's game server. Each
 * test scripts that server with rules, which answer a given request, and pushes, which arrive
 * unasked. It then sets what BillingStandIn will pay for, clicks through the UI, and runs
 * simulated time so replies land before the assertions. Sent packets are compared as spaced byte
 * strings or split into their length-prefixed strings.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The lobby's store (the toolbar's Buy: the buy table's items, the billing, the receipt and the server's credit) and its
// coupons (214/20-23: offered, picked, collected into the store's discount, counted down, bought with diamonds).
public class StoreTests
{
    const string GoldRows = "LobbyBuy/Body/Gold/Content/", Pick = "PickCoupon/Body/";
    static string Words(string path) { return Host.Find(path).GetComponent<UITools.UICharGenerator>().sWork; }
    /// <summary>
    /// Joins the words of the named children of one item with spaces, in the order given, so a
    /// whole row compares as one string.
    /// </summary>
    static string Row(Transform item, params string[] parts) { return string.Join(" ", System.Array.ConvertAll(parts, p => item.Find(p).GetComponent<UITools.UICharGenerator>().sWork)); }
    /// <summary>
    /// A gold row reads as value, bonus percent, total and price, for example 25,000 10% 27,500
    /// $2.99.
    /// </summary>
    static string Gold(int i) { return Row(Host.Find(GoldRows + i).transform, "Value", "Percent", "Total", "BtnBuy/Price"); }
    static int SentCount { get { return GameServer.Server.received.Count; } }

    /// <summary>A guest in the lobby (money 5,000, diamonds 100) taps the toolbar's Buy; the billing has no pay order.</summary>
    static void OpenStore() { BillingStandIn.Clear(); LobbyTests.EnterLobby(); Host.Click("LobbyToolbar/upBar/BtnBuy"); Loop.Run(2f); }

    /// <summary>The strings a packet carries after its two command bytes (the client library's 2-byte length, UTF-16).</summary>
    static List<string> Strings(byte[] packet)
    {
        var list = new List<string>();
        // The count n is assigned inside the GetString call, before i += 2 + n uses it to move to
        // the next string. With a count of 00 04 at i = 2, the text spans bytes 4 to 7 and the
        // next count starts at 8. The loop condition requires both count bytes to be present.
        for (int i = 2, n; i + 1 < packet.Length; i += 2 + n) list.Add(Encoding.Unicode.GetString(packet, i + 2, n = packet[i] << 8 | packet[i + 1]));
        return list;
    }

    [Fact]
    public void TheToolbarsBuyListsTheEnabledItemsByPriceOnItsTabsAndTurnsTheBanner()
    {
        OpenStore();
        // 25,000 with a 10% bonus gives 27,500, and the rows run cheapest first.
        Assert.Equal(new[] { "10,000 0% 10,000 $0.99", "25,000 10% 27,500 $2.99", "60,000 10% 66,000 $4.99" }, new[] { Gold(0), Gold(1), Gold(2) });
        Assert.False(Host.Find(GoldRows + "3").activeSelf);                          // item 4 (9.99) is not enabled
        Host.Click("LobbyBuy/Body/Tabs/Diamond");
        Loop.Frame();
        Assert.False(Host.Find("LobbyBuy/Body/Gold").activeSelf);
        Assert.Equal(new[] { "20 +0 $1.99", "50 +5 $4.99" }, System.Array.ConvertAll(Host.Find("LobbyBuy/Body/Diamond").GetComponentsInChildren<Lobby.Buy.CDiamondItem>(),
            c => Row(c.transform, "Value", "Prize", "BtnBuy/Price")));
        Image banner = Host.Find("LobbyBuy/Body/Banner").GetComponent<Image>();
        string first = banner.sprite.name;
        Loop.Run(151 / 30f);                                                         // 151 frames
        Assert.Equal(("BannerGold", "store_coin1"), (first, banner.sprite.name));
    }

    [Fact]
    public void AnUnpaidBuyClosesItsLoadingSendsNothingAndTheMoneyStays()
    {
        OpenStore();
        Host.Click(GoldRows + "0/BtnBuy");
        // The loading shows as soon as the button is tapped, and is gone within a second when the
        // billing has nothing to pay.
        Assert.True(UILoading.IsShow());
        Loop.Run(1f);
        Assert.False(UILoading.IsShow());
        Assert.Equal(0, SentCount);
        // The ?. and ?? let this check pass whether the message box was never created or is only
        // hidden.
        Assert.False(Host.Find("XMain/UIMsgBox")?.activeSelf ?? false);                // no message
        Assert.Equal("5,000", Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void APaidBuySendsTheGoogleReceiptAndTheServersReplyCreditsTheMoney()
    {
        OpenStore();
        BillingStandIn.PayNext("slot_coin_1_10000_0");
        // The first rule answers the receipt request and follows it with a second message carrying
        // the product id. The client's next request, 0a ff, gets the second rule's reply with the
        // new money.
        Host.Execute("rule 02 01 => 02 01 01 \"STANDIN.0001\"; 02 ff \"slot_coin_1_10000_0\"");
        Host.Execute("rule 0a ff => 0a 01 01 03 u4:15000");
        Host.Click(GoldRows + "0/BtnBuy");
        Loop.Run(5f);
        var parts = Strings(GameServer.Server.received[0]);
        Assert.StartsWith("02 01", LobbyTests.Sent(0));
        Assert.Contains("\"productId\":\"slot_coin_1_10000_0\"", parts[0]);
        Assert.Equal(("", "guest01"), (parts[1], parts[2]));                         // the signature, the player's id
        Assert.Equal("0a ff", LobbyTests.Sent(1));
        // The reply's value becomes the player's money as is, and the toolbar shows it with a
        // thousands separator.
        Assert.Equal(15000u, CGameMgr._instacne._playerMgr._iMoney);
        Assert.Equal("15,000", Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void TheServersListReplacesTheTablesAndItsMessageClosesTheOpenStore()
    {
        OpenStore();
        Host.Execute("push 02 63 01 05 06 09");                                      // 9: not in the table
        Loop.Run(1f);
        Assert.Equal("New special offers are in the store!", LobbyTests.Text("XMain/UIMsgBox/Body/Message"));
        Host.Click("XMain/UIMsgBox/Body/BtnOK");
        Loop.Run(1f);
        // OK on the message closes the open store outright, so LobbyBuy no longer exists until the
        // toolbar's Buy builds it again.
        Assert.Null(Host.Find("LobbyBuy"));
        Host.Click("LobbyToolbar/upBar/BtnBuy");
        Loop.Run(2f);
        // After reopening, only the listed items remain: two gold rows with the third row hidden,
        // and a single diamond item.
        Assert.Equal(new[] { "10,000 0% 10,000 $0.99", "25,000 10% 27,500 $2.99" }, new[] { Gold(0), Gold(1) });
        Assert.False(Host.Find(GoldRows + "2").activeSelf);
        Assert.Single(Lobby.Buy.CStoreShowItemList._instance.getListStoreData(Lobby.Buy.CStoreShowItemList.E_LIST_TYPE.DIAMOND));
    }

    /// <summary>The server offers a coupon (214/20: event "EV01", discounts 30 10 20).</summary>
    static void OfferCoupon(string discounts = "1e 0a 14") { Host.Execute("push d6 14 \"EV01\" " + discounts); Loop.Run(0.5f); }

    [Fact]
    public void APickedCouponShowsItsDiscountAndCollectGivesTheStoreItsEffect()
    {
        LobbyTests.EnterLobby();
        OfferCoupon();
        Assert.True(Host.Find("Coupon(Clone)/Btn/Shiny").activeInHierarchy);
        Host.Click("Coupon(Clone)/Btn");
        Loop.Run(1f);
        Host.Execute("rule d6 14 => d6 15 \"EV01\" u3:60 1e");
        Host.Click(Pick + "Coupon1/Btn");
        Loop.Run(2f);
        Assert.Equal("d6 14 00 08 45 00 56 00 30 00 31 00", LobbyTests.Sent(0));
        // The coupons were offered as 30, 10 and 20. The tapped second card now shows the reply's
        // 30%, and the other two values fill the remaining cards in order, 10% then 20%.
        Assert.Equal("10% 30% 20%", Row(Host.Find(Pick).transform, "Coupon0/Discount", "Coupon1/Discount", "Coupon2/Discount"));   // the picked, the others
        Assert.False(Host.Find("Coupon(Clone)/Btn").activeSelf);                   // in use: the toolbar's tip instead
        Assert.True(Host.Find("LobbyToolbar/downBar/CouponTip").activeSelf);
        Host.Click(Pick + "BtnCollect");
        Loop.Run(5f);
        // Collecting adds the 30% to each gold item's own bonus: 10,000 at 0% + 30% gives 13,000,
        // and 60,000 at 10% + 30% gives 84,000.
        Assert.Equal(new[] { "10,000 30% 13,000 $0.99", "60,000 40% 84,000 $4.99" }, new[] { Gold(0), Gold(2) });
    }

    [Fact]
    public void TheCouponsEndAsksForTheNextWhoseCountdownTheButtonShows()
    {
        LobbyTests.EnterLobby();
        Host.Execute("rule d6 16 => d6 16 \"EV02\" u3:3600 00");
        // The coupon in use has 2 s left. Once that runs out within the 4 s, the client asks for
        // the next coupon, and the rule answers with an hour.
        Host.Execute("push d6 15 \"EV01\" u3:2 1e");
        Loop.Run(4f);
        Assert.Equal("d6 16", LobbyTests.Sent(0));
        Assert.Equal(1, SentCount);                                                   // asked once
        Assert.True(Host.Find("Coupon(Clone)/Btn/Timer").activeInHierarchy);
        Assert.Equal("01:00:00", Words("Coupon(Clone)/Btn/Timer/Time"));
        Loop.Run(2f);
        Assert.Equal("00:59:58", Words("Coupon(Clone)/Btn/Timer/Time"));
    }

    [Theory]
    [InlineData(100, "d6 17", null)]
    [InlineData(2, "d6 17", null)]
    [InlineData(1, null, "You don't have enough diamonds.")]
    public void TheNextCouponCostsTwoDiamonds(int diamonds, string sent, string message)
    {
        // The data rows cover plenty, exactly the two-diamond price, and one diamond short; only
        // the last shows a message and sends nothing.
        LobbyTests.EnterLobby(diamonds: diamonds);
        Host.Execute("push d6 16 \"EV02\" u3:3600 00");                              // the next coupon in an hour
        Loop.Run(0.5f);
        Host.Click("Coupon(Clone)/Btn");
        Loop.Run(1f);
        Host.Click(Pick + "Next/BtnBuy");
        Loop.Run(1f);
        // When nothing was sent, the expected null compares equal; otherwise the first packet must
        // be the buy request.
        Assert.Equal(sent, SentCount > 0 ? LobbyTests.Sent(0) : null);
        Assert.Equal(message, message == null ? null : LobbyTests.Text("XMain/UIMsgBox/Body/Message"));
        if (message == null) return;
        Host.Click("XMain/UIMsgBox/Body/BtnOK");                                     // OK: to the store
        Loop.Run(2f);
        Assert.True(Host.Find("LobbyBuy").activeSelf);
    }

    [Fact]
    public void CouponMistakesTheCodeChecks()
    {
        LobbyTests.EnterLobby();
        OfferCoupon("1e 0a");                                                        // two discounts: not an offer
        Assert.False(Host.Find("Coupon(Clone)/Btn").activeSelf);
        OfferCoupon();
        Host.Click("Coupon(Clone)/Btn");
        Loop.Run(1f);
        Host.Click(Pick + "Coupon0/Btn");
        Host.Click(Pick + "Coupon2/Btn");                                            // a second tap before the reply
        Loop.Run(1f);
        // No rule answers the pick, so both taps land while it is still pending, and only the
        // first is sent.
        Assert.Equal(1, SentCount);
    }

    [Fact]
    public void AReceiptTheServerRefusesShowsItsMessageAndOkSendsItAgain()
    {
        OpenStore();
        BillingStandIn.PayNext("slot_gem_2_20_0");
        Host.Execute("rule 02 01 => 02 01 00 u3:100");
        Host.Click("LobbyBuy/Body/Tabs/Diamond");
        Loop.Frame();
        Host.Click("LobbyBuy/Body/Diamond/DiamondItem(Clone)/BtnBuy");               // the first card: 20 diamonds
        Loop.Run(1f);
        Assert.Equal("The purchase could not be verified. Try again?", LobbyTests.Text("XMain/UIMsgBox/Body/Message"));
        Host.Click("XMain/UIMsgBox/Body/BtnOK");
        Loop.Run(1f);
        // OK sends the same receipt request again, byte for byte, rather than starting a new
        // purchase.
        Assert.Equal(2, SentCount);
        Assert.Equal(LobbyTests.Sent(0), LobbyTests.Sent(1));
        Assert.Contains("\"productId\":\"slot_gem_2_20_0\"", Strings(GameServer.Server.received[0])[0]);
        // The guest's game points still stand at the 100 they entered with.
        Assert.Equal(100u, CGameMgr._instacne._playerMgr._iGamePoint);
    }
}
