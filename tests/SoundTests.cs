/*
 * Runs the sound pool against a hosted scene table and simulated time. Scene components and
 * SoundPlayer's static calls start AudioPlayer children under one SoundPlayer object, and each
 * test checks when those players end, loop, pause, fade, are cleared or are taken again. Clip
 * lengths, fade frame counts and Loop run times put each assertion just before or just after an
 * edge. The volume test changes the settings through static calls and sets both back to 1 in a
 * finally block.
 */
using System;
using Lobby;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityHost;
using Xunit;

public class SoundTests
{
    /// <summary>
    /// The Level button plays a clip when it starts. The wheel gets a six-element clip array, and
    /// the first test expects SPIN to play the element named m_acArySound_1.
    /// </summary>
    const string Table = "scene Level\nLevelBtn LevelBtnAnimation(m_audioClipSound=blank)\n"
                       + "scene Wheel\nWheel Lobby.CWheelGameSound(m_acArySound=[6])\n";

    /// <summary>
    /// Setting the length by hand lets simulated time alone decide where the clip ends.
    /// </summary>
    static AudioClip Clip(float length)   // a downloaded clip, as MusicPlayer gets one
    {
        AudioClip clip = new WWW("file:///music01.ogg").GetAudioClip(true, true);
        clip.length = length;
        return clip;
    }

    /// <summary>
    /// Volume assertions read this AudioSource, not the player.
    /// </summary>
    static AudioSource Source(AudioPlayer player) { return player.GetComponent<AudioSource>(); }

    static CWheelGameSound LoadWheel()
    {
        SceneManager.LoadScene("Wheel");
        Loop.Frame();
        return Host.Find("Wheel").GetComponent<CWheelGameSound>();
    }

    [Fact]
    public void SoundEndsAfterItsClipAndItsPlayerIsReusedAfterASceneChange()
    {
        Host.Start(Table);
        SceneManager.LoadScene("Level");
        Loop.Frames(2);                                     // loaded, then LevelBtnAnimation.Start plays its 1 s clip
        Transform root = GameObject.Find("SoundPlayer").transform;
        AudioPlayer player = root.GetChild(0).GetComponent<AudioPlayer>();
        Assert.True(player.isPlaying);
        // The clip lasts 1 s, so it is still playing at 0.8 s and has stopped once 1.0 s has
        // passed.
        Loop.Run(0.8f);
        Assert.True(player.isPlaying);
        Loop.Run(0.2f);
        Assert.False(player.isPlaying);

        LoadWheel().playSound(CWheelGameSound.ESound.SPIN);   // the pool outlives the scene; the ended player plays again
        // Assert.Single enumerates the Transform's children, so one child means no second player
        // was made.
        Assert.Single(root);
        Assert.True(player.isPlaying);
        Assert.Equal("m_acArySound_1", player.clip.name);
    }

    [Fact]
    public void LoopSoundPlaysUntilStoppedAndPausedPlayersAreNotTaken()
    {
        Host.Start(Table);
        CWheelGameSound wheel = LoadWheel();
        wheel.playSound(CWheelGameSound.ESound.ROLL, true, true);
        AudioPlayer roll = GameObject.Find("SoundPlayer").transform.GetChild(0).GetComponent<AudioPlayer>();
        Loop.Run(3.5f);                                     // three and a half rounds of the 1 s clip
        Assert.True(roll.isPlaying);

        wheel.pauseSound(CWheelGameSound.ESound.ROLL);
        AudioPlayer spin = SoundPlayer.PlaySound(roll.clip);
        Assert.NotSame(roll, spin);                         // a paused player stays its owner's
        // Two seconds outlast the 1 s spin clip, and the paused roll player keeps its paused state
        // meanwhile.
        Loop.Run(2f);
        Assert.True(roll.IsPaused);
        Assert.False(spin.isPlaying);

        roll.UnPause();
        Loop.Run(1f);
        Assert.True(roll.isPlaying);
        AudioPlayer again = roll;                           // the loop asked for again on its player: no second loop
        SoundPlayer.PlayLoopSound(roll.clip, ref again);
        wheel.stopSound(CWheelGameSound.ESound.ROLL);
        Loop.Frame();
        // Every pooled child is checked, so a second loop left by the repeated PlayLoopSound call
        // would fail here.
        foreach (Transform t in GameObject.Find("SoundPlayer").transform) Assert.False(t.GetComponent<AudioPlayer>().isPlaying);
    }

