/*
 * Builds a popup of a given size on demand. Show creates a centred child GameObject for the
 * content. It adds a grey overlay and the popup's sprite container to this component's Page, puts
 * the page on the stage, starts a pop-in animation and registers for touches. Close stops the
 * animation, empties and detaches the page, unregisters, and destroys both the popup and this
 * GameObject.
 */
using System;
using System.Linq;
using UnityEngine;

public class PopupComponent : PageComponent, FSingleTouchableInterface, FCapturedTouchableInterface
{
    protected FSprite greyoverlay;
    protected FContainer popupcontainer;

    protected GameObject popup;

    public PopupComponent()
    {
        page = new Page();
        page.Component = this;
    }

    public GameObject Popup
    {
        // Returns null until Show has created the popup.
        get
        {
            return popup;
        }
    }

    private void OnBtnBack()
    {
        Close();
    }

    public void Show(Vector2 size)
    {
        popup = EntityFactory.CreateSpriteContainerGameObject(gameObject, "Popup");
        popupcontainer = popup.GetSpriteContainer();
        popup.transform.position = new Vector2(Futile.screen.halfWidth, Futile.screen.halfHeight);

        // Half the size places the close button: for size (400, 300) and SpriteScale 1, halfsize
        // is (200, 150), so the button sits at (160, 110), inset 40 from the top-right corner.
        Vector2 halfsize = size / 2;

        greyoverlay = new FSprite("bgblack.png");
        greyoverlay.anchorX = 0;
        greyoverlay.anchorY = 0;
        greyoverlay.x = -25;
        greyoverlay.y = -25;
        greyoverlay.width = Futile.screen.width + 50;
        greyoverlay.height = Futile.screen.height + 50;
        greyoverlay.alpha = 0.5f;

        // The overlay is added to the page before the popup container, so it draws beneath it.
        page.AddChild(greyoverlay);

        StdSlice background = new StdSlice("slicebtnnocolor.png", size.x / Main.Instance.SpriteScale, size.y / Main.Instance.SpriteScale, 50);
        
        popupcontainer.AddChild(background);

        page.AddChild(popupcontainer);

        GameObject btnclosePopup = EntityFactory.CreateButtonGameObject(popup, new Vector2(halfsize.x - 40 * Main.Instance.SpriteScale, halfsize.y - 40 * Main.Instance.SpriteScale), OnBtnBack, string.Empty, "btnclose.png", "btnclose.png", "LuckiestGuy", Color.white, Color.black, 24, false, 250, 100);

        Futile.stage.AddChild(page);

        StartPopAnim();

        Futile.touchManager.AddSingleTouchTarget(this);
    }

    public void Close()
    {
        iTween.Stop(gameObject);

        // Removes the overlay and the popup from the page, and the page from the stage, before the
        // GameObjects are destroyed.
        page.RemoveAllChildren();
        page.RemoveFromContainer();

        Futile.touchManager.RemoveSingleTouchTarget(this);

        UnityEngine.Object.Destroy(popup);
        UnityEngine.Object.Destroy(gameObject);
    }

    protected void StartPopAnim()
    {
        iTween.Stop(gameObject);

        // The popup's scale goes from 0.8 to 1 elastically and its alpha from 0 to 1, both over
        // 0.5 seconds and independent of Time.timeScale.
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
    /// iTween calls this method by the name given in StartPopAnim.
    /// </summary>
    protected void updatebump(float value)
    {
        popupcontainer.scale = value;
    }

    protected void updatealpha(float value)
    {
        popupcontainer.alpha = value;
    }

    #region FSingleTouchableInterface implementation

    public bool HandleSingleTouchBegan(FTouch touch)
    {
        // Returning true claims every touch that begins while the popup is registered.
        return true;
    }

    public void HandleSingleTouchMoved(FTouch touch) {}

    public void HandleSingleTouchEnded(FTouch touch) {}

    public void HandleSingleTouchCanceled(FTouch touch) {}

    public int touchPriority { get { return page.depth; } }
    

    #endregion
}
