/*
 * Builds and runs a modal popup offered when the player is out of lives. Awake lays out the
 * overlay, background, text and buttons once. Show picks which free-refill buttons appear, puts
 * the popup on stage and subscribes to Chartboost rewards; Close undoes that and destroys the
 * GameObject. Each button spends coins, opens a Facebook flow or plays a rewarded video, and each
 * successful path updates Main.Instance.Profile, saves it and calls Close. Prices, max lives and
 * the video reward come from PlayerPrefs, which Data.WebLoad can fill, with defaults in code.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Linq;

using Prime31;
using ChartboostSDK;

public class RefillPopup : MonoBehaviour, FSingleTouchableInterface, FCapturedTouchableInterface
{
	/// <summary>
	/// Root container that Show adds to the stage and Close removes. It holds the overlay and
	/// popupcontainer, and its depth serves as the touch priority.
	/// </summary>
	protected FContainer container = new FContainer();
	protected FSliceSprite background;	
	
	protected FSprite greyoverlay;
	
	protected FContainer popupcontainer;
	
	protected FPseudoHtmlText text;
	
	protected StdButton btnok;
	protected StdButton btncancel;
	
	protected GameObject popup;
	
	protected GameObject fbbtn;
	protected GameObject fbrequestbtn;
	protected GameObject freelivesbtn;
	
	/// <summary>
	/// Built once in Awake so that its result callback can grant the reward through videoCb.
	/// </summary>
	protected UnityEngine.Advertisements.ShowOptions unityadsoptions;
	
	/// <summary>
	/// Invoked by Close before the GameObject is destroyed.
	/// </summary>
	public Action OnClose;
		
	public void Awake()
	{		
		// Centres the popup on screen; the button positions below are offsets from this centre.
		popup = EntityFactory.CreateSpriteContainerGameObject(gameObject, "RefillPopup", new Vector3());
		popupcontainer = popup.GetSpriteContainer();
		popup.transform.position = new Vector2(Futile.screen.halfWidth, Futile.screen.halfHeight);
						
		greyoverlay = new FSprite("bgblack.png");
		greyoverlay.anchorX = 0;
		greyoverlay.anchorY = 0;
		// The overlay is anchored at its corner and oversized by 50 on every side, so at half
		// alpha it dims the whole screen behind the popup.
		greyoverlay.x = -50;
		greyoverlay.y = -50;
		greyoverlay.width = Futile.screen.width + 100;
		greyoverlay.height = Futile.screen.height + 100;
		greyoverlay.alpha = 0.5f;
		container.AddChild(greyoverlay);		
		container.AddChild(popupcontainer);
		
		// Sized 116 by 140, with 8-pixel slice insets.
		background = new FSliceSprite("slicebtnnocolor.png",116,140,8,8,8,8);
		popupcontainer.AddChild(background);
														
		string outofstr = "No more Lives left?";
		
		text = new FPseudoHtmlText(Main.Instance.MainFont, 8 * Main.Instance.FontScale, "<style text-color='#000000'>" + outofstr + "</style>", new FTextParams(), 100, PseudoHtmlTextAlign.Center, 0, null);
		text.x = 0;
		text.y = 45;
		popupcontainer.AddChild(text);
		
		GameObject refillbtn = EntityFactory.CreateButtonGameObject(popup, new Vector2(0, 20), OnBtnRefill,
			"Refill", "slicebtnorange.png", "slicebtnorange.png", Main.Instance.MainFont,
			Color.white, Color.white, 8,
		  	true, 100, 20);		
		// The label text is fixed; the amount actually debited comes from the refillprice setting
		// in OnBtnRefill, which defaults to 500.
		FDFontLabel priceref = new FDFontLabel(Main.Instance.MainFont, "500", 8);
		priceref.color = Color.white;
		priceref.alignment = FLabelAlignment.Right;
		FSprite refcoin = new FSprite("coin-icon.png");
		refcoin.anchorX = 0;
		// The label is right-aligned to end at x 26 and the coin icon starts at 28, so the price
		// sits just left of the icon.
		priceref.x = 26;
		refcoin.x = 28;
		refillbtn.GetSpriteContainer().AddChild(priceref);
		refillbtn.GetSpriteContainer().AddChild(refcoin);		
		
		StdButtonComponent refillbuttoncomp = refillbtn.GetComponent<StdButtonComponent>();
		refillbuttoncomp.Btn.label.alignment = FLabelAlignment.Right;
		
		GameObject unlimitedbtn = EntityFactory.CreateButtonGameObject(popup, new Vector2(0, -5), OnBtnUnlimited,
			"Unlimited", "slicebtnred.png", "slicebtnred.png", Main.Instance.MainFont,
			Color.white, Color.white, 8,
		  	true, 100, 20);		
		FDFontLabel priceunl = new FDFontLabel(Main.Instance.MainFont, "10000", 8);
		priceunl.color = Color.white;
		priceunl.alignment = FLabelAlignment.Right;
		FSprite unlcoin = new FSprite("coin-icon.png");
		unlcoin.anchorX = 0;
		priceunl.x = 36;
		unlcoin.x = 38;
		unlimitedbtn.GetSpriteContainer().AddChild(priceunl);
		unlimitedbtn.GetSpriteContainer().AddChild(unlcoin);		
		
		StdButtonComponent unlimitedbuttoncomp = unlimitedbtn.GetComponent<StdButtonComponent>();
		unlimitedbuttoncomp.Btn.label.alignment = FLabelAlignment.Right;
								
		// Both Facebook buttons occupy the same spot; Show makes at most one of them visible.
		fbbtn = EntityFactory.CreateButtonGameObject(popup, new Vector2(0, -30), OnBtnFacebookInvite,
			"FREE REFILL", "slicebtnviolet.png", "slicebtnviolet.png", Main.Instance.MainFont,
			Color.white, Color.white, 8,
		  	true, 100, 20);	
		fbrequestbtn = EntityFactory.CreateButtonGameObject(popup, new Vector2(0, -30), OnBtnFacebookAppRequest,
			"FREE REFILL", "slicebtnviolet.png", "slicebtnviolet.png", Main.Instance.MainFont,
			Color.white, Color.white, 8,
		  	true, 100, 20);	
		
		// Sits below the Facebook button by default; Show moves it up to -30 when the free refill
		// is hidden.
		freelivesbtn = EntityFactory.CreateButtonGameObject(popup, new Vector2(0, -55), OnBtnFreeLives,
			"FREE LIVES", "slicebtnblue2.png", "slicebtnblue2.png", Main.Instance.MainFont,
			Color.white, Color.white, 8,
		  	true, 100, 20);

		// Placed near the background's top-right corner; pressing it calls Close directly.
		GameObject closebtn = EntityFactory.CreateButtonGameObject(popup, new Vector2(50, 62), Close,
			"", "btnclose.png", "btnclose.png", Main.Instance.MainFont,
			Color.white, Color.white, 8,
		  	false, 250, 100);			
		
		// Unity Ads rewards only a Finished result; a skipped or failed video only resumes the
		// music, and the popup stays open.
		unityadsoptions = new UnityEngine.Advertisements.ShowOptions();
        // pause asks Unity Ads to pause the game while the video plays.
        unityadsoptions.pause = true;
        unityadsoptions.resultCallback = (result) => {
            if (result == UnityEngine.Advertisements.ShowResult.Finished) {
                // Reward player
                videoCb(0);
            } else {
                MusicManager.Instance.ResumeMusic();
            }
        };
	}
	
	public void Show()
	{
		// A missing setting counts as on; only a stored 0 hides the video button.
		bool enablevideolives =  (PlayerPrefs.GetInt("videorewardliveson", 1) == 0) ? false : true;
		
		FlurryAgent.Instance.logEvent("RefillPopup");
		GoogleAnalytics.LogEvent("RefillPopup");
	
		// fbrf holds the DateTime ticks of the last Facebook refill. A value of 0 means never,
		// which gives a huge elapsed time, so the offer shows.
		long lastfbrf = Main.Instance.Profile.Dictionary.GetFieldValue("fbrf", (long)0);
		DateTime datelastfbrf = new DateTime(lastfbrf);
		double timesincelastfbrf = (DateTime.Now - datelastfbrf).TotalSeconds;
				
		// 20 * 60 * 60 = 72000 seconds. A refill made 19 hours ago (68400 s) keeps both Facebook
		// buttons hidden.
		if (timesincelastfbrf > 20 * 60 * 60) //20 hours since last free refill
		{
		  	//send FB INVITE
			if (FacebookManager.Instance.CanSendFbMessage(Language.Get("ituneslink"), "http://i.imgur.com/iJ3F2l2.png", "Pixel Cars", "Pixel Cars", "Play Pixel Cars with your friends!"))
			{
				fbbtn.SendMessage("Show");
				fbrequestbtn.SendMessage("Hide");
			}
			else  //if not enabled, send FB App Request
			{
				fbbtn.SendMessage("Hide");
				fbrequestbtn.SendMessage("Show");
			}
			// Keeps the video button in the lower slot while a Facebook button takes -30.
			freelivesbtn.transform.position = new Vector2(0, -55);
		}
		else
		{
			//hide free refill	
			fbbtn.SendMessage("Hide");
			fbrequestbtn.SendMessage("Hide");
			freelivesbtn.transform.position = new Vector2(0, -30);
		}
		
		//enable watch video for extra lives
		if (enablevideolives)
			freelivesbtn.SendMessage("Show");
		else
			freelivesbtn.SendMessage("Hide");
		
		
		// Adding the container to the stage makes the popup visible; the touch registration below
		// then lets it take touches while it is open.
		Futile.stage.AddChild(container);
		
		StartPopAnim();
		
		Futile.touchManager.AddSingleTouchTarget(this);
		
		
	   
	    // Subscribed here and removed in Close. Calling Show twice without Close would add the
	    // handler twice.
	    ChartboostSDK.Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		
	}	
		
	public void Close()
	{ 	
		// Unsubscribing first stops a later Chartboost reward from reaching videoCb on a destroyed
		// popup.
		ChartboostSDK.Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		
		// Stops the pop-in tweens so that updatebump and updatealpha no longer run after
		// destruction.
		iTween.Stop(gameObject);
					
		container.RemoveFromContainer();	
		
		Futile.touchManager.RemoveSingleTouchTarget(this);
		
		// OnClose runs before Destroy, while the component still exists.
		if (OnClose != null)
			OnClose();
		
		Destroy(gameObject);
	}

	public void OnBtnRefill()
	{
		// DebitBalance succeeds only when enough coins are available. On success, lives are set to
		// max rather than added to, so 2 lives with a max of 20 become 20.
		int price = PlayerPrefs.GetInt("refillprice", 500);
		int max = PlayerPrefs.GetInt("maxlives", 20);
		
		if (Unibiller.DebitBalance("coins", price))
		{
			FlurryAgent.Instance.logEvent("RefillLives");
			GoogleAnalytics.LogEvent("RefillLives");
			
			FSoundManager.PlaySound("coinbuy");
			
			Main.Instance.Profile.Life = max;
		
		    Main.Instance.Profile.Save();
			
			Close();
		}
		else
		{
		   //ask to buy
			GameObject popupobject = Main.Instance.gameObject.CreateChild("StorePopup");
		
			StorePopup popup = popupobject.AddComponent<StorePopup>();
					
			popup.Show();
		}	
	}
	
	/// <summary>
	/// Unity Ads is tried first and Chartboost second; music is paused for the video and resumed in
	/// videoCb, after a skipped or failed Unity video, or in the no-offer branch.
	/// </summary>
	public void OnBtnFreeLives()
	{
		FlurryAgent.Instance.logEvent("OnBtnFreeLives");
		GoogleAnalytics.LogEvent("OnBtnFreeLives");
		
		MusicManager.Instance.PauseMusic();
		
		ConsoleLog.Log("Unity Ads:" + UnityEngine.Advertisements.Advertisement.isReady().ToString() + "  Chartboost Ads:" + ChartboostSDK.Chartboost.hasRewardedVideo(CBLocation.Default).ToString());
		// The Unity Ads reward arrives through unityadsoptions.resultCallback; the Chartboost
		// reward arrives through didCompleteRewardedVideo, subscribed in Show.
		if (UnityEngine.Advertisements.Advertisement.isReady())
		{
			UnityEngine.Advertisements.Advertisement.Show(null, unityadsoptions);
		}
		else if (ChartboostSDK.Chartboost.hasRewardedVideo(CBLocation.Default))
		{
	        // The loading screen covers the wait for Chartboost and is closed in videoCb.
	        Main.Instance.Loadingscreen.Show(0.5f);
	        ChartboostSDK.Chartboost.showRewardedVideo(CBLocation.Default);
		}
		else
		{
	        Main.Instance.MessageBox.Show("simplemessage");
            Main.Instance.MessageBox.SetText("txt", Language.Get("No offers available for the moment, try again later"));
            Main.Instance.MessageBox.SetActionOnButton("btnok", Language.Get("Ok"), () =>
            {
                Main.Instance.MessageBox.Close();
            });
			
			MusicManager.Instance.ResumeMusic();
	   }
	}
    
	public void OnBtnUnlimited()
	{
        int price = PlayerPrefs.GetInt("unlimitedprice", 10000);

		if (Unibiller.DebitBalance("coins", price))
		{			
			FlurryAgent.Instance.logEvent("UnlimitedLives");
			GoogleAnalytics.LogEvent("UnlimitedLives");
			
			FSoundManager.PlaySound("coinbuy");
						
			// Sets the ul flag in the profile dictionary and leaves the life count unchanged; the
			// default price is 10000 coins.
			Main.Instance.Profile.Dictionary["ul"] = true;
			
			Main.Instance.Profile.Save();			
			
			Close();	
		}
		else
		{
		   //ask to buy
			GameObject popupobject = Main.Instance.gameObject.CreateChild("StorePopup");
		
			StorePopup popup = popupobject.AddComponent<StorePopup>();
					
			popup.Show();
		}	
	}
	
	public void OnBtnFacebookInvite()
	{
		FlurryAgent.Instance.logEvent("OnBtnFacebookInvite");
		GoogleAnalytics.LogEvent("OnBtnFacebookInvite");
		
		
		// The explanation box comes first. The Facebook dialog opens only after Ok, and the box is
		// closed right after the send starts.
		Main.Instance.MessageBox.Show("simplemessage");
        Main.Instance.MessageBox.SetText("txt", Language.Get("Invite at least 3 of your friends to get a free refill"));
        Main.Instance.MessageBox.SetActionOnButton("btnok", Language.Get("Ok"), () =>
        {
			FlurryAgent.Instance.logEvent("OnBtnFacebookInviteSend");
			GoogleAnalytics.LogEvent("OnBtnFacebookInviteSend");
			
			FacebookManager.Instance.SendFbMessage("https://itunes.apple.com/us/app/pixel-cars/idYOUR_APP_ID?ls=1&mt=8", "http://i.imgur.com/iJ3F2l2.png", "Pixel Cars", "Pixel Cars", "Play Pixel Cars with your friends!",()=>
			{
			    FlurryAgent.Instance.logEvent("FacebookRefillCompleted");
				GoogleAnalytics.LogEvent("FacebookRefillCompleted");
				
				ConsoleLog.Log("Refill Completed!");
				
				// On completion, lives go to max and fbrf stores the current ticks, which starts
				// Show's 20-hour wait.
				int max = PlayerPrefs.GetInt("maxlives", 20);
		
				Main.Instance.Profile.Life = max;
				
				Main.Instance.Profile.Dictionary["fbrf"] = DateTime.Now.Ticks; //last free refill
		
		        Main.Instance.Profile.Save();
			
				Close();
			});
			
			Main.Instance.MessageBox.Close();
        });
	}
	
	protected void OnBtnFacebookAppRequest()
	{
		FlurryAgent.Instance.logEvent("OnBtnFacebookAppRequest");
		GoogleAnalytics.LogEvent("OnBtnFacebookAppRequest");
				
		Main.Instance.MessageBox.Show("stdmessagebox");
        Main.Instance.MessageBox.SetText("txt", Language.Get("Invite at least 3 of your friends to get a free refill"));
		
		Main.Instance.MessageBox.SetActionOnButton("btnok", Language.Get("Ok"), () =>
        {
			// Without a Facebook login, Ok only runs FacebookManager.Init and sends no request.
			if (!FB.IsLoggedIn)
			{
				FacebookManager.Instance.Init();
			}
			else
			{
				FacebookManager.Instance.AppRequestDialog(Language.Get("unlockrequestmessage").Clamp(47,"..."),string.Empty,(Dictionary<string,object> response) => {
					
					// The dialog response is handled on the next frame through
					// EventManager.InvokeNextFrame.
					EventManager.Instance.InvokeNextFrame(() =>
					{						
						Main.Instance.MessageBox.Close();
						
				    	// A response without a "to" list grants nothing and shows no message.
				    	if (response.ContainsKey("to"))
						{
							List<object> list = response.GetFieldValue<List<object>>("to");

							// Three or more recipients earn the refill. A "to" list of 2 shows the
							// atleast3invite message; a list of 3 sets lives to max and records
							// fbrf.
							if (list.Count >= 3)
							{
								int max = PlayerPrefs.GetInt("maxlives", 20);
		
								Main.Instance.Profile.Life = max;
				
								Main.Instance.Profile.Dictionary["fbrf"] = DateTime.Now.Ticks; //last free refill
		
		        				Main.Instance.Profile.Save();
			
								Close();
							}	
							else
							{
								//App request not completed!	
								EventManager.Instance.InvokeNextFrame(() => {
									Main.Instance.MessageBox.Show("simplemessage");
				            	    Main.Instance.MessageBox.SetText("txt", Language.Get("atleast3invite"));
				        	        Main.Instance.MessageBox.SetActionOnButton("btnok", Language.Get("Ok"), () =>
				    	            {
				        	            Main.Instance.MessageBox.Close();
				    	            });
								});
							}
						}
					});
				});
			}
			
			// Runs right after Ok, whether or not a request was started; the response handler
			// closes the box again later.
			Main.Instance.MessageBox.Close();
        });
		
		Main.Instance.MessageBox.SetActionOnButton("btncancel", Language.Get("Cancel"), () =>
        {
            Main.Instance.MessageBox.Close();
        });
	}	
		
	/// <summary>
	/// The Chartboost reward amount is passed on but videoCb does not use it. A new rewarded video
	/// is then cached for the next offer.
	/// </summary>
	protected void didCompleteRewardedVideo(CBLocation l, int reward)
	{
		videoCb(reward);
		
		ChartboostSDK.Chartboost.cacheRewardedVideo(l);
	}
	
	/// <summary>
	/// Grants the same reward as a finished Unity Ads video.
	/// </summary>
	protected void VunglevideoCb()
	{
		videoCb(0);
	}
	
	/// <summary>
	/// Adds videorewardlives to the current lives and caps the sum at maxlives: 18 lives, a reward
	/// of 3 and a max of 20 give min(21, 20) = 20. It also closes the loading screen from the
	/// Chartboost path and resumes the music paused in OnBtnFreeLives.
	/// </summary>
	protected void videoCb(int reward)
	{
		Main.Instance.Loadingscreen.Close();
		
		MusicManager.Instance.ResumeMusic();
		
		ConsoleLog.Log("RefillPopup videoCb");
		
		int videorewardlives = PlayerPrefs.GetInt("videorewardlives", 3);
		
		int max = PlayerPrefs.GetInt("maxlives", 20);
		
		Main.Instance.Profile.Life = Math.Min(Main.Instance.Profile.Life + videorewardlives, max);
			
		Main.Instance.Profile.Save();
				
		Close();
	}
	
	protected void StartPopAnim()
	{
		iTween.Stop(gameObject);
		// Two 0.5 s tweens run together on unscaled time: scale goes from 0.8 to 1 with an elastic
		// ease, and alpha from 0 to 1. iTween calls updatebump and updatealpha by name, so
		// renaming those methods breaks the animation.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.8f, "to", 1f, "onupdate", "updatebump", "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic, "ignoretimescale", true));
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutSine, "onupdate", "updatealpha", "ignoretimescale", true));
	}
	
	protected void updatebump (float value)
	{
		popupcontainer.scale = value;
	}
	protected void updatealpha(float value)
	{
		popupcontainer.alpha = value;
	}
	
	public void Release()
	{
		// Close already detaches the container and destroys the GameObject; RemoveAllChildren then
		// empties the container.
		Close();
		
		container.RemoveAllChildren();
	}
	
	/////////////////INTERFACE FSingleTouchableInterface

	public bool HandleSingleTouchBegan (FTouch touch) { return true; }
	
	/// <summary>
	/// HandleSingleTouchBegan returns true for every touch, so touches are claimed while the popup
	/// is open; the later touch phases need no work.
	/// </summary>
	public void HandleSingleTouchMoved (FTouch touch) { }
	
	public void HandleSingleTouchEnded (FTouch touch) { }	
	
	public void HandleSingleTouchCanceled (FTouch touch) { }

	/// <summary>
	/// The priority follows the root container's depth in the display tree.
	/// </summary>
	public int touchPriority 
	{
		get { return this.container.depth; }
	}
}
