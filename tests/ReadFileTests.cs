using ReadFile;
using Xunit;

public class ReadFileTests
{
    [Fact]
    public void GameMachineTableMapsGamesToServices()
    {
        CGameMachine table = new CGameMachine("1\t7\t100\t10\t500\t1\tCherry\n2\t12\t200\t20\t900\t2\tPenguin\n1\t99\t0\t0\t0\t0\tDuplicate\nshort\trow\n");
        Assert.Equal(2, table._getGameMachine.Count);
        Assert.Equal(7, table._getGameNoToServceNo(1));
        Assert.Equal(12, table._getGameNoToServceNo(2));
        Assert.Equal(-1, table._getGameNoToServceNo(3));
        Assert.Equal("Penguin", table._getGameMachine[2]._sMachineName);
        Assert.Equal(900, table._getGameMachine[2]._iMaxBet);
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
        Assert.Equal(new[] { "gem_099", "coin_499" }, list._listAllBuyItemData.ConvertAll(i => i._sID).ToArray());
        CBuyItemList.CCBuyItemData gem = list.getBuyItemDataById("gem_099");
        Assert.Equal(CBuyItemList.CCBuyItemData.EBUY_ITEM.DIAMOND, gem._eBuyITEM);
        Assert.False(gem._isShowInStore);
        Assert.Equal(1100u, list.getBuyItemDataById("coin_499")._iTotalValule);
        Assert.False(list.isBuyIdExist("coin_off"));
        Assert.Null(list.getBuyItemDataById("coin_off"));
    }
}
