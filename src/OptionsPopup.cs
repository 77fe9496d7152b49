/*
 * Builds an options dialog with sound and music mute toggles, a rate button, a social link button
 * and a close button, then shows it with a pop-in animation. Awake creates every node once. A grey
 * overlay and the popup's sprite container share one container, so adding or removing that
 * container shows or hides everything. Show syncs the cross icons with the current mute flags,
 * puts the container on the stage, starts two iTween value tweens that drive updatebump and
 * updatealpha, and registers for touches. Close undoes all of this and destroys the GameObject, so
 * a new instance is needed to show the dialog again.
 */
using System;
using System.Linq;
using UnityEngine;

public class OptionsPopup : MonoBehaviour, FSingleTouchableInterface, FCapturedTouchableInterface
{
    protected FSliceSprite background;
    protected FSprite greyoverlay;
    protected FContainer popupcontainer;
    protected FSprite sounddisabled;
    protected FSprite musicdisabled;

    protected GameObject popup;

    protected FContainer container = new FContainer();

    public OptionsPopup()
    {
        
    }

    public void Awake()
    {
        // The popup GameObject is centred on screen, so the positions given to the popup's content
        // below are offsets from the screen centre.
        popup = EntityFactory.CreateSpriteContainerGameObject(gameObject, "OptionPopup");
        popupcontainer = popup.GetSpriteContainer();
        popup.transform.position = new Vector2(Futile.screen.halfWidth, Futile.screen.halfHeight);

        greyoverlay = new FSprite("bgblack.png");
        greyoverlay.anchorX = 0;
        greyoverlay.anchorY = 0;
        // The -50 offset and the extra 100 let the overlay cover the whole screen with 50 units to
        // spare on each side.
        greyoverlay.x = -50;
        greyoverlay.y = -50;
        greyoverlay.width = Futile.screen.width + 100;
        greyoverlay.height = Futile.screen.height + 100;
        greyoverlay.alpha = 0.5f;

        // The overlay is added before the popup container, so it draws underneath it.
        container.AddChild(greyoverlay);
        container.AddChild(popupcontainer);

        // A 116 by 126 nine-slice with 8-unit borders; its half extents are 58 by 63, so the close
        // button at (50, 54) sits near its top-right corner.
        background = new FSliceSprite("slicebtnnocolor.png", 116, 126, 8, 8, 8, 8);
        popupcontainer.AddChild(background);

        FDFontLabel title = new FDFontLabel(Main.Instance.MainFont, "Options", 16);
        title.SetPosition(0, 50);
        popupcontainer.AddChild(title);

        FDFontLabel label_music = new FDFontLabel(Main.Instance.MainFont, "Music by @samplecomposer", 8);
        label_music.SetPosition(0, 0);
        popupcontainer.AddChild(label_music);

        FDFontLabel label_follow = new FDFontLabel(Main.Instance.MainFont, "Follow Us:", 8);
        label_follow.SetPosition(0, -15);
        popupcontainer.AddChild(label_follow);

        GameObject twitterbtn = EntityFactory.CreateButtonGameObject(popup, new Vector2(0, -30), OnBtnTwitter, "twitter", "slicebtnblue2.png", "slicebtnblue2.png", Main.Instance.MainFont, Color.white, Color.white, 8, true, 42, 16);
        StdButtonComponent twitterbtncomp = twitterbtn.GetComponent<StdButtonComponent>();
        // CloneWithExpansion(10) enlarges the tap area beyond the 42 by 16 button; the other
        // buttons get the same expansion.
        twitterbtncomp.Btn.hitRect = twitterbtncomp.Btn.hitRect.CloneWithExpansion(10.0f);

        FDFontLabel version = new FDFontLabel("arial","v1.0", 8);
        version.anchorX = 0;
        version.anchorY = 0;
        // Anchored at its bottom-left corner, the version text starts at (43, -52), near the
        // lower-right of the background.
        version.SetPosition(43, -52);
        popupcontainer.AddChild(version);

        
            GameObject soundbtn = EntityFactory.CreateButtonGameObject(popup, new Vector2(-30, 20), OnBtnSound, string.Empty, "slicebtnblue2.png", "slicebtnblue2.png", Main.Instance.MainFont, Color.white, Color.white, 8, true, 16, 16);
            FSprite soundicon = new FSprite("soundicon.png");
            // The cross sprite is added after the icon so it draws on top; its visibility marks
            // sound as muted.
            sounddisabled = new FSprite("crossicon.png");
            soundbtn.GetSpriteContainer().AddChild(soundicon);
            soundbtn.GetSpriteContainer().AddChild(sounddisabled);
            StdButtonComponent soundbtncomp = soundbtn.GetComponent<StdButtonComponent>();
            soundbtncomp.Btn.hitRect = soundbtncomp.Btn.hitRect.CloneWithExpansion(10.0f);
        

        GameObject musicbtn = EntityFactory.CreateButtonGameObject(popup, new Vector2(-10, 20), OnBtnMusic, string.Empty, "slicebtnblue2.png", "slicebtnblue2.png", Main.Instance.MainFont, Color.white, Color.white, 8, true, 16, 16);
        FSprite musicicon = new FSprite("musicicon.png");
        musicdisabled = new FSprite("crossicon.png");
        musicbtn.GetSpriteContainer().AddChild(musicicon);
        musicbtn.GetSpriteContainer().AddChild(musicdisabled);
        StdButtonComponent musicbtncomp = musicbtn.GetComponent<StdButtonComponent>();
        musicbtncomp.Btn.hitRect = musicbtncomp.Btn.hitRect.CloneWithExpansion(10.0f);

        GameObject ratebtn = EntityFactory.CreateButtonGameObject(popup, new Vector2(20, 20), OnBtnRate, "Rate", "slicebtnturquoise.png", "slicebtnturquoise.png", Main.Instance.MainFont, Color.white, Color.white, 8, true, 32, 16);
        StdButtonComponent ratebtncomp = ratebtn.GetComponent<StdButtonComponent>();
        ratebtncomp.Btn.hitRect = ratebtncomp.Btn.hitRect.CloneWithExpansion(10.0f);

        GameObject btnclosePopup = EntityFactory.CreateButtonGameObject(popup, new Vector2(50, 54), Close, string.Empty, "btnclose.png", "btnclose.png", Main.Instance.MainFont, Color.white, Color.white, 8, false, 250, 100);
        StdButtonComponent closePopupbtncomp = btnclosePopup.GetComponent<StdButtonComponent>();
        closePopupbtncomp.Btn.hitRect = closePopupbtncomp.Btn.hitRect.CloneWithExpansion(10.0f);

        FDFontLabel footer = new FDFontLabel(Main.Instance.MainFont, "(c) Example Studio 2014", 8);
        footer.SetPosition(0, -55);
        popupcontainer.AddChild(footer); 
    }



