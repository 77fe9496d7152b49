/*
 * Builds and runs the game-over popup: a Futile sprite panel with score, best score, coins, a car
 * picker and buttons for play, store, lives, sharing, replays and settings. Awake creates every
 * sprite and button once and starts a repeating lives timer that adds a life each energytimer
 * seconds, up to maxlives. Going to the background saves the timer state to the profile, and
 * coming back credits the lives earned while away. Show fills the score labels, calls Refresh,
 * puts the container on the stage, plays the pop animation, claims touches and may start an
 * interstitial ad. Refresh re-reads the profile, coin balance and PlayerPrefs to redraw the labels
 * and the play button, and Close takes the popup off the stage again.
 */
using System;
using System.Linq;
using UnityEngine;
using ChartboostSDK;

/// <summary>
/// Registered as a single-touch target only between Show and Close. While registered it claims
/// every touch that begins, and its priority comes from the depth of container.
/// </summary>
public class GameOverPopup : MonoBehaviour, FSingleTouchableInterface, FCapturedTouchableInterface {


    protected GameObject popup;
    protected GameObject btnplay;
    protected GameObject btnstore;
    protected GameObject btnreplay;
    protected GameObject btnshare;
    protected GameObject btnaddlives;
    protected GameObject btnaddcoins;
    protected GameObject leftarrow;
    protected GameObject rightarrow;
    protected GameObject btngiftiz;
    protected FContainer popupcontainer;
    /// <summary>
    /// Root node holding the grey overlay and popupcontainer. Show adds it to Futile.stage and
    /// Close removes it.
    /// </summary>
    protected FContainer container = new FContainer();
    protected FSliceSprite background;
    protected FSprite greyoverlay;
    protected FSprite gameover;
    protected FDFontLabel labeltitle;
    protected FDFontLabel labelscore;
    protected FDFontLabel labelcoins;
    protected FDFontLabel labelbestcoins;
    protected FDFontLabel labelbestscore;
    protected FDFontLabel labelbank;
    protected FDFontLabel labelcarprice;
    protected FDFontLabel selectedcarname;
    protected FSprite newbest;
    protected FSprite selectedcarsprite;
    protected FSprite lifeicon;
    protected FSprite hearticon;
    protected FSprite playicon;
    /// <summary>
    /// The heart and play icons. Refresh puts this set or buyicons, never both, on the play button.
    /// </summary>
    protected FContainer playicons = new FContainer();
    /// <summary>
    /// Lock icon, car price and coin icon, shown on the play button while the selected car is still
    /// locked.
    /// </summary>
    protected FContainer buyicons = new FContainer();
    protected FDFontLabel labellives;
    /// <summary>
    /// Heart, life count and countdown label, hidden as one group when the profile has the "ul"
    /// key.
    /// </summary>
    protected FContainer lifeicons = new FContainer();
    protected FDFontLabel labeltimer;
    protected GamePage gamepage;
    /// <summary>
    /// Repeating countdown. Each OnEvent adds one life and restarts the countdown with the current
    /// energytimer.
    /// </summary>
    protected TimeTrigger livestimer = new TimeTrigger();
    /// <summary>
    /// Set once a Chartboost interstitial has been requested for caching. Show clears it when the
    /// next ad slot opens, so caching happens at most once per slot.
    /// </summary>
    protected bool iadcached = false;
    /// <summary>
    /// Time of the last ad slot. It starts at creation, so a Show within 120 seconds of that only
    /// caches an ad.
    /// </summary>
    protected DateTime adtime = DateTime.Now;
    /// <summary>
    /// Seconds per life. Awake, the timer event and the foreground handler overwrite it from
    /// PlayerPrefs.
    /// </summary>
    protected int energytimer = 120; //Seconds
    protected int maxlives = 20;
    /// <summary>
    /// Car price is pricebase times the car index squared, so the price is re-read from PlayerPrefs
    /// wherever a price is computed.
    /// </summary>
    protected int pricebase = 100;
    public Action OnClose;
    /// <summary>
    /// Called by OnBtnPlay after Close when the player can play the selected car.
    /// </summary>
    public Action OnRetry;
	/// <summary>
	/// Set by the foreground handler and consumed (reset) by the next Show, which offers the gift
	/// message.
	/// </summary>
	public bool coingift = false;

    public GameObject Btnreplay { get { return btnreplay; } }

