/*
 * Drives lobby map pieces directly, without a login: the block data manager and its sector mesh,
 * the lotto ticket's animation chain, the entrance scroll's layout and the building logo's drag
 * and rise. Each test starts the host with a small scene script (or none), loads that scene, calls
 * the components' methods and steps time with Loop so animations and movements can run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityHost;
using Xunit;

public class LobbyMapTests
{
    [Fact]
    public void MapDataOpensPagesAndGivesTheBlockMeshItsUVs()
    {
        Host.Start("");
        // a data strip as SectorMapCreator makes it: one spare block, then 6 blocks a map
        LobbyMap.MapMassData[] data = new LobbyMap.MapMassData[14];
        // C#'s division truncates, so i = 0 and i = 1..6 all give (i - 1) / 6 = 0, 7..12 give 1
        // and 13 gives 2, which is why GetMapIndex(7) is 1; each rect tiles a 4-wide grid of
        // quarter cells, putting entry 5 at (0.25, 0.25) and entry 7 at (0.75, 0.25).
        for (int i = 0; i < data.Length; i++)
            data[i] = new LobbyMap.MapMassData((i - 1) / 6, (i - 1) / 12, i % 6, i, new Rect((i % 4) * 0.25f, (i / 4) * 0.25f, 0.25f, 0.25f));
        LobbyMap.MapMassDataMgr mgr = new LobbyMap.MapMassDataMgr(data);
        for (int i = 1; i <= 6; i++)
            mgr.SetMapOpenStatus(i, true);                  // map page 0 opened
        Assert.True(mgr.IsMapBlockOpen(6));
        Assert.False(mgr.IsMapBlockOpen(7));
        Assert.False(mgr.IsMapBlockOpen(20));                // beyond the strip: closed
        Assert.Equal(1, mgr.GetMapIndex(7));
        // Entries run from 0 to 13, so 14 has no texture and gives -1.
        Assert.Equal(-1, mgr.GetTextureIndex(14));

        GameObject goBlock = new GameObject("P01");
        LobbyMap.SectorMesh mesh = goBlock.AddComponent<LobbyMap.SectorMesh>();
        // Entry 5's rect spans 0.25 to 0.5 on both axes; the vertex expected, (120, 360), is half
        // of the 240 and 720 passed here.
        mesh.Create(goBlock, "P01", 200f, 240f, 720f, mgr.GetMapDataByIndex(5));
        Mesh m = goBlock.GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal(new Vector2(0.25f, 0.25f), m.uv[0]);
        Assert.Equal(new Vector2(0.5f, 0.5f), m.uv[2]);
        Assert.Equal(new Vector3(120f, 360f, 0f), m.vertices[2]);

        mesh.SetUVByIndex(mgr.GetMapDataByIndex(7));        // right edge of the texture: pulled in
        // Entry 7's rect ends at x = 1 and y = 0.5, and the test expects both inset, to 0.9996 and
        // 0.495.
        Assert.Equal(0.9996f, m.uv[1].x, 4);
        Assert.Equal(0.495f, m.uv[2].y, 4);
    }

    /// <summary>
    /// Each anim line gives a state's length in seconds and each event line an onAniEnd call at
    /// that time; the show-out chains into the five-second wait.
    /// </summary>
    const string LottoScene =
        "scene Lotto\n" +
        "Lotto Lobby.CLottoCollect(m_imgMaskBG=@Lotto/Mask; m_LottoCollectAni=@Lotto/Ani)\n" +
        "  Mask UnityEngine.UI.Image\n" +
        "  Ani UnityEngine.Animator Lobby.CAniWithCallback(m_callbackAnimator=@Lotto/Ani)\n" +
        "anim LottotickShowOut 1 next=LottotickWait\n" +
        "event LottotickShowOut 1 onAniEnd\n" +
        "anim LottotickWait 5\n" +
        "event LottotickWait 5 onAniEnd\n" +
        "anim Lottotick_out 0.5\n" +
        "event Lottotick_out 0.5 onAniEnd\n";

    [Fact]
    public void LottoTicketShowsOutThenLeavesOnClickOrByItself()
    {
        Host.Start(LottoScene);
        SceneManager.LoadScene("Lotto");
        Loop.Frame();
        Lobby.CLottoCollect lotto = Host.Find("Lotto").GetComponent<Lobby.CLottoCollect>();
        Image mask = Host.Find("Lotto/Mask").GetComponent<Image>();
        Animator animator = Host.Find("Lotto/Ani").GetComponent<Animator>();
        Assert.False(animator.enabled);

        int ends = 0;
        lotto.OnLottoClick();                               // nothing shown yet: ignored
        lotto.playLottoCollectAni(() => ends++);
        Assert.True(mask.enabled);
        Loop.Run(0.5f);
        lotto.OnLottoClick();                               // still showing out: ignored
        Loop.Run(0.7f);                                     // shown out: the ticket waits for a tap
        // 0.5 + 0.7 = 1.2 s, past the 1 s show-out, with the animator enabled and no callback yet.
        Assert.True(animator.enabled);
        Assert.Equal(0, ends);
        lotto.OnLottoClick();
        Loop.Run(0.6f);
        Assert.Equal(1, ends);
        Assert.False(mask.enabled);
        Assert.False(animator.enabled);

        lotto.playLottoCollectAni(() => ends++);            // untouched, it leaves when the wait ends
        // 6.2 s passes the 1 s show-out and 5 s wait; ends reaching 2 shows the callback ran with
        // no click.
        Loop.Run(6.2f);
        Assert.Equal(2, ends);
        Assert.False(mask.enabled);
        Assert.False(animator.enabled);
    }

    /// <summary>
    /// Items are laid out m_fItemWidth = 150 apart inside Content; the Entrance prefab holds only
    /// an Image.
    /// </summary>
    const string ScrollScene =
        "scene Toolbar\n" +
        "Scroll Lobby.EnhanceScroll.CEnhanceScrollMgr(m_rtfContent=@Scroll/Content; m_fItemWidth=150)\n" +
        "  Content\n" +
        "prefab Entrance\n" +
        "Entrance UnityEngine.UI.Image\n";

    [Fact]
    public void EntranceScrollLinesItemsUpAndClosesTheGap()
    {
        Host.Start(ScrollScene);
        SceneManager.LoadScene("Toolbar");
        Loop.Frame();
        Lobby.EnhanceScroll.CEnhanceScrollMgr scroll = Host.Find("Scroll").GetComponent<Lobby.EnhanceScroll.CEnhanceScrollMgr>();
        GameObject prefab = Resources.Load<GameObject>("Entrance");
        GameObject wheel = scroll.AddPrefabToScroll(prefab);
        GameObject lotto = scroll.AddPrefabToScroll(prefab);
        GameObject freeSpin = scroll.AddPrefabToScroll(prefab);
        RectTransform content = Host.Find("Scroll/Content").GetComponent<RectTransform>();
        Assert.Same(content, freeSpin.transform.parent);
        // The third item, index 2, sits at 2 × 150 = 300, and Content widens to 3 × 150 = 450.
        Assert.Equal(300f, freeSpin.GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Equal(450f, content.sizeDelta.x);

        scroll.removeScrollItem(lotto);
        // Destroy takes effect at the end of the frame; only then does the removed object compare
        // equal to null.
        Loop.Frame();
        Assert.True(lotto == null);
        // The two left close up to indexes 0 and 1, and Content shrinks to 2 × 150 = 300.
        Assert.Equal(0f, wheel.GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Equal(150f, freeSpin.GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Equal(300f, content.sizeDelta.x);
    }

    /// <summary>
    /// The logos move between m_fUpperBound 0 and m_fLowerBound -400, and a drag is scaled by
    /// m_fMoveWidth 600.
    /// </summary>
    const string BuildingScene =
        "scene Buildings\n" +
        "Building LobbyMap.BuildingManager(m_aryLogo=[@Building/Logo0, @Building/Logo1, @Building/Logo2]; m_fUpperBound=0; m_fLowerBound=-400; m_fSpeed=800; m_fMoveWidth=600)\n" +
        "  Logo0 UnityEngine.UI.Image\n" +
        "  Logo1 UnityEngine.UI.Image\n" +
        "  Logo2 UnityEngine.UI.Image\n";

    [Fact]
    public void BuildingLogoFollowsTheDragAndRisesOnTheNewMap()
    {
        Host.Start(BuildingScene);
        SceneManager.LoadScene("Buildings");
        Loop.Frame();
        LobbyMap.IBuildingManager buildings = Host.Find("Building").GetComponent<LobbyMap.IBuildingManager>();
        RectTransform logo0 = Host.Find("Building/Logo0").GetComponent<RectTransform>();
        RectTransform logo1 = Host.Find("Building/Logo1").GetComponent<RectTransform>();

        buildings.InitCurrentLogo(0);
        Assert.True(logo0.gameObject.activeSelf);
        Assert.False(logo1.gameObject.activeSelf);
        buildings.SetCurrentPos(0.25f, 0);                 // dragged a quarter page
        // A quarter of 600 is 150, so the logo shifts left to x = -150 with y unchanged.
        Assert.Equal(new Vector2(-150f, 0f), logo0.anchoredPosition);

        buildings.MoveDown(false);                          // leaving for a map still out of reach
        Loop.Run(1f);
        Assert.Equal(-400f, logo0.anchoredPosition.y);
        buildings.SwapLogo(1);
        Assert.False(logo0.gameObject.activeSelf);
        Assert.Equal(new Vector2(0f, -400f), logo1.anchoredPosition);
        // The new logo starts at the lower bound with x reset to 0, tinted gray after
        // MoveDown(false).
        Assert.Equal(Color.gray, logo1.GetComponent<Image>().color);
        Loop.Run(0.25f);
        // The rise from -400 is partway after 0.25 s and reaches the upper bound 0 by 0.75 s.
        Assert.True(logo1.anchoredPosition.y > -400f && logo1.anchoredPosition.y < 0f);
        Loop.Run(0.5f);
        Assert.Equal(0f, logo1.anchoredPosition.y);
    }
}