    protected void OnBtnSound()
    {
        // Toggles the global sound mute and shows the cross only when sound is now muted.
        FSoundManager.isMuted = !FSoundManager.isMuted;

        if (FSoundManager.isMuted)
        {
            sounddisabled.isVisible = true;
        }
        else
        {
            sounddisabled.isVisible = false;
        }
    }

    protected void OnBtnMusic()
    {
        MusicManager.Instance.isMuted = !MusicManager.Instance.isMuted;

        if (MusicManager.Instance.isMuted)
        {
            musicdisabled.isVisible = true;
        }
        else
        {
            musicdisabled.isVisible = false;
        }
    }    

    protected void OnBtnTwitter()
    {
        FlurryAgent.Instance.logEvent("OptionsTwitter");
        GoogleAnalytics.LogEvent("OptionsTwitter", string.Empty, string.Empty);
        // Both analytics services receive the event before Main starts the coroutine by its string
        // name, so that name must match a coroutine method on Main.
        Main.Instance.StartCoroutine("OpenTwitterPage");
    }

    protected void OnBtnRate()
    {
        FlurryAgent.Instance.logEvent("OptionsRate");
        GoogleAnalytics.LogEvent("OptionsRate", string.Empty, string.Empty);
        UniRate.Instance.OpenRatePage();
    }

    public void Show()
    {
        FlurryAgent.Instance.logEvent("OptionsPopup");
        GoogleAnalytics.LogEvent("OptionsPopup", string.Empty, string.Empty);
        
        // Awake leaves both crosses visible, so they are set from the current mute flags before
        // the popup appears.
        if (FSoundManager.isMuted)
        {
            sounddisabled.isVisible = true;
        }
        else
        {
            sounddisabled.isVisible = false;
        }
        
        if (MusicManager.Instance.isMuted)
        {
            musicdisabled.isVisible = true;
        }
        else
        {
            musicdisabled.isVisible = false;
        }

        Futile.stage.AddChild(container);
                
        StartPopAnim();

        Futile.touchManager.AddSingleTouchTarget(this);
    }

    public void Close()
    {
        // Stopping the tweens first keeps iTween from calling updatebump or updatealpha after the
        // nodes have left the stage.
        iTween.Stop(gameObject);

        container.RemoveFromContainer();

        Futile.touchManager.RemoveSingleTouchTarget(this);

        UnityEngine.Object.Destroy(gameObject);
    }

    protected void StartPopAnim()
    {
        // Stopping any running tweens keeps a repeated call from stacking a second pair of tweens.
        iTween.Stop(gameObject);

        // Scale eases elastically from 0.8 to 1 while alpha eases from 0 to 1, both over 0.5
        // seconds. ignoretimescale lets them play even when Time.timeScale is 0 or slowed.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0.8f,
            "to", 1.0f,
            "onupdate", "updatebump",
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutElastic,
            "ignoretimescale", true));

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0f,
            "to", 1f,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutSine,
            "onupdate", "updatealpha",
            "ignoretimescale", true));

    }

    /// <summary>
    /// iTween calls this method and updatealpha by the names given in StartPopAnim, so renaming
    /// either one stops the animation.
    /// </summary>
    protected void updatebump(float value)
    {
        popupcontainer.scale = value;
    }

    protected void updatealpha(float value)
    {
        popupcontainer.alpha = value;
    }

    #region FContainer implementation

    public void Release()
    {
        // Close has already detached the container and destroyed the GameObject; the children are
        // then detached from the container as well.
        Close();

        // remove and destroy all
        container.RemoveAllChildren();
    }

    #endregion

    #region FSingleTouchableInterface implementation

    public bool HandleSingleTouchBegan(FTouch touch)
    {
        // Returning true claims every touch that begins while the popup is registered, including
        // taps on the overlay.
        return true;
    }

    public void HandleSingleTouchMoved(FTouch touch) {}

    public void HandleSingleTouchEnded(FTouch touch) {}

    public void HandleSingleTouchCanceled(FTouch touch) {}

    public int touchPriority { get { return container.depth; } }
    

    #endregion
}
