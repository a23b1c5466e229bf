/*
 * Checks two UITools components in hosted scenes. The first is a sprite-character text generator,
 * driven through a bonus score's wash animation. The second is a pooled scroll list that refills
 * only the items that scroll out. Glyphs are made-up sprites of known widths, so character
 * positions can be checked against centres worked out by hand. A small MonoBehaviour stands in for
 * a list owner and records, in call order, which row each pool item was told to show.
 */
using System.Collections.Generic;
using System.Linq;
using UITools;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class UIToolsTests
{
    static Sprite Glyph(string name, float width)
    {
        // Only the name and width matter: the name maps a character to the sprite, and the width
        // sets its space in the line.
        return Sprite.Create(new Texture2D((int)width, 30) { name = name }, new Rect(0, 0, width, 30), new Vector2(0.5f, 0.5f));
    }

    static List<Image> Shown(UICharGenerator generator)
    {
        return generator.GetComponentsInChildren<Image>().ToList();   // the active ones, in order
    }

    [Fact]
    public void BonusScoreShowsTheWashedScoreAsItsSpriteCharacters()
    {
        Host.Start("scene Bonus05\nBoard CanvasGroup BonusGame05.Score(m_textScoreValue=@Board/ScoreValue; m_canvasGroupScore=@Board; m_iFadeTimes=2; m_fFadeTime=0.5)\n" +
                   "  ScoreValue UITools.UIModifiedCharGenerator(eAlinmentType=Center; fInterval=2; fBlankApacing=10)\n");
        UnityEngine.SceneManagement.SceneManager.LoadScene("Bonus05");
        Loop.Frame();
        BonusGame05.Score score = Host.Find("Board").GetComponent<BonusGame05.Score>();
        UIModifiedCharGenerator generator = Host.Find("Board/ScoreValue").GetComponent<UIModifiedCharGenerator>();
        // the digits' sprites end in their character, the comma's in its code (44)
        generator._ArrSpriteWords = Enumerable.Range(0, 10).Select(i => Glyph("num_" + i, 20)).Concat(new[] { Glyph("num_44", 8) }).ToArray();
        // This runs after the sprite array is replaced and before any text is shown.
        generator.CatchSpriteNameToArray();

        score.initScore(500);
        Assert.Equal(new[] { "num_5", "num_0", "num_0" }, Shown(generator).Select(img => img.sprite.name));

        bool done = false;
        score.playWashPointAni(1234, () => done = true);
        Loop.Run(1.2f);
        Assert.Equal("500", generator._sWords);                     // still fading out the old score
        Loop.Run(0.5f);
        List<Image> shown = Shown(generator);
        Assert.Equal(new[] { "num_1", "num_44", "num_2", "num_3", "num_4" }, shown.Select(img => img.sprite.name));
        // centred: 4 digits of 20, a comma of 8 and 4 gaps of 2 make 96
        Assert.Equal(96f, generator.GetTextWidth(), 3);
        // The line spans -48 to 48. The first digit's centre is -48 + 10 = -38; the comma starts
        // after 20 + 2 at -26 and centres at -22; the last digit centres at 48 - 10 = 38.
        Assert.Equal(-38f, shown[0].rectTransform.localPosition.x, 3);
        Assert.Equal(-22f, shown[1].rectTransform.localPosition.x, 3);
        Assert.Equal(38f, shown[4].rectTransform.localPosition.x, 3);
        Loop.Run(2f);
        // Two more seconds let the wash animation finish and call its callback.
        Assert.True(done);

        // a shorter score hides the characters left over; a character without a sprite only takes its blank width
        generator.ShowWords("7 0");
        // The space has no sprite, so it only adds fBlankApacing's 10. The line spans -27 to 27,
        // and the two digits centre at -17 and 17.
        shown = Shown(generator);
        Assert.Equal(new[] { "num_7", "num_0" }, shown.Select(img => img.sprite.name));
        Assert.Equal(-17f, shown[0].rectTransform.localPosition.x, 3);   // 20 + 2 + 10 + 2 + 20 = 54 wide
        Assert.Equal(17f, shown[1].rectTransform.localPosition.x, 3);
    }

    /// <summary>The owner of a list, as the lobby's scroll managers are: it fills each pool item it is told about.</summary>
    class RowList : MonoBehaviour, IUIScrollSetup
    {
        public List<int> m_listUpdated = new List<int>();
        public Dictionary<GameObject, int> m_dicShown = new Dictionary<GameObject, int>();

        /// <summary>
        /// This is called once the scroll has set up its pool. Pool items are named by their
        /// starting row, so parsing each name records the row it shows before any refill.
        /// </summary>
        public void OnPostSetupItems()
        {
            UIScrollOptimize scroll = GetComponent<UIScrollOptimize>();
            scroll.onUpdateItem.AddListener(OnupdateItem);
            foreach (RectTransform item in scroll.m_listItem)
                m_dicShown[item.gameObject] = int.Parse(item.name);
        }

        /// <summary>
        /// itemCount is the row index the pool item must now show. The list keeps the call order,
        /// and the dictionary keeps each object's current row.
        /// </summary>
        public void OnupdateItem(int itemCount, GameObject obj)
        {
            m_listUpdated.Add(itemCount);
            m_dicShown[obj] = itemCount;
        }
    }

    [Fact]
    public void ScrollListRefillsThePoolItemsThatScrolledOut()
    {
        // The 2000-high content scrolls 1700 within the 300-high view; rows are 100 high, and five
        // pool items are made.
        Host.Start("scene List\nView UnityEngine.UI.ScrollRect(m_Content=@View/Content; m_MovementType=Clamped) RectTransform(sizeDelta=(300,300))\n" +
                   "  !Content RectTransform(anchorMin=(0.5,1); anchorMax=(0.5,1); pivot=(0.5,1); sizeDelta=(300,2000)) UITools.UIScrollOptimize(m_rtfItemPrototype=@View/Content/Item; m_iInstantiateItemCount=5; m_eDirection=Vertical)\n" +
                   "    Item RectTransform(anchorMin=(0.5,1); anchorMax=(0.5,1); pivot=(0.5,1); sizeDelta=(300,100))\n");
        UnityEngine.SceneManagement.SceneManager.LoadScene("List");
        Loop.Frame();
        GameObject content = Host.Find("View/Content");
        RowList list = content.AddComponent<RowList>();
        // Content starts inactive, so RowList is in place before activation sets up the scroll and
        // calls OnPostSetupItems.
        content.SetActive(true);
        Loop.Frame();
        UIScrollOptimize scroll = content.GetComponent<UIScrollOptimize>();
        ScrollRect view = Host.Find("View").GetComponent<ScrollRect>();
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, scroll.m_listItem.Select(item => list.m_dicShown[item.gameObject]));
        // The first five rows fill the pool without any refill calls.
        Assert.Empty(list.m_listUpdated);

        // 450 down: rows 4 to 7 are in view; rows 0 to 2 went out and come back as 5, 6 and 7 below
        view.verticalNormalizedPosition = 1f - 450f / 1700f;
        Loop.Frame();
        Assert.Equal(new[] { 5, 6, 7 }, list.m_listUpdated);
        Assert.Equal(new[] { 3, 4, 5, 6, 7 }, scroll.m_listItem.Select(item => list.m_dicShown[item.gameObject]));
        // Row 7's top sits 700 below the content's top.
        Assert.Equal(-700f, scroll.m_listItem.Last.Value.anchoredPosition.y, 3);

        // back to the top: the last ones come back as rows 2, 1 and 0
        list.m_listUpdated.Clear();
        view.verticalNormalizedPosition = 1f;
        Loop.Frame();
        // Refills run from the row nearest the view outward: 2, then 1, then 0.
        Assert.Equal(new[] { 2, 1, 0 }, list.m_listUpdated);
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, scroll.m_listItem.Select(item => list.m_dicShown[item.gameObject]));
        Assert.Equal(0f, scroll.m_listItem.First.Value.anchoredPosition.y, 3);
    }
}
