/*
 * Loads small host scenes and checks two display components: GameService007.Round with its
 * ShowNum.NumShow digits, and GameService015.SequenceSpriteAni's frame-by-frame sprite playback.
 * Each scene is described in the host's text format, loaded with SceneManager.LoadScene and given
 * one Loop.Frame, so its components exist before Host.Find looks them up. The timing checks
 * advance the loop by fixed seconds and compare them with the scene's frame time of 0.1 s.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class EffectTests
{
    /// <summary>
    /// Gives NumShow ten digit sprites; the Shown helper reads each digit from a sprite's name
    /// after the m_sprNum_ prefix.
    /// </summary>
    const string RoundScene =
        "scene Game007Round\n" +
        "RoundImage GameService007.Round UnityEngine.UI.Image\n" +
        "Num ShowNum.NumShow(m_sprNum=[10]; m_pObjNum=prefab:Digit)\n" +
        "prefab Digit\n" +
        "Digit UnityEngine.UI.Image\n";

    /// <summary>
    /// Only enabled digit images count; a hidden digit is left out of both helpers.
    /// </summary>
    static string[] Shown(Image[] digits) { return digits.Where(d => d.enabled).Select(d => d.sprite.name.Substring("m_sprNum_".Length)).ToArray(); }
    static float[] Xs(Image[] digits) { return digits.Where(d => d.enabled).Select(d => d.transform.localPosition.x).ToArray(); }

    [Fact]
    public void FreeRoundNumberShowsAsCentredSpriteDigits()
    {
        Host.Start(RoundScene);
        SceneManager.LoadScene("Game007Round");
        Loop.Frame();
        GameService007.Round round = Host.Find("RoundImage").GetComponent<GameService007.Round>();
        Image[] digits = Host.Find("Num").GetComponentsInChildren<Image>(true);
        // Eight digit images exist; inactive ones are included, because GetComponentsInChildren is
        // asked for them.
        Assert.Equal(8, digits.Length);
        Assert.Empty(Shown(digits));

        round.ShowRound(12);
        Assert.True(round.GetComponent<Image>().enabled);
        Assert.Equal(new[] { "1", "2" }, Shown(digits));
        Assert.Equal(new[] { -50f, 50f }, Xs(digits));       // the template's width apart, centred

        round.Hide();
        Assert.False(round.GetComponent<Image>().enabled);
        Assert.Empty(Shown(digits));

        round.ShowRound(305);
        Assert.Equal(new[] { "3", "0", "5" }, Shown(digits));
        // Three digits 100 apart centre on the middle one, so (3 - 1) x 100 / 2 = 100 on each
        // side.
        Assert.Equal(new[] { -100f, 0f, 100f }, Xs(digits));
        Host.Find("Num").GetComponent<ShowNum.NumShow>().ShowNum(-4);   // negative: left as it is
        Assert.Equal(new[] { "3", "0", "5" }, Shown(digits));
    }

    // Game 015's sushi effects: the explosion plays its frames once, the icon effect loops for a time.
    const string SushiScene =
        "scene Sushi\n" +
        "!Explosion GameService015.SequenceSpriteAni(m_imgTarget=@Explosion; m_fUpdateTime=0.1; m_fDurationTime=1; m_sprSequence=[3]) UnityEngine.UI.Image\n" +
        "!IconFX GameService015.SequenceSpriteAni(m_imgTarget=@IconFX; m_fUpdateTime=0.1; m_sprSequence=[2]; m_bLoop=true) UnityEngine.UI.Image\n";

    static GameService015.SequenceSpriteAni LoadSushi(string name)
    {
        Host.Start(SushiScene);
        SceneManager.LoadScene("Sushi");
        Loop.Frame();
        return Host.Find(name).GetComponent<GameService015.SequenceSpriteAni>();
    }

    [Fact]
    public void ExplosionPlaysItsFramesOnceThenHidesAndCallsBack()
    {
        GameService015.SequenceSpriteAni explosion = LoadSushi("Explosion");
        Image image = explosion.GetComponent<Image>();
        int ends = 0;
        // At 0.1 s a frame, the second of the three frames shows by 0.15 s and the last by 0.35 s.
        // Only then does the callback fire and the object go inactive.
        explosion.playSequenceSpriteAni(() => ends++, -1f);
        Assert.True(explosion.gameObject.activeSelf);
        Assert.Equal("m_sprSequence_0", image.sprite.name);
        Loop.Run(0.15f);
        Assert.Equal("m_sprSequence_1", image.sprite.name);
        Assert.Equal(0, ends);
        Loop.Run(0.2f);
        Assert.Equal("m_sprSequence_2", image.sprite.name);
        Assert.Equal(1, ends);
        Assert.False(explosion.gameObject.activeSelf);
        // More time passing brings no second callback.
        Loop.Run(1f);
        Assert.Equal(1, ends);
    }

    [Fact]
    public void IconEffectLoopsItsFramesForItsTime()
    {
        GameService015.SequenceSpriteAni fx = LoadSushi("IconFX");
        Image image = fx.GetComponent<Image>();
        int ends = 0;
        // Two looping frames for 0.35 s: frame 1 at 0.15 s, frame 0 again at 0.25 s, then the end
        // before 0.45 s.
        fx.playSequenceSpriteAni(() => ends++, 0.35f);
        Loop.Run(0.15f);
        Assert.Equal("m_sprSequence_1", image.sprite.name);
        Loop.Run(0.1f);
        Assert.Equal("m_sprSequence_0", image.sprite.name);   // round again
        Assert.True(fx.gameObject.activeSelf);
        Loop.Run(0.2f);
        Assert.Equal(1, ends);
        Assert.False(fx.gameObject.activeSelf);
    }

    [Fact]
    public void PlayingAgainWhilePlayingEndsAtOnce()
    {
        GameService015.SequenceSpriteAni fx = LoadSushi("IconFX");
        int first = 0, second = 0;
        fx.playSequenceSpriteAni(() => first++, 1f);
        Loop.Run(0.1f);
        fx.playSequenceSpriteAni(() => second++, 1f);
        // The second call ends at once and runs its own callback; the first play's callback never
        // runs, even after the full second.
        Assert.Equal(1, second);
        Assert.False(fx.gameObject.activeSelf);
        Loop.Run(1.5f);
        Assert.Equal(0, first);
        Assert.Equal(1, second);
    }
}
