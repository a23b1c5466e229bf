/*
 * Checks the text tables the program reads at start, which are tab-separated rows parsed into
 * records keyed by their first column. In every table tested here, a row repeating a key loses to
 * the first one, and a row with too few columns is skipped. Text ids in a row are looked up in
 * CMessageLibrary and formatted with the row's comma-separated values. The library is one shared
 * instance, so each test that reads messages first refills it through LoadTexts. One test reads
 * the shipped data files next to the assembly and checks every bet range against the one-byte bet
 * of its game's spin packet.
 */
using System.Linq;
using ReadFile;
using Xunit;

public class ReadFileTests
{
    [Fact]
    public void GameMachineTableMapsGamesToServices()
    {
        // Two good rows, a second row for game 1 and a two-column row. The count of 2 and service
        // 7 for game 1 show that the first row for a key stays and the short row is skipped.
        CGameMachine table = new CGameMachine("1\t7\t100\t10\t500\t1\tCherry\n2\t12\t200\t20\t900\t2\tPenguin\n1\t99\t0\t0\t0\t0\tDuplicate\nshort\trow\n");
        Assert.Equal(2, table._getGameMachine.Count);
        Assert.Equal(7, table._getGameNoToServceNo(1));
        Assert.Equal(12, table._getGameNoToServceNo(2));
        // A game number missing from the table gives -1 rather than throwing.
        Assert.Equal(-1, table._getGameNoToServceNo(3));
        Assert.Equal("Penguin", table._getGameMachine[2]._sMachineName);
        Assert.Equal(900, table._getGameMachine[2]._iMaxBet);
    }

    /// <summary>The divisor of each game service's spin packet, whose bet is one byte of bet / unit.</summary>
    static int SpinUnit(int service)
    {
        // The ranges below must stay under 256 units because the bet travels as one byte of bet /
        // unit. For example, with unit 800, a max of 204,000 passes (204,000 / 800 = 255) while
        // 204,800 fails (256).
        switch (service)
        {
            case 7006: case 7032: return 90;
            case 7004: return 800;
            case 7005: case 7014: return 500;
            case 7007: case 7013: case 7016: case 7023: case 7029: return 100;
            default: return 1000;
        }
    }

    [Fact]
    public void ShippedBetRangesAreWholeUnitsOfTheirGamesSpinPacket()
    {
        // This is the same data folder that Setup hands the program as its update host.
        string data = System.IO.Path.Combine(System.AppContext.BaseDirectory, "data");
        CGameMachine machines = new CGameMachine(System.IO.File.ReadAllText(System.IO.Path.Combine(data, "readGameMachine.ver")));
        CMapStageSet stages = new CMapStageSet(System.IO.File.ReadAllText(System.IO.Path.Combine(data, "readMaplevel.ver")));
        // Machine rows carry their own service number, but stage rows carry only a game number, so
        // each stage's game is mapped through the machine table. A stage whose game is missing
        // gets -1 and falls to the default unit of 1000.
        var ranges = machines._getGameMachine.Values.Select(m => (m._iServiceNo, m._iDefaultBet, m._iMinBet, m._iMaxBet, m._iLvBet))
            .Concat(stages.getMapStageData().Values.Select(s => (machines._getGameNoToServceNo(s._iGameNo), s._iDefaultBet, s._iMinBet, s._iMaxBet, s._iLvBet)));
        // 18 machines and 29 stages. The count changes if either file gains or loses rows, or if a
        // repeated key folds two rows into one.
        Assert.Equal(18 + 29, ranges.Count());
        foreach (var (service, def, min, max, step) in ranges)
        {
            int unit = SpinUnit(service);
            // Example with unit 100: min 100, step 100 and max 25,000 pass, since 25,000 / 100 =
            // 250 is below 256. A min of 50 fails both min >= unit and min % unit == 0.
            Assert.True(min >= unit && min % unit == 0 && step % unit == 0 && step > 0 && max / unit < 256, service + ": " + min + "-" + max + " by " + step);
            // The default must sit on the ladder of steps from min, and max must be reached
            // exactly. With min 100, step 50 and max 1,000, (1000 - 100) % 50 = 0, so a default of
            // 150 passes and 175 fails.
            Assert.True(min <= def && def <= max && (def - min) % step == 0 && (max - min) % step == 0, service + ": " + def);
        }
    }

