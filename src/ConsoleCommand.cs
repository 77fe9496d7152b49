/*
 * Draws one console command as a half-transparent 100 by 20 black bar labelled with its number and
 * name. When a touch on the bar ends, it runs the action and then closes the console. It is
 * registered as a touch target only while it is on the stage.
 */
using System;

using System.Linq;
using UnityEngine;

public class ConsoleCommand : FContainer, FSingleTouchableInterface, FCapturedTouchableInterface {
    protected string name;
    protected FSprite overlay;
    protected Action action;

    public ConsoleCommand(int number, string n, Action a) : base() {
        name = n;
        this.action = a;
        overlay = new FSprite("bgblack.png");
        overlay.anchorX = 0;
        overlay.anchorY = 0;
        overlay.width = 100;
        overlay.height = 20;
        overlay.alpha = 0.5f;
        AddChild(overlay);

		FDFontLabel text = new FDFontLabel("04B_03__" , number.ToString() + "  " +name, 8);
        text.anchorY = 0.5f;
        text.alignment = FLabelAlignment.Left;
        text.x = 10;
        text.y = 10;
		text.color = Color.white;
        AddChild(text);
    }

    public Action Command
    {
        get { return action; }
    }

    /// <summary>
    /// Registering here and unregistering in HandleRemovedFromStage limits touch handling to the
    /// time the console is shown.
    /// </summary>
    public override void HandleAddedToStage()
    {
        base.HandleAddedToStage();
        Futile.touchManager.AddSingleTouchTarget(this);
    }

    public override void HandleRemovedFromStage()
    {
        Futile.touchManager.RemoveSingleTouchTarget(this);
        base.HandleRemovedFromStage();
    }

    /// <summary>
    /// Accepts a touch only when it begins inside the overlay's rectangle, measured in the
    /// overlay's local space. It never accepts one while hidden or off stage.
    /// </summary>
    public bool HandleSingleTouchBegan(FTouch touch)
    {
        if (!isVisible || overlay.stage == null)
        {
            return false;
        }

        Vector2 localPos = overlay.StageToLocal(touch.position);
        if (overlay.textureRect.Contains(localPos))
        {
            return true;
        }
        return false;
    }

    public void HandleSingleTouchMoved(FTouch touch)
    {
    }

    public void HandleSingleTouchEnded(FTouch touch)
    {
        if (action != null)
        {
            action();
        }
        Console.Instance.Close();
    }

    public void HandleSingleTouchCanceled(FTouch touch)
    {
    }

}
