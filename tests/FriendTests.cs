/*
 * Covers three small helpers: CMD5's split of an MD5 hex digest into eight four-character pieces,
 * CTextCalculator's trimming of a name to the width of a Text, and CStringConversionTool's formats
 * for money and zero-filled numbers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class FriendTests
{
    [Fact]
    public void DeviceIdHashIsMd5CutIntoShorts()
    {
        string[] shorts = Utility.CMD5.getMD5HashToShort("abc");   // MD5("abc") = 900150983cd24fb0d6963f7d28e17f72
        Assert.Equal(new[] { "9001", "5098", "3cd2", "4fb0", "d696", "3f7d", "28e1", "7f72" }, shorts);
    }

    [Fact]
    public void NicknameLongerThanItsTextIsCutWithEllipsis()
    {
        Host.Start("");
        Text text = new GameObject("NickName").AddComponent<Text>();
        text.fontSize = 12;                                        // the stand-in measures 6 a character
        text.rectTransform.sizeDelta = new Vector2(120f, 30f);     // room for 20

        CTextCalculator.setShowTextLimit("GoldenDragonHighRoller99", text);
        // 120 / 6 = 20 characters fit, so the first 17 characters plus "..." make 20.
        Assert.Equal("GoldenDragonHighR...", text.text);

        text.text = "old";
        // Eight characters fit within the 20, so the name comes back unchanged.
        Assert.Equal("LuckyCat", CTextCalculator.getTextLimit("LuckyCat", text));
        Assert.Equal("old", text.text);                           // measuring leaves the Text as it was
    }

    [Fact]
    public void MoneyShownInThousandsFloorsToItsDecimals()
    {
        Assert.Equal("999", CStringConversionTool.convertThousandToKMG(999, 0));
        // 1999 floors to 1K rather than rounding up to 2K.
        Assert.Equal("1K", CStringConversionTool.convertThousandToKMG(1999, 0));
        // 1239999 is 1.239999 million, floored to two decimals as 1.23.
        Assert.Equal("1.23M", CStringConversionTool.convertThousandToKMG(1239999, 2));
        Assert.Equal("2.1G", CStringConversionTool.convertThousandToKMG(2100000000, 1));
        Assert.Equal("1,234,567", CStringConversionTool.convertThousandToComma(1234567));
        // 7 is padded with zeros on the left to two digits.
        Assert.Equal("07", CStringConversionTool.digitalZeroFilling(7, 2));
    }
}
