/*
 * Drives the car picker on the game-over popup. Each test crashes a run and steps through the cars
 * with arrow taps. It then checks the shown names and prices, the coin balance, the saved profile,
 * and whether the Play button buys a car or starts a run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CarsTests
{
    // Starts a run with a tap and puts a car from the traffic on the player's car; the game-over
    // popup is up when this returns.
    internal static void Crash(Play play)
    {
        play.Tap(30, 60);
        var car = Play.Field<GameObject>(play.Page, "playercar");
        EntityFactory.CreatePrefab(Play.Field<FContainer>(play.Page, "carscontainer"), "Car01", car.transform.position);
        play.Wait(1.5f);
    }

    /// <summary>
    /// These are fixed screen points of the left arrow, right arrow and Play button on the
    /// game-over popup, in the coordinates Play.Tap takes.
    /// </summary>
    static void Left(Play play) { play.Tap(44, 73.6f); }
    static void Right(Play play) { play.Tap(84, 73.6f); }
    static void PlayButton(Play play) { play.Tap(64, 33.6f); }
    static decimal Bank() { return Unibiller.GetCurrencyBalance("coins"); }

    [Fact]
    public void ArrowChoosesACarPlayBuysItThenStartsARunWithIt()
    {
        var play = new Play(() => Unibiller.CreditBalance("coins", 130));
        Crash(play);
        Assert.Contains("sedan", play.Labels());
        Right(play);
        Assert.Contains("van", play.Labels());
        // The van is the second car, index 1, so 100 × 1² = 100, and buying it from 130 coins
        // leaves 30.
        Assert.Contains("100", play.Labels());
        Assert.Contains("lockicon.png", play.Sprites());
        PlayButton(play);
        Assert.Equal(30, Bank());
        Assert.Contains("\"van\":true", PlayerPrefs.GetString("profile"));
        Assert.DoesNotContain("lockicon.png", play.Sprites());
        PlayButton(play);
        Assert.DoesNotContain("gameover.png", play.Sprites());
        Assert.Contains("tapleft.png", play.Sprites());
        Assert.Contains("van.png", play.Sprites());
    }

    [Fact]
    public void PriceIsPricebaseTimesIndexSquaredAndAShortBankOpensTheStoreBuyingNothing()
    {
        var play = new Play(() => { PlayerPrefs.SetInt("pricebase", 50); Unibiller.CreditBalance("coins", 449); });
        Crash(play);
        Right(play); Right(play); Right(play);
        Assert.Contains("taxi", play.Labels());
        // The taxi, three steps right, has index 3: 50 × 3² = 450, one coin more than the 449
        // held, so Play opens the store instead of buying.
        Assert.Contains("450", play.Labels());
        PlayButton(play);
        play.Wait(0.6f);
        Assert.Contains("100000", play.Labels());
        Assert.Equal(449, Bank());
        Assert.DoesNotContain("\"taxi\"", PlayerPrefs.GetString("profile"));
        play.Tap("btnclose.png");
        Left(play);
        Assert.Contains("200", play.Labels());
        // The pickup at index 2 costs 50 × 2² = 200, leaving 249; this first press only buys it,
        // so the game-over popup stays.
        PlayButton(play);
        Assert.Equal(249, Bank());
        Assert.Contains("\"pickup\":true", PlayerPrefs.GetString("profile"));
        Assert.Contains("gameover.png", play.Sprites());
    }

    [Fact]
    public void ArrowsStopAtTheFirstAndTheLastCar()
    {
        var play = new Play();
        Crash(play);
        Left(play);
        Assert.Contains("sedan", play.Labels());
        for (int i = 0; i < 16; i++) Right(play);
        // Sixteen taps run past the last car, whose price 19600 = 100 × 14² puts it at index 14,
        // so the picker must stay there.
        Assert.Contains("general", play.Labels());
        Assert.Contains("19600", play.Labels());
    }
}
