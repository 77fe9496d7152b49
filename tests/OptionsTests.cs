/*
 * Checks the sound and music mute buttons on the options popup, opened after a crash, through the
 * cross icons they show and the mute flags of the sound and music managers, including across a
 * restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OptionsTests
{
    static void OpenOptions(Play play) { play.Tap("btnsettings.png"); play.Wait(0.6f); }

    // Screen x of each visible cross: the sound button's is left of the music button's.
    static bool SoundCross(Play play) { return Crosses(play).Any(x => x < 44); }
    static bool MusicCross(Play play) { return Crosses(play).Any(x => x > 44); }
    /// <summary>
    /// Gives the x of every visible cross; x 44 lies between the two buttons, tapped at 34 and 54,
    /// and tells them apart.
    /// </summary>
    static float[] Crosses(Play play)
    {
        return play.Nodes().Where(n => n.node is FSprite s && s.element.name == "crossicon.png").Select(n => n.x).ToArray();
    }

    /// <summary>
    /// Music counts as playing when the AudioSource on the game's root object plays.
    /// </summary>
    static bool Music(Play play) { return play.Scene.GetComponent<AudioSource>().isPlaying; }

    static void TapSound(Play play) { play.Tap(34, 133.6f); }
    static void TapMusic(Play play) { play.Tap(54, 133.6f); }

    [Fact]
    public void SoundAndMusicButtonsMuteAndShowTheirCrosses()
    {
        var play = new Play();
        CarsTests.Crash(play);
        OpenOptions(play);
        Assert.Contains("Options", play.Labels());
        Assert.Empty(Crosses(play));
        // Each tap toggles: the first mutes and shows its cross, the second unmutes and hides it.
        TapSound(play);
        Assert.True(FSoundManager.isMuted);
        Assert.True(SoundCross(play));
        Assert.False(MusicCross(play));
        TapMusic(play);
        Assert.True(MusicManager.Instance.isMuted);
        Assert.True(MusicCross(play));
        Assert.False(Music(play));
        TapSound(play);
        TapMusic(play);
        Assert.False(FSoundManager.isMuted);
        Assert.False(MusicManager.Instance.isMuted);
        Assert.Empty(Crosses(play));
    }

    [Fact]
    public void MusicMuteSurvivesANewStart()
    {
        var play = new Play();
        CarsTests.Crash(play);
        OpenOptions(play);
        TapMusic(play);
        // The music mute outlasts a restart, and unmuting before the next restart lets the music
        // play again.
        play.Start();
        Assert.True(MusicManager.Instance.isMuted);
        Assert.False(Music(play));
        CarsTests.Crash(play);
        OpenOptions(play);
        Assert.True(MusicCross(play));
        TapMusic(play);
        play.Start();
        Assert.False(MusicManager.Instance.isMuted);
        Assert.True(Music(play));
    }
}
