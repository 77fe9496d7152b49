/*
 * Crashes runs with the DriveTests helpers and checks the game over popup, the bests and coins
 * kept in the profile, sharing, and that nothing from one run carries into the next. play.Start
 * restarts the game in the same data folder, so values read after it come from what the earlier
 * runs saved.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameOverTests
{
    /// <summary>
    /// Reads a saved profile value, or 0 when the key is absent.
    /// </summary>
    static int Saved(string key) { return global::Main.Instance.Profile.Dictionary.GetFieldValue(key, 0); }

    [Fact]
    public void ACrashEndsInTheGameOverPopupWithTheScoreAndSavesTheBests()
    {
        var play = new Play(DriveTests.Quiet);
        DriveTests.Right(play);
        play.Wait(1f);
        DriveTests.Crash(play);
        // The popup is not yet up at the crash itself but is after 1.1 s, with the new-best badge
        // and without a replay button.
        Assert.DoesNotContain("gameover.png", play.Sprites());
        play.Wait(1.1f);
        Assert.Contains("gameover.png", play.Sprites());
        Assert.Contains("new.png", play.Sprites());
        Assert.DoesNotContain("btnreplay.png", play.Sprites());
        int score = int.Parse(DriveTests.Score(play));
        Assert.True(score > 0);
        Assert.Contains(score + "m", play.Labels());
        // After a restart, the first run's score is stored under both bd and td.
        play.Start();
        Assert.Equal(score, Saved("bd"));
        Assert.Equal(score, Saved("td"));
    }

    [Fact]
    public void ARunsCoinsGoToTheBankAndALowerRunKeepsTheBestsButAddsToTheTotal()
    {
        var play = new Play(() => DriveTests.CoinsEvery(0.5f));
        DriveTests.Right(play);
        DriveTests.Steer(play, DriveTests.NextCoins(play).x);
        play.Wait(3f);
        DriveTests.Crash(play);
        play.Wait(1.1f);
        int score1 = int.Parse(DriveTests.Score(play)), coins1 = int.Parse(DriveTests.Coins(play));
        Assert.True(coins1 > 0);
        // The run's coins go to the currency balance and to bc alike.
        Assert.Equal(coins1, (int)Unibiller.GetCurrencyBalance("coins"));
        Assert.Equal(coins1, Saved("bc"));

        // Traffic-only delays are set again before the next run, so the second run earns no coins.
        DriveTests.Quiet();
        play.Tap("slicebtngreen.png");
        DriveTests.Right(play);
        DriveTests.Crash(play);
        play.Wait(1.1f);
        int score2 = int.Parse(DriveTests.Score(play));
        // Crashing at once gives a shorter run: the popup shows the first run's best, no new
        // badge, and after a restart td holds the sum of both scores while bd and bc stay put.
        Assert.InRange(score2, 1, score1 - 1);
        Assert.Contains(score1 + "m", play.Labels());
        Assert.DoesNotContain("new.png", play.Sprites());
        play.Start();
        Assert.Equal(score1, Saved("bd"));
        Assert.Equal(score1 + score2, Saved("td"));
        Assert.Equal(coins1, Saved("bc"));
        Assert.Equal(coins1, (int)Unibiller.GetCurrencyBalance("coins"));
    }

    [Fact]
    public void ShareSendsTheScoreAndTheGameLink()
    {
        var play = new Play(DriveTests.Quiet);
        DriveTests.Right(play);
        DriveTests.Crash(play);
        play.Wait(1.1f);
        play.Tap("btnshare.png");
        // The share text is written to the console, which Play captures in Output.
        Assert.Contains("share: I just drove " + DriveTests.Score(play) + "m! Can you beat my score? https://example.com/get", play.Output.ToString());
    }

    [Fact]
    public void ARunThatCrashesBeforeItsFirstCoinsLeavesNoCoinTimerToTheNext()
    {
        var play = new Play(() => DriveTests.CoinsEvery(6f));
        DriveTests.Right(play);
        DriveTests.Crash(play);
        play.Wait(1.1f);
        play.Tap("slicebtngreen.png");
        DriveTests.Right(play);
        // Coins are due every 6 s and the first run crashes before that; for five seconds of the
        // second run no coin may be drawn.
        for (int i = 0; i < 50; i++)
        {
            play.Wait(0.1f);
            Assert.Empty(DriveTests.Seen(play, e => e == "coin.png"));
        }
    }
}
