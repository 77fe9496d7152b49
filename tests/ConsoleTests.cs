/*
 * Exercises the developer console, opened with the Q key or by touching two screen corners. Its
 * numbered commands run from number keys or a tapped row. Each test checks what a command changed,
 * the overlay's labels and the log file the game writes in Play's data folder. Most tests clear
 * distribution and set console first; the last leaves distribution alone and expects neither
 * console nor log.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ConsoleTests
{
    static void DevBuild() { Data.distribution = false; Data.console = true; }

    /// <summary>
    /// One frame is run right after each press, so two calls press their keys in separate frames.
    /// </summary>
    static void Key(KeyCode key) { Input.PressKey(key); EngineLoop.RunFrame(Play.FrameTime); }

    static string Log(Play play)
    {
        // FileShare.ReadWrite lets the file open while the game still holds it for writing; a
        // narrower share would make the open throw an IOException.
        using var file = new FileStream(Path.Combine(play.DataFolder, "log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        return new StreamReader(file).ReadToEnd();
    }

    [Fact]
    public void QOpensTheConsoleAndKeyFourRefillsTheLives()
    {
        using var web = new LocalWeb();
        var play = new Play(before: DevBuild);
        Key(KeyCode.Q);
        Assert.Contains("4  Refill", play.Labels());
        Key(KeyCode.Alpha4);
        // Refill is expected to set the lives to 20 and save them into the profile at once.
        Assert.Equal(20, global::Main.Instance.Profile.Life);
        Assert.Contains("\"life\":20", PlayerPrefs.GetString("profile"));
        Assert.DoesNotContain("4  Refill", play.Labels());
        Assert.Contains("AddCommand Refill", Log(play));
    }

    [Fact]
    public void KeyThreeReloadsTheSettingsIntoAFreshGamePageThatReplacesTheOldOne()
    {
        using var web = new LocalWeb();
        var play = new Play(before: () => { DevBuild(); PlayerPrefs.SetInt("energytimer", 5); PlayerPrefs.SetString("profile", "{\"life\":10}"); });
        var first = global::Main.Instance.Gamepage;
        Key(KeyCode.Q);
        Key(KeyCode.Alpha3);
        Assert.True(LocalWeb.Until(play, () => Play.Field<GameObject>(global::Main.Instance, "currentPage") != first));
        Assert.Same(global::Main.Instance.Gamepage, Play.Field<GameObject>(global::Main.Instance, "currentPage"));
        // Only the new page's timer adds lives: one in five and a half seconds.
        int lives = global::Main.Instance.Profile.Life;
        play.Wait(5.5f);
        // If the replaced page's timer still ran alongside the new one, 5.5 seconds would add two
        // lives instead of one.
        Assert.Equal(lives + 1, global::Main.Instance.Profile.Life);
    }

    [Fact]
    public void KeyThreeAtGameOverLeavesNoOverlayAndATapStartsTheNewPage()
    {
        using var web = new LocalWeb();
        var play = new Play(before: () => { DriveTests.Quiet(); DevBuild(); });
        DriveTests.Right(play);
        DriveTests.Crash(play);
        play.Wait(1.1f);
        var first = global::Main.Instance.Gamepage;
        Key(KeyCode.Q);
        Key(KeyCode.Alpha3);
        Assert.True(LocalWeb.Until(play, () => Play.Field<GameObject>(global::Main.Instance, "currentPage") != first));
        play.Wait(0.5f);
        // No bgblack.png may remain from the old page's game-over popup.
        Assert.DoesNotContain("bgblack.png", play.Sprites());
        DriveTests.Left(play);
        play.Wait(1f);
        // A nonzero score after the left tap shows that the tap started a run on the new page.
        Assert.NotEqual("0", DriveTests.Score(play));
    }

    [Fact]
    public void BothCornersTouchedOpenTheConsoleAndATouchedRowRunsItsCommand()
    {
        using var web = new LocalWeb();
        var play = new Play(before: DevBuild);
        Futile.touchManager.Tap(10, 10);
        Futile.touchManager.Tap(120, 220);
        play.Wait(0.1f);
        Assert.Contains("7  Get Coins", play.Labels());
        // Console rows are 20 units tall, so y = height − 7 × 20 + 10 aims 10 units into the
        // seventh row, the Get Coins one.
        play.Tap(50, Futile.screen.height - 7 * 20 + 10);
        Assert.Equal(5000, Unibiller.GetCurrencyBalance("coins"));
        Assert.DoesNotContain("7  Get Coins", play.Labels());
    }

    [Fact]
    public void KeyOneShowsTheLastTenLogLinesOldestFirstAndKeyTwoMailsTheLog()
    {
        using var web = new LocalWeb();
        var play = new Play(before: DevBuild);
        for (int i = 1; i <= 12; i++) ConsoleLog.Log("line-" + i.ToString("00"));
        Key(KeyCode.Q);
        Key(KeyCode.Alpha1);
        var labels = play.Labels();
        Assert.DoesNotContain("line-03", labels);
        // Line-03 is gone while line-04 comes no later than line-12, so the newest lines are
        // shown, oldest first.
        Assert.InRange(labels.IndexOf("line-04"), 0, labels.IndexOf("line-12"));
        Key(KeyCode.Q);
        Key(KeyCode.Alpha2);
        Assert.DoesNotContain("line-12", play.Labels());
        Assert.Matches("OpenURL: mailto:.*line-12", play.Output.ToString());
        Assert.DoesNotContain("line-12", Log(play));
    }

    [Fact]
    public void AnExceptionShowsInTheOverlayUntilClosed()
    {
        using var web = new LocalWeb();
        var play = new Play(before: DevBuild);
        // Faulty throws once, in its first Update, so the overlay should show that exception's
        // type and message.
        new GameObject("faulty").AddComponent<Faulty>();
        play.Wait(0.1f);
        Assert.Contains("InvalidOperationException: wheel came off", play.Labels());
        play.TapLabel("CLOSE");
        Assert.DoesNotContain("InvalidOperationException: wheel came off", play.Labels());
    }

    [Fact]
    public void ADistributionBuildHasNoConsole()
    {
        using var web = new LocalWeb();
        // Only console is set here; distribution is not cleared, so the build is expected to show
        // no console and write no log.
        var play = new Play(before: () => Data.console = true);
        Key(KeyCode.Q);
        Assert.DoesNotContain(play.Labels(), l => l.EndsWith("Refill"));
        Assert.False(File.Exists(Path.Combine(play.DataFolder, "log")));
    }

    class Faulty : MonoBehaviour
    {
        bool thrown;
        void Update() { if (!thrown) { thrown = true; throw new InvalidOperationException("wheel came off"); } }
    }
}
