/*
 * Builds and runs the in-game store popup. Awake lays out a dimming overlay, a top bar with coin
 * and life counts, a rewarded-video button and four coin-pack purchase buttons, and it sets up the
 * ad callbacks. Show refreshes the counts, adds the layout to the Futile stage, slides the panel
 * in and subscribes the video-reward and interstitial handlers. Close undoes those steps, calls
 * OnClose and destroys the GameObject, so an instance serves one showing. Coins are credited
 * through Unibill after a finished video or a successful purchase, and each credit ends with
 * Refresh redrawing the labels and button visibility.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using ChartboostSDK;
using WellFired;

public class StorePopup : MonoBehaviour, FSingleTouchableInterface, FCapturedTouchableInterface
{
	protected GameObject popup;
	protected FContainer popupcontainer;
	protected FSliceSprite background;
	protected FSprite greyoverlay;
	protected StdButton btnMainMenu;
	protected StdButton btnVideo;
	protected StdButton btnPurchase;
	
	protected FDFontLabel labelbank;
	protected FDFontLabel labellives;
	protected FDFontLabel rewardlabel;
	
	/// <summary>
	/// This is the root that is added to the stage and removed from it. It holds the overlay, the
	/// bar and the panel in that drawing order, so later children draw on top.
	/// </summary>
	protected FContainer container = new FContainer();
	protected GameObject btnnoconnection;
	/// <summary>
	/// The four purchase buttons. Refresh shows or hides them together, always opposite
	/// btnnoconnection.
	/// </summary>
	protected List<GameObject> buttons = new List<GameObject>();
	
	protected ShowOptions unityadsoptions;
	
	/// <summary>
	/// Coins credited per finished video. The value is reread from the PlayerPrefs key
	/// videorewardcoins in Awake and in every Refresh, falling back to 20.
	/// </summary>
	protected int videorewardcoins = 20;
	
	/// <summary>
	/// Invoked by Close just before the GameObject is destroyed.
	/// </summary>
	public System.Action OnClose;
	
	public void Awake()
	{
		
		// The panel's GameObject is centered on screen, and StartPopAnim later slides it from
		// below the screen back to this spot.
		popup = EntityFactory.CreateSpriteContainerGameObject(gameObject, "StorePopup");
		popupcontainer = popup.GetSpriteContainer();
		popup.transform.position = new Vector2(Futile.screen.halfWidth, Futile.screen.halfHeight);
		
		greyoverlay = new FSprite("bgblack.png");
		greyoverlay.anchorX = 0;
		greyoverlay.anchorY = 0;		
		// The overlay reaches 25 units past every screen edge: it starts at -25 and is the screen
		// size plus 50. Alpha 0.5 dims everything behind it.
		greyoverlay.x = -25;
		greyoverlay.y = -25;
		greyoverlay.width = Futile.screen.width+50;
		greyoverlay.height = Futile.screen.height+50;
		greyoverlay.alpha = 0.5f; 
		
		container.AddChild( greyoverlay );
		
		var bar = new FContainer();
		// Children of bar are placed relative to bar's origin, and bar itself sits at screen
		// center, so a y of halfHeight puts this strip along the top edge.
		StdSlice bar2 = new StdSlice("slicebtnnocolor.png", Futile.screen.width+20, 22, 8);
		bar2.SetPosition(0,Futile.screen.halfHeight);	
		bar.AddChild(bar2);
		
		var coinicon = new FSprite("coin-icon.png");
		coinicon.anchorX = 1;
		coinicon.anchorY = 0.5f;
		coinicon.SetPosition(Futile.screen.halfWidth-2, Futile.screen.halfHeight - 5);
		bar.AddChild(coinicon);
		
		labelbank = new FDFontLabel(Main.Instance.MainFont, "0", 8);
		labelbank.color = Color.white;
		labelbank.alignment = FLabelAlignment.Right;
		// Right-aligned, so the coin count grows leftward from just beside the coin icon, whose
		// right edge is anchored near the right screen edge.
		labelbank.SetPosition(Futile.screen.halfWidth-coinicon.width - 4, Futile.screen.halfHeight - 5);
		bar.AddChild(labelbank);
		
		var life = new FSprite("heart.png");
		life.anchorX = 0;
		life.anchorY = 0.5f;		
		life.SetPosition(-Futile.screen.halfWidth+1, Futile.screen.halfHeight - 5);
		bar.AddChild( life );
		
		labellives = new FDFontLabel(Main.Instance.MainFont, "0", 8);
		labellives.color = Color.white;
		labellives.alignment = FLabelAlignment.Center;
		labellives.SetPosition(-Futile.screen.halfWidth+coinicon.width + 4, Futile.screen.halfHeight - 5);
		bar.AddChild( labellives );
		
		bar.SetPosition(Futile.screen.halfWidth, Futile.screen.halfHeight);
		
		container.AddChild(bar);
		
		container.AddChild( popupcontainer );
		
		videorewardcoins = PlayerPrefs.GetInt("videorewardcoins", 20);
		
		var labelvideo = new FDFontLabel(Main.Instance.MainFont, videorewardcoins.ToString(), 8);
		labelvideo.color = Color.white;
		labelvideo.alignment = FLabelAlignment.Right;
		var coinicon1 = new FSprite("coin-icon.png");
		coinicon1.anchorX = 0;
		// Inside the button, the right-aligned amount ends at x -16 and the coin icon starts at
		// -14, so they sit side by side near the button's center; each pack below uses the same
		// offsets.
		labelvideo.x = -16;
		coinicon1.x = -14;
		
		var videobtn = EntityFactory.CreateButtonGameObject(popup, new Vector2(0f, 60f), OnBtnVideo, "    FREE", "slicebtnblue2.png", "slicebtnblue2.png", Main.Instance.MainFont, Color.white, Color.white, 12, true, 100, 24);
		
		videobtn.GetSpriteContainer().AddChild(labelvideo);
		videobtn.GetSpriteContainer().AddChild(coinicon1);
		
		// Kept so Refresh can rewrite the amount when videorewardcoins changes.
		rewardlabel = labelvideo;
		
		#region purchase coins
		
			{
		string productid = "com.lordenex.pocketcars.smallpackofcoins";
		// When the store has no item or no localized price for this id, the caption falls back to
		// fixed text.
		var purchaseitem = Unibiller.GetPurchasableItemById(productid);
		
		var btn1 = EntityFactory.CreateButtonGameObject(popup, new Vector2(0f, 30f), delegate()
		{
			OnBtnPurchase(productid);
		}, purchaseitem!=null && purchaseitem.localizedPriceString != null?purchaseitem.localizedPriceString:"X,XX$", "slicebtnviolet.png", "slicebtnviolet.png", Main.Instance.MainFont, Color.white, Color.white);
		var labelcoins1 = new FDFontLabel(Main.Instance.MainFont, "1000", 8);
		labelcoins1.color = Color.white;
		labelcoins1.alignment = FLabelAlignment.Right;
		var coinicon2 = new FSprite("coin-icon.png");
		coinicon2.anchorX = 0;
		labelcoins1.x = -16;
		coinicon2.x = -14;
		
		btn1.GetSpriteContainer().AddChild(labelcoins1);
		btn1.GetSpriteContainer().AddChild(coinicon2);
		btn1.GetComponent<StdButtonComponent>().Btn.label.alignment = FLabelAlignment.Center;
		
		buttons.Add(btn1);
		}
		
			{		
		string productid = "com.lordenex.pocketcars.mediumpackofcoins";
		var purchaseitem = Unibiller.GetPurchasableItemById(productid);
		
		var btn2 = EntityFactory.CreateButtonGameObject(popup, new Vector2(0f, 0f), delegate()
		{
			OnBtnPurchase(productid);
		},  purchaseitem!=null && purchaseitem.localizedPriceString != null?purchaseitem.localizedPriceString:"X,XX$", "slicebtnviolet.png", "slicebtnviolet.png", Main.Instance.MainFont, Color.white, Color.white);
		var labelcoins2 = new FDFontLabel(Main.Instance.MainFont, "10000", 8);
		labelcoins2.color = Color.white;
		labelcoins2.alignment = FLabelAlignment.Right;
		var coinicon3 = new FSprite("coin-icon.png");
		coinicon3.anchorX = 0;
		labelcoins2.x = -16;
		coinicon3.x = -14;
		
		btn2.GetSpriteContainer().AddChild(labelcoins2);
		btn2.GetSpriteContainer().AddChild(coinicon3);
		btn2.GetComponent<StdButtonComponent>().Btn.label.alignment = FLabelAlignment.Center;
		
		
		buttons.Add(btn2);
		}
		
			{		
		string productid = "com.lordenex.pocketcars.bigpackofcoins";
		var purchaseitem = Unibiller.GetPurchasableItemById(productid);
		
		var btn3 = EntityFactory.CreateButtonGameObject(popup, new Vector2(0f, -30f), delegate()
		{
			OnBtnPurchase(productid);
		},  purchaseitem!=null && purchaseitem.localizedPriceString != null?purchaseitem.localizedPriceString:"XX,XX$", "slicebtnviolet.png", "slicebtnviolet.png", Main.Instance.MainFont, Color.white, Color.white);
		var labelcoins3 = new FDFontLabel(Main.Instance.MainFont, "50000", 8);
		labelcoins3.color = Color.white;
		labelcoins3.alignment = FLabelAlignment.Right;
		var coinicon4 = new FSprite("coin-icon.png");
		coinicon4.anchorX = 0;
		labelcoins3.x = -16;
		coinicon4.x = -14;
		
		btn3.GetSpriteContainer().AddChild(labelcoins3);
		btn3.GetSpriteContainer().AddChild(coinicon4);
		btn3.GetComponent<StdButtonComponent>().Btn.label.alignment = FLabelAlignment.Center;
		
		buttons.Add(btn3);
		}
		
			{		
		string productid = "com.lordenex.pocketcars.verybigpackofcoins";
		var purchaseitem = Unibiller.GetPurchasableItemById(productid);
		
		var btn4 = EntityFactory.CreateButtonGameObject(popup, new Vector2(0f, -60f), delegate()
		{
			OnBtnPurchase(productid);
		},  purchaseitem!=null && purchaseitem.localizedPriceString != null?purchaseitem.localizedPriceString:"XX,XX$", "slicebtnviolet.png", "slicebtnviolet.png", Main.Instance.MainFont, Color.white, Color.white);
		var labelcoins4 = new FDFontLabel(Main.Instance.MainFont, "100000", 8);
		labelcoins4.color = Color.white;
		labelcoins4.alignment = FLabelAlignment.Right;
		var coinicon5 = new FSprite("coin-icon.png");
		coinicon5.anchorX = 0;
		labelcoins4.x = -16;
		coinicon5.x = -14;
		
		btn4.GetSpriteContainer().AddChild(labelcoins4);
		btn4.GetSpriteContainer().AddChild(coinicon5);
		btn4.GetComponent<StdButtonComponent>().Btn.label.alignment = FLabelAlignment.Center;
		
		buttons.Add(btn4);
		}
		
		#endregion
		
		// Placed at the first pack's spot, y 30. Refresh shows either this button or the packs,
		// never both.
		btnnoconnection = EntityFactory.CreateButtonGameObject(popup, new Vector2(0, 30), OnBtnNoConnection, "NO CONNECTION", "slicebtnorange.png", "slicebtnorange.png", Main.Instance.MainFont, Color.white, Color.white);
		
		var closebtn = EntityFactory.CreateButtonGameObject(popup, new Vector2(Futile.screen.halfWidth-10, Futile.screen.halfHeight-20), OnBtnClose, string.Empty, "btnclose.png", "btnclose.png", Main.Instance.MainFont, Color.white, Color.white, 8, false, 250, 100);
		var stdbtn = closebtn.GetComponent<StdButtonComponent>();
		// Expands the close button's hit area by 10 beyond its sprite.
		stdbtn.Btn.hitRect = stdbtn.Btn.hitRect.CloneWithExpansion(10);
		
		// These three handlers only log.
		Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
			
		unityadsoptions = new ShowOptions();
		// With pause set, Unity Ads pauses the game while the ad plays.
		unityadsoptions.pause = true;
		// Only a Finished result pays the reward, and videoCb also resumes the music. A skipped or
		// failed ad just resumes the music that OnBtnVideo paused.
		unityadsoptions.resultCallback = delegate(ShowResult result) {
			if(result == ShowResult.Finished)
			{
				videoCb(videorewardcoins);
			}
			else
			{
				MusicManager.Instance.ResumeMusic();
			}
		};
	}
	
	/// <summary>
	/// Subscribed only between Show and Close. Returning false tells Chartboost not to display
	/// interstitials during that time.
	/// </summary>
	private bool shouldDisplayInterstitial(CBLocation location)
	{
		return false;
	}

	private void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
	{
		Debug.Log(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
	}

	private void didCacheRewardedVideo(CBLocation location)
	{
		Debug.Log("didCacheRewardedVideo: " + location);
	}

	private void didDisplayRewardedVideo(CBLocation location)
	{
		Debug.Log("didDisplayRewardedVideo: " + location);
	}
	
	public void OnBtnClose()
	{
		Close();
	}
	
	/// <summary>
	/// Tries Unity Ads first, then a cached Chartboost rewarded video, and otherwise tells the
	/// player nothing is available. Music is paused up front and resumed by whichever path ends the
	/// attempt.
	/// </summary>
	public void OnBtnVideo()
	{
		FlurryAgent.Instance.logEvent("OnBtnVideo");
		GoogleAnalytics.LogEvent("OnBtnVideo");
		MusicManager.Instance.PauseMusic();
		ConsoleLog.Log("Unity Ads:" + Advertisement.isReady().ToString() + "  Chartboost Ads:" + Chartboost.hasRewardedVideo(CBLocation.Default).ToString());
		if(Advertisement.isReady())
			Advertisement.Show(null, unityadsoptions);
		else if(Chartboost.hasRewardedVideo(CBLocation.Default))
		{
			// The loading screen stays up until videoCb closes it after the reward.
			Main.Instance.Loadingscreen.Show(0.5f);
			Chartboost.showRewardedVideo(CBLocation.Default);
		}
		else
		{
			Main.Instance.MessageBox.Show("simplemessage");
			Main.Instance.MessageBox.SetText("txt", Language.Get("No offers available for the moment, try again later"));
			
			Main.Instance.MessageBox.SetActionOnButton("btnok", Language.Get("Ok"), delegate() {
				Main.Instance.MessageBox.Close();
			});
			
			MusicManager.Instance.ResumeMusic();
		}
	}
	
	/// <summary>
	/// Reinitialises Unibill. The remove-then-add keeps a single onBillerReady subscription however
	/// often the button is pressed, and the Refresh in onBillerReady decides whether the packs
	/// reappear.
	/// </summary>
	public void OnBtnNoConnection()
	{
		Unibiller.onBillerReady-=onBillerReady;
		Unibiller.onBillerReady+=onBillerReady;//central point that handles the initialisation of the store.
		Unibiller.Initialise();
	}
	
	/// <summary>
	/// this delegate is called once the iap system is ready.  When the system is ready you can
	/// trigger purchases, query prices and handle the purchase of non-consumable items.
	/// </summary> 
	public void onBillerReady(UnibillState state)
	{
		Debug.Log("onBillerReady:" + state);
		
		if(state != UnibillState.CRITICAL_ERROR)
		{
			Refresh();
		}
	}
	
	public void OnBtnPurchase(string productid)
	{
		FlurryAgent.Instance.logEvent("OnPurchase" + productid);
		GoogleAnalytics.LogEvent("OnPurchase" + productid);
		ConsoleLog.Log("OnPurchase" + productid);
		// The captured productid picks the coin amount. An id missing from the switch credits
		// nothing but still runs the steps after the switch.
		IAP.Instance.Buy(productid, delegate(IAP.eTransactionResult tr) {
			
			if(tr == IAP.eTransactionResult.Succeeded)
			{
				switch(productid)
				{
					case "com.lordenex.pocketcars.smallpackofcoins":
						Unibiller.CreditBalance("coins", 1000);
					break;
					
					
					case "com.lordenex.pocketcars.mediumpackofcoins":
						Unibiller.CreditBalance("coins", 10000);
					break;
					
					
					case "com.lordenex.pocketcars.bigpackofcoins":
						Unibiller.CreditBalance("coins", 50000);
					break;
					
					
					case "com.lordenex.pocketcars.verybigpackofcoins":
						Unibiller.CreditBalance("coins", 100000);
					break;
				}
				
				// Any successful purchase turns off interstitial ads, sets the noa flag in the
				// profile and saves it, and destroys the banner if one exists.
				Data.interstitialads = false;
				Main.Instance.Profile.Dictionary["noa"] = true;
				Main.Instance.Profile.Save();	
				Refresh();
				
				if(Main.Instance.BannerView != null)
				{
					Main.Instance.BannerView.Destroy();
				}
			}
			else
			{
				// The retry box is shown on the next frame through EventManager rather than inside
				// the purchase callback. Ok closes it and calls OnBtnPurchase again with the same
				// id.
				EventManager.Instance.InvokeNextFrame(delegate() {
					
					Main.Instance.MessageBox.Show("stdmessagebox");
					Main.Instance.MessageBox.SetText("txt", Language.Get("Purchase Failed, Try again?"));
					
					Main.Instance.MessageBox.SetActionOnButton("btnok", Language.Get("Ok"), delegate() {
						Main.Instance.MessageBox.Close();
						OnBtnPurchase(productid);
					});
					
					Main.Instance.MessageBox.SetActionOnButton("btncancel", Language.Get("Cancel"), delegate() {
						Main.Instance.MessageBox.Close();
					});
					
				});
			}
		});
	}
	
	/// <summary>
	/// Chartboost's reward argument is ignored and videorewardcoins is credited instead. Another
	/// video is then cached for the next press.
	/// </summary>
	protected void didCompleteRewardedVideo(CBLocation l, int reward)
	{
		videoCb(videorewardcoins);
		Chartboost.cacheRewardedVideo(l);
	}
	
	protected void VunglevideoCb()
	{
		videoCb(videorewardcoins);
	}
	
	/// <summary>
	/// Shared end of every rewarded-video path: it closes the loading screen, resumes the music,
	/// credits the reward coins, plays the coin sound and redraws.
	/// </summary>
	protected void videoCb(int reward)
	{
		Main.Instance.Loadingscreen.Close();
		MusicManager.Instance.ResumeMusic();
		ConsoleLog.Log("videoCb");
		Unibiller.CreditBalance("coins", reward);
		FSoundManager.PlaySound("coinbuy");
		Refresh();
	}
	
	/// <summary>
	/// Needs Awake to have run, since it writes to labels created there. IAP.Instance.Disabled
	/// picks which set of buttons is visible, and Show or Hide is sent as a Unity message to each
	/// button GameObject.
	/// </summary>
	protected void Refresh()
	{
		videorewardcoins = PlayerPrefs.GetInt("videorewardcoins", 20);
		// The Unibill coin balance is a decimal and is shown as is.
		decimal coins = Unibiller.GetCurrencyBalance("coins");
		labelbank.text = coins.ToString();
		labellives.text = Main.Instance.Profile.Life.ToString();
		rewardlabel.text = videorewardcoins.ToString();
		
		if(IAP.Instance.Disabled)
		{
			btnnoconnection.SendMessage("Show");
			
			foreach(var btn in buttons)
			{
				btn.SendMessage("Hide");
			}
		}
		else
		{
			btnnoconnection.SendMessage("Hide");
			
			foreach(var btn in buttons)
			{
				btn.SendMessage("Show");
			}
		}
	}
	
	/// <summary>
	/// Pair each call with Close: the handlers added here are removed only there, and a second Show
	/// before Close would add each handler again.
	/// </summary>
	public void Show()
	{
		ConsoleLog.Log("cacheRewardedVideo(CBLocation.Default)");
		Chartboost.cacheRewardedVideo(CBLocation.Default);
		Refresh();
		Futile.stage.AddChild(container);
		StartPopAnim();
		Futile.touchManager.AddSingleTouchTarget(this);
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
	}
	
	public void Close()
	{
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
		iTween.Stop(gameObject);
		container.RemoveFromContainer();
		Futile.touchManager.RemoveSingleTouchTarget(this);
		
		if(OnClose != null)
		{
			OnClose();
		}
		
		// Destroying the GameObject ends this popup, and a new showing needs a new instance whose
		// Awake rebuilds the layout.
		Destroy(gameObject);
	}
	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so container can still be emptied
	/// after Close.
	/// </summary>
	public void Release()
	{
		Close();
		container.RemoveAllChildren();
	}
	
	#region anim
	
	protected void StartPopAnim()
	{
		// Starts one screen height below the bottom and slides to center in 0.5 seconds. The
		// ignoretimescale flag keeps it moving while Time.timeScale is 0.
		popup.transform.position = new Vector2(Futile.screen.halfWidth, -Futile.screen.height);
		iTween.Stop(popup);
		iTween.MoveTo(popup, iTween.Hash("position", new Vector3(Futile.screen.halfWidth, Futile.screen.halfHeight, 0), "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad, "ignoretimescale", true));
	}
	
	#endregion
	
	#region FTouch
	
	/// <summary>
	/// Returning true claims every single touch that reaches the popup, so the touch is not passed
	/// on to targets below it.
	/// </summary>
	public bool HandleSingleTouchBegan (FTouch touch) 
	{
		return true;
	}
	
	public void HandleSingleTouchMoved (FTouch touch) {
		
	}
	
	public void HandleSingleTouchEnded (FTouch touch) {
		
	}
	
	public void HandleSingleTouchCanceled (FTouch touch) {
		
	}
		
	/// <summary>
	/// Touch priority follows the container's depth in the display tree.
	/// </summary>
	public int touchPriority { get { return container.depth; } }
	
	#endregion
}
