/*
 * Sets up and runs the whole game from one scene-level component. Start connects platform services
 * and ad networks, loads settings and the profile, initialises the Futile renderer with its
 * atlases and scales, and adds debug console commands; after a one-second loading screen it
 * creates the game page and shows it. Pages are GameObjects whose sprite containers GoToPage swaps
 * inside one page container, either at once or by a slide driven each frame through the event
 * manager's Update event. Each frame, Update passes unscaled time to the event manager and steps
 * game logic with smoothed time only while not paused. Other classes reach the profile, message
 * box, loading screen, scales and web requests through the static Instance, which Start sets
 * partway through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serves as the root sprite container that hosts every page, and as the multi-touch target that
/// watches for the two-corner console gesture.
/// </summary>
public class Main : MonoBehaviour, ISpriteContainer, FMultiTouchableInterface
{
    protected Profile profile;
    protected FSprite background;
    protected bool ishd;
    protected bool paused;
    protected StdMessageBox messagebox;
    protected GameObject messageboxgo;
    protected LoadingScreen loadingscreen;
    /// <summary>
    /// Seconds since epochStart plus 600, stamped each time the app goes to the background.
    /// </summary>
    protected int onbackgroundtime;
    /// <summary>
    /// Scale factors stay at 1 until Start chooses them from the HD flag.
    /// </summary>
    protected float uiscale = 1f;
    protected float spritescale = 1f;
    protected float fontscale = 1f;
    /// <summary>
    /// Corner hit squares used by HandleMultiTouch, built once in Start from the screen size at
    /// that moment.
    /// </summary>
    protected Rect bottomleftrect;
    protected Rect toprightrect;
    /// <summary>
    /// Whether each corner held a touch in the latest multi-touch event, kept so the next event can
    /// see the change.
    /// </summary>
    protected bool bottomleft;
    protected bool topright;
    /// <summary>
    /// Elapsed seconds of a running slide transition; GoToPageUpdate ends the slide when it reaches
    /// 1.
    /// </summary>
    protected float timer;
    protected List<object> words;
    protected TimeTrigger refreshtimer = new TimeTrigger();
    protected TimeTrigger checkfbconnect = new TimeTrigger();
    protected FContainer pagecontainer;
    /// <summary>
    /// After a swap this holds the page that was shown before; a slide sets it only when the slide
    /// finishes.
    /// </summary>
    protected GameObject previousPage;
    protected GameObject currentPage;
    /// <summary>
    /// Page that is arriving; during a slide it stays set until GoToPageUpdate promotes it to
    /// currentPage.
    /// </summary>
    protected GameObject newPage;
    protected GameObject gamepage;
    protected GameObject crosspromopopup;
    protected GoogleMobileAds.Api.BannerView bannerView;
    /// <summary>
    /// Start passes the Android ids for Flurry, Unity Ads and the AdMob banner, and both AdBuddiz
    /// keys; amazon chooses between the GameCenterManager and AGSClient set-up.
    /// </summary>
    public bool amazon;
    public bool giftiz;
    public string FlurryAppIdIOS;
    public string FlurryAppIdAndroid;
    public string ChartBoostAppIdIOS;
    public string ChartBoostAppSignatureIOS;
    public string ChartBoostAppIdAndroid;
    public string ChartBoostAppSignatureAndroid;
    public string VungleAppIdIOS;
    public string VungleAppIdAndroid;
    public string AdbuddizKeyIOS;
    public string AdbuddizKeyAndroid;
    public string UnityAdsIOS;
    public string UnityAdsAndroid;
    public string AdmobBannerIOS;
    public string AdmobBannerAndroid;
    
    /// <summary>
    /// Assigned partway through Start rather than in Awake, so any code that runs earlier reads
    /// Instance as null.
    /// </summary>
    private static Main m_instance = null;
    
    /// <summary>
    /// Reference instant of 1 January 1970, 08:00 UTC, from which onbackgroundtime counts seconds.
    /// </summary>
    public System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
    
    public static Main Instance
    {
        get { return m_instance; }    
    }

    /// <summary>
    /// Setting this also sets Unity's time scale to 0 or back to 1, which discards any keypad speed
    /// change made in Update; while paused, Update skips step logic but still runs the event
    /// manager's update.
    /// </summary>
    public bool Paused
    {
        set
        {
            paused = value;
            if (paused == true)
            {
                Time.timeScale = 0f;
            }
            else
            {
                Time.timeScale = 1f;
            }
        }

        get
        {
            return paused;
        }
    }

    /// <summary>
    /// True between the OS pause and resume calls; the social-page coroutines read it to learn
    /// whether the app link opened another app.
    /// </summary>
    public bool Backgrounded
    {
        get;
        set;
    }

    public GameObject PreviousPage
    {
        get
        {
            return previousPage;
        }
    }

    /// <summary>
    /// Gets the banner view.
    /// </summary>
    /// <value>
    /// The banner view.
    /// </value>
    public GoogleMobileAds.Api.BannerView BannerView
    {
        get
        {
            return bannerView;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is the hd.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is the hd; otherwise, <c>false</c>.
    /// </value>
    public bool IsHD
    {
        get
        {
            return ishd;
        }
    }

    /// <summary>
    /// Gets the ui scale.
    /// </summary>
    /// <value>
    /// The ui scale.
    /// </value>
    public float UIScale
    {
        get
        {
            return uiscale;
        }
    }

    /// <summary>
    /// Gets the sprite scale.
    /// </summary>
    /// <value>
    /// The sprite scale.
    /// </value>
    public float SpriteScale
    {
        get
        {
            return spritescale;
        }
    }

    /// <summary>
    /// Gets the font scale.
    /// </summary>
    /// <value>
    /// The font scale.
    /// </value>
    public float FontScale
    {
        get
        {
            return fontscale;
        }
    }

    /// <summary>
    /// Gets the profile.
    /// </summary>
    /// <value>
    /// The profile.
    /// </value>
    public Profile Profile
    {
        get
        {
            return profile;
        }
    }

    /// <summary>
    /// Gets the message box.
    /// </summary>
    /// <value>
    /// The message box.
    /// </value>
    public StdMessageBox MessageBox
    {
        get
        {
            return messagebox;
        }
    }

    /// <summary>
    /// Gets the loadingscreen.
    /// </summary>
    /// <value>
    /// The loadingscreen.
    /// </value>
    public LoadingScreen Loadingscreen
    {
        get
        {
            return loadingscreen;
        }
    }

    /// <summary>
    /// Gets the gamepage.
    /// </summary>
    /// <value>
    /// The gamepage.
    /// </value>
    public GameObject Gamepage
    {
        get
        {
            return gamepage;
        }
    }

    /// <summary>
    /// Gets the crosspromo popup.
    /// </summary>
    /// <value>
    /// The crosspromo popup.
    /// </value>
    public GameObject CrosspromoPopup
    {
        get
        {
            return crosspromopopup;
        }
    }

    /// <summary>
    /// Gets the sprite.
    /// </summary>
    /// <value>
    /// The sprite.
    /// </value>
    public FSprite Sprite
    {
        get
        {
            // Main draws nothing itself, so there is no sprite; pages are reached through
            // Container instead.
            return null;
        }
    }

    /// <summary>
    /// Gets the container.
    /// </summary>
    /// <value>
    /// The container.
    /// </value>
    public FContainer Container
    {
        get
        {
            return pagecontainer;
        }
    }

    /// <summary>
    /// Gets the parent.
    /// </summary>
    /// <value>
    /// The parent.
    /// </value>
    public FContainer Parent
    {
        get
        {
            // Main is a root container: it reports no parent and ignores any assignment.
            return null;
        }
        set
        {
        }
    }

    public bool RecordingEnabled
    {
        get;
        set;
    }

    /// <summary>
    /// Font name that Start sets; Start loads the same name as a dynamic font.
    /// </summary>
    public string MainFont
    {
        get;
        set;
    }

    /// <summary>
    /// Sends the json request.
    /// </summary>
    /// <param name='action'>
    /// Action.
    /// </param>
    /// <param name='parameters'>
    /// Parameters.
    /// </param>
    /// <param name='d'>
    /// D.
    /// </param>
    public void SendJsonRequest(string action, string parameters, Webrequest.RequestResponseDelegate  d)
    {
        // With no network, every action except "verify" is refused: the loading screen closes, an
        // Ok message box appears, and d is never called, so a caller must not wait on its
        // callback.
        if (Application.internetReachability == NetworkReachability.NotReachable && action!="verify")
        {
            Loadingscreen.Close();
            MessageBox.Show("simplemessage");
            MessageBox.SetText("txt", "Could not connect...");
            MessageBox.SetActionOnButton("btnok", "Ok", () => {
                Instance.MessageBox.Close();
            });
            return;
        }

        // Each request gets its own Webrequest component on this GameObject, so several requests
        // can be in flight at once.
        Webrequest r = this.gameObject.AddComponent<Webrequest>();
        r.SendJsonRequest(action, parameters, d);
    }

    /// <summary>
    /// Sends the image request.
    /// </summary>
    /// <param name='url'>
    /// URL.
    /// </param>
    /// <param name='response'>
    /// Response.
    /// </param>
    public void SendImageRequest(string url, Action<Texture2D> response)
    {
        // Unlike SendJsonRequest, this makes no reachability check before it sends.
        Webrequest r = this.gameObject.AddComponent<Webrequest>();
        r.RequestImage(url, response);
    }

    void Start()
    {
        Backgrounded = false;

        // GameCenterManager sign-in runs only when amazon is false; the amazon case initialises
        // AGSClient further down instead.
        if (!amazon)
        {
            GameCenterManager.Create();

            GameCenterManager.RegisterAuthenticate();

            GameCenterManager.Instance.Authenticate(false, null);
        }

        RecordingEnabled = false;

        // The Android Flurry id is passed on every platform.
        FlurryAgent.Instance.onStartSession(FlurryAppIdAndroid);

        if (amazon)
        {
            AGSClient.ServiceReadyEvent += serviceReadyHandler;
            AGSClient.ServiceNotReadyEvent += serviceNotReadyHandler;

            bool enableLogging = true;
            bool allowSysWarnings = false;
            bool allowGameCircle = false;

            AGSClient.Init(enableLogging, allowSysWarnings, allowGameCircle);
        }

        // Unity Ads is initialised with the Android id and test mode off.
        UnityEngine.Advertisements.Advertisement.Initialize(UnityAdsAndroid, false);

        AdBuddizBinding.SetAndroidPublisherKey(AdbuddizKeyAndroid);

        AdBuddizBinding.SetIOSPublisherKey(AdbuddizKeyIOS);

        AdBuddizBinding.CacheAds();

        FlurryAgent.Instance.logEvent("init");

        // Main.Instance is usable only from here on; the steps above must not read it.
        m_instance = this;

        Data.Load();
        
        // Distribution builds force the debug console off, whatever value Data.Load set.
        if (Data.distribution == true)
        {
            Data.console = false;
        }

        if (Data.console == true)
        {
            GameObject ingamelogGO = new GameObject("InGameLog");
            ingamelogGO.AddComponent<InGameLog>();
        }

        profile = new Profile();

        // Each level maps a screen's longer side to a display scale of 4 or 5 with resource scale
        // 1 and no suffix; with lerping on, Futile scales between the two nearest levels.
        FutileParams fparams = new FutileParams(false, false, true, true);
        fparams.AddResolutionLevel(960.0f, 5.0f, 1.0f, "");
        fparams.AddResolutionLevel(1024.0f, 5.0f, 1.0f, "");
        fparams.AddResolutionLevel(1136.0f, 5.0f, 1.0f, "");
        fparams.AddResolutionLevel(800.0f, 4.0f, 1.0f, "");
        fparams.AddResolutionLevel(854.0f, 4.0f, 1.0f, "");
        fparams.AddResolutionLevel(1280.0f, 5.0f, 1.0f, "");
        fparams.origin = new Vector2(0.0f, 0.0f);
        fparams.backgroundColor = Color.black;
        fparams.shouldLerpToNearestResolutionLevel = true;

        Futile.shouldRemoveAtlasElementFileExtensions = false;

        Futile.instance.shouldTrackNodesInRXProfiler = false;

        // Init must run before the camera holder, atlas manager, stage and screen are used below.
        Futile.instance.Init(fparams);

        Futile.instance.CameraHolder.AddComponent<CameraShake>();

        PreloadAllFX();
        
        MainFont = "04B_03__";

        FDynamicFont.LoadDynamicFont("arial");

        FDynamicFont.LoadDynamicFont("04B_03__");

        Futile.atlasManager.LoadAtlas("Atlases/main");
        
        FAtlas atlas = Futile.atlasManager.GetAtlasWithName("Atlases/main");
        
        // Point filtering keeps pixel art sharp, and the negative mip bias favours the sharper mip
        // level.
        atlas.texture.mipMapBias = -0.5f;

        atlas.texture.filterMode = FilterMode.Point;

        Futile.resourceSuffix = "";
        
        Futile.atlasManager.LoadImage("roadtile");

        FAtlas tile = Futile.atlasManager.GetAtlasWithName("roadtile");
        
        tile.texture.filterMode = FilterMode.Point;

        // Repeat wrapping lets the road textures tile when UVs run past 0 to 1.
        tile.texture.wrapMode = TextureWrapMode.Repeat;
        
        Futile.atlasManager.LoadImage("roadsidetile");

        FAtlas sidetile = Futile.atlasManager.GetAtlasWithName("roadsidetile");
        
        sidetile.texture.filterMode = FilterMode.Point;

        sidetile.texture.wrapMode = TextureWrapMode.Repeat;

        bottomleftrect = new Rect(0.0f, 0.0f, 90.0f, 90.0f);

        // Both squares are 90 by 90 units; on a 960 by 640 screen the top-right one starts at
        // (870, 550).
        toprightrect = new Rect(Futile.screen.width - 90.0f, Futile.screen.height - 90.0f, 90.0f, 90.0f);

        // Registers HandleMultiTouch to receive every touch event.
        Futile.touchManager.AddMultiTouchTarget(this);
        
        FAnimatedSpriteManager.Get();

        // Every page hangs off this one container on the stage, and GoToPage adds and removes
        // pages' sprite containers here.
        pagecontainer = new FContainer();

        Futile.stage.AddChild(pagecontainer);
        
        // The suffix was set to an empty string above, so unless the load calls in between change
        // it, the non-HD branch runs and gives UI 0.5, sprite 1 and font 1.
        ishd = Futile.resourceSuffix =="-hd" ? true : false;

        if (ishd == true)
        {
            uiscale = 1.0f;

            spritescale = 2.0f;

            fontscale = 2.0f;
        }
        else
        {
            fontscale = 1.0f;

            spritescale = 1.0f;

            uiscale = 0.5f;
        }

        // Russian text gets fonts 20% smaller: 1 becomes 0.8 and 2 becomes 1.6. LanguageChanged
        // repeats this rule, so the two must be kept in step.
        if (Language.CurrentLanguage() == LanguageCode.RU)
        {
            fontscale *= 0.8f;
        }

        ConsoleLog.Log("Font Scale is " + fontscale);

        ConsoleLog.Log("Console Log " + Data.consolelog + " Console " + Data.console);

        // Debug console commands are added only when the build is not a distribution build.
        if (Data.distribution == false)
        {
            ConsoleLog.InitInstance();

            if (Data.distribution == false)
            {
                Console.Instance.AddCommand("Toggle Log", () =>
                {
                    ConsoleLog.Instance.Active = !ConsoleLog.Instance.Active;
                });

                Console.Instance.AddCommand("Send Log", () =>
                {
                    ConsoleLog.Instance.SendLog();
                });

                Console.Instance.AddCommand("Reload Parameters", () =>
                {
                    StartCoroutine(Data.WebLoad(()=> 
                    {
                        // After parameters reload, a fresh GamePage replaces the old one, which is
                        // destroyed, and is shown so it picks up the new values.
                        GameObject.Destroy(gamepage);
                        gamepage = EntityFactory.CreatePage(gameObject, "GamePage");
                        GoToPage(gamepage, PageTransitionType.Immediate);
                    }
                    ));
                });

                // Sets lives to the stored maxlives, or to 20 when that key is missing, and saves
                // the profile.
                Console.Instance.AddCommand("Refill", () =>
                {
                    int maxlives = PlayerPrefs.GetInt("maxlives", 20);
                    Instance.Profile.Life =  maxlives;
                    Instance.Profile.Save();
                });

                Console.Instance.AddCommand("Toggle Screenshot Mode", () =>
                {
                    Data.screenshotmode = !Data.screenshotmode;
                });

                // These commands go through gamepage, which is created only when the loading delay
                // ends.
                Console.Instance.AddCommand("Hide Gameover", () =>
                {
                    GamePage gp = Instance.gamepage.GetComponent<GamePage>();
                    gp.Gameover.SendMessage("Close");
                });

                Console.Instance.AddCommand("Get Coins", () =>
                {
                    Unibiller.CreditBalance("coins", 5000);
                    GamePage gp = Instance.gamepage.GetComponent<GamePage>();
                    gp.Gameover.SendMessage("Refresh");
                });

                Console.Instance.AddCommand("Coins Gift", () =>
                 {
                    GamePage gp = Instance.gamepage.GetComponent<GamePage>();
                    GameOverPopup go = gp.Gameover;
                    go.coingift = true;
                 });
            }   
        }

        // Parameters load as a coroutine; the callback decides on ads and cross-promo whenever
        // WebLoad finishes.
        StartCoroutine(Data.WebLoad(() => 
        {
            // A true "noa" entry in the profile turns interstitials off and skips all ad set-up
            // below. Otherwise the GameOver interstitial is cached, and a banner is built unless
            // the "admob" pref is 0; that pref defaults to 1.
            if (profile.Dictionary.GetFieldValue<bool>("noa", false))
            {
                Data.interstitialads = false;
            }
            else
            {
                ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.locationFromName("GameOver"));

                bool admobenabled = !(PlayerPrefs.GetInt("admob",1) == 0);
                
                if (admobenabled)
                {
                    // A failure is only logged; if the constructor threw, bannerView stays null,
                    // so BannerView users must check for null.
                    try
                    {
                        // Create a 320x50 banner at the bottom of the screen.
                        bannerView = new GoogleMobileAds.Api.BannerView(AdmobBannerAndroid, GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Bottom);
                        
                        // Create an empty ad request.
                        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
                    
                        // Load the banner with the request.
                        bannerView.LoadAd(request);

                        
                    }
                    catch (Exception e)
                    {
                        ConsoleLog.Log("Admob exception " + e.Message);
                    }
                }
            }

            if (Data.crosspromoactive)
            {
                string crosspromo = PlayerPrefs.GetString("crosspromoimageurl", string.Empty);
                
                // With an empty stored url nothing is fetched; otherwise the downloaded texture is
                // placed in the popup.
                if (crosspromo!=string.Empty)
                {
                    Webrequest r = this.gameObject.AddComponent<Webrequest>();
                    
                    r.RequestImage(crosspromo, (Texture2D t) => 
                    {
                        ConsoleLog.Log("Received cross promo image");
                        
                        // Either this callback or the delayed start step can run first; both
                        // create the popup only when it is null, so only one popup is made.
                        if (crosspromopopup == null)
                        {
                            crosspromopopup = EntityFactory.CreatePage(gameObject, "CrosspromoPopup");
                        }
                        
                        CrosspromoPopup pop = crosspromopopup.GetComponent<CrosspromoPopup>();
                        
                        pop.SetTexture(t);
                    });
                }
                else
                {
                    ConsoleLog.Log("Cross promo is active but there is no image url");
                }
            }
        }));

        Language.Get(string.Empty);

        profile.Load();

        // Set after loading, so this entry is true on every run whatever the saved value was.
        profile.Dictionary["sedan"] = true;

        messageboxgo = this.gameObject.CreateChild("MessageBox");

        messagebox = messageboxgo.AddComponent<StdMessageBox>();

        loadingscreen = new LoadingScreen();

        // Called once by hand so start-up gets the same handling as a later change, then
        // subscribed for future changes.
        OnProfileChanged();

        EventManager.Instance.OnProfileChanged += OnProfileChanged;

        EventManager.Instance.OnProfileLoaded += OnProfileLoaded;

        
        // Waits one frame, shows the loading screen for one second, then creates the game page and
        // the popup if needed, shows the game page at once, and raises the foreground event one
        // frame later.
        EventManager.Instance.InvokeNextFrame(() => 
        {
            loadingscreen.Show(1.0f);

            EventManager.Instance.InvokeInTime(1.0f, ()=> 
            {
                loadingscreen.Close();

                gamepage = EntityFactory.CreatePage(this.gameObject, "GamePage");

                if (crosspromopopup == null)
                {
                    crosspromopopup = EntityFactory.CreatePage(this.gameObject, "CrosspromoPopup");
                }

                GoToPage(gamepage, PageTransitionType.Immediate);



                EventManager.Instance.InvokeNextFrame(() => 
                {
                    EventManager.Instance.EnterForeGround();
                }); 
            }, false);  
        });

        FlurryAgent.Instance.logEvent("gamestart");

        RegisteriOSSystemNotifications();
    }

    public void OnReadyForRecording( bool enabled )
    {
        // RecordingEnabled starts false in Start and changes only when this is called.
        RecordingEnabled = enabled;

        ConsoleLog.Log("EveryPlay Recording is " + enabled);
    }

    private void serviceNotReadyHandler( string error ) {
        ConsoleLog.Log("Service is not ready");
    }

    private void serviceReadyHandler() 
    {
        ConsoleLog.Log ("Service is ready");
    }

    /// <summary>
    /// Languages the changed.
    /// </summary>
    public void LanguageChanged()
    {
        if (ishd == true)
        {
            fontscale = 2.0f;
        }
        else
        {
            fontscale = 1.0f;
        }

        if (Language.CurrentLanguage() == LanguageCode.RU)
        {
            fontscale *= 0.8f;
        }

        GameObject.Destroy(messageboxgo);

        messageboxgo = this.gameObject.CreateChild("MessageBox");

        messagebox = messageboxgo.AddComponent<StdMessageBox>();

        loadingscreen = new LoadingScreen();

        GameObject.Destroy(gamepage);

        // Destroy takes effect at the end of the frame, so the old reference still compares equal
        // to currentPage in the check below.
        GameObject oldgamepage = gamepage;

        gamepage = EntityFactory.CreatePage(gameObject, "GamePage");

        // A game page on display gives way to the new one at once; from another page (the
        // language page) the new one is shown when that page goes back to it.
        if (currentPage == oldgamepage)
        {
            GoToPage(gamepage, PageTransitionType.Immediate);
        }
    }

    /// <summary>
    /// Gos to page.
    /// </summary>
    /// <param name='page'>
    /// Page.
    /// </param>
    public void GoToPage(GameObject page, PageTransitionType transition = PageTransitionType.Immediate)
    {
        if (currentPage == page)
        {
            return;
        }
        
        if (currentPage == null)
        {
            currentPage = page;

            pagecontainer.AddChild(currentPage.GetSpriteContainer());
        }
        else
        {
            switch (transition)
            {
                //No animation, just go right to it.
                case PageTransitionType.Immediate:
                default:

                    newPage = page;

                    newPage.transform.position = new Vector3(0, newPage.transform.position.y, newPage.transform.position.z);
                    
                    pagecontainer.AddChild(newPage.GetSpriteContainer());
    
                    pagecontainer.RemoveChild(currentPage.GetSpriteContainer());
                    
                    previousPage = currentPage;
                    
                    currentPage = newPage;
                    
                    break;

                //horizontal whip pan
                case PageTransitionType.SlideX:

                    newPage = page;

                    newPage.transform.position = new Vector3(Futile.screen.width, newPage.transform.position.y, newPage.transform.position.z);
                     
                    pagecontainer.AddChild(newPage.GetSpriteContainer());
    
                    // The timer restarts at 0, and GoToPageUpdate runs on the event manager's
                    // Update event until the slide ends.
                    timer = 0;

                    EventManager.Instance.Update += GoToPageUpdate;
                    
                    break;
            }   
        }
    }

    /// <summary>
    /// Moves the current page left by lerping x from 0 to minus the screen width as timer goes from
    /// 0 to 1, keeping the new page one screen width to its right. Example: with width 960 and
    /// timer 0.25, the current page sits at -240 and the new page at 720. Lerp clamps at 1, so the
    /// last frame lands both pages exactly, then the old page is removed and the handler unhooks.
    /// </summary>
    protected void GoToPageUpdate(float _fDelta)
    {
        timer += _fDelta;

        currentPage.transform.position = new Vector3(Mathf.Lerp(0, -Futile.screen.width, timer), 
                                                    currentPage.transform.position.y, currentPage.transform.position.z);

        newPage.transform.position = new Vector3(currentPage.transform.position.x + Futile.screen.width, 
                                               newPage.transform.position.y, newPage.transform.position.z);

        if (timer >= 1.0f)
        {
            pagecontainer.RemoveChild(currentPage.GetSpriteContainer());

            previousPage = currentPage;

            currentPage = newPage;

            EventManager.Instance.Update -= GoToPageUpdate;
        }
    }

    /// <summary>
    /// Raises the application pause event.
    /// </summary>
    /// <param name='paused'>
    /// If set to <c>true</c> paused.
    /// </param>
    void OnApplicationPause(bool paused)
    {
        ConsoleLog.Log("OnApplicationPause: " + paused);

        if (paused == true)
        {
            Backgrounded = true;

            EventManager.Instance.EnterBackGround();

            // Example: 1,000,000 seconds past epochStart stores 1,000,600.
            onbackgroundtime = (int)(System.DateTime.Now - epochStart).TotalSeconds + 600;

            // A pause can arrive before Start has built the profile, so the save is skipped while
            // it is null.
            if (profile != null)
            {
                profile.Save();
            }

            FlurryAgent.Instance.logEvent("gameexit");

        }
        else
        {
            Backgrounded = false;
            
            EventManager.Instance.EnterForeGround();

            FlurryAgent.Instance.logEvent("gameresume");

            if (Data.interstitialads == true)
            {
                ConsoleLog.Log("Chartboost.showInterstitial Resume");

                ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.locationFromName("Resume"));
            }
            
        }
    }



    private void RegisteriOSSystemNotifications()
    {
        
    }

    
    public void RegisterLocalNotifications(int refilltime)
    {
        
    }


    /// <summary>
    /// Preloads the FX.
    /// </summary>
    /// <param name='particles'>
    /// Particles.
    /// </param>
    void PreloadFX(string particles)
    {
        Resources.Load("Prefabs/FX/"+particles);
    }

    void PreloadAllFX()
    {
        
    }

    /// <summary>
    /// Uses JNI to ask the Android package manager for the installed packages, and returns true on
    /// the first exact name match; it works only on Android, so callers check the platform first.
    /// </summary>
    private bool checkPackageAppIsPresent(string package) 
    {
        var up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        var pm = ca.Call<AndroidJavaObject>("getPackageManager");
        var installedPackages = pm.Call<AndroidJavaObject>("getInstalledPackages", 0);
        int numInstalledPackages = installedPackages.Call<int>("size");
        for (int i=0; i<numInstalledPackages; i++) 
        {
            var element = installedPackages.Call<AndroidJavaObject>("get", i);
            string androidPackageName = element.Get<string>("packageName");
            if ( androidPackageName.CompareTo( package ) == 0 )
                return true;    
        }
        return false;
    }

    /// <summary>
    /// Opens the facebook page.
    /// </summary>
    /// <returns>
    /// The facebook page.
    /// </returns>
    public IEnumerator OpenFacebookPage()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (checkPackageAppIsPresent("com.facebook.katana"))
            {
                Application.OpenURL("fb://profile/000000000000000");
            }
            else
            {
                Application.OpenURL("https://www.facebook.com/examplestudio");
            }
        }
        else
        {
            Application.OpenURL("fb://profile/000000000000000");

            yield return new WaitForSeconds(1.0f);

            if (Backgrounded == false)
            {
                Application.OpenURL("https://www.facebook.com/examplestudio");
            }
        }
        
    }

    /// <summary>
    /// Opens the twitter page.
    /// </summary>
    /// <returns>
    /// The twitter page.
    /// </returns>
    public IEnumerator OpenTwitterPage()
    {
        ConsoleLog.Log("OpenTwitterPage");

        if (Application.platform == RuntimePlatform.Android)
        {
            if (checkPackageAppIsPresent("com.twitter.android"))
            {
                ConsoleLog.Log("OpenURL twitter://user?screen_name=examplestudio");

                Application.OpenURL("twitter://user?screen_name=examplestudio");
            }
            else
            {
                ConsoleLog.Log("OpenURL https://twitter.com/examplestudio");

                Application.OpenURL("https://twitter.com/examplestudio");
            }
        }
        else
        {
            Application.OpenURL("twitter://user?screen_name=examplestudio");

            yield return new WaitForSeconds(1.0f);

            if (Backgrounded == false)
            {
                Application.OpenURL("https://twitter.com/examplestudio");
            }
        }
        

        
    }

    /// <summary>
    /// Raises the profile loaded event.
    /// </summary>
    private void OnProfileLoaded()
    {
    }

    /// <summary>
    /// Raises the profile changed event.
    /// </summary>
    private void OnProfileChanged()
    {

    }

    /// <summary>
    /// Handles the multi touch.
    /// </summary>
    /// <param name='touches'>
    /// Touches.
    /// </param>
    public void HandleMultiTouch(FTouch[] touches)
    {
        if (Data.console == false)
        {
            return;
        }

        bool topright_old = topright;

        bool bottomleft_old = bottomleft;

        topright = false;

        bottomleft = false;

        for (int i = 0; i < touches.Length; i++)
        {
            FTouch touch = touches[i];

            if (toprightrect.Contains(touch.position))
            {
                topright = true;
            }

            if (bottomleftrect.Contains(touch.position))
            {
                bottomleft = true;
            }
        }   

        if (topright_old == false || bottomleft_old == false)
        {
            if (bottomleft == true && topright == true)
            {
                Console.Instance.Toggle();
            }
        }
    }

    void applicationDidEnterBackground()
    {
        
    }

    void applicationDidBecomeActive()
    {
        
    }

    void applicationDidReceiveMemoryWarning()
    {
        
    }

    void applicationWillResignActive()
    {
        
    }

    void applicationWillTerminate()
    {
        
    }
 

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        float s = Time.smoothDeltaTime;

        if (Data.console == true)
        {
            // The branches exclude each other, so at most one key action runs per frame.
            if ((Input.GetKeyDown(KeyCode.BackQuote) || Input.GetKeyDown(KeyCode.Quote) || Input.GetKeyDown(KeyCode.DoubleQuote) || Input.GetKeyDown(KeyCode.Q)))
            {
                Console.Instance.Toggle();
            }
            else if (Input.GetKeyDown(KeyCode.KeypadPlus))
            {
                // Keypad plus doubles the time scale and minus halves it, clamped to 0.1 to 2.
                // From 1, plus gives 2 and a second plus stays at 2; minus from 0.1 gives 0.05,
                // which is clamped back to 0.1.
                Time.timeScale *= 2f;
                Time.timeScale = Mathf.Clamp(Time.timeScale, 0.1f, 2f);
                ConsoleLog.Log("Time Scale = " + Time.timeScale);
            }
            else if (Input.GetKeyDown(KeyCode.KeypadMinus))
            {
                Time.timeScale *= 0.5f;
                Time.timeScale = Mathf.Clamp(Time.timeScale, 0.1f, 2f);
                ConsoleLog.Log("Time Scale = " + Time.timeScale);
            }
            else if (Console.Instance.Container.stage != null)
            {
                // Other keys go to the console only while it is on the stage.
                Console.Instance.HandleKeyEvent();
            }
        }

        // The event manager gets unscaled time, which stays nonzero at time scale 0; step logic
        // gets the smoothed, scaled delta and is skipped while paused.
        EventManager.Instance.DoUpdate(Time.unscaledDeltaTime);

        if (Paused == false)
        {
            EventManager.Instance.DoStepLogic(s);
        }
        
        
    }
}