    public void Awake()
    {
        // Cached because the selected car index and the parallel car id and name arrays are read
        // from this page throughout.
        gamepage = Main.Instance.Gamepage.GetComponent<GamePage>();

        // Buttons are created as children of this object. Sprites go into its sprite container.
        popup = EntityFactory.CreateSpriteContainerGameObject(gameObject, "GameOverPopup");
        popupcontainer = popup.GetSpriteContainer();
        popup.transform.position = new Vector2(Futile.screen.halfWidth, Futile.screen.halfHeight);

        //Background opaque layer
        greyoverlay = new FSprite("bgblack.png");
        // Anchored at its bottom-left corner and placed 25 units outside the screen on each side,
        // with 50 added to each size, so the half-transparent layer covers the whole screen behind
        // the panel.
        greyoverlay.anchorX = 0.0f;
        greyoverlay.anchorY = 0.0f;
        greyoverlay.x = -25.0f;
        greyoverlay.y = -25.0f;
        greyoverlay.width = Futile.screen.width + 50.0f;
        greyoverlay.height = Futile.screen.height + 50.0f;
        greyoverlay.alpha = 0.5f;
        container.AddChild(greyoverlay);
        container.AddChild(popupcontainer);


        //Gameover title
        gameover = new FSprite("gameover.png");
        // Layout coordinates from here on are relative to the centre of popupcontainer, which is
        // set to the screen centre below.
        gameover.SetPosition(0.0f, 55.0f);
        popupcontainer.AddChild(gameover);
        gameover.isVisible = false;

        //Background
        background = new StdSlice("slicebtnnocolor.png", 70.0f, 50.0f, 8.0f);
        background.SetPosition(0.0f, 10.0f);
        popupcontainer.AddChild(background);

        //Score label
        FDFontLabel labelscoretitle = new FDFontLabel(Main.Instance.MainFont, "SCORE", 8 * Main.Instance.FontScale);
        labelscoretitle.color = Color.white;
        labelscoretitle.alignment = FLabelAlignment.Left;
        labelscoretitle.SetPosition(-30.0f, 28.0f);
        popupcontainer.AddChild(labelscoretitle);

        labelscore = new FDFontLabel(Main.Instance.MainFont, "0", 8 * Main.Instance.FontScale);
        labelscore.alignment = FLabelAlignment.Left;
        labelscore.color = Color.white;
        labelscore.SetPosition(-30.0f, 20.0f);
        popupcontainer.AddChild(labelscore);

        labelcoins = new FDFontLabel(Main.Instance.MainFont, "0", 8 * Main.Instance.FontScale);
        labelcoins.color = Color.white;
        labelcoins.alignment = FLabelAlignment.Right;
        labelcoins.SetPosition(20.0f, 20.0f);
        popupcontainer.AddChild(labelcoins);

        FSprite coinicon = new FSprite("coin-icon.png");
        coinicon.anchorX = 0.0f;
        coinicon.SetPosition(21.0f, 20.0f);
        popupcontainer.AddChild(coinicon);

        labelbestcoins = new FDFontLabel(Main.Instance.MainFont, "0", 8 * Main.Instance.FontScale);
        labelbestcoins.color = Color.white;
        labelbestcoins.alignment = FLabelAlignment.Right;
        labelbestcoins.SetPosition(20.0f, -5.0f);
        popupcontainer.AddChild(labelbestcoins);

        FSprite coiniconbest = new FSprite("coin-icon.png");
        coiniconbest.anchorX = 0.0f;
        coiniconbest.SetPosition(21.0f, -5.0f);
        popupcontainer.AddChild(coiniconbest);

        //Best Score label
        FDFontLabel labelbesttitle = new FDFontLabel(Main.Instance.MainFont, "BEST", 8 * Main.Instance.FontScale);
        labelbesttitle.alignment = FLabelAlignment.Left;
        labelbesttitle.color = Color.white;
        labelbesttitle.SetPosition(-30.0f, 5.0f);
        popupcontainer.AddChild(labelbesttitle);

        labelbestscore = new FDFontLabel(Main.Instance.MainFont, "0", 8 * Main.Instance.FontScale);
        labelbestscore.alignment = FLabelAlignment.Left;
        labelbestscore.color = Color.white;
        labelbestscore.SetPosition(-30.0f, -5.0f);
        popupcontainer.AddChild(labelbestscore);

        //Is this a new score
        newbest = new FSprite("new.png");
        newbest.SetPosition(0.0f, 5.0f);
        popupcontainer.AddChild(newbest);
        newbest.isVisible = false;

        //Selected car image
        selectedcarsprite = new FSprite(gamepage.Playercars[gamepage.Selectedcar] + ".png");
        selectedcarsprite.SetPosition(0.0f, -40.0f);
        popupcontainer.AddChild(selectedcarsprite);

        //Selected car name
        selectedcarname = new FDFontLabel(Main.Instance.MainFont, gamepage.Playercarnames[gamepage.Selectedcar], 8);
        selectedcarname.SetPosition(0.0f, -60.0f);
        popupcontainer.AddChild(selectedcarname);

        //Carselection
        leftarrow = EntityFactory.CreateButtonGameObject(popup, new Vector2(-20.0f, -40.0f), OnLeftArrow, string.Empty, "btnleftarrow.png", "btnleftarrow.png", Main.Instance.MainFont, ColorTools.ColorFromHexa(0x6aaa21), Color.white, 10, false, 250, 100);
        rightarrow = EntityFactory.CreateButtonGameObject(popup, new Vector2(20.0f, -40.0f), OnRightArrow, string.Empty, "btnleftarrow.png", "btnleftarrow.png", Main.Instance.MainFont, ColorTools.ColorFromHexa(0x6aaa21), Color.white, 10, false, 250, 100);
        StdButtonComponent leftComponent = leftarrow.GetComponent<StdButtonComponent>();
        StdButtonComponent rightComponent = rightarrow.GetComponent<StdButtonComponent>();
        // Both arrows reuse the left arrow image. Their hit rects are enlarged by 15 units so taps
        // just outside the image still count, and the right one is flipped with the "Mirror"
        // message.
        leftComponent.Btn.hitRect = leftComponent.Btn.hitRect.CloneWithExpansion(15.0f);
        rightComponent.Btn.hitRect = rightComponent.Btn.hitRect.CloneWithExpansion(15.0f);
        rightarrow.SendMessage("Mirror");

        //Leaderboards
        EntityFactory.CreateButtonGameObject(popup, new Vector2(-45.0f, -80.0f), OnBtnLeaderboard, string.Empty, "btnleaderboard.png", "btnleaderboard.png", Main.Instance.MainFont, Color.white, Color.white, 8, false, 250, 100);

        //Store
        btnstore = EntityFactory.CreateButtonGameObject(popup, new Vector2(45.0f, -80.0f), OnBtnStore, string.Empty, "slicebtnyellow.png", "slicebtnyellow.png", Main.Instance.MainFont, Color.white, Color.white, 16, false, 250, 100);

        //Store
        FSprite storeicon = new FSprite("dollaricon.png");
        btnstore.GetSpriteContainer().AddChild(storeicon);

        //Play again
        btnreplay = EntityFactory.CreateButtonGameObject(popup, new Vector2(40.0f, 25.0f), OnBtnReplay, string.Empty, "btnreplay.png", "btnreplay.png", Main.Instance.MainFont, Color.white, Color.white, 8, false, 250, 100);

        //Share
        btnshare = EntityFactory.CreateButtonGameObject(popup, new Vector2(40.0f, 10.0f), OnBtnShare, string.Empty, "btnshare.png", "btnshare.png", Main.Instance.MainFont, Color.white, Color.white, 8, false, 250, 100);

        //Settings
        EntityFactory.CreateButtonGameObject(popup, new Vector2(40.0f, -5.0f), OnBtnSettings, string.Empty, "btnsettings.png", "btnsettings.png", Main.Instance.MainFont, Color.white, Color.white, 8, false, 250, 100);

		//Giftiz
		btngiftiz = EntityFactory.CreateButtonGameObject(popup, new Vector2(-40.0f, -5.0f), OnBtnGiftiz, string.Empty, "giftiz_logo.png", "giftiz_logo.png", Main.Instance.MainFont, Color.white, Color.white, 8, false, 250, 100);

        //Play
        btnplay = EntityFactory.CreateButtonGameObject(popup, new Vector2(0.0f, -80.0f), OnBtnPlay, string.Empty, "slicebtngreen.png", "slicebtngreen.png", Main.Instance.MainFont, Color.white, Color.white, 10, true, 60, 24);

        //Play icons
        hearticon = new FSprite("heartcost.png");
        playicon = new FSprite("playicon.png");
        hearticon.x = -6.0f;
        playicon.x = 6.0f;
        playicons.AddChild(hearticon);
        playicons.AddChild(playicon);
        // Play icons start attached. Refresh detaches them and attaches playicons or buyicons as
        // needed.
        btnplay.GetSpriteContainer().AddChild(playicons);

        FSprite lockicon = new FSprite("lockicon.png");
        labelcarprice = new FDFontLabel(Main.Instance.MainFont, "100", 8);
        labelcarprice.color = Color.white;
        labelcarprice.alignment = FLabelAlignment.Right;
        FSprite buyicon = new FSprite("coin-icon.png");
        buyicon.anchorX = 0.0f;

        labelcarprice.x = 10.0f;
        buyicon.x = 12.0f;
        lockicon.anchorX = 1.0f;
        // The lock icon is right-anchored 2 units left of the price text, measured once here from
        // the text "100". Refresh changes the text but not this position.
        lockicon.x = labelcarprice.textRect.x - 2.0f;
        buyicons.AddChild(lockicon);
        buyicons.AddChild(labelcarprice);
        buyicons.AddChild(buyicon);

        //Footer
        StdSlice footer = new StdSlice("slicebtnnocolor.png", Futile.screen.width + 20.0f, 22.0f, 8.0f);
        // With popupcontainer centred on the screen, y = halfHeight puts this bar on the top edge,
        // where the bank and lives read-outs sit.
        footer.SetPosition(0.0f, Futile.screen.halfHeight);
        popupcontainer.AddChild(footer);

        //Bank
        FSprite bank = new FSprite("coin-icon.png");
        bank.anchorX = 1.0f;
        bank.anchorY = 0.5f;
        // Right-anchored 2 units in from the right screen edge. The bank label is right-aligned
        // just to its left.
        bank.SetPosition(Futile.screen.halfWidth - 2.0f, Futile.screen.halfHeight - 5.0f);
        popupcontainer.AddChild(bank);

        labelbank = new FDFontLabel(Main.Instance.MainFont, "0", 8);
        labelbank.color = Color.white;
        labelbank.alignment = FLabelAlignment.Right;
        labelbank.SetPosition(Futile.screen.halfWidth - bank.width - 4.0f, Futile.screen.halfHeight - 5.0f);
        popupcontainer.AddChild(labelbank);

        //Life
        FSprite heart = new FSprite("heart.png");
        heart.anchorX = 0.0f;
        heart.anchorY = 0.5f;
        heart.SetPosition(-Futile.screen.halfWidth + 1.0f, Futile.screen.halfHeight - 5.0f);
        lifeicons.AddChild(heart);

        labellives = new FDFontLabel(Main.Instance.MainFont, "0", 8);
        labellives.color = Color.white;
        labellives.alignment = FLabelAlignment.Left;
        // The life count is offset by the coin icon's width, which matches the heart's slot at the
        // left edge.
        labellives.SetPosition(-Futile.screen.halfWidth + coinicon.width + 4.0f, Futile.screen.halfHeight - 5.0f);
        lifeicons.AddChild(labellives);

        btnaddlives = EntityFactory.CreateButtonGameObject(popup, new Vector2(-Futile.screen.halfWidth + coinicon.width + 18.0f, Futile.screen.halfHeight - 5.0f), OnBtnAddLives, string.Empty, "btnaddred.png", "btnaddred.png", Main.Instance.MainFont, Color.white, Color.white, 10, false, 250, 100);
        // Initial x is estimated at 6 units per character of the bank text. Refresh moves the
        // button using the label's measured textRect instead.
        btnaddcoins = EntityFactory.CreateButtonGameObject(popup, new Vector2(Futile.screen.halfWidth - labelbank.text.Length * 6 - 10.0f, Futile.screen.halfHeight - 5.0f), OnBtnStore, string.Empty, "btnaddyellow.png", "btnaddyellow.png", Main.Instance.MainFont, Color.white, Color.white, 10, false, 250, 100);


        StdButtonComponent lifecomponent = btnaddlives.GetComponent<StdButtonComponent>();
        StdButtonComponent coinscomponent = btnaddcoins.GetComponent<StdButtonComponent>();
        lifecomponent.Btn.hitRect = lifecomponent.Btn.hitRect.CloneWithExpansion(15.0f);
        coinscomponent.Btn.hitRect = coinscomponent.Btn.hitRect.CloneWithExpansion(15.0f);



        // Shows the time until the next life as m:ss, written by the OnSecond handler below.
        labeltimer = new FDFontLabel(Main.Instance.MainFont, "0:00", 8);
        labeltimer.color = Color.white;
        labeltimer.alignment = FLabelAlignment.Left;
        labeltimer.SetPosition(-Futile.screen.halfWidth + 4.0f, Futile.screen.halfHeight - 15.0f);
        lifeicons.AddChild(labeltimer);

        popupcontainer.AddChild(lifeicons);

        // Puts the sprite container's origin at the same screen-centre point given to the popup
        // object in Awake.
        popupcontainer.SetPosition(Futile.screen.halfWidth, Futile.screen.halfHeight);

        container.AddChild(popupcontainer);

        // Lives tuning comes from PlayerPrefs, with 120 seconds per life and 20 lives as defaults.
        energytimer = PlayerPrefs.GetInt("energytimer", 120);
        maxlives = PlayerPrefs.GetInt("maxlives", 20);

        livestimer.Start(energytimer, true);
        livestimer.OnSecond += () =>
        {
            // RemainingTime is whole seconds. For example, 75 becomes 1 minute 15 seconds, shown
            // as "1:15" because the seconds are padded to two digits.
            TimeSpan diff = new TimeSpan(0, 0, livestimer.RemainingTime);
            labeltimer.text = diff.Minutes.ToString() + ":" + diff.Seconds.ToString("D2");
        };
        livestimer.OnEvent += () =>
        {
            // The restart is deferred to the next frame instead of being done inside the timer's
            // own event. It re-reads energytimer, so a changed PlayerPrefs value applies from the
            // next period.
            EventManager.Instance.InvokeNextFrame(() =>
            {
                energytimer = PlayerPrefs.GetInt("energytimer", 120);
                livestimer.Start(energytimer, true);
            });
            // Adds one life and clamps the result to 0..maxlives. At 20 of 20 the count stays at
            // 20, but the timer keeps cycling.
            Main.Instance.Profile.Life = Math.Max(0, Math.Min(maxlives, Main.Instance.Profile.Life + 1));
            Refresh();
        };

        // These subscriptions are removed again in OnDestroy.
        EventManager.Instance.OnEnterBackGround += HandleOnEnterBackGround;
        EventManager.Instance.OnEnterForeGround += HandleOnEnterForeGround;

        Chartboost.didFailToLoadInterstitial += this.didFailToLoadInterstitial;
        Chartboost.didDisplayInterstitial += this.didDisplayInterstitial;
    }

