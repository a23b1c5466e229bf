using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The asset mapping loader (LS_Loader): the components its MappingDB lists get their assets, by name, from the resources
// pool named after the loader's object (AssetsPool, "<name>resources.<language>"), which it then destroys.
public class AssetMappingTests
{
    static T At<T>(string path) where T : Component { return Host.Find(path).GetComponent<T>(); }

    static Sprite Art(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        // The loader finds assets in the pool by name, so only the sprite's name matters.
        sprite.name = name;
        return sprite;
    }

    /// <summary>A pool of the given name holding the sprite "IconEn": active while its Awake registers it, or made inactive
    /// before (never registered) or after (registered, but no longer found by its name in the scene).</summary>
    static GameObject Pool(string name, string state = "active")
    {
        GameObject go = new GameObject(name);
        // The GameObject is made inactive before AddComponent, so the pool's Awake does not run
        // and the pool never registers.
        if (state == "never") go.SetActive(false);
        go.AddComponent<AssetsPool>().ObjectPool.Add(Art("IconEn"));
        if (state == "hidden") go.SetActive(false);
        return go;
    }

    /// <summary>An object named NAME whose loader maps its Image (sprite, material), its tint Button and its MapTexture's
    /// small logos to the named assets; it wakes (and loads) when made active, as a loaded scene's object does.</summary>
    static GameObject Loader(string name, string asset)
    {
        GameObject go = new GameObject(name);
        // The loader stays inactive until its MappingDB and components are filled in.
        // SetActive(true) below runs its Awake, which is when it loads.
        go.SetActive(false);
        Image icon = go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        // The "Own" sprites are what a missing asset must leave in place on a tint Button and a
        // script field.
        button.spriteState = new SpriteState { pressedSprite = Art("Own") };
        MapTexture logo = go.AddComponent<MapTexture>();
        logo.m_SmallLogo = new[] { Art("Own") };
        LS_Loader loader = go.AddComponent<LS_Loader>();
        loader.m_MappingDB = ScriptableObject.CreateInstance<MappingDB>();
        Map(loader, eMappingDataType.IMAGE, asset, "");                               // sprite, material
        Map(loader, eMappingDataType.BUTTON, asset, asset, asset);                     // highlighted, pressed, disabled
        Map(loader, eMappingDataType.SCRIPT, "", asset);                               // MapTexture: its prefab, its small logo
        // The components are listed in the same order as the Map calls above: icon, button, logo.
        loader._MappingComponents.AddRange(new Object[] { icon, button, logo });
        go.SetActive(true);
        return go;
    }

    static void Map(LS_Loader loader, eMappingDataType type, params string[] names)
    {
        AssetMappingData data = new AssetMappingData { eType = type };
        foreach (string name in names) data.oListAsset.Add(new MComponent { sName = name });
        loader.m_MappingDB.m_List.Add(data);
    }

    [Fact]
    public void TheScenesLoaderFillsItsComponentsFromItsPoolAndDestroysThePool()
    {
        LobbyTests.EnterLobby();
        Host.Execute("load preAssetMapping");

        // The pool is destroyed once the loader has filled its components.
        Assert.Null(Host.Find("AssetMappingresources.en_us"));
        Assert.Equal("IconEn", At<Image>("AssetMapping/Icon").sprite.name);
        Assert.Equal("IconGlow", At<Image>("AssetMapping/Icon").material.name);
        SpriteState state = At<Button>("AssetMapping/BtnPlay").spriteState;
        Assert.Equal(new[] { "PlayOver", "PlayDown", "PlayOff" }, new[] { state.highlightedSprite.name, state.pressedSprite.name, state.disabledSprite.name });
        Assert.Equal("ClickEn", At<AudioSource>("AssetMapping/Sound").clip.name);
        Assert.Equal("BoardMat", At<MeshRenderer>("AssetMapping/Board").sharedMaterial.name);
        Assert.Equal("StarEn", At<SpriteRenderer>("AssetMapping/Star").sprite.name);
        Assert.Equal("StarMat", At<SpriteRenderer>("AssetMapping/Star").sharedMaterial.name);
        MapTexture logo = At<MapTexture>("AssetMapping/Logo");
        Assert.Equal("m_prefabMapDecoration", logo.m_prefabMapDecoration.name);          // "": no asset, its own kept
        Assert.Equal(new[] { "LogoSmall1", "LogoSmall2", "LogoRound" }, logo.m_SmallLogo.Concat(logo.m_RoundLogo).Select(s => s.name));
    }

    /// <summary>The pool is the loader's name (before a copy's "(Clone)"; an object named "...Loader" takes the current game's,
    /// "gameNNN") + "resources." + the language (en_us), found in the scene or else among the pools that woke; a loader
    /// without its pool loads nothing and leaves the others' pools.</summary>
    [Theory]
    [InlineData("Reward", "Rewardresources.en_us", "active", true)]
    [InlineData("Reward(Clone)", "Rewardresources.en_us", "active", true)]
    [InlineData("GameLoader", "game004resources.en_us", "active", true)]
    [InlineData("Reward", "Rewardresources.en_us", "hidden", true)]
    [InlineData("Reward", "Rewardresources.en_us", "never", false)]
    [InlineData("Reward", "Rewardresources.zh_tw", "active", false)]
    [InlineData("Reward", "Reward(Clone)resources.en_us", "active", false)]
    public void TheLoaderTakesThePoolNamedAfterItInTheGamesLanguage(string loader, string pool, string poolState, bool taken)
    {
        LobbyTests.EnterLobby();
        LobbyMap.MapInfoMgr._iCurrentGameNo = 4;                                       // as the map sets it for a level's game
        // With game 4, the loader named GameLoader looks for game004resources.en_us.
        GameObject goPool = Pool(pool, poolState);
        GameObject go = Loader(loader, "IconEn");

        Assert.Equal(taken ? "IconEn" : null, go.GetComponent<Image>().sprite?.name);
        // A destroyed GameObject compares equal to null. So this holds only when the loader took
        // this pool and destroyed it.
        Assert.Equal(taken, goPool == null);
    }

    [Fact]
    public void AnAssetThePoolLacksClearsAnImageButLeavesAScriptsFieldAndATintButton()
    {
        LobbyTests.EnterLobby();
        Pool("Rewardresources.en_us");
        GameObject go = Loader("Reward", "Missing");

        Assert.Null(go.GetComponent<Image>().sprite);
        Assert.Equal("Own", go.GetComponent<MapTexture>().m_SmallLogo[0].name);
        Assert.Equal("Own", go.GetComponent<Button>().spriteState.pressedSprite.name);
    }
}