    [Fact]
    public void MusicCrossFadesAndTheOldOneStopsAtZero()
    {
        Host.Start("");
        AudioPlayer oldMusic = null, newMusic = null;       // as MusicPlayer changes the music
        // The 30 is a frame count: the fade-in starts at 0, reaches 15/30 = 0.5 after 15 frames
        // and holds at 1 once all 30 have passed.
        SoundPlayer.PlayLoopSound(Clip(5f), ref oldMusic, SoundPlayer.FadeType.In, SoundPlayer.SoundType.Music, 30, 1f);
        Assert.Equal(0f, Source(oldMusic).volume);
        Loop.Frames(15);
        Assert.Equal(0.5f, Source(oldMusic).volume, 3);
        Loop.Frames(20);
        Assert.Equal(1f, Source(oldMusic).volume);

        int faded = 0;
        SoundPlayer.PlaySoundFadeOut(oldMusic, 30, true, () => faded++);
        SoundPlayer.PlayLoopSound(Clip(5f), ref newMusic, SoundPlayer.FadeType.In, SoundPlayer.SoundType.Music, 30, 1f);
        // The fading player is still busy, so the new music gets another player from the pool.
        Assert.NotSame(oldMusic, newMusic);
        Loop.Frames(15);
        Assert.Equal(0.5f, Source(oldMusic).volume, 3);
        Assert.Equal(0.5f, Source(newMusic).volume, 3);
        Assert.True(oldMusic.isPlaying);
        Loop.Frames(15);
        Assert.False(oldMusic.isPlaying);
        Assert.Equal(0f, Source(oldMusic).volume);
        Assert.Equal(1, faded);
        // Ten seconds cover two rounds of the 5 s clip. The new music still loops at full volume,
        // and faded staying at 1 shows the callback ran only once.
        Loop.Run(10f);
        Assert.True(newMusic.isPlaying);
        Assert.Equal(1f, Source(newMusic).volume);
        Assert.Equal(1, faded);
    }

    [Fact]
    public void ClearAllSoundsStopsOnlyRecycleOnClearOnes()
    {
        Host.Start("");
        AudioPlayer recycled = null, kept = null, music = null;
        SoundPlayer.PlayLoopSound(Clip(1f), ref recycled, SoundPlayer.FadeType.None, SoundPlayer.SoundType.RecycleOnClear, 30, 1f);
        SoundPlayer.PlayLoopSound(Clip(1f), ref kept, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1f);
        SoundPlayer.PlayLoopSound(Clip(1f), ref music, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Music, 30, 1f);
        // By 1.5 s each 1 s loop has passed its first end, so a stop after this point comes from
        // ClearAllSounds.
        Loop.Run(1.5f);
        SoundPlayer.ClearAllSounds();
        Loop.Run(1f);
        Assert.False(recycled.isPlaying);
        Assert.True(kept.isPlaying);
        Assert.True(music.isPlaying);
        // The other two players are still busy, so the next PlaySound takes the one ClearAllSounds
        // freed.
        Assert.Same(recycled, SoundPlayer.PlaySound(Clip(1f)));   // back in the pool
    }

    [Fact]
    public void VolumeSettingsApplyToPlayingAndNewSoundsAndSoundsLowerTheMusic()
    {
        Host.Start("");
        try
        {
            AudioPlayer music = null, roll = null;
            SoundPlayer.PlayLoopSound(Clip(3f), ref music, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Music, 30, 1f);
            SoundPlayer.PlayLoopSound(Clip(1f), ref roll, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1f);
            SoundPlayer.SetMusicVolumn(0);                  // the settings page's music switch off
            Loop.Frame();
            // Switching music off sets its volume to 0 and its mute flag, and leaves the sound
            // player at 1.
            Assert.Equal(0f, Source(music).volume);
            Assert.True(music.mute);
            Assert.Equal(1f, Source(roll).volume);
            AudioPlayer next = null;
            SoundPlayer.PlayLoopSound(Clip(3f), ref next, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Music, 30, 1f);
            Assert.Equal(0f, Source(next).volume);
            SoundPlayer.SetMusicVolumn(1);
            SoundPlayer.SetSoundVolumn(0);                  // the sound switch off
            Loop.Frame();
            Assert.Equal(1f, Source(music).volume);
            Assert.False(music.mute);
            Assert.Equal(0f, Source(roll).volume);
            Assert.Equal(0f, Source(SoundPlayer.PlaySound(Clip(1f))).volume);
            SoundPlayer.SetSoundVolumn(1);

            // With 0.2 as its last argument this sound still plays at 1; the 0.2 shows up on the
            // music instead.
            AudioPlayer win = SoundPlayer.PlaySound(Clip(1f), SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 0.2f);
            Loop.Frame();
            Assert.Equal(0.2f, Source(music).volume, 3);    // a win sound lowers the music while it plays
            Assert.Equal(1f, Source(win).volume);
            // After 1.1 s the 1 s win clip is over and the music is back at 1.
            Loop.Run(1.1f);
            Assert.Equal(1f, Source(music).volume);
        }
        finally
        {
            // These resets run even when an assertion throws, so no failure leaves a setting at 0.
            SoundPlayer.SetMusicVolumn(1);
            SoundPlayer.SetSoundVolumn(1);
        }
    }
}
