/*
 * Checks how the profile is saved and loaded across starts in the same data folder: a save on
 * background pause, a broken or empty prefs value falling back to defaults or to the profile file,
 * and null fields. Each test holds a LocalWeb for its whole length.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ProfileTests
{
    static Profile Profile { get { return global::Main.Instance.Profile; } }

    [Fact]
    public void ProfileSavedInTheBackgroundIsLoadedOnTheNextStart()
    {
        using var web = new LocalWeb();
        var play = new Play();
        // The background pause saves the value the first start left; the restart reads it and ends
        // one lower.
        Assert.Equal(19, Profile.Life);
        global::Main.Instance.gameObject.SendMessage("OnApplicationPause", true);
        play.Start();
        Assert.Equal(18, Profile.Life);
    }

    [Fact]
    public void BrokenProfileGivesTheDefaultAndTheProfileFileIsReadWhenPrefsHaveNone()
    {
        using var web = new LocalWeb();
        // Truncated JSON gives the default life of 19 and the user localuser.
        var play = new Play(before: () => PlayerPrefs.SetString("profile", "{\"life\":5,\"user\":"));
        Assert.Equal(19, Profile.Life);
        Assert.Equal("localuser", Profile.Username);
        play.Start(before: () =>
        {
            // With the prefs value empty, the start reads the profile file in the data folder:
            // life 5 comes back as 4, with the file's user name.
            PlayerPrefs.SetString("profile", "");
            File.WriteAllText(Path.Combine(play.DataFolder, "profile"), "{\"life\":5,\"user\":\"ann\"}\n");
        });
        Assert.Equal(4, Profile.Life);
        Assert.Equal("ann", Profile.Username);
    }

    [Fact]
    public void NullFieldsInTheProfileReadAsDefaultsAndTheRaceStillStarts()
    {
        using var web = new LocalWeb();
        var play = new Play(before: () => PlayerPrefs.SetString("profile", "{\"life\":null,\"tab\":null}"));
        // Null fields read as defaults: life is 0, yet the car is still drawn and tab dumps as
        // empty.
        Assert.Equal(0, Profile.Life);
        Assert.Contains("sedan.png", play.Sprites());
        Assert.Contains("{tab=}", Profile.Dictionary.Dump());
    }
}
