/*
 * Exercises the lives, coins, store and purchase popups after a crash. Each test builds a Play
 * seeded with a coin balance and an optional saved profile, crashes through CarsTests.Crash, then
 * taps buttons by sprite name and checks labels, sprites, the coin balance and the saved profile.
 * Test hooks on Advertisement and Unibiller set video and payment outcomes, and a message to Main
 * fakes a failed biller start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    static decimal Bank() { return Unibiller.GetCurrencyBalance("coins"); }

    /// <summary>
    /// Credits and profile are set in the before hook, so they exist before the game starts.
    /// </summary>
    static Play CrashWith(int coins, string profile = null)
    {
        var play = new Play(() =>
        {
            Unibiller.CreditBalance("coins", coins);
            if (profile != null) PlayerPrefs.SetString("profile", profile);
        });
        CarsTests.Crash(play);
        return play;
    }

    // Taps and lets the popup that opens finish its entrance.
    static void Open(Play play, string button) { play.Tap(button); play.Wait(0.6f); }

    [Fact]
    public void RefillWithCoinsFillsTheLivesAndLetsThePlayerDriveAgain()
    {
        // With 500 coins, the refill takes all of them: the balance ends at 0 and the saved life
        // count at 20.
        var play = CrashWith(500, "{\"life\":1}");
        Open(play, "slicebtngreen.png");
        Assert.Contains("500", play.Labels());
        play.Tap("slicebtnorange.png");
        Assert.Equal(0, Bank());
        Assert.Contains("\"life\":20", PlayerPrefs.GetString("profile"));
        Assert.DoesNotContain("No more Lives left?", play.Labels());
        Assert.Contains("20", play.Labels());
        // Once the popup is gone, the green button starts a drive and the tutorial sprite appears.
        play.Tap("slicebtngreen.png");
        Assert.Contains("tapleft.png", play.Sprites());
    }

    [Fact]
    public void RefillAndUnlimitedWithoutEnoughCoinsOpenTheStoreAndTakeNothing()
    {
        // 499 coins is one short of the 500 refill cost shown by the first test.
        var play = CrashWith(499);
        Open(play, "btnaddred.png");
        Open(play, "slicebtnorange.png");
        // This label's presence is used as the sign that the store popup is open.
        Assert.Contains("100000", play.Labels());
        play.Tap("btnclose.png");
        Assert.DoesNotContain("100000", play.Labels());
        Open(play, "slicebtnred.png");
        Assert.Contains("100000", play.Labels());
        Assert.Equal(499, Bank());
        // 19 is the default 20 minus the life taken at start, so neither attempt changed the
        // lives.
        Assert.Equal(19, global::Main.Instance.Profile.Life);
        Assert.DoesNotContain("\"ul\"", PlayerPrefs.GetString("profile"));
    }

    [Fact]
    public void UnlimitedWithEnoughCoinsIsSavedAndHidesTheLives()
    {
        // 10000 coins are spent entirely on unlimited lives, leaving 0.
        var play = CrashWith(10000);
        Open(play, "btnaddred.png");
        play.Tap("slicebtnred.png");
        Assert.Equal(0, Bank());
        Assert.Contains("\"ul\":true", PlayerPrefs.GetString("profile"));
        Assert.DoesNotContain("No more Lives left?", play.Labels());
        Assert.DoesNotContain("heart.png", play.Sprites());
    }

    [Fact]
    public void FreeVideosAnswerThatNoOfferIsAvailable()
    {
        var play = CrashWith(0);
        Open(play, "btnaddred.png");
        play.Tap("slicebtnblue2.png");
        Assert.Contains("No offers available for the moment, try again later", play.Labels());
        play.Tap("slicebtngreen.png");
        play.Tap("btnclose.png");
        // The message is absent after reopening, so the second tap must raise it afresh.
        Open(play, "slicebtnyellow.png");
        Assert.DoesNotContain("No offers available for the moment, try again later", play.Labels());
        play.Tap("slicebtnblue2.png");
        Assert.Contains("No offers available for the moment, try again later", play.Labels());
        Assert.Equal(0, Bank());
        Assert.Equal(19, global::Main.Instance.Profile.Life);
    }

    [Fact]
    public void ASkippedVideoRewardsNothingAndTheMusicPlaysAgain()
    {
        var play = CrashWith(0);
        var music = global::Main.Instance.gameObject.GetComponent<AudioSource>();
        // Every video now ends as skipped, so no reward should follow.
        UnityEngine.Advertisements.Advertisement.SetVideoResultForTest(UnityEngine.Advertisements.ShowResult.Skipped);
        play.Wait(1f);
        Open(play, "btnaddred.png");
        play.Tap("slicebtnblue2.png");
        // Music plays again after the skipped video, and the life count stays at 19.
        Assert.True(music.isPlaying);
        Assert.Equal(19, global::Main.Instance.Profile.Life);
        play.Tap("btnclose.png");
        Open(play, "slicebtnyellow.png");
        play.Tap("slicebtnblue2.png");
        Assert.True(music.isPlaying);
        Assert.Equal(0, Bank());
    }

    [Fact]
    public void AnUnpaidPurchaseOffersARetryThatBuysTheCoinsOncePaid()
    {
        var play = CrashWith(0);
        Open(play, "slicebtnyellow.png");
        // Taps a screen point rather than a sprite name, then waits for the failure popup to
        // finish its entrance.
        play.Tap(64, 143.6f);
        play.Wait(0.6f);
        Assert.Contains("Purchase Failed, Try again?", play.Labels());
        Assert.Contains("Cancel", play.Labels());
        // Retrying while payment still fails shows the same popup and adds no coins.
        Open(play, "slicebtngreen.png");
        Assert.Contains("Purchase Failed, Try again?", play.Labels());
        Assert.Equal(0, Bank());
        // From here purchases succeed, so the next retry credits 1000 coins, saves "noa" as true
        // and turns interstitial ads off.
        Unibiller.SetPurchasesPaidForTest(true);
        play.Tap("slicebtngreen.png");
        Assert.DoesNotContain("Purchase Failed, Try again?", play.Labels());
        Assert.Equal(1000, Bank());
        Assert.Contains("\"noa\":true", PlayerPrefs.GetString("profile"));
        Assert.False(Data.interstitialads);
    }

    [Fact]
    public void NoConnectionButtonInitialisesTheBillerAgainAndShowsThePacks()
    {
        var play = CrashWith(0);
        // Tells Main that the biller failed critically, so the store shows "NO CONNECTION" instead
        // of prices.
        global::Main.Instance.gameObject.SendMessage("onBillerReady", UnibillState.CRITICAL_ERROR);
        Open(play, "slicebtnyellow.png");
        Assert.Contains("NO CONNECTION", play.Labels());
        Assert.DoesNotContain("X,XX$", play.Labels());
        // The orange button starts the biller again; the "X,XX$" price labels then appear and IAP
        // is no longer disabled.
        play.Tap("slicebtnorange.png");
        Assert.DoesNotContain("NO CONNECTION", play.Labels());
        Assert.Contains("X,XX$", play.Labels());
        Assert.False(IAP.Instance.Disabled);
    }
}