    [Fact]
    public void BuyItemListKeepsEnabledItemsByPrice()
    {
        string rows =
            "1\tcoin_499\t1\t0\t1000\t100\t1100\t4.99\tad1\t1\t1\tstore1\r\n" +
            "2\tgem_099\t2\t0\t10\t0\t10\t0.99\tad2\t1\t0\tstore2\r\n" +
            "3\tcoin_off\t1\t0\t1\t0\t1\t1.99\tad3\t0\t1\tstore3\r\n" +
            "4\tcoin_499\t1\t0\t5\t0\t5\t9.99\tad4\t1\t1\tstore4\r\n";
        CBuyItemList list = new CBuyItemList(rows);
        // Only two items remain. coin_off is dropped for the 0 in its tenth column, and the fourth
        // row repeats the id coin_499. gem_099 comes first for its lower price, 0.99 against 4.99.
        Assert.Equal(new[] { "gem_099", "coin_499" }, list._listAllBuyItemData.ConvertAll(i => i._sID).ToArray());
        CBuyItemList.CCBuyItemData gem = list.getBuyItemDataById("gem_099");
        Assert.Equal(CBuyItemList.CCBuyItemData.EBUY_ITEM.DIAMOND, gem._eBuyITEM);
        Assert.False(gem._isShowInStore);
        // 1100 is the seventh column of the first coin_499 row, so the later row for that id, with
        // a total of 5, did not replace it.
        Assert.Equal(1100u, list.getBuyItemDataById("coin_499")._iTotalValule);
        Assert.False(list.isBuyIdExist("coin_off"));
        Assert.Null(list.getBuyItemDataById("coin_off"));
    }

    // The system texts the tables' messages are made from, loaded as the boot download does.
    static void LoadTexts(string text)
    {
        // The library is shared by all tests, so it is cleared first; otherwise another test's
        // texts would remain.
        CMessageLibrary.getInstance().ClearLibrary();
        CMessageLibrary.getInstance().SetLibraryTranslation(text, "readSystem.en_us.ver");
    }

    [Fact]
    public void MapStageSetReadsStagesAndTheirTips()
    {
        LoadTexts("9101\tWin {0} coins in {1} spins\r\n");
        // A repeated stage 1 and a short row are left out, as the count of 2 and stage 1's values
        // show.
        CMapStageSet set = new CMapStageSet(
            "1\t4\t3\t5\t0\tForest\t9101\t12000,5\t1\t100\t50\t1000\t10\t1\n" +
            "2\t7\t1\t0\t2\tCave\t9101\t300,1\t0\t200\t100\t2000\t20\t2\n" +
            "1\t9\t0\t0\t0\tDuplicate\t0\t\t0\t0\t0\t0\t0\t0\n" +
            "short\trow\n");
        Assert.Equal(2, set.getMaxMapLevelCount());
        CMapStageSet.CMapStageData first = set.getMapStageData(1);
        Assert.Equal(new object[] { 4, 3, 5, "Forest", true, 100, 50, 1000, 10, 1 },
            new object[] { first._iGameNo, first._iStar, first._iDiamond, first._sTitle, first._bReplay, first._iDefaultBet, first._iMinBet, first._iMaxBet, first._iLvBet, first._iIsland });
        // The eighth column, "12000,5", is split on the comma into the arguments of text 9101. The
        // number is printed with thousands separators, so 12000 becomes 12,000.
        Assert.Equal("Win 12,000 coins in 5 spins", first._sStageMsg);
        // The ninth column is the replay flag: 1 for stage 1 and 0 for stage 2.
        Assert.False(set.getMapStageData(2)._bReplay);
        Assert.Equal(2, set.getMapStageData(2)._iSocial);
        Assert.Null(set.getMapStageData(3));
    }

    [Fact]
    public void MapCountIsStagesInMapsOfSix()
    {
        // Each generated row has the 14 columns a stage row needs, with stages numbered 1 to n.
        string Stages(int n) => string.Concat(Enumerable.Range(1, n).Select(i => i + "\t1\t0\t0\t0\tT\t0\t\t0\t0\t0\t0\t0\t0\n"));
        // Six stages fill one map and a seventh starts a second, so the count rounds up: 6 stages
        // give 1 map and 7 give 2.
        Assert.Equal(1, new CMapStageSet(Stages(6)).getMaxMapCount());
        Assert.Equal(2, new CMapStageSet(Stages(7)).getMaxMapCount());
    }

