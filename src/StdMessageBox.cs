/*
 * Declares the parameterless SimpleDelegate and a reusable message box with a text area and Ok and
 * Cancel buttons. The constructor builds everything once into a container that holds a grey
 * overlay and a centred popup container. Show adds that container to the stage with a pop-in
 * animation. Close removes it, unregisters touches and raises OnClose without destroying anything,
 * so the same box can be shown again. Callers attach button actions with SetActionOnButton and
 * fill in the text with SetText.
 */
using System;
using System.Linq;
using UnityEngine;

public delegate void SimpleDelegate();

public class StdMessageBox : MonoBehaviour, FSingleTouchableInterface, FCapturedTouchableInterface
{
    protected FSliceSprite background;
    protected FSprite greyoverlay;
    protected FPseudoHtmlText text;
    protected StdButton btnok;
    protected StdButton btncancel;
    public event SimpleDelegate OnClose;

    protected Action OnOk;
    protected Action OnCancel;

    protected FContainer container = new FContainer();
    protected FContainer popupcontainer = new FContainer();

    public StdMessageBox()
    {
        greyoverlay = new FSprite("bgblack.png");
        greyoverlay.anchorX = 0;
        greyoverlay.anchorY = 0;
        greyoverlay.x = -50;
        greyoverlay.y = -50;
        greyoverlay.width = Futile.screen.width + 100;
        greyoverlay.height = Futile.screen.height + 100;
        greyoverlay.alpha = 0.5f;

        container.AddChild(greyoverlay);

        background = new FSliceSprite("slicebtnnocolor.png", 116, 100, 8, 8, 8, 8);
        popupcontainer.AddChild(background);

        text = new FPseudoHtmlText(
            Main.Instance.MainFont,
            8 * Main.Instance.FontScale,
            string.Empty,
            new FTextParams(),
            100,
            PseudoHtmlTextAlign.Centered);

        text.x = 0;
        text.y = 25;
        popupcontainer.AddChild(text);

        btnok = new StdButton(50, 18, Language.Get("Ok"), "slicebtngreen.png", "slicebtngreen.png", Main.Instance.MainFont, Color.white, 8, true);
        btncancel = new StdButton(50, 18, Language.Get("Cancel"), "slicebtnorange.png", "slicebtnorange.png", Main.Instance.MainFont, Color.white, 8, true);

        // The lambdas read OnOk and OnCancel at release time, so actions set later still run;
        // pressing a button only runs its action and does not close the box.
        btnok.SignalRelease += (FButton button) => { if (OnOk != null) { OnOk(); } };
        btncancel.SignalRelease += (FButton button) => { if (OnCancel != null) { OnCancel(); } };

        btnok.SetPosition(-25, -25);
        btncancel.SetPosition(25, -25);
        popupcontainer.AddChild(btnok);
        popupcontainer.AddChild(btncancel);
       
        // The popup container sits at the screen centre, so the buttons at (-25, -25) and (25,
        // -25) are offsets from the centre.
        popupcontainer.SetPosition(Futile.screen.halfWidth, Futile.screen.halfHeight);
        container.AddChild(popupcontainer);
    }

    public void Show(string anim = "")
    {
        // Only these two values change the layout; any other value, including the default empty
        // string, keeps the layout from the previous Show.
        if (anim == "simplemessage")
        {
            btnok.SetPosition(0,-25); 
            btncancel.isVisible = false;
        }
        else if (anim == "stdmessagebox")
        {
            btnok.SetPosition(-25, -25);
            btncancel.isVisible = true;
        }

        Futile.stage.AddChild(container);
                
        StartPopAnim();

        Futile.touchManager.AddSingleTouchTarget(this);
    }

    public void Close()
    {
        iTween.Stop(gameObject);

        container.RemoveFromContainer();

        Futile.touchManager.RemoveSingleTouchTarget(this);

        // OnClose fires after the box has left the stage and stopped taking touches.
        if (OnClose != null)
        {
            OnClose();
        }
    }

    public void SetActionOnButton(string btnname, string btntxt, Action a)
    {
        // btnname must be exactly "btnok" or "btncancel"; any other name changes nothing.
        if (btnname == "btnok")
        {
            btnok.label.text = btntxt;
            OnOk = a;
        }
        else if (btnname == "btncancel")
        {
            btncancel.label.text = btntxt;
            OnCancel = a;
        }
    }

    public void SetText(string field, string txt)
    {
        // The field argument is ignored; the text is always wrapped in a black style tag.
        text.SetText("<style text-color='#000000'>" + txt + "</style>");
    }

    public void SetTextColor(string field, Color c)
    {
    }

    protected void StartPopAnim()
    {
        // Stopping first keeps repeated Show calls from stacking tweens.
        iTween.Stop(gameObject);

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
        // Close leaves the children in place, so Release also detaches them.
        Close();

        // remove and destroy all
        container.RemoveAllChildren();
    }

    #endregion

    #region FSingleTouchableInterface implementation

    public bool HandleSingleTouchBegan(FTouch touch)
    {
        // Returning true claims every touch that begins while the box is registered.
        return true;
    }

    public void HandleSingleTouchMoved(FTouch touch) {}

    public void HandleSingleTouchEnded(FTouch touch) {}

    public void HandleSingleTouchCanceled(FTouch touch) {}

    public int touchPriority { get { return container.depth; } }
    

    #endregion
}
