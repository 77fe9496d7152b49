/*
 * A Unity component that creates a Page when constructed and links it back to itself, then exposes
 * that page as its container and forwards child adds and removes to it.
 */
using UnityEngine;

public class PageComponent : MonoBehaviour, ISpriteContainer
{
    public Page page;

    public PageComponent()
    {
        page = new Page();
        page.Component = this;
    }

    public FSprite Sprite
    {
        get { return null; }
    }

    public FContainer Container
    {
        get { return page; }
    }

    public FContainer Parent
    {
        get { return page.Parent; }
        set { }
    }

    public void AddChild(FNode node)
    {
        page.AddChild(node);
    }

    public void RemoveChild(FNode node)
    {
        page.RemoveChild(node);
    }
}
