/*
 * Drives whole game runs through the Play harness and checks lane changes, coin rows, pausing,
 * background pausing and several engine components used on the road. The static helpers are shared
 * with the other test classes. Quiet and CoinsEvery write spawn delays to PlayerPrefs, either
 * inside a Play's before action or between runs. Car, Steer, NextCoins and Crash read stage
 * positions from Play.Nodes, so they see only visible sprites, in drawing order. Steer, NextCoins
 * and Crash each advance game time themselves, so tests call them one after another and never
 * expect them to return at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DriveTests
{
    // No traffic and no coins unless a test asks for them.
    internal static void Quiet()
    {
        // Both ends of every spawn delay range get 60 s, so no row of traffic and no coin comes
        // within the first minute of a run; CoinsEvery then narrows only the coin range.
        foreach (var key in new[] { "spawndelaymin", "spawndelaymax", "spawncoinsdelaymin", "spawncoinsdelaymax" })
            PlayerPrefs.SetFloat(key, 60f);
    }

    /// <summary>
    /// Keeps traffic off but gives both ends of the coin delay the same value, so coin rows come at
    /// a fixed spacing, for example every 0.5 s with CoinsEvery(0.5f).
    /// </summary>
    internal static void CoinsEvery(float seconds)
    {
        Quiet();
        PlayerPrefs.SetFloat("spawncoinsdelaymin", seconds);
        PlayerPrefs.SetFloat("spawncoinsdelaymax", seconds);
    }

    /// <summary>
    /// Score and coin counts are read as text from the page's private labels by reflection; callers
    /// parse them when they need numbers.
    /// </summary>
    internal static string Score(Play play) { return Play.Field<FLabel>(play.Page, "labelscore").text; }
    internal static string Coins(Play play) { return Play.Field<FLabel>(play.Page, "labelcoins").text; }

    /// <summary>
    /// Lists the visible sprites whose element name passes the filter, with their stage positions
    /// and in drawing order, so First picks the earliest drawn match.
    /// </summary>
    internal static List<(FNode node, float x, float y)> Seen(Play play, Func<string, bool> element)
    {
        return play.Nodes().Where(n => n.node is FSprite s && element(s.element.name)).ToList();
    }

    // The player's car on the road (drawn before the header and any popup).
    internal static (FNode node, float x, float y) Car(Play play) { return Seen(play, e => e == "sedan.png").First(); }

    /// <summary>
    /// A tap at x 30 moves the car one lane left and a tap at x 100 one lane right; Play.Tap then
    /// runs two frames.
    /// </summary>
    internal static void Left(Play play) { play.Tap(30, 60); }
    internal static void Right(Play play) { play.Tap(100, 60); }

    // Lets the car end its move, then taps left or right until it stands in the lane at x.
    internal static void Steer(Play play, float x)
    {
        // The first wait lets any lane change still in motion finish, so the car's x is a lane
        // position before the lane count is taken.
        play.Wait(0.25f);
        // Lanes are 16 apart: from x 64 to a target at 96, (96 - 64) / 16 rounds to 2, so two
        // right taps; a negative count gives left taps instead.
        int lanes = (int)Math.Round((x - Car(play).x) / 16);
        for (int i = 0; i < Math.Abs(lanes); i++) if (lanes < 0) Left(play); else Right(play);
        play.Wait(0.25f);
        // Checked to one decimal after a second wait, so a tap lost at a road edge fails here.
        Assert.Equal(x, Car(play).x, 1);
    }

    // Sends a row of traffic, steers into the lane of one of its cars and runs until it hits.
    internal static void Crash(Play play)
    {
        play.Page.SpawnCarsInLanes();
        // Steers into the lane of the first car sprite drawn from that row.
        Steer(play, Seen(play, e => e.StartsWith("car")).First().x);
        // A crash shows as the time scale dropping below 1; the loop gives it up to 600 frames,
        // ten seconds of game time.
        for (int i = 0; i < 600 && Time.timeScale == 1f; i++) play.Wait(Play.FrameTime);
        Assert.True(Time.timeScale < 1f, "no crash");
    }

    [Fact]
    public void FirstTapStartsTrafficThenTapsChangeLaneAndTheDistanceRises()
    {
        // No before action, so the default spawn delays hold and traffic comes during the run.
        var play = new Play();
        play.Wait(1f);
        Assert.Equal("0", Score(play));
        // The first tap starts the run and takes the tap hint off the screen at once.
        Right(play);
        Assert.DoesNotContain("tapleft.png", play.Sprites());
        play.Wait(0.2f);
        // One right tap from the start lane at 64 lands at 80 within 0.2 s; one left tap brings it
        // back to 64.
        Assert.Equal(80f, Car(play).x, 1);
        Left(play);
        play.Wait(0.2f);
        Assert.Equal(64f, Car(play).x, 1);
        play.Wait(1.6f);
        // About two seconds of driving leave the distance between 25 and 35.
        Assert.InRange(int.Parse(Score(play)), 25, 35);
        Assert.NotEmpty(Seen(play, e => e.StartsWith("car")));
    }

    [Fact]
    public void LaneChangesStopAtTheRoadEdgesAndTheCarEndsStraight()
    {
        var play = new Play(Quiet);
        // From 64, four right taps go to 80, then 96, and stop there at the right edge; six left
        // taps from 96 stop at 32.
        for (int i = 0; i < 4; i++) Right(play);
        play.Wait(0.3f);
        Assert.Equal(96f, Car(play).x, 1);
        // Any tilt the car has during a lane change is gone once it stands in its lane.
        Assert.Equal(0f, Car(play).node.rotation, 1);
        for (int i = 0; i < 6; i++) Left(play);
        play.Wait(0.3f);
        Assert.Equal(32f, Car(play).x, 1);
        Assert.Equal(0f, Car(play).node.rotation, 1);
    }

    // Waits for coins still ahead of the car; gives their lane and how many.
    internal static (float x, int count) NextCoins(Play play)
    {
        // Polls up to 600 frames, ten seconds; only coins above screen y 100 count, so coins at or
        // past the car are ignored.
        for (int i = 0; i < 600; i++)
        {
            var ahead = Seen(play, e => e == "coin.png").Where(n => n.y > 100).ToList();
            // Gives the x of the first drawn coin ahead and how many coins are ahead.
            if (ahead.Count > 0) return (ahead[0].x, ahead.Count);
            play.Wait(Play.FrameTime);
        }
        throw new Exception("no coins came");
    }

    static void WaitForCoins(Play play, int total)
    {
        // The label may count up a little after the car reaches the coins, so it waits up to 120
        // frames, two seconds, for the expected total.
        for (int i = 0; i < 120 && Coins(play) != total.ToString(); i++) play.Wait(Play.FrameTime);
        Assert.Equal(total.ToString(), Coins(play));
    }

    [Fact]
    public void EachFullRowAddsACoinUpToTheMaxAndAMissStartsAgainFromOne()
    {
        // Coin rows every 0.5 s, with coincombomax set to 1 in PlayerPrefs.
        var play = new Play(() => { CoinsEvery(0.5f); PlayerPrefs.SetInt("coincombomax", 1); });
        Right(play);
        int total = 0;
        // The rows taken in full come as 1, 2 and 2 coins, so the label reads 1, then 3, then 5.
        foreach (int count in new[] { 1, 2, 2 })
        {
            var coins = NextCoins(play);
            Assert.Equal(count, coins.count);
            Steer(play, coins.x);
            WaitForCoins(play, total += count);
        }
        // Moves to an edge lane on the other side of 64 from the next row (96 when its coins are
        // left of 64, else 32), so that row is missed.
        Steer(play, NextCoins(play).x < 64 ? 96 : 32);
        play.Wait(1.5f);
        // After the miss the next row is back to one coin and the total stays at 5.
        Assert.Equal(1, NextCoins(play).count);
        Assert.Equal("5", Coins(play));
    }

    [Fact]
    public void ThePauseButtonHoldsTheRoadUntilResumeEasesTimeBackIn()
    {
        var play = new Play(Quiet);
        Right(play);
        // Half a second of driving lets the score move before the pause.
        play.Wait(0.5f);
        play.Tap("btnpause.png");
        Assert.Contains("Pause", play.Labels());
        string score = Score(play);
        // A tap while paused must not move the car: it stays at 80 and the score stays the same
        // for a whole second.
        Right(play);
        play.Wait(1f);
        Assert.Equal(score, Score(play));
        Assert.Equal(80f, Car(play).x, 1);
        play.TapLabel("Resume");
        Assert.DoesNotContain("Pause", play.Labels());
        // One frame after Resume the time scale is still at most 0.5; a second later it is back to
        // 1 and the score moves again.
        play.Wait(Play.FrameTime);
        Assert.InRange(Time.timeScale, 0f, 0.5f);
        play.Wait(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.NotEqual(score, Score(play));
    }

    [Fact]
    public void GoingToTheBackgroundPausesARunButNotTheGameOver()
    {
        var play = new Play(Quiet);
        Right(play);
        // SendMessage calls Main's OnApplicationPause handler with true, the call made when the
        // app goes to the background.
        global::Main.Instance.gameObject.SendMessage("OnApplicationPause", true);
        play.Wait(0.5f);
        Assert.Contains("Pause", play.Labels());
        Assert.Equal(0f, Time.timeScale);
        play.TapLabel("Resume");
        play.Wait(1f);
        Crash(play);
        // The game over popup is up 1.1 s after the crash; a background pause then opens no pause
        // popup over it.
        play.Wait(1.1f);
        global::Main.Instance.gameObject.SendMessage("OnApplicationPause", true);
        play.Wait(0.5f);
        Assert.DoesNotContain("Pause", play.Labels());
        Assert.Contains("gameover.png", play.Sprites());
    }

    // A road object turned off leaves the screen and the touches, and comes back whole when turned on.
    [Fact]
    public void ARoadObjectTurnedOffAndOnAgainIsDrawnAndTouchedAgain()
    {
        var play = new Play(Quiet);
        var sign = play.Page.gameObject.CreateChild("sign");
        sign.transform.position = new Vector3(64, 150, 0);
        var sprite = sign.AddComponent<FSpriteComponent>();
        var touch = sign.AddComponent<ToucheableComponent>();
        touch.touchpriority = 100;
        int touches = 0, disables = 0;
        touch.OnTouch += () => touches++;
        var ondisable = sign.AddComponent<OnDisableComponent>();
        ondisable.OnDisableEvent = () => disables++;
        // A smoke effect made by EntityFactory is added to the parts, so an animated sprite is
        // checked along with the plain one.
        var smoke = EntityFactory.CreateFX(play.Page.gameObject.GetSpriteContainer(), new Vector2(64, 100), 0, "smoke", "cycle").GetComponent<FAnimatedSpriteComponent>();
        play.Wait(0.1f);
        var parts = new Behaviour[] { sprite, touch, ondisable, smoke };
        // Turning the parts off must raise the OnDisable event once, take the sprite out of its
        // container and take both sprites out of the drawn nodes.
        foreach (var part in parts) part.enabled = false;
        Assert.Equal(1, disables);
        Assert.Null(sprite.Container.container);
        Assert.DoesNotContain(play.Nodes(), n => n.node == sprite.Sprite || n.node == smoke.Sprite);
        // Turned on again, both sprites are drawn after a few frames, and a tap at the sign's
        // drawn position reaches its touch handler exactly once.
        foreach (var part in parts) part.enabled = true;
        play.Wait(0.1f);
        Assert.Contains(play.Nodes(), n => n.node == smoke.Sprite);
        var drawn = play.Nodes().Single(n => n.node == sprite.Sprite);
        play.Tap(drawn.x, drawn.y);
        Assert.Equal(1, touches);
    }

    [Fact]
    public void OneContactRaisesEachListenerOnceAndAThrowStartedAgainLandsOnceOnTime()
    {
        var play = new Play(Quiet);
        var hits = new List<string>();
        // Two 4 by 4 boxes at the same point overlap from the start; only a has a Rigidbody2D, and
        // each records whom it met.
        foreach (var name in new[] { "a", "b" })
        {
            var g = new GameObject(name);
            g.transform.position = new Vector3(10, 10, 0);
            g.AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
            if (name == "a") g.AddComponent<Rigidbody2D>();
            g.AddComponent<CollisionComponent>().OnCollisionEnter += other => hits.Add(name + ">" + other.name);
        }
        var ball = new GameObject("ball").AddComponent<ThrowableComponent>();
        int landed = 0;
        ball.OnThrowFinish += () => landed++;
        // Each throw gets 1 as its last argument; the first is started again after half a second.
        ball.Throw(new Vector3(0, 0, 0), new Vector3(0, 100, 0), 10, 1f);
        play.Wait(0.5f);
        // One contact between two objects is reported once to each side, in either order.
        Assert.Equal(new[] { "a>b", "b>a" }, hits.OrderBy(h => h));
        ball.Throw(new Vector3(0, 0, 0), new Vector3(0, 100, 0), 10, 1f);
        // 0.75 s after the restart the ball has not landed, and the first throw's landing never
        // counts; by 1.25 s it has landed once.
        play.Wait(0.75f);
        Assert.Equal(0, landed);
        play.Wait(0.5f);
        Assert.Equal(1, landed);
    }

    [Fact]
    public void AnAnimationRunsOnlyItsOwnEventsFromFrameZeroAndAFolderImageIsNoAnimation()
    {
        var play = new Play(Quiet);
        // An atlas is loaded under Images/sign from a plain 8 by 8 texture; the library's smoke
        // cycle must still have exactly eight frames.
        Futile.atlasManager.LoadAtlasFromTexture("Images/sign", new Texture2D(8, 8, TextureFormat.RGB24, false));
        Assert.Equal(8, new FAnimatedSpriteManager().SpriteLibrary["smoke"].animations["cycle"].frames.Count);
        var smoke = new FAnimatedSpriteInstance("smoke");
        Futile.stage.AddChild(smoke);
        var fired = new List<string>();
        // A one-shot play with an end callback is replaced after 0.1 s by a looping play of the
        // same animation.
        smoke.PlayAnim("cycle", false, () => fired.Add("first end"));
        play.Wait(0.1f);
        smoke.PlayAnim("cycle", true);
        // An event for frame 0 added after the new play starts still fires, and the end callback
        // of the replaced play never does.
        smoke.AnimEvents.Add(new FrameEvent { frame = 0, action = () => fired.Add("frame 0") });
        play.Wait(0.5f);
        Assert.Equal(new[] { "frame 0" }, fired);
    }

    [Fact]
    public void ASpriteTurnsHalfATurnAndItsPulseStopsAtItsOwnSize()
    {
        var play = new Play(Quiet);
        var sign = play.Page.gameObject.CreateChild("sign").AddComponent<FSpriteComponent>();
        // A shadow sprite is set so the scale reset can be checked on it too.
        sign.shadowsprite = new FSprite("Futile_White");
        sign.StartRotateAnim(0);
        play.Wait(0.5f);
        // After half a second the rotation is near 90 degrees.
        Assert.InRange(sign.Sprite.rotation, 80f, 100f);
        sign.StopRotateAnim();
        sign.StartScaleAnim();
        play.Wait(0.5f);
        // The pulse grows the sprite past 1.02 within half a second; stopping it sets sprite and
        // shadow straight back to 1 with no wait.
        Assert.True(sign.Sprite.scale > 1.02f);
        sign.StopScaleAnim();
        Assert.Equal(1f, sign.Sprite.scale);
        Assert.Equal(1f, sign.shadowsprite.scale);
    }

    [Fact]
    public void AShuffleBagKeepsDrawingAfterItemsAreTakenOut()
    {
        // Runs twice: take 0 removes the value 1 directly, take 1 removes whatever the next draw
        // gives.
        for (int take = 0; take < 2; take++)
        {
            var bag = new ShuffleBag<int>();
            bag.Add(1, 3);
            bag.Add(2);
            // Three draws leave the bag part way through its items before anything is removed.
            bag.Next();
            bag.Next();
            bag.Next();
            if (take == 0) bag.Remove(1); else bag.NextAndRemove();
            // After the removal the bag must keep drawing and give only values that were added.
            Assert.Contains(bag.Next(), new[] { 1, 2 });
        }
    }

    class Row : ScrollItem
    {
        /// <summary>
        /// Each row reports a box 100 wide and 100 high starting at its own y.
        /// </summary>
        public override Bounds2D Bounds { get { return new Bounds2D(0, y, 100, y + 100); } }
    }

    /// <summary>
    /// Touches at x 50, inside the list's 100-wide touch region, differing only in y.
    /// </summary>
    static FTouch At(float y) { return new FTouch { position = new Vector2(50, y) }; }

    // A list three rows high seen through a window one row high: a drag moves it from where it stands.
    [Fact]
    public void AListDragStartsFromWhereResetScrollOrScrollToLeftIt()
    {
        var play = new Play(Quiet);
        var list = new FScrollableContainer { TouchRegion = new Bounds2D(0, 0, 100, 100) };
        for (int i = 0; i < 3; i++) list.AddChild(new Row());
        // The private inner container is the part that moves when the list scrolls.
        var inner = Play.Field<FContainer>(list, "incontainer");
        list.HandleSingleTouchBegan(At(10));
        list.HandleSingleTouchMoved(At(60));
        list.HandleSingleTouchEnded(At(60));
        // A drag from y 10 to 60 moves the inner container by 50.
        Assert.Equal(50f, inner.y);
        list.ResetScroll();
        list.HandleSingleTouchBegan(At(10));
        list.HandleSingleTouchMoved(At(30));
        list.HandleSingleTouchEnded(At(30));
        // After ResetScroll a drag of 20 gives 20 and not 70, so the reset put the container back
        // at 0.
        Assert.Equal(20f, inner.y);
        list.ScrollTo(list.Items[2]);
        play.Wait(1f);
        list.HandleSingleTouchBegan(At(50));
        list.HandleSingleTouchMoved(At(30));
        // ScrollTo the third row leaves the container at 200 after a second; a drag from 50 to 30
        // then gives 200 - 20 = 180.
        Assert.Equal(180f, inner.y);
    }
}
