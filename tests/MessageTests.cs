/*
 * Loads tab-separated text into the message library and the forbidden-word list, then reads it
 * back: codes map to texts, comma-separated arguments fill a text's placeholders, and a new load
 * replaces the old texts. Nickname checks match listed words whole and in any case.
 */
using System;
using Xunit;

public class MessageTests
{
    // Loaded as the boot download loads the language's system file: the old library cleared, the text set.
    static void LoadTexts(string text)
    {
        // Clearing first means a second LoadTexts drops codes the new text lacks, as 9012 shows.
        CMessageLibrary.getInstance().ClearLibrary();
        CMessageLibrary.getInstance().SetLibraryTranslation(text, "readSystem.en_us.ver");
    }

    [Fact]
    public void SystemTextsReadByCodeAndFilledWithArguments()
    {
        // x is not a number, 9004 has a third field and the second 9001 repeats a code, so none of
        // these rows add or replace a text.
        LoadTexts("9001\tHello\r\n9002\tWin {0} coins, {1}!\r\n9003\tLine one\\nLine two\r\nx\tbad\r\n9004\ttoo\tmany\r\n9001\tAgain\r\n");
        Assert.Equal("Hello", CMessageLibrary.GetSystemMsg(9001));           // "\r" cut, the first row of a code kept
        Assert.Equal("Line one" + Environment.NewLine + "Line two", CMessageLibrary.GetSystemMsg(9003));
        Assert.Equal("", CMessageLibrary.GetSystemMsg(9004));
        Assert.Equal("", CMessageLibrary.GetSystemMsg(9999));
        // The arguments split at the comma fill {0} and {1}; a numeric one gets group separators
        // unless the third argument is false.
        Assert.Equal("Win 1,234,567 coins, Bob!", CMessageLibrary.GetSystemMsg(9002, "1234567,Bob"));
        Assert.Equal("Win 1234567 coins, Bob!", CMessageLibrary.GetSystemMsg(9002, "1234567,Bob", false));
        Assert.Equal("Win {0} coins, {1}!", CMessageLibrary.GetSystemMsg(9002, "5"));   // too few arguments: the text as it is
        Assert.Equal("Hello", CMessageLibrary.GetSystemMsg(9001, ""));
    }

    [Fact]
    public void LoadingAnotherLanguageReplacesTheTexts()
    {
        LoadTexts("9011\tSpin\n9012\tBet\n");
        LoadTexts("9011\tGirar\n");
        Assert.Equal("Girar", CMessageLibrary.GetSystemMsg(9011));
        Assert.Equal("", CMessageLibrary.GetSystemMsg(9012));
    }

    [Fact]
    public void NickNameCheckFindsForbiddenWordsAsWholeWordsAnyCase()
    {
        CLanguageManagement words = CLanguageManagement.getInstance();
        // Rows are a number, a tab and a word; the x row and the row with no tab don't load, and
        // the number picks which type SYSTEM and INDEVENT match.
        words.init("1\tIdiot\n2\tadmin\nx\tjunk\nlonely\n", "readForbiddenWord.en_us.ver", "");   // as the download hands it on
        bool Forbidden(string name) => words.IsForbiddenWord(CLanguageManagement.EComparisonMode.SEMANTICS_COMPLETE, CLanguageManagement.EForbiddenWordType.ALL, name);
        Assert.True(words._bInit);
        Assert.True(Forbidden("I am an IDIOT"));
        Assert.True(Forbidden("Admin"));
        Assert.False(Forbidden("idiots club"));
        Assert.False(Forbidden("ad min"));
        Assert.False(Forbidden("junk"));
        Assert.True(words.IsForbiddenWord(CLanguageManagement.EComparisonMode.SEMANTICS_COMPLETE, CLanguageManagement.EForbiddenWordType.SYSTEM, "admin"));
        Assert.False(words.IsForbiddenWord(CLanguageManagement.EComparisonMode.SEMANTICS_COMPLETE, CLanguageManagement.EForbiddenWordType.INDEVENT, "admin"));
    }
}
