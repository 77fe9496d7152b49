/*
 * A Futile container that serves as the sprite container of a PageComponent and relays stage added
 * and removed notifications to that component's GameObject through SendMessage.
 */
using UnityEngine;

public class Page : FContainer, ISpriteContainer
{
    protected PageComponent component;

    public Page()
    {

    }

    public Page(PageComponent comp)
    {
        component = comp;
    }

    public PageComponent Component
    {
        get { return component; }
        set { component = value; }
    }

    public FSprite Sprite
    {
        get { return null; }
    }

    public FContainer Container
    {
        get { return this; }
    }

    public FContainer Parent
    {
        get { return container; }
        set { }
    }

    public override void HandleAddedToStage()
    {
        // component must be set before the page reaches the stage, and it hears of the change
        // before the base class does.
        component.SendMessage("HandleAddedToStage");
        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
        component.SendMessage("HandleRemovedFromStage");
        base.HandleRemovedFromStage();
    }
}
