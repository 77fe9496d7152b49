/*
 * Dims the screen with a translucent black overlay and a centred "Loading..." label, and fades the
 * overlay in over half a second. Show and Close add the nodes to the stage or remove them, and
 * both subscribe Update to the shared EventManager update event. Update advances the shared timer.
 * Once the timer reaches 0.5, Update fixes the overlay at alpha and unsubscribes. While registered
 * as a touch target, the screen claims the touches that reach it.
 */
using UnityEngine;

public class LoadingScreen : FSingleTouchableInterface, FCapturedTouchableInterface
{
    protected FSprite overlay;
    protected FAnimatedSpriteInstance loadingsprite;    
    protected FDFontLabel loadinglabel;
    protected float timer;
    protected float alpha;

    public LoadingScreen()
    {
        loadinglabel = new FDFontLabel(
            Main.Instance.MainFont,
            Language.Get("Loading") + "...",
            8 * Main.Instance.FontScale);

        loadinglabel.x = Futile.screen.halfWidth;
        loadinglabel.y = Futile.screen.halfHeight;

        overlay = new FSprite("bgblack.png");
        overlay.anchorX = 0;
        overlay.anchorY = 0;
        // The -5 offset and the extra 10 leave a 5-unit margin on each side; on a 480-wide screen
        // the overlay spans -5 to 485.
        overlay.x = -5;
        overlay.y = -5;
        overlay.width = Futile.screen.width + 10;
        overlay.height = Futile.screen.height + 10;
        overlay.alpha = 0.5f;
    }

    public void Show(float alpha = 0.5f)
    {
        timer = 0;
        this.alpha = alpha;

        // Removing first and then re-adding puts the overlay back on top of the stage, with the
        // label drawn above it.
        Futile.stage.RemoveChild(loadinglabel);
        Futile.stage.RemoveChild(overlay);

        Futile.stage.AddChild(overlay);
        Futile.stage.AddChild(loadinglabel);

        Futile.touchManager.AddSingleTouchTarget(this);

        // Unsubscribing before subscribing keeps a single subscription when Show is called
        // repeatedly, because removing a handler that is not attached does nothing.
        EventManager.Instance.Update -= Update;
        EventManager.Instance.Update += Update;
    }

    public void Close()
    {
        timer = 0;
        alpha = 0;

        Futile.stage.RemoveChild(loadinglabel);
        Futile.stage.RemoveChild(overlay);

        Futile.touchManager.RemoveSingleTouchTarget(this);

        // Update runs again with alpha 0, so after 0.5 seconds it sets the overlay alpha to 0,
        // unsubscribes and removes the overlay.
        EventManager.Instance.Update -= Update;
        EventManager.Instance.Update += Update;
    }

    protected void Update(float dt)
    {
        timer += dt;

        if (timer >= 0.5f)
        {
            overlay.alpha = alpha;

            EventManager.Instance.Update -= Update;

            if (alpha == 0)
            {
                Futile.stage.RemoveChild(overlay);
            }
        }
        else
        {
            // timer * 2 maps the half second onto the 0 to 1 lerp range; with alpha 0.5 and timer
            // 0.25 the overlay is at 0.25.
            overlay.alpha = Mathf.Lerp(0, alpha, timer * 2);
        }

    }

    #region FContainer implementation

    public void Release()
    {
        Close();
    }

    #endregion
    #region FSingleTouchableInterface implementation

    /// <summary>
    /// Returning true claims every touch that begins while the screen is registered.
    /// </summary>
    public bool HandleSingleTouchBegan(FTouch touch)
    {
        return true;
    }

    public void HandleSingleTouchMoved(FTouch touch) { }

    public void HandleSingleTouchEnded(FTouch touch) { }

    public void HandleSingleTouchCanceled(FTouch touch) { }

    public int touchPriority { get { return overlay.depth; } }

    #endregion  
}
