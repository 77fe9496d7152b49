/*
 * Checks the cross-promotion on the game-over popup against a LocalWeb handler. The handler
 * records each requested path and serves either a tab-separated settings text or a small PNG. The
 * game starts under real-time frame pacing and, when the promo is active, waits for the image.
 * Runs are then crashed, and the tests check the shown sprite, the opened link and whether the
 * image was fetched at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class CrosspromoTests
{
    // A PNG header of a 90x160 image.
    static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 90, 0, 0, 0, 160, 8, 2, 0, 0, 0 };

    /// <summary>
    /// These are the paths the game requested, in order, so a test can check that the image was
    /// never fetched.
    /// </summary>
    readonly List<string> asked = new List<string>();

    LocalWeb Promo(string active)
    {
        return new LocalWeb((path, body) =>
        {
            asked.Add(path);
            // Any path ending in .png gets the PNG header; every other path gets the settings,
            // with crosspromoactive taken from the argument.
            return path.EndsWith(".png") ? (200, Png) : LocalWeb.Ok("crosspromoactive\t" + active
                + "\ncrosspromoimageurl\thttp://promo.example/promo.png\ncrosspromolink\thttp://promo.example/app\n");
        });
    }

    // Frames paced at real time for the first second, as on a phone, so the answers come
    // while the game is still starting.
    static Play Start()
    {
        return new Play(before: () => new GameObject("clock").AddComponent<DeviceClock>());
    }

    // Drives until the next crash, the last interstitial long past; the game-over popup is then up.
    static void Crash(Play play)
    {
        // Adtime is private, so reflection sets it on the page's GameOverPopup before the run
        // ends.
        typeof(GameOverPopup).GetField("adtime", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(play.Page.Gameover, DateTime.Now.AddMinutes(-3));
        int overs = Overs(play);
        // This waits in 0.1-second steps, up to 600 steps or 60 seconds of game time, until one
        // more GameOver line is printed, then 0.5 s more.
        for (int i = 0; i < 600 && Overs(play) == overs; i++) play.Wait(0.1f);
        play.Wait(0.5f);
    }

    static int Overs(Play play) { return play.Output.ToString().Split('\n').Count(l => l.TrimEnd() == "GameOver"); }

    [Fact]
    public void GameOverShowsTheServedPromoAndItsClickOpensTheLink()
    {
        using var web = Promo("TRUE");
        var play = Start();
        Assert.True(LocalWeb.Until(play, () => play.Output.ToString().Contains("Received cross promo image")));
        play.Tap(30, 60);
        Crash(play);
        Assert.Contains("crosspromoimage", play.Sprites());
        play.Tap("crosspromoimage");
        Assert.Contains("OpenURL: http://promo.example/app", play.Output.ToString());
        Assert.DoesNotContain("crosspromoimage", play.Sprites());
    }

    [Fact]
    public void ClosedPromoOpensNothingAndIsNotShownAgain()
    {
        using var web = Promo("TRUE");
        var play = Start();
        LocalWeb.Until(play, () => play.Output.ToString().Contains("Received cross promo image"));
        play.Tap(30, 60);
        Crash(play);
        play.Tap("btnclose.png");
        Assert.DoesNotContain("crosspromoimage", play.Sprites());
        play.Tap("playicon.png");
        play.Tap(30, 60);
        Crash(play);
        Assert.Contains("gameover.png", play.Sprites());
        Assert.DoesNotContain("crosspromoimage", play.Sprites());
        Assert.DoesNotContain("OpenURL", play.Output.ToString());
    }

    [Fact]
    public void InactivePromoFetchesNoImageAndGameOverShowsNone()
    {
        using var web = Promo("false");
        var play = Start();
        LocalWeb.Until(play, () => asked.Count > 0);
        play.Tap(30, 60);
        Crash(play);
        Assert.Contains("gameover.png", play.Sprites());
        Assert.DoesNotContain("crosspromoimage", play.Sprites());
        Assert.DoesNotContain("/promo.example/promo.png", asked);
    }

    class DeviceClock : MonoBehaviour
    {
        int frames;
        /// <summary>
        /// Sixty frames with a 16 ms sleep give about 0.96 s of real time, after which frames run
        /// unpaced.
        /// </summary>
        void Update() { if (frames++ < 60) Thread.Sleep(16); }
    }
}
