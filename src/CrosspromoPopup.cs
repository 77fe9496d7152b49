/*
 * Shows a full-screen cross-promotion popup: a dimming overlay, a close button, and a large button
 * whose image arrives later through SetTexture. Show adds the outer container to the stage and
 * plays a scale-and-fade entrance. Tapping the image logs analytics, opens a link stored in
 * PlayerPrefs and closes the popup. The close button logs a dismissal and closes it. Close stops
 * the tweens and detaches the container, so the popup can be shown again.
 */
using System.Collections;
using UnityEngine;

public class CrosspromoPopup : MonoBehaviour, FSingleTouchableInterface, FCapturedTouchableInterface
{
    protected GameObject popup;
    protected FContainer popupcontainer;
    protected FButton crosspromobtn;
    protected bool imagereceived;
    public bool Imagereceived { get { return imagereceived; } }

    public Texture2D texture;
    protected FContainer container = new FContainer();

    void Awake()
    {
        popup = EntityFactory.CreateSpriteContainerGameObject(gameObject, "CrossPromoPopup");
        popupcontainer = popup.GetSpriteContainer();
        // The popup is centred on screen, so the child positions below are offsets from the screen
        // centre.
        popup.transform.position = new Vector2(Futile.screen.halfWidth,
                                               Futile.screen.halfHeight);
        FSprite overlay = new FSprite("bgblack.png");
        overlay.anchorX = 0f;
        overlay.anchorY = 0f;
        overlay.x = -25;
        overlay.y = -25;
        overlay.width = Futile.screen.width + 50f;
        overlay.height = Futile.screen.height + 50f;
        overlay.alpha = 0.5f;
        container.AddChild(overlay);

        // Half a screen right and up, less 10 and 20, puts the close button near the top-right
        // corner.
        var close = EntityFactory.CreateButtonGameObject(popup,
            new Vector2(Futile.screen.halfWidth - 10,
                        Futile.screen.halfHeight - 20),
                        OnBtnClose, string.Empty, "btnclose.png", "btnclose.png",
                        Main.Instance.MainFont, Color.white, Color.white, 8, false, 250, 100);
        var closecomp = close.GetComponent<StdButtonComponent>();
        // Widening the hit area by 10 makes the small close icon easier to tap.
        closecomp.Btn.hitRect = closecomp.Btn.hitRect.CloneWithExpansion(10f);
        // A black placeholder sized to 80% of the screen stands in until SetTexture supplies an
        // image.
        crosspromobtn = new FButton("bgblack.png","bgblack.png","Click");
        crosspromobtn.sprite.width = Futile.screen.width * 0.8f;
        crosspromobtn.sprite.height = Futile.screen.height * 0.8f;
        crosspromobtn.SignalPress += OnClickCrossPromo;
        popupcontainer.AddChild(crosspromobtn);
        container.AddChild(popupcontainer);
    }

    private void OnClickCrossPromo(FButton button)
    {
  
        ConsoleLog.Log("OnClickCrossPromo");
        FlurryAgent.Instance.logEvent("OnClickCrossPromo");
        GoogleAnalytics.LogEvent("OnClickCrossPromo", string.Empty, string.Empty);
        
        // StartCoroutine runs the coroutine up to its first yield at once, so the link is opened
        // before Close detaches the popup.
        StartCoroutine(OpenCrossPromoAd());
        Close();
        
    }

    public IEnumerator OpenCrossPromoAd()
    {
        // The link is read from the PlayerPrefs key "crosspromolink", with a built-in default when
        // the key is unset.
        string crosspromolink = PlayerPrefs.GetString("crosspromolink", "http://bit.ly/pixel-cars");
        ConsoleLog.Log("Open Cross promo link : " + crosspromolink);
        Application.OpenURL(crosspromolink);

        yield return new WaitForSeconds(1);

    }

    public void OnBtnClose()
    {

        FlurryAgent.Instance.logEvent("OnCrossPromoDismissed");
        GoogleAnalytics.LogEvent("OnCrossPromoDismissed", string.Empty, string.Empty);
        Close();
    }

    public void Show()
    {
        Futile.stage.AddChild(container);
        StartPopAnim();
    }

    public void Close()
    {
        iTween.Stop(gameObject);
        container.RemoveFromContainer();
    }


    public void SetTexture(Texture2D t)
    {
        texture = t;
        // Registers the texture as an atlas element named crosspromoimage, swaps the button to it,
        // then sizes it to 80% of the screen again.
        Futile.atlasManager.LoadAtlasFromTexture("crosspromoimage",t);
        imagereceived = true;
        crosspromobtn.SetElements("crosspromoimage","crosspromoimage");
        crosspromobtn.sprite.width = Futile.screen.width * 0.8f;
        crosspromobtn.sprite.height = Futile.screen.height * 0.8f;
    }

    protected void StartPopAnim()
    {
        // Stopping first keeps repeated Show calls from stacking tweens. Both tweens last 0.5 s
        // and ignore time scale. iTween calls the onupdate methods by name, so updatebump and
        // updatealpha must keep those names.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.8f,
                                               "to", 1f,
                                               "onupdate", "updatebump",
                                               "time", 0.5f,
                                               "easetype", iTween.EaseType.easeOutElastic,
                                               "ignoretimescale", true));
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f,
                                               "to", 1f,
                                               "time", 0.5f,
                                               "easetype", iTween.EaseType.easeOutSine,
                                               "onupdate", "updatealpha",
                                               "ignoretimescale", true));
    }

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
        // Returning true accepts each touch that reaches this handler.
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

    #endregion
}
