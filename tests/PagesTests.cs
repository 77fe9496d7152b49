/*
 * Checks page changes through Main: the language page, the game page rebuilt after a language
 * change, one button per language, Russian text sizes, and the credits page. Pages are opened with
 * GoToPage or by adding their component directly. Several tests end by tapping the road to show
 * that the game page in place still starts a run.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PagesTests
{
    [Fact]
    public void LanguagePageSwitchesTheLanguageAndBackShowsOptionsOverTheRebuiltRoad()
    {
        var play = new Play();
        var main = global::Main.Instance;
        var oldroad = main.Gamepage;
        main.GoToPage(EntityFactory.CreatePage(main.gameObject, "LanguagePage"));
        play.Wait(0.1f);
        play.TapLabel("FRANÇAIS");
        Assert.Equal(LanguageCode.FR, Language.CurrentLanguage());
        // Closing the language page after a switch returns to options over a new game page, with
        // the language list gone.
        play.Tap("btnclose.png");
        play.Wait(0.6f);
        Assert.NotEqual(oldroad, main.Gamepage);
        Assert.Contains("Options", play.Labels());
        Assert.Contains("roadtile", play.Sprites());
        Assert.DoesNotContain("FRANÇAIS", play.Labels());
        play.Tap("btnclose.png");
        // Closing options and tapping the road starts a run whose score rises, and no exception
        // may appear in the captured output.
        play.Tap(30, 60);
        play.Wait(1f);
        Assert.True(int.Parse(Play.Field<FDFontLabel>(play.Page, "labelscore").text) > 0);
        Assert.DoesNotContain("Exception", play.Output.ToString());
    }

    [Fact]
    public void ChangingTheLanguageOnTheGamePageShowsTheNewGamePage()
    {
        var play = new Play();
        var main = global::Main.Instance;
        Language.SwitchLanguage("FR");
        // LanguageChanged on the game page makes the new game page current, with a single road
        // tile drawn.
        main.LanguageChanged();
        play.Wait(0.1f);
        Assert.Same(main.Gamepage, Play.Field<GameObject>(main, "currentPage"));
        Assert.Single(play.Sprites(), "roadtile");
        play.Tap(30, 60);
        play.Wait(1f);
        Assert.True(int.Parse(Play.Field<FDFontLabel>(play.Page, "labelscore").text) > 0);
    }

    [Fact]
    public void ElevenLanguagesEachGetTheirOwnButton()
    {
        string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages");
        // Only language files missing from the output folder are created, empty, and finally
        // deletes just those, so files already there stay.
        var added = Enum.GetNames(typeof(LanguageCode)).Select(c => Path.Combine(folder, c + ".txt")).Where(f => !File.Exists(f)).ToList();
        try
        {
            foreach (var f in added) File.WriteAllText(f, "");
            var play = new Play();
            var page = EntityFactory.CreatePage(global::Main.Instance.gameObject, "LanguagePage");
            global::Main.Instance.GoToPage(page);
            play.Wait(0.1f);
            var c = page.GetSpriteContainer();
            var spots = Enumerable.Range(0, c.GetChildCount()).Select(i => c.GetChildAt(i)).OfType<StdButton>().Select(b => b.x + "," + b.y);
            // Twelve StdButtons at twelve distinct positions: none lands on top of another.
            Assert.Equal(12, spots.Distinct().Count());
        }
        finally
        {
            foreach (var f in added) File.Delete(f);
        }
    }

    // A label's drawn height: its font size, for one line.
    static float Height(Play play, string text)
    {
        // Takes the last-drawn visible label with that text.
        var rect = play.Nodes().Select(n => n.node).OfType<FLabel>().Last(l => l.text == text).textRect;
        return rect.yMax - rect.yMin;
    }

    [Fact]
    public void RussianTextIsAFifthSmallerOnTheCreditsTheGameOverAndTheMessageBox()
    {
        var play = new Play(() => Language.SwitchLanguage("RU"));
        var credits = global::Main.Instance.gameObject.CreateChild("CreditsPage").AddComponent<CreditsPage>();
        credits.Show(new Vector2(100, 200));
        play.Wait(0.6f);
        // With Russian on, the credits title is 32 high and its smaller texts 16; the game over
        // labels and the offline message box are 6.4.
        Assert.Equal(32f, Height(play, "Credits"), 3);
        Assert.Equal(16f, Height(play, "©2014 LordeNex + Telleza"), 3);
        Assert.Equal(16f, Height(play, "Music"), 3);
        play.Tap("btnclose.png");
        CarsTests.Crash(play);
        Assert.Equal(6.4f, Height(play, "SCORE"), 3);
        Assert.Equal(6.4f, Height(play, "BEST"), 3);
        // With no network reachable, the request shows the connection error box.
        Application.internetReachability = NetworkReachability.NotReachable;
        global::Main.Instance.SendJsonRequest("getmessages", "{}", (s, response, dico) => { });
        play.Wait(0.5f);
        Assert.Equal(6.4f, Height(play, "Could not connect..."), 3);
    }

    [Fact]
    public void CreditsShowTheirTextsOpenTheStudioSitesAndClose()
    {
        var play = new Play();
        var credits = global::Main.Instance.gameObject.CreateChild("CreditsPage").AddComponent<CreditsPage>();
        credits.Show(new Vector2(100, 200));
        play.Wait(0.6f);
        var labels = play.Labels();
        Assert.Contains("Credits", labels);
        Assert.Contains(labels, l => l.Contains("Kevin MacLeod"));
        Assert.Contains(labels, l => l.StartsWith("©2014"));
        // Taps each grey button; duplicate OpenURL lines are folded together, and exactly two
        // distinct sites must remain.
        foreach (var studio in play.Nodes().Where(n => n.node is FSprite s && s.element.name == "slicebtngrey.png").ToList())
        {
            play.Tap(studio.x, studio.y);
        }
        var sites = play.Output.ToString().Split('\n').Where(l => l.StartsWith("OpenURL: http://www.")).Distinct();
        Assert.Equal(2, sites.Count());
        // After the credits close, a road tap starts a run.
        play.Tap("btnclose.png");
        Assert.DoesNotContain("Credits", play.Labels());
        play.Tap(30, 60);
        Assert.DoesNotContain("tapleft.png", play.Sprites());
    }
}