    // The timer, the handlers subscribed in Awake, the container and the touch target go with the
    // popup's object.
    private void OnDestroy()
    {
        Close();
        livestimer.Stop();
        EventManager.Instance.OnEnterBackGround -= HandleOnEnterBackGround;
        EventManager.Instance.OnEnterForeGround -= HandleOnEnterForeGround;
        Chartboost.didFailToLoadInterstitial -= this.didFailToLoadInterstitial;
        Chartboost.didDisplayInterstitial -= this.didDisplayInterstitial;
    }

    /// <summary>
    /// Chartboost callbacks, used only for logging.
    /// </summary>
    private void didFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
        ConsoleLog.Log(String.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
    }

    private void didDisplayInterstitial (CBLocation location) {
        ConsoleLog.Log("didDisplayInterstitial: " + location);
    }

    private void HandleOnEnterForeGround()
    {
        // Settings are re-read because PlayerPrefs may have changed while the app was away.
        energytimer = PlayerPrefs.GetInt("energytimer", 120);
        maxlives = PlayerPrefs.GetInt("maxlives", 20);
        // "tct" and "tab" are written by HandleOnEnterBackGround. With no saved "tab" the default
        // is now, so s is 0 and only the saved timer progress counts.
        int timerseconds = Main.Instance.Profile.Dictionary.GetFieldValue<int>("tct", 0);
        long ticks = Main.Instance.Profile.Dictionary.GetFieldValue<long>("tab", DateTime.Now.Ticks);
        DateTime lasttime = new DateTime(ticks);
        int s = (int) (DateTime.Now - lasttime).TotalSeconds;
        // One life per full energytimer period, counting the time spent away plus the timer
        // progress saved on entering background. For example, 300 s away with tct 50 and
        // energytimer 120 gives 350 / 120 = 2 lives, and the timer goes on from the remainder.
        int newlives = (s + timerseconds) / energytimer;
        // Restarts the countdown with what is left of the current period. In the 350-second
        // example, 350 % 120 = 110, so 10 seconds remain before the next life.
        livestimer.Start(energytimer - (s + timerseconds) % energytimer, true);
        ConsoleLog.Log("HandleOnEnterForeGround s=" + s.ToString() + " newlives=" + newlives.ToString() + " timerseconds=" + timerseconds.ToString() + " ticks=" + ticks.ToString());
        // The comeback gift is flagged only after at least 604000 seconds away, and only while the
        // profile lacks "cg", which is set once the gift is accepted in Show.
        if (s>=604000 && !Main.Instance.Profile.Dictionary.ContainsKey("cg")) {
			coingift = true;
       	}
        // Credited lives are clamped to maxlives. For example, 18 lives plus 2 earned with a
        // maximum of 20 gives 20.
        Main.Instance.Profile.Life = Math.Max(0, Math.Min(maxlives, Main.Instance.Profile.Life + newlives));
        Refresh();
    }