    [Fact]
    public void AchievementAndDailyChallengeTablesReadRowsWithTheirTexts()
    {
        LoadTexts("9201\tSpin {0} times\n9202\tGet {0} coins and {1} gems\n9203\tWin {0} games\n");
        // Row 13 has three columns and is skipped. The second row for 11 is a duplicate and loses
        // to the first.
        CAchievement achievements = new CAchievement(
            "11\t1\t5\t100\t50000\t3\t2\t9201\t100\t9202\t50000,3\n" +
            "12\t2\t5\t200\t0\t0\t0\t9201\t200\t9202\t0,0\n" +
            "11\t9\t9\t9\t9\t9\t9\t9201\t9\t9202\t9\n" +
            "13\ttoo\tfew\n");
        CAchievement.CAchievementData spin = achievements.getAchievement(11);
        Assert.Equal(new object[] { 1, 5, 100, 50000u, 3u, 2 },
            new object[] { spin._iSerialNumber, spin._iTotalLevel, spin._iTargetValue, spin._iMoney, spin._iDiamond, spin._iMapChip });
        Assert.Equal("Spin 100 times", spin._sMsg);
        // Both placeholders of 9202 are filled from "50000,3", giving 50,000 coins and 3 gems.
        Assert.Equal("Get 50,000 coins and 3 gems", spin._sPrizeMsg);
        Assert.NotNull(achievements.getAchievement(12));
        Assert.Null(achievements.getAchievement(13));

        // The daily rows end in CR LF. The last column feeds text 9203, so 1500 is shown as 1,500,
        // and the one-column row "bad" is skipped.
        CDailyChallengeRead daily = new CDailyChallengeRead("1\t2\t3\t10\t5000\t1\t9203\t1500\r\n2\t1\t4\t20\t0\t2\t9203\t20\r\n1\t9\t9\t9\t9\t9\t9203\t9\r\nbad\r\n");
        CDailyChallengeRead.CDailyChallengeData win = daily.getDailyChallengeData(1);
        Assert.Equal(new[] { 2, 3, 10, 5000, 1 }, new[] { win._iSort, win._iMissionType, win._iMissionValue, win._iCompleteMoney, win._iCompleteDiamond });
        Assert.Equal("Win 1,500 games", win._sMsg);
        Assert.NotNull(daily.getDailyChallengeData(2));
        Assert.Null(daily.getDailyChallengeData(3));
    }

    [Fact]
    public void MapMissionKeepsOneMissionPerStageAndStar()
    {
        LoadTexts("9301\tCollect {0} stars\n9302\tOther\n");
        CMapMission missions = new CMapMission();
        missions.setMapMission(12, 0, 3, 9301, "8");
        missions.setMapMission(12, 2, 4, 9301, "1000");
        missions.setMapMission(12, 0, 9, 9302, "");       // the same stage and star again: the first stays
        missions.setMapMission(12, 3, 5, 9301, "1");      // stars 0 to 2 only
        // The key is (star + 1) × 10000 + stage: star 0 of stage 12 is 10012 and star 2 is 30012.
        // Star 3 would be 40012 and is rejected.
        CMapMission.CMapMissionData first = missions.getMapMission(1 * 10000 + 12);   // the key CGameDataMgr.getMapMission builds
        Assert.Equal("Collect 8 stars", first._sMissonMsg);
        // The third argument becomes the only icon tip; the rejected duplicate's 9 is not added.
        Assert.Equal(new[] { 3 }, first._listIconTip);
        Assert.Equal("Collect 1,000 stars", missions.getMapMission(3 * 10000 + 12)._sMissonMsg);
        Assert.Null(missions.getMapMission(4 * 10000 + 12));
        // Star 1 was never set, so its key finds nothing.
        Assert.Null(missions.getMapMission(2 * 10000 + 12));
    }

    [Fact]
    public void LoadingPointNeverShowsTheSameTipTwiceInARow()
    {
        LoadTexts("9401\tTip A\n9402\tTip B\n9403\tTip C\n");
        // The instance is reached through a static member, so it is the same object in every test
        // of this process.
        CLoadingPoint tips = CLoadingPoint._Instance;
        // The 'x' between the two ids yields no tip, as the assertion below allows only Tip A and
        // Tip B.
        tips.setData(new[] { "loading_point", "9401,x,9402" });     // the row CItemSetting hands on
        tips.setData(new[] { "loading_point", "9403", "extra" });   // not a two-column row: ignored
        // With two tips and no repeat allowed, six draws must alternate, as A B A B A B or B A B A
        // B A.
        string[] shown = Enumerable.Range(0, 6).Select(i => tips.getNextText()).ToArray();
        Assert.All(shown, s => Assert.Contains(s, new[] { "Tip A", "Tip B" }));
        for (int i = 1; i < shown.Length; i++) Assert.NotEqual(shown[i - 1], shown[i]);
    }
}
