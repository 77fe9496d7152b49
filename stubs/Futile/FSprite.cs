// Stand-in for the Futile 2D renderer (FSprite, FSliceSprite, FRepeatSprite, FFacetType, FUnityParticleSystemNode): plain replacement, nothing is drawn.
using System;
using UnityEngine;

public class FFacetType
{
    public static FFacetType defaultFacetType = new FFacetType();
}

public class FSprite : FNode
{
    protected FAtlasElement _element;
    protected float _anchorX = 0.5f;
    protected float _anchorY = 0.5f;
    protected Color _color = Color.white;
    protected Rect _textureRect;
    protected bool _isAlphaDirty;
    bool _mirror;

    protected FSprite()
    {
    }

    public FSprite(string elementName)
    {
        Init(FFacetType.defaultFacetType, Futile.atlasManager.GetElementWithName(elementName), 1);
    }

    protected void Init(FFacetType facetType, FAtlasElement element, int numberOfFacetsNeeded)
    {
        _element = element;
        UpdateLocalVertices();
    }

    // Unscaled size of what the sprite shows: the element's size for a plain sprite.
    protected virtual float contentWidth { get { return _element != null ? _element.width : 0f; } }
    protected virtual float contentHeight { get { return _element != null ? _element.height : 0f; } }

    public virtual void UpdateLocalVertices()
    {
        float w = contentWidth, h = contentHeight;
        _textureRect = new Rect(-_anchorX * w, -_anchorY * h, w, h);
    }

    public virtual void HandleElementChanged()
    {
        UpdateLocalVertices();
    }

    public FAtlasElement element
    {
        get { return _element; }
        set
        {
            if (_element == value) return;
            _element = value;
            UpdateLocalVertices();
        }
    }

    public float anchorX { get { return _anchorX; } set { _anchorX = value; UpdateLocalVertices(); } }
    public float anchorY { get { return _anchorY; } set { _anchorY = value; UpdateLocalVertices(); } }

    public virtual float width
    {
        get { return _scaleX * contentWidth; }
        set { scaleX = contentWidth != 0 ? value / contentWidth : 0f; }
    }

    public virtual float height
    {
        get { return _scaleY * contentHeight; }
        set { scaleY = contentHeight != 0 ? value / contentHeight : 0f; }
    }

    public Color color { get { return _color; } set { _color = value; } }

    public Rect textureRect { get { return _textureRect; } }
    public Rect localRect { get { return _textureRect; } }

    // Shows the element flipped left to right.
    public bool Mirror { get { return _mirror; } set { _mirror = value; } }
}

public class FSliceSprite : FSprite
{
    protected float _width, _height;

    /// <summary>
    /// The four insets are ignored here; in Futile they set the borders that stay unstretched when
    /// the sliced sprite is sized.
    /// </summary>
    public FSliceSprite(string elementName, float width, float height, float insetTop, float insetRight, float insetBottom, float insetLeft)
    {
        _width = width;
        _height = height;
        Init(FFacetType.defaultFacetType, Futile.atlasManager.GetElementWithName(elementName), 9);
    }

    protected override float contentWidth { get { return _width; } }
    protected override float contentHeight { get { return _height; } }

    public override float width { get { return _width; } }
    public override float height { get { return _height; } }
}

public class FRepeatSprite : FSprite
{
    protected float _width, _height;
    protected float _scrollY;

    public FRepeatSprite(string elementName, float width, float height)
    {
        _width = width;
        _height = height;
        Init(FFacetType.defaultFacetType, Futile.atlasManager.GetElementWithName(elementName), 1);
    }

    protected override float contentWidth { get { return _width; } }
    protected override float contentHeight { get { return _height; } }

    /// <summary>
    /// Only stored in this stub; in Futile, scrolling shifts the repeated texture inside the
    /// sprite.
    /// </summary>
    public float scrollY { get { return _scrollY; } set { _scrollY = value; } }
}

public class FUnityParticleSystemNode : FNode
{
    /// <summary>
    /// Both arguments are ignored in this stub, so no particles are shown or destroyed; in Futile
    /// the node wraps that GameObject and places it in the node tree.
    /// </summary>
    public FUnityParticleSystemNode(GameObject gameObject, bool shouldDestroyOnRemoveFromStage)
    {
    }
}