    private void HandleOnEnterBackGround()
    {
        // Stores the current time as ticks and the timer's progress in the profile dictionary, for
        // HandleOnEnterForeGround to read back.
        Main.Instance.Profile.Dictionary["tab"] = DateTime.Now.Ticks;
        Main.Instance.Profile.Dictionary["tct"] = livestimer.CurrentTime;
        // Seconds until the lives are full, used to schedule the local notification. For example,
        // 15 of 20 lives at 120 seconds each gives 600.
        int seconds = (maxlives - Main.Instance.Profile.Life) * energytimer;
        Main.Instance.RegisterLocalNotifications(seconds);
    }


    protected void OnBtnReplay()
    {
        FlurryAgent.Instance.logEvent("OnBtnReplay");
		GoogleAnalytics.LogEvent("OnBtnReplay", string.Empty, string.Empty);
        // Stops the attention bump on the replay button. The recording is played only when
        // recording is enabled and supported on the device.
        btnreplay.SendMessage("StopBump");
        if (Main.Instance.RecordingEnabled && Everyplay.IsRecordingSupported())
        {
            Everyplay.PlayLastRecording();
        }
    }

    protected void OnBtnShare()
    {
        FlurryAgent.Instance.logEvent("OnBtnShare");
		GoogleAnalytics.LogEvent("OnBtnShare", string.Empty, string.Empty);

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
           
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            // "#1" in the localized text is replaced by the score label, which already carries the
            // "m" suffix.
            string sharetext = Language.Get("ShareText").Replace("#1", labelscore.text) + " " + Language.Get("bitlylink");
            ShareBunch.GetInstance().ShareText(sharetext);
        }
    }

    protected void OnBtnSettings()
    {
        // The options popup is created as a new child of the Main object, with its own component,
        // each time.
        GameObject optionspopup = Main.Instance.gameObject.CreateChild("OptionsPopup");
        OptionsPopup s = optionspopup.AddComponent<OptionsPopup>();
        s.Show();
    }

    protected void OnBtnPlay()
    {
        // A car the profile has no key for is locked, unless screenshot mode is on. Pressing play
        // then tries to buy it instead of playing.
        if (!Data.screenshotmode && !Main.Instance.Profile.Dictionary.ContainsKey(gamepage.Playercars[gamepage.Selectedcar]))
        {
            pricebase = PlayerPrefs.GetInt("pricebase", 100);
            // For example, pricebase 100 and car 3 cost 100 * 3 * 3 = 900 coins, while car 0 costs
            // 0.
            int price = pricebase * gamepage.Selectedcar * gamepage.Selectedcar;
            // On success the car id becomes a profile key, which unlocks it, and the profile is
            // saved. Refresh then swaps the buy icons for play icons, and the game is not started.
            // On failure the store opens.
            if (Unibiller.DebitBalance("coins", price))
            {
                FSoundManager.PlaySound("coinbuy");
                Main.Instance.Profile.Dictionary[gamepage.Playercars[gamepage.Selectedcar]] = true;
                Main.Instance.Profile.Save();
                Refresh();
            }
            else
            {
                OnBtnStore();
            }
        }
        else if (Main.Instance.Profile.Life == 0 && !Main.Instance.Profile.Dictionary.ContainsKey("ul"))
        {
            GameObject refillpopup = Main.Instance.gameObject.CreateChild("RefillPopup");
            RefillPopup rp = refillpopup.AddComponent<RefillPopup>();
            rp.OnClose = Refresh;
            rp.Show();
        }
        else
        {
            // The popup closes before OnRetry, so it is off the stage and no longer claims touches
            // when the next run starts.
            Close();
            if (OnRetry != null) OnRetry();
        }
    }

    protected void OnBtnChallenge()
    {
        FlurryAgent.Instance.logEvent("OnBtnChallenge");
		GoogleAnalytics.LogEvent("OnBtnChallenge", string.Empty, string.Empty);
        GameCenterManager.Instance.IssueChallengeWithLastScore();
    }

    protected void OnBtnLeaderboard()
    {
        FlurryAgent.Instance.logEvent("OnBtnLeaderboard");
		GoogleAnalytics.LogEvent("OnBtnLeaderboard", string.Empty, string.Empty);
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            GameCenterManager.Instance.ShowLeaderboard("drive_distance");
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
			// On Android the main profile's amazon flag chooses which leaderboard service to open.
			if (Main.Instance.amazon)
			{
				AGSLeaderboardsClient.ShowLeaderboardsOverlay();
			}
			else
			{
				GameCenterManager.Instance.ShowLeaderboard("YOUR_LEADERBOARD_ID");
			}
        }
    }
    
    protected void OnBtnStore()
    {
        FlurryAgent.Instance.logEvent("OnBtnStore");
		GoogleAnalytics.LogEvent("OnBtnStore", string.Empty, string.Empty);
        GameObject storepopup = Main.Instance.gameObject.CreateChild("StorePopup");
        StorePopup store = storepopup.AddComponent<StorePopup>();
        // Refresh on close updates the bank label and the buy or play state after purchases. The
        // store is also opened by the coin add button and by a failed car purchase.
        store.OnClose = Refresh;
        store.Show();
    }

    protected void OnBtnAddLives()
    {
        FlurryAgent.Instance.logEvent("OnBtnAddLives");
		GoogleAnalytics.LogEvent("OnBtnAddLives", string.Empty, string.Empty);
        GameObject refillpopup = Main.Instance.gameObject.CreateChild("RefillPopup");
        RefillPopup rp = refillpopup.AddComponent<RefillPopup>();
        rp.OnClose = Refresh;
        rp.Show();
    }

    protected void OnLeftArrow()
    {
        // The selection stops at the first car instead of wrapping. OnRightArrow stops at the last
        // one in the same way.
        gamepage.Selectedcar = Math.Max(gamepage.Selectedcar - 1, 0);
        Refresh();
    }

    protected void OnRightArrow()
    {
        rightarrow.SendMessage("StopBump");
        gamepage.Selectedcar = Math.Min(gamepage.Selectedcar + 1, gamepage.Playercars.Length - 1);
        Refresh();
    }

	protected void OnBtnGiftiz()
	{
		FlurryAgent.Instance.logEvent("OnBtnGiftiz");
		GoogleAnalytics.LogEvent("OnBtnGiftiz", string.Empty, string.Empty);
		GiftizBinding.buttonClicked ();
	}
	
	protected void RefreshGiftizBtn()
	{
		// The button is shown, then its image is chosen by the current state. A state not listed
		// below leaves the image as it is.
		btngiftiz.SendMessage("Show");
		StdButton stdbutton = btngiftiz.GetComponent<StdButtonComponent>().Btn;
		switch(GiftizBinding.giftizButtonState) {
		case GiftizBinding.GiftizButtonState.GiftizIsNew:
			stdbutton.SetElements("giftiz_logo.png","giftiz_logo.png",null);
			break;
		case GiftizBinding.GiftizButtonState.GiftizIsAvailable:
			stdbutton.SetElements("giftiz_logo_badge.png","giftiz_logo_badge.png",null);
			break;
		case GiftizBinding.GiftizButtonState.GiftizIsInaccessible:
			stdbutton.SetElements("giftiz_logo_warning.png","giftiz_logo_warning.png",null);
			break;
		}
	}

    protected void Refresh()
    {
		// The "giftiz" PlayerPrefs value defaults to 1. Only 0 hides the button.
		int enablegiftiz = PlayerPrefs.GetInt("giftiz", 1);
		bool useGiftiz = !(enablegiftiz == 0);
		if (useGiftiz && btngiftiz != null) {
			RefreshGiftizBtn();
		} else {
			btngiftiz.SendMessage("Hide");
		}


        selectedcarsprite.ChangeElement(gamepage.Playercars[gamepage.Selectedcar] + ".png");
        selectedcarname.text = gamepage.Playercarnames[gamepage.Selectedcar];

        // The coin balance is read from the billing library each time, not cached, so purchases
        // made elsewhere show up here.
        decimal bank = Unibiller.GetCurrencyBalance("coins");

        pricebase = PlayerPrefs.GetInt("pricebase", 100);

        labelbank.text = bank.ToString();
        labellives.text = Main.Instance.Profile.Life.ToString();
        // The price label always reflects the selected car, but it is visible only while buyicons
        // are attached to the play button.
        labelcarprice.text = (pricebase * gamepage.Selectedcar * gamepage.Selectedcar).ToString();

        // Re-anchors the coin add button from the measured left edge of the right-aligned bank
        // text, so it stays just left of the number as the digit count changes.
        btnaddcoins.transform.position = new Vector2(Futile.screen.halfWidth + labelbank.textRect.x - 19.0f, Futile.screen.halfHeight - 5.0f);

        // With the "ul" key the lives read-outs and the heart cost icon are hidden.
        if (Main.Instance.Profile.Dictionary.ContainsKey("ul"))
        {
            lifeicons.isVisible = false;
            hearticon.isVisible = false;
        }
        else
        {
            lifeicons.isVisible = true;
            hearticon.isVisible = true;
        }

        // Both icon sets are detached first, so exactly one set ends up on the play button after
        // each Refresh.
        btnplay.GetSpriteContainer().RemoveChild(playicons);
        btnplay.GetSpriteContainer().RemoveChild(buyicons);
        if (!Main.Instance.Profile.Dictionary.ContainsKey(gamepage.Playercars[gamepage.Selectedcar]))
        {
            btnplay.GetSpriteContainer().AddChild(buyicons);
        }
        else
        {
            btnplay.GetSpriteContainer().AddChild(playicons);
        }

        maxlives = PlayerPrefs.GetInt("maxlives", 20);
        // The countdown label is hidden only when lives equal maxlives exactly.
        if (Main.Instance.Profile.Life == maxlives)
        {
            labeltimer.isVisible = false;
        }
        else
        {
            labeltimer.isVisible = true;
        }

        
    }

    public void Show(int score, int bestscore, int coins, bool new_best)
    {
        // The banner is hidden while the popup is up.
        if (Main.Instance.BannerView != null) Main.Instance.BannerView.Hide();

        labelscore.text = score.ToString() + "m";
        labelbestscore.text = bestscore.ToString() + "m";
        labelcoins.text = coins.ToString();

        // The best coin count comes from the profile's "bc" value, 0 when it is absent.
        labelbestcoins.text = Main.Instance.Profile.Dictionary.GetFieldValue<int>("bc", 0).ToString();

        if (!Main.Instance.RecordingEnabled)
        {
            btnreplay.SendMessage("Hide");
        }

        // Labels are refreshed before the container joins the stage. The pop animation starts from
        // scale 0.8 and alpha 0, and touches are then claimed.
        Refresh();
        Futile.stage.AddChild(container);
        StartPopAnim();
        Futile.touchManager.AddSingleTouchTarget(this);

        if (Data.interstitialads)
        {
            TimeSpan diff = DateTime.Now - adtime;
            double seconds = diff.TotalSeconds;

            ConsoleLog.Log("Last interstitial was " + seconds.ToString());
            // An ad slot opens only when at least 120 seconds have passed since the last one. For
            // example, games ending at 130, 160, 200 and 260 seconds after creation give an ad, a
            // cache request, nothing, and another ad.
            if (seconds >= 120)
            {
                iadcached = false;
                adtime = DateTime.Now;
                CrosspromoPopup cps = Main.Instance.CrosspromoPopup.GetComponent<CrosspromoPopup>();
                if (Data.crosspromoactive && cps.Imagereceived)
                {
                    // The cross-promo popup is shown at most once, because the flag is cleared
                    // before it is scheduled a quarter second later. Otherwise the first ready
                    // network among AdBuddiz and Chartboost is used.
                    Data.crosspromoactive = false;
                    EventManager.Instance.InvokeInTime(1.0f / 4.0f, cps.Show, true);
                }
                else
                {
                    if (AdBuddizBinding.IsReadyToShowAd())
                    {
                        ConsoleLog.Log("Adbuddiz showInterstitial");
                        AdBuddizBinding.ShowAd();
                    }
                    else
                    {
                        Chartboost.showInterstitial(CBLocation.locationFromName("GameOver"));
                        ConsoleLog.Log("Chartboost.showInterstitial GameOver");
                    }
                }
            }
            else if (!iadcached)
            {
                iadcached = true;
                Chartboost.cacheInterstitial(CBLocation.locationFromName("GameOver"));
            }
        }

        

        

        if (new_best)
        {
            newbest.isVisible = true;
        }
        else
        {
            newbest.isVisible = false;
        }

        //Bump the right arrow if the next car can be bought
        int nexti = (gamepage.Selectedcar + 1) % gamepage.Playercars.Length;
        string nextcar = gamepage.Playercars[nexti];
        pricebase = PlayerPrefs.GetInt("pricebase", 100);
        int nextcost = pricebase * nexti * nexti;
        if (!Main.Instance.Profile.Dictionary.ContainsKey(nextcar) && Unibiller.GetCurrencyBalance("coins") >= nextcost)
        {
            rightarrow.SendMessage("Bump");
        }
        gameover.isVisible = true;

		// The flag is cleared right away so a later Show does not repeat the message. Coins are
		// credited and "cg" is saved only when OK is pressed.
		if (coingift) {
			int coingiftvalue = PlayerPrefs.GetInt("coingiftvalue", 50);
			coingift = false;
			Main.Instance.MessageBox.Show("simplemessage");
			Main.Instance.MessageBox.SetText("txt", Language.Get("comebackgift").Replace("#1", coingiftvalue.ToString()));
			Main.Instance.MessageBox.SetActionOnButton("btnok", Language.Get("Ok"), () => {
				Unibiller.CreditBalance("coins", coingiftvalue);
				Main.Instance.Profile.Dictionary["cg"] = true;
				Main.Instance.Profile.Save();
				Main.Instance.MessageBox.Close();
				Refresh();
			});
		}
    }

    public void Close()
    {
        // Stops running tweens, takes the container off the stage and releases the touch target.
        // OnDestroy and OnBtnPlay rely on this.
        iTween.Stop(gameObject);
        container.RemoveFromContainer();
        Futile.touchManager.RemoveSingleTouchTarget(this);
    }

    public void Release()
    {
        Close();
        // Also detaches every child of the root container, including the overlay and
        // popupcontainer.
        container.RemoveAllChildren();
    }

    protected void StartPopAnim()
    {
        // Stopping earlier tweens keeps a repeated Show from stacking animations. Both tweens last
        // 0.5 seconds and ignore the time scale, so they still run while the game is paused.
        iTween.Stop(gameObject);
        // iTween calls the "onupdate" methods by name on this object, so updatebump and
        // updatealpha must keep these exact names.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.8f, "to", 1.0f, "onupdate", "updatebump", "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic, "ignoretimescale", true));
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.5f, "easetype", iTween.EaseType.easeOutSine, "onupdate", "updatealpha", "ignoretimescale", true));
    }

    protected void updatebump(float value)
    {
        popupcontainer.scale = value;
    }

    protected void updatealpha(float value)
    {
        popupcontainer.alpha = value;
    }

    public bool HandleSingleTouchBegan(FTouch touch)
    {
        // Returning true claims every touch that begins while the popup is registered, so touches
        // do not reach targets of lower priority.
        return true;
    }

    public void HandleSingleTouchMoved(FTouch touch)
    {
    }

    public void HandleSingleTouchEnded(FTouch touch)
    {
    }

    public void HandleSingleTouchCanceled(FTouch touch)
    {
    }

    public int touchPriority
    {
        get { return container.depth; }
    }
}
