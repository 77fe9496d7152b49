/*
 * Runs one driving session on a Futile page. Awake builds the scrolling road, the header and the
 * tutorial. Each StartGame resets the counters, uses up a life and places the player car. The
 * first touch hides the tutorial, and SpawnCars then starts timed traffic and coin waves through
 * EventManager invokers, each of which reschedules itself. StepLogic, subscribed for each game,
 * scrolls the road and adds up distance. OnPlayerDie tweens the time scale to zero, and GameOver
 * then cancels the invokers, records the results, submits the score and shows a popup whose retry
 * starts the next game.
 */
using UnityEngine;
	using System;
	using System.Collections.Generic;
	using ChartboostSDK;

	/// <summary>
	/// Takes touches as a single-touch target, which StartGame registers and which OnPlayerDie and
	/// HandleRemovedFromStage unregister.
	/// </summary>
	public class GamePage : PageComponent, FSingleTouchableInterface, FCapturedTouchableInterface {

		// +----------------------------------------------------------------------
		// |                           Member attributes                         |
		// +----------------------------------------------------------------------

		protected GameOverPopup gameover;
		protected FRepeatSprite leftbackground;
		protected FRepeatSprite rightbackground;
		protected FRepeatSprite background;
		protected FSprite road;
		protected FSprite road2;
		protected FSprite logo;

		protected FContainer logocontainer;
		protected FDFontLabel labelscore;
		protected FDFontLabel labelcoins;
		protected FDFontLabel copyright;
		protected FContainer headercontainer = new FContainer ();
		/// <summary>
		/// Each car and coin the spawners create is appended here so DestroyObjects can destroy
		/// them at a restart or when the page leaves the stage.
		/// </summary>
		protected System.Collections.Generic.List<GameObject> objectlist = new List<GameObject>();

		/// <summary>
		/// Holds every pending spawn timer; GameOver and HandleRemovedFromStage cancel each one and
		/// clear the list, which is what stops the self-rescheduling spawn loops.
		/// </summary>
		protected System.Collections.Generic.List<Invoker> invokers = new List<Invoker>();

		protected GameObject playercar;
		protected GameObject logogo;
		protected GameObject btngiftiz;
		/// <summary>
		/// Traffic prefab names, drawn with Next by SpawnCarsInLanes and the per-lane spawners.
		/// </summary>
		protected ShuffleBag<string> sb_cars = new ShuffleBag<string>();
		public GameOverPopup Gameover { get { return gameover; } }

		protected FContainer carscontainer = new FContainer ();
		protected FContainer tutocontainer = new FContainer ();

		protected bool dead;
		/// <summary>
		/// True from StartGame until the first touch; while it is true no traffic spawns, and that
		/// first touch both starts spawning and steers.
		/// </summary>
		protected bool tutovisible = true;
		/// <summary>
		/// Units scrolled per unit of dt; StepLogic adds a tenth of it to distance, so 150 per
		/// second gives 15 distance per second.
		/// </summary>
		protected float speed = 150f;
		/// <summary>
		/// Latest coin-wave timer scheduled by CoinCollected or ResetCoinCombo; ResetCoinCombo
		/// cancels this one before it schedules a new one.
		/// </summary>
		protected Invoker coinspawninvoker;
		protected float distance;

		public string[] Playercars { get { return playercars; } }
		public string[] Playercarnames { get { return playercarnames; } }
		public int Selectedcar { get { return selectedcar; } set { selectedcar = value; } }
		/// <summary>
		/// Parallel to playercarnames and indexed by selectedcar; StartGame appends ".png" to the
		/// entry to get the player car sprite.
		/// </summary>
		public string[] playercars = { "sedan", "van", "pickup", "taxi", "police", "compact", "mini", "musclecarblue", "torino", "sportscar1", "sportscar2", "viper", "lambo", "ferrari", "general-lee" };
		public string[] playercarnames = { "sedan", "van", "pickup", "taxi", "police", "compact", "little", "muscle", "gran toro", "racer", "charge", "venom", "lambda", "testa", "general" };
		public int selectedcar = 0;

		protected int coins;
		/// <summary>
		/// A coin wave holds coincombo + 1 coins, and coincombo is capped at coincombomax;
		/// coinspawned and coincombocollected count the current wave so CoinCollected can tell when
		/// all of it was picked up.
		/// </summary>
		protected int coincombo;
		protected int coincombomax = 4;
		protected int coinspawned;
		protected int coincombocollected;

		protected ShuffleBag<int> sb_lane = new ShuffleBag<int>();
		protected ShuffleBag<int> sb_coinslane = new ShuffleBag<int>();
		protected ShuffleBag<int> sb_numcars = new ShuffleBag<int>();

		/// <summary>
		/// These delay defaults are replaced from PlayerPrefs each time SpawnCars runs, using the
		/// same values as fallbacks.
		/// </summary>
		protected float spawndelaymax = 2f;
		protected float spawndelaymin = 1f;

		protected float spawncoinsdelaymax = 5f;
		protected float spawncoinsdelaymin = 2f;


		public GamePage ()
		{
			// ShuffleBag pour selection aléatoire des voitures.
			sb_cars.Add ("Car01");
			sb_cars.Add ("Car02");
			sb_cars.Add ("Car03");
			sb_cars.Add ("Car04");
			sb_cars.Add ("Car05");
			sb_cars.Add ("Car06");
			sb_cars.Add ("Car07");
			sb_cars.Add ("Car08");
			sb_cars.Add ("Car09");
			sb_cars.Add ("Car10");
			sb_cars.Add ("Car11");
			sb_cars.Add ("Car12");
			sb_cars.Add ("Car13");
			sb_cars.Add ("Car14");
			sb_cars.Add ("Car15");
			sb_cars.Add ("Car16");
			sb_cars.Add ("Car17");
			sb_cars.Add ("Car18");
			sb_cars.Add ("Car19");
			sb_cars.Add ("Car20");

			// ShuffleBag pour selection aléatoire des lignes.
			sb_lane.Add (-2);
			sb_lane.Add (-1);
			sb_lane.Add (0);
			sb_lane.Add (1);
			sb_lane.Add (2);

			sb_coinslane.Add (-2);
			sb_coinslane.Add (-1);
			sb_coinslane.Add (0);
			sb_coinslane.Add (1);
			sb_coinslane.Add (2);

			// Possible car counts per traffic wave, drawn by SpawnCarsInLanes.
			sb_numcars.Add (1);
			sb_numcars.Add (2, 3);
			sb_numcars.Add (3, 4);
			sb_numcars.Add (4, 1);
		}
	
		////////////////////////////////
		/// <summary>
		/// Unity Messages
		/// </summary>
		////////////////////////////////
		
		public void Awake ()
		{
			// Background
			leftbackground = new FRepeatSprite ("roadsidetile", 64, Futile.screen.height + 64);
			// With anchorX at 1 the right edge sits at the given x, so the left roadside ends 40
			// units left of centre. The right one is mirrored by scaleX -1 and starts 40 units
			// right, which leaves an 80-unit gap for the road tile.
			leftbackground.anchorX = 1f;
			leftbackground.SetPosition (Futile.screen.halfWidth - 40, Futile.screen.halfHeight);
			AddChild (leftbackground);

			rightbackground = new FRepeatSprite ("roadsidetile", 64, Futile.screen.height + 64);
			rightbackground.anchorX = 1f;
			rightbackground.SetPosition (Futile.screen.halfWidth + 40, Futile.screen.halfHeight);
			rightbackground.scaleX = -1f;
			AddChild (rightbackground);

			// The extra 64 of height covers the largest scroll offset that StepLogic leaves, so no
			// gap shows at the edges.
			background = new FRepeatSprite ("roadtile", 80, Futile.screen.height + 64);
			background.SetPosition (Futile.screen.halfWidth, Futile.screen.halfHeight);
			AddChild (background);

			// Cars
			this.AddChild (carscontainer);

			FButton btnpause = new FButton ("btnpause.png", "btnpause.png", "Click");
			btnpause.x = btnpause.sprite.width / 2;
			btnpause.y = Futile.screen.height - btnpause.sprite.height / 2;
			btnpause.alpha = 0.5f;
			// Grows the touch area by 15 on each side so the small corner button is easier to hit.
			btnpause.hitRect = btnpause.hitRect.CloneWithExpansion (15);
			btnpause.SignalRelease += delegate(FButton button) {
				OnBtnPause ();
			};
			headercontainer.AddChild (btnpause);

			// LabelScore
			labelscore = new FDFontLabel (Main.Instance.MainFont, "0", 8);			
			labelscore.color = Color.white;
			labelscore.SetPosition (Futile.screen.halfWidth, Futile.screen.height - 10);
			headercontainer.AddChild (labelscore);

			FSprite iconcoins = new FSprite ("coin-icon.png");
			iconcoins.anchorX = 1f;
			iconcoins.anchorY = 0.5f;
			
			iconcoins.SetPosition (Futile.screen.width - 2, Futile.screen.height - 5);
			headercontainer.AddChild (iconcoins);

			// labelCoin
			labelcoins = new FDFontLabel (Main.Instance.MainFont, "0", 8);
			labelcoins.color = Color.white;
			labelcoins.alignment = FLabelAlignment.Right;
			labelcoins.SetPosition (Futile.screen.width - iconcoins.width - 4, Futile.screen.height - 5);

			headercontainer.AddChild (labelcoins);


			this.AddChild (headercontainer);

			// The tutorial children are offsets from the container, which is centred below, so x
			// at minus a quarter screen width marks the middle of the left half, where a tap
			// steers left.
			FSprite tapleft = new FSprite ("tapleft.png");
			tapleft.alpha = 0.7f;
			tapleft.SetPosition (-Futile.screen.halfWidth / 2, 10);
			FSprite taphand = new FSprite ("taphand.png");
			taphand.alpha = 0.7f;
			taphand.SetPosition (-Futile.screen.halfWidth / 2, -10);
			FSprite tapright = new FSprite ("tapright.png");
			tapright.alpha = 0.7f;
			tapright.SetPosition (Futile.screen.halfWidth / 2, 10);
			FSprite taphand2 = new FSprite ("taphand.png");
			taphand2.alpha = 0.7f;
			taphand2.SetPosition (Futile.screen.halfWidth / 2, -10);	
			tutocontainer.AddChild (tapleft);
			tutocontainer.AddChild (taphand);
			tutocontainer.AddChild (tapright);
			tutocontainer.AddChild (taphand2);
			tutocontainer.SetPosition (Futile.screen.halfWidth, Futile.screen.halfHeight);
			
			// The logo is given its own GameObject so that iTween can move its transform off
			// screen in SpawnCars; StartGame puts it back.
			logogo = EntityFactory.CreateSpriteContainerGameObject (this.gameObject, "Logo", new Vector3 ());
			logocontainer = logogo.GetSpriteContainer ();
			logogo.transform.position = new Vector2 (Futile.screen.halfWidth,4 * Futile.screen.height / 5);
			logo = new FSprite ("logo.png");
			logocontainer.AddChild (logo);
			AddChild (logocontainer);

			copyright = new FDFontLabel (Main.Instance.MainFont, "(c) Sample Studio 2014", 8);
			copyright.SetPosition (Futile.screen.halfWidth, 8);
			AddChild (copyright);

			btngiftiz = EntityFactory.CreateButtonGameObject (this.gameObject, new Vector2 (10, 30), OnBtnGiftiz, string.Empty, "giftiz_logo.png", "giftiz_logo.png", Main.Instance.MainFont, new Color (1, 1, 1, .6f), Color.white, 8);

			// Going to the background pauses through the same path as the pause button, which
			// returns early once the player is dead.
			EventManager.Instance.OnEnterBackGround += OnBtnPause;

			// to intercept onInterstitialAd
			Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
		}

		/// <summary>
		/// Allows interstitials only while dead, so ads can show after a crash but not during a
		/// run.
		/// </summary>
		bool shouldDisplayInterstitial (CBLocation location)
		{
			Debug.Log ("shouldDisplayInterstitial: " + location + " = " + dead);
			if (dead) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Freezes the game by setting the time scale to zero. Resume eases it back from 0 to 1
		/// over one second through updatetimescale, with ignoretimescale set so the tween itself
		/// runs while time is frozen.
		/// </summary>
		void OnBtnPause ()
		{
			if (dead) {
				return;
			}

			if (Main.Instance.RecordingEnabled) {
				Everyplay.PauseRecording ();
			}

			Main.Instance.Paused = true; 
			Time.timeScale = 0f;
			
			Main.Instance.MessageBox.Show ("simplemessage");
			Main.Instance.MessageBox.SetText ("txt", "Pause");
			Main.Instance.MessageBox.SetActionOnButton ("btnok", Language.Get ("Resume"),
			                                            () => {
				if (Main.Instance.RecordingEnabled) {
					Everyplay.ResumeRecording ();
				}
				Main.Instance.Paused = false; 
				iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 1f, "onupdate", "updatetimescale", "easetype", iTween.EaseType.easeInCubic, "ignoretimescale", true));
				Main.Instance.MessageBox.Close ();
			});
		}

		/// <summary>
		/// Logs the press to both analytics services, then passes the click on to the Giftiz
		/// binding.
		/// </summary>
		protected void OnBtnGiftiz ()
		{
			FlurryAgent.Instance.logEvent ("OnBtnGiftiz");
			GoogleAnalytics.LogEvent ("OnBtnGiftiz", string.Empty, string.Empty);
			GiftizBinding.buttonClicked ();
		}


		// Use this for initialization
		void Start ()
		{	
			// Game Over Popup
			GameObject go = this.gameObject.CreateChild ("GameOverPopup");
			// The popup is created once here and reused by every GameOver.
			gameover = go.AddComponent<GameOverPopup> ();	
		}

		/// <summary>
		/// Runs once per game, on the first touch. It reloads the tuning values, starts recording
		/// if that is supported, slides the logo above the screen and schedules the first traffic
		/// and coin waves.
		/// </summary>
		public void SpawnCars ()
		{
			copyright.isVisible = false;
			this.spawndelaymax = PlayerPrefs.GetFloat ("spawndelaymax", 2f);
			this.spawndelaymin = PlayerPrefs.GetFloat ("spawndelaymin", 1f);
			this.spawncoinsdelaymax = PlayerPrefs.GetFloat ("spawncoinsdelaymax", 5f);
			this.spawncoinsdelaymin = PlayerPrefs.GetFloat ("spawncoinsdelaymin", 2f);
			this.coincombomax = PlayerPrefs.GetInt ("coincombomax", 4);

			if (Main.Instance.RecordingEnabled) {
				if (Everyplay.IsRecordingSupported ()) {
					Everyplay.StartRecording ();
					ConsoleLog.Log ("EveryPlay StartRecording");
				}
			}

			iTween.MoveTo (logogo, iTween.Hash ("time", 1f, "position", new Vector3 (Futile.screen.halfWidth, Futile.screen.height * 1.5f), "easetype", iTween.EaseType.easeInExpo));
			// Both timers go into invokers so GameOver can cancel them.
			invokers.Add (EventManager.Instance.InvokeInTime (RXRandom.Range (spawndelaymin, spawndelaymax), SpawnCarsInLanes));
			invokers.Add (EventManager.Instance.InvokeInTime (RXRandom.Range (spawncoinsdelaymin, spawncoinsdelaymax), SpawnCoins));

			if (btngiftiz != null) {
				btngiftiz.SendMessage ("Hide");
			}
		}

		/// <summary>
		/// Called for each coin picked up. When the wave is complete, the combo rises by one up to
		/// coincombomax and the next wave is scheduled. For example, a combo of 1 gives a 2-coin
		/// wave, and collecting both coins makes the next wave 3 coins.
		/// </summary>
		public void CoinCollected ()
		{
			coins++;
			this.coincombocollected++;
			// The equality test fires once per wave, when the last coin of that wave is collected.
			if (this.coincombocollected == this.coinspawned) {
				// increase bonus
				this.coincombo = Math.Min (coincombo + 1, coincombomax);

				this.coinspawninvoker = EventManager.Instance.InvokeInTime (RXRandom.Range (this.spawncoinsdelaymin, this.spawncoinsdelaymax), SpawnCoins);
				invokers.Add (this.coinspawninvoker);
			}
		}

		/// <summary>
		/// Drops the combo to zero, cancels any pending coin wave and schedules a fresh one, so at
		/// most one wave timer is kept in coinspawninvoker.
		/// </summary>
		public void ResetCoinCombo ()
		{
			this.coincombo = 0;
			if (this.coinspawninvoker != null) {
				this.coinspawninvoker.Cancel ();
			}
			this.coinspawninvoker = EventManager.Instance.InvokeInTime (RXRandom.Range (this.spawncoinsdelaymin, this.spawncoinsdelaymax), SpawnCoins);
			invokers.Add (this.coinspawninvoker);
		}

		/// <summary>
		/// Places coincombo + 1 coins in one lane, 16 units apart upward from y 256. For example, a
		/// combo of 2 in lane 1 puts coins at x = halfWidth + 16 and y = 256, 272 and 288. It does
		/// not reschedule itself.
		/// </summary>
		public void SpawnCoins ()
		{
			int celldistance = 16;
			int lane = sb_coinslane.Next ();
			this.coinspawned = 0;
			
			for (int j = 0; j < this.coincombo + 1; j++) {
				objectlist.Add (EntityFactory.CreatePrefab (carscontainer, "Coin", new Vector2 (Futile.screen.halfWidth + lane * celldistance, 256 + j * 16)));
				this.coinspawned++;
			}
			this.coincombocollected = 0;
		}


		/// <summary>
		/// Spawns one traffic wave and reschedules itself. Refilling sb_lane on each call and
		/// drawing with NextAndRemove keeps every car in a wave in its own lane; at most 4 cars fit
		/// the 5 lanes.
		/// </summary>
		public void SpawnCarsInLanes ()
		{
			// Number of objects to spawn in 1,2,3 or 4 lane
			int numcars = sb_numcars.Next ();
			int celldistance = 16;

			this.sb_lane.Items.Clear ();
			this.sb_lane.Add (-2);
			this.sb_lane.Add (-1);
			this.sb_lane.Add (0);
			this.sb_lane.Add (1);
			this.sb_lane.Add (2);
			
			for (int i = 0; i < numcars; i++) {
				// Cars start between 276 and 406 units up, above the player, with the prefab drawn
				// from sb_cars.
				objectlist.Add (EntityFactory.CreatePrefab (carscontainer, sb_cars.Next (), new Vector2 (Futile.screen.halfWidth + sb_lane.NextAndRemove () * celldistance, 256 + RXRandom.Range (20f, 150f))));
			}
			// rem is the progress within the current 1000 distance, from 0 up to just under 1, and
			// it lowers the upper delay bound without going below spawndelaymin. At distance 2500
			// with the defaults, rem is 0.5 and the delay falls in [1, 1.5]; at distance 3000 it
			// is back to [1, 2].
			float rem = (this.distance % 1000f) / 1000f;
			float delay = RXRandom.Range (spawndelaymin, System.Math.Max (spawndelaymin, spawndelaymax - rem));
			ConsoleLog.Log ("SpawnCarsInLanes in " + delay + "  d=" + rem);
			invokers.Add (EventManager.Instance.InvokeInTime (delay, SpawnCarsInLanes));
		}

		/// <summary>
		/// Spawns one car in a fixed lane just above the top edge and reschedules itself with the
		/// usual delay range; the four methods after it do the same for the other lanes.
		/// </summary>
		public void SpawnCarsLane1 ()
		{
			int celldistance = 16;
			objectlist.Add (EntityFactory.CreatePrefab (carscontainer, sb_cars.Next (), new Vector2 (Futile.screen.halfWidth + -2 * celldistance, Futile.screen.height + 100)));
			invokers.Add (EventManager.Instance.InvokeInTime (RXRandom.Range (spawndelaymin, spawndelaymax), SpawnCarsLane1));
		}
		public void SpawnCarsLane2 ()
		{
			int celldistance = 16;
			objectlist.Add (EntityFactory.CreatePrefab (carscontainer, sb_cars.Next (), new Vector2 (Futile.screen.halfWidth + -1 * celldistance, Futile.screen.height + 100)));
			invokers.Add (EventManager.Instance.InvokeInTime (RXRandom.Range (spawndelaymin, spawndelaymax), SpawnCarsLane2));
		}
		public void SpawnCarsLane3 ()
		{
			int celldistance = 16;
			objectlist.Add (EntityFactory.CreatePrefab (carscontainer, sb_cars.Next (), new Vector2 (Futile.screen.halfWidth + 0 * celldistance, Futile.screen.height + 100)));
			invokers.Add (EventManager.Instance.InvokeInTime (RXRandom.Range (spawndelaymin, spawndelaymax), SpawnCarsLane3));
		}
		public void SpawnCarsLane4 ()
		{
			int celldistance = 16;
			objectlist.Add (EntityFactory.CreatePrefab (carscontainer, sb_cars.Next (), new Vector2 (Futile.screen.halfWidth + 1 * celldistance, Futile.screen.height + 100)));
			invokers.Add (EventManager.Instance.InvokeInTime (RXRandom.Range (spawndelaymin, spawndelaymax), SpawnCarsLane4));
		}
		public void SpawnCarsLane5 ()
		{
			int celldistance = 16;
			objectlist.Add (EntityFactory.CreatePrefab (carscontainer, sb_cars.Next (), new Vector2 (Futile.screen.halfWidth + 2 * celldistance, Futile.screen.height + 100)));
			invokers.Add (EventManager.Instance.InvokeInTime (RXRandom.Range (spawndelaymin, spawndelaymax), SpawnCarsLane5));
		}

		/// <summary>
		/// A stored "giftiz" value of zero hides the button; any other value, or no stored value,
		/// shows it. The OnPlayerDie subscription made here is undone in HandleRemovedFromStage.
		/// </summary>
		public void HandleAddedToStage ()
		{
			int show_giftiz = PlayerPrefs.GetInt ("giftiz", 1);
			bool bshowgiftz = show_giftiz == 0 ? false : true;

			if (bshowgiftz && btngiftiz != null) {
				btngiftiz.SendMessage ("Show");
			} else {
				btngiftiz.SendMessage ("Hide");
			}

			// pub
			int show_admob = PlayerPrefs.GetInt ("admob", 1);
			bool badmob = show_admob == 0 ? false : true;
			
			if (Data.interstitialads && badmob) {

			} else {
				headercontainer.y = 0f;
			}
			
			EventManager.Instance.OnPlayerDie += OnPlayerDie;
			MusicManager.Instance.FadeStartMusic ("Dubmood_-_2D_Racer_Level_2", 0.5f);
			StartGame ();
		}

		/// <summary>
		/// Resets the run state and places a new player car. The tutorial comes back, so the next
		/// touch calls SpawnCars again.
		/// </summary>
		public void StartGame ()
		{
			if (Main.Instance.BannerView != null) {
				if (copyright.isVisible) {
					Main.Instance.BannerView.Hide ();
				} else {
					Main.Instance.BannerView.Show ();
				}
			} else {
				headercontainer.y = 0f;
			}

			Time.timeScale = 1f;
			dead = false;
			distance = 0f;
			coins = 0;
			coincombo = 0;
			coincombocollected = 0;

			// On consomme une life
			int maxlife = PlayerPrefs.GetInt ("maxlives", 20);
			// Uses up one life and clamps the result to the range 0 to maxlife; a Life of 0 stays
			// 0, and 25 with a maximum of 20 becomes 20.
			Main.Instance.Profile.Life = Math.Max (0, Math.Min (maxlife, Main.Instance.Profile.Life - 1));

			logogo.transform.position = new Vector2 (Futile.screen.halfWidth, 4 * Futile.screen.height / 5);
			// Registers again the touch target that OnPlayerDie removed.
			Futile.touchManager.AddSingleTouchTarget (this);

			// Destroys the previous run's cars, coins and player car before the new player car is
			// made.
			DestroyObjects ();
			playercar = EntityFactory.CreatePrefab (carscontainer, "PlayerCar", new Vector2 (Futile.screen.halfWidth, Futile.screen.height * 0.15f));			
			playercar.SendMessage ("ChangeCar", playercars[selectedcar] + ".png");
			AddChild (tutocontainer);
			tutovisible = true;
			MusicManager.Instance.FadeResumeMusic (0.5f);
			// GameOver and HandleRemovedFromStage remove this handler, so each game subscribes it
			// afresh.
			EventManager.Instance.StepLogic += StepLogic;
		}

		/// <summary>
		/// Shakes the camera twice, a quarter second apart, and reschedules itself every 2 seconds;
		/// these timers are not put in invokers.
		/// </summary>
		public void testcamshake ()
		{
			CameraShake.Instance.StartShake (0.5f, 10f, 150f);
			EventManager.Instance.InvokeInTime (0.25f, 
			                                    () => {
				CameraShake.Instance.StartShake (0.5f, 10f, 150f);
			}, true);
			EventManager.Instance.InvokeInTime (2f, testcamshake, true);
		}
		
		/// <summary>
		/// Unregisters touch and event handlers, cancels all pending spawns and destroys the
		/// spawned objects.
		/// </summary>
		public void HandleRemovedFromStage ()
		{
			Futile.touchManager.RemoveSingleTouchTarget (this);           
			foreach (Invoker i in invokers) {
				i.Cancel ();
			}
			invokers.Clear ();
			EventManager.Instance.OnPlayerDie -= OnPlayerDie;
			EventManager.Instance.StepLogic -= StepLogic;
			DestroyObjects ();
		}
		
		private void OnPlayerDie ()
		{
			// The dead flag makes any later death event in the same run do nothing.
			if (dead) return; 

			MusicManager.Instance.FadePauseMusic ();
			FSoundManager.PlaySound ("gameover", 0.45f);
			dead = true;
			Futile.touchManager.RemoveSingleTouchTarget (this);
			
			// Stops running tweens, such as a resume ramp, so they cannot fight the slowdown; time
			// then eases from 1 to 0 over one second and GameOver is called when it ends.
			iTween.Stop (this.gameObject);
			iTween.ValueTo (this.gameObject, iTween.Hash ("from", 1f, "to", 0f, "time", 1f, "onupdate", "updatetimescale", "oncomplete", "GameOver", "easetype", iTween.EaseType.easeInOutExpo, "ignoretimescale", true));
		}
		 
		/// <summary>
		/// Called by name from iTween's onupdate, so its name and float parameter must stay as they
		/// are.
		/// </summary>
		private void updatetimescale (float value)
		{
			Time.timeScale = value;
		}

		/// <summary>
		/// Ends the run. It removes StepLogic and cancels the spawn timers, then updates the stored
		/// "bd", "bc", "td" and "tab" values. It credits the run's coins, submits the score for the
		/// platform and shows the popup before saving the profile.
		/// </summary>
		private void GameOver ()
		{
			ConsoleLog.Log ("GameOver");
			EventManager.Instance.StepLogic -= StepLogic;

			foreach (Invoker i in invokers) {
				i.Cancel ();
			}
			invokers.Clear ();				

			// The score is the distance cut to a whole number, so 123.9 becomes 123.
			int this_score = (int)distance;

			int best_distance = Main.Instance.Profile.Dictionary.GetFieldValue ("bd", 0);
			int best_coins = Main.Instance.Profile.Dictionary.GetFieldValue ("bc", 0);
			int total_distance = Main.Instance.Profile.Dictionary.GetFieldValue ("td", 0);

			total_distance += this_score;
			Main.Instance.Profile.Dictionary ["td"] = total_distance;
			Main.Instance.Profile.Dictionary ["tab"] = System.DateTime.Now.Ticks;

			Unibiller.CreditBalance ("coins", coins);
			
			bool newscore = false;

			// Uses a strict comparison, so equalling the best distance does not count as a new
			// score.
			if (this_score > best_distance) {
				best_distance = this_score;
				Main.Instance.Profile.Dictionary ["bd"] = this_score;
				newscore = true;
			}

			if (coins > best_coins) {
				best_coins = coins;
				Main.Instance.Profile.Dictionary ["bc"] = coins;
			}

			if (Main.Instance.RecordingEnabled) {
				Everyplay.SetMetadata ("score", this_score);
				if (Everyplay.IsRecording ()) {
					Everyplay.StopRecording ();
					gameover.Btnreplay.SendMessage ("Bump");
				}
			}

			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				GameCenterManager.Instance.SubmitScore (this_score, "drive_distance");
			} else if (Application.platform == RuntimePlatform.Android) {
				if (Main.Instance.amazon) {
					AGSLeaderboardsClient.SubmitScore ("drive_distance", this_score);
				} else {
					GameCenterManager.Instance.SubmitScore (this_score, "YOUR_LEADERBOARD_ID");
				}
			}

			if (Main.Instance.giftiz) {
				// The Giftiz mission counts as complete when the score reaches the stored
				// threshold, 1000 by default.
				int missionscore = PlayerPrefs.GetInt ("giftizmissionscore", 1000);
				if (this_score >= missionscore) {
					GiftizBinding.missionComplete ();
				}
			}

			// Retry clears the objects and starts a new game on the same page.
			gameover.OnRetry = delegate {
				DestroyObjects ();
				StartGame ();
			};
			
			gameover.Show (this_score, best_distance, coins, newscore);
			Main.Instance.Profile.Save ();
		}

		/// <summary>
		/// Destroys every object in objectlist and the player car.
		/// </summary>
		private void DestroyObjects ()
		{
			foreach (GameObject o in this.objectlist) {
				Destroy (o);
			}

			Destroy (playercar);
		}

		/// <summary>
		/// Advances the game by dt. Distance only grows once the tutorial container has left the
		/// stage, that is after the first touch.
		/// </summary>
		private void StepLogic (float dt)
		{
			float delta = speed * dt;

			if (this.tutocontainer.container == null) {
				distance += delta / 10;
			}
			this.labelscore.text = ((int)(distance)).ToString ();
			this.labelcoins.text = coins.ToString ();
			
			// scroll background
			background.scrollY += delta;
			// Wrapping the offsets keeps them within one tile, 32 for the road and 64 for the
			// sides; a road offset of 70 becomes 6.
			background.scrollY = background.scrollY % 32;
			leftbackground.scrollY += delta;
			leftbackground.scrollY = leftbackground.scrollY % 64;
			// Copying the left offset keeps the two mirrored roadsides in step.
			rightbackground.scrollY = leftbackground.scrollY;
		}
		
		
		
		/// <summary>
		/// Steers for each touch that begins, using the screen half it lands in.
		/// </summary>
		public void HandleMultiTouch (FTouch[] touches)
		{
			foreach (FTouch t in touches) {
				
				if (t.phase == TouchPhase.Began) {
					if (t.position.x < Futile.screen.halfWidth) {
						playercar.SendMessage ("MoveLeft");
					} else {
						playercar.SendMessage ("MoveRight");
					}
				}
			}
		}

		/// <summary>
		/// The first touch of a game removes the tutorial and starts spawning before steering.
		/// Returning true claims the touch.
		/// </summary>
		public bool HandleSingleTouchBegan (FTouch touch)
		{
			if (tutovisible) {
				tutovisible = false;
				this.RemoveChild (tutocontainer);
				this.SpawnCars ();
			}

			if (touch.position.x < Futile.screen.halfWidth) {
				playercar.SendMessage ("MoveLeft");
			} else {
				playercar.SendMessage ("MoveRight");
			}
			return true;            
		}

		public void HandleSingleTouchMoved (FTouch touch)
		{
					
		}
		
		public void HandleSingleTouchEnded (FTouch touch)
		{
			
		}
		
		public void HandleSingleTouchCanceled (FTouch touch)
		{
			
		}
		
		/// <summary>
		/// Touch priority follows the page container's depth.
		/// </summary>
		public int touchPriority {
			get {
				return this.Container.depth;
			}
		}

		/// <summary>
		/// Clears the spawned objects and starts a new game.
		/// </summary>
		private void Restart ()
		{
			this.DestroyObjects ();
			this.StartGame ();
		}
	}
