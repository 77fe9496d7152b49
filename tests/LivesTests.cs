/*
 * Checks the lives count in the header: the recharge timer, time spent in the background, the
 * refill popup when none are left, the gift after a long absence, and the timer class itself.
 * Starting values go into PlayerPrefs as profile JSON before Main starts. Time away is faked by
 * rewriting tab in the profile between a background pause and a resume.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LivesTests
{
    // The lives count in the header, as drawn last.
    static string Lives(Play play) { return ((FLabel)play.Nodes().Last(n => n.node is FLabel && n.x < 20 && n.y > 220).node).text; }

    /// <summary>
    /// Replaces the whole saved profile with the given JSON.
    /// </summary>
    static void Profile(string json) { PlayerPrefs.SetString("profile", json); }

    /// <summary>
    /// Ticks of the local time s seconds before now, the form these tests store under tab.
    /// </summary>
    static long SecondsAgo(double s) { return DateTime.Now.AddSeconds(-s).Ticks; }

    [Fact]
    public void TheTimerAddsALifePerPeriodUpToTheMaximum()
    {
        // With energytimer at 5, the life spent on this run comes back within 3 s, and a countdown
        // label starting with 0:0 shows until then.
        var play = new Play(() => PlayerPrefs.SetInt("energytimer", 5));
        CarsTests.Crash(play);
        Assert.Equal("19", Lives(play));
        Assert.Contains(play.Labels(), l => l.StartsWith("0:0"));
        play.Wait(3f);
        Assert.Equal("20", Lives(play));
        Assert.DoesNotContain(play.Labels(), l => l.StartsWith("0:0"));
        // Six more seconds add nothing: 20 is the ceiling.
        play.Wait(6f);
        Assert.Equal(20, global::Main.Instance.Profile.Life);
    }

    [Fact]
    public void TimeAwayAddsALifePerPeriodWithTheTimerProgressAndStopsAtTheMaximum()
    {
        var play = new Play(() => Profile("{\"life\":10}"));
        CarsTests.Crash(play);
        var main = global::Main.Instance;
        main.gameObject.SendMessage("OnApplicationPause", true);
        // Between pause and resume the profile says the app left 200 s ago with tct at 50; on
        // resume that adds exactly one life, 10 to 11, and the header shows it.
        main.Profile.Dictionary["tab"] = SecondsAgo(200);
        main.Profile.Dictionary["tct"] = 50;
        main.gameObject.SendMessage("OnApplicationPause", false);
        Assert.Equal(11, main.Profile.Life);
        Assert.Equal("11", Lives(play));
        main.gameObject.SendMessage("OnApplicationPause", true);
        // A far longer absence fills the lives only up to 20.
        main.Profile.Dictionary["tab"] = SecondsAgo(100000);
        main.gameObject.SendMessage("OnApplicationPause", false);
        Assert.Equal(20, main.Profile.Life);
    }

    [Fact]
    public void PlayWithNoLivesOpensTheRefillPopupUnlessLivesAreUnlimited()
    {
        var play = new Play(() => Profile("{\"life\":1}"));
        CarsTests.Crash(play);
        Assert.Equal("0", Lives(play));
        // The crash spent the last life, so the green button opens the refill popup over the game
        // over popup.
        play.Tap("slicebtngreen.png");
        play.Wait(0.6f);
        Assert.Contains("No more Lives left?", play.Labels());
        Assert.Contains("gameover.png", play.Sprites());
        // With ul true, closing the popup and tapping the green button starts a run: the hearts
        // are gone and the tap hint shows.
        global::Main.Instance.Profile.Dictionary["ul"] = true;
        play.Tap("btnclose.png");
        Assert.DoesNotContain("heart.png", play.Sprites());
        play.Tap("slicebtngreen.png");
        Assert.DoesNotContain("gameover.png", play.Sprites());
        Assert.Contains("tapleft.png", play.Sprites());
    }

    [Fact]
    public void AWeekAwayGivesTheCoinGiftOnceWhenAccepted()
    {
        // tab is set to 604000 s ago; that start alone fills the lives to 20.
        var play = new Play(() => Profile("{\"life\":5,\"tab\":" + SecondsAgo(604000) + "}"));
        var main = global::Main.Instance;
        Assert.Equal(20, main.Profile.Life);
        CarsTests.Crash(play);
        Assert.Contains("Welcome back! Here are 50 free coins.", play.Labels());
        // The gift message shows, but the coins arrive only when it is accepted, and cg is then
        // saved as true.
        Assert.Equal(0, Unibiller.GetCurrencyBalance("coins"));
        play.Tap("slicebtngreen.png");
        Assert.Equal(50, Unibiller.GetCurrencyBalance("coins"));
        Assert.Contains("\"cg\":true", PlayerPrefs.GetString("profile"));
        main.gameObject.SendMessage("OnApplicationPause", true);
        // A second long absence after cg is set brings no second gift.
        main.Profile.Dictionary["tab"] = SecondsAgo(700000);
        main.gameObject.SendMessage("OnApplicationPause", false);
        play.Tap("slicebtngreen.png");
        CarsTests.Crash(play);
        Assert.Contains("gameover.png", play.Sprites());
        Assert.DoesNotContain("Welcome back! Here are 50 free coins.", play.Labels());
    }

    [Fact]
    public void ATimerStartedAgainWhileRunningKeepsItsPace()
    {
        var play = new Play(DriveTests.Quiet);
        var timer = new TimeTrigger();
        int fired = 0;
        timer.OnEvent += () => fired++;
        // Restarted after 1 s, the 2 s repeating timer counts from the restart: nothing by 2.5 s,
        // one event by 3.5 s, so the first start's 2 s mark is dropped.
        timer.Start(2, true);
        play.Wait(1f);
        timer.Start(2, true);
        play.Wait(1.5f);
        Assert.Equal(0, fired);
        play.Wait(1f);
        Assert.Equal(1, fired);
    }
}
