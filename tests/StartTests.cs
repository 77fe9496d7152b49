/*
 * Starts a game with default settings and checks the road screen's sprites and that one life is
 * taken from maxlives.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheRoadWithLogoTutorialAndHeaderAndTakesALife()
    {
        var play = new Play();
        Assert.Contains("logo.png", play.Sprites());
        Assert.Contains("tapleft.png", play.Sprites());
        Assert.Contains("btnpause.png", play.Sprites());
        Assert.Equal(UnityEngine.PlayerPrefs.GetInt("maxlives", 20) - 1, global::Main.Instance.Profile.Life);
    }
}
