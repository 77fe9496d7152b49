// Stand-in for the Futile 2D renderer (FButton): plain replacement, nothing is drawn.
using System;
using UnityEngine;

public class FButton : FContainer, FSingleTouchableInterface
{
    protected FAtlasElement _upElement;
    protected FAtlasElement _downElement;
    protected FAtlasElement _overElement;
    protected bool _supportsOver;
    protected FSprite _sprite;
    protected float _anchorX = 0.5f;
    protected float _anchorY = 0.5f;
    protected Rect _hitRect;
    protected string _clickSoundName;
    protected FLabel _label;
    protected bool _isEnabled = true;
    protected bool _isTouchDown;

    public event Action<FButton> SignalPress;
    public event Action<FButton> SignalRelease;

    protected FButton()
    {
    }

    public FButton(string upElementName, string downElementName, string clickSoundName)
    {
        _upElement = Futile.atlasManager.GetElementWithName(upElementName);
        _downElement = Futile.atlasManager.GetElementWithName(downElementName);
        _sprite = new FSprite(_upElement.name);
        _sprite.anchorX = _anchorX;
        _sprite.anchorY = _anchorY;
        AddChild(_sprite);
        _hitRect = _sprite.textureRect;
        _clickSoundName = clickSoundName;
        EnableSingleTouch();
    }

    public FSprite sprite { get { return _sprite; } }
    public FLabel label { get { return _label; } }
    public Rect hitRect { get { return _hitRect; } set { _hitRect = value; } }

    public bool isEnabled
    {
        get { return _isEnabled; }
        set
        {
            _isEnabled = value;
            if (!value && _isTouchDown) ShowUp();
        }
    }

    public void SetElements(string upElementName, string downElementName)
    {
        SetElements(upElementName, downElementName, null);
    }

    public void SetElements(string upElementName, string downElementName, string overElementName)
    {
        _upElement = Futile.atlasManager.GetElementWithName(upElementName);
        _downElement = Futile.atlasManager.GetElementWithName(downElementName);
        _supportsOver = overElementName != null;
        _overElement = _supportsOver ? Futile.atlasManager.GetElementWithName(overElementName) : null;
        _sprite.element = _isTouchDown ? _downElement : _upElement;
        _sprite.HandleElementChanged();
    }

    public virtual FLabel AddLabel(string fontName, string text, Color color)
    {
        if (_label != null) RemoveChild(_label);
        _label = new FDFontLabel(fontName, text, 32f);
        _label.color = color;
        _label.anchorX = 0.5f;
        _label.anchorY = 0.5f;
        _label.x = -_anchorX * _sprite.width + _sprite.width / 2f;
        _label.y = -_anchorY * _sprite.height + _sprite.height / 2f;
        AddChild(_label);
        return _label;
    }

    // There is no pointer to hover with, so a button not held down shows its up element.
    protected void HandleUpdate()
    {
        if (!_isTouchDown && _sprite != null && _sprite.element != _upElement) ShowUp();
    }

    void ShowUp()
    {
        _isTouchDown = false;
        _sprite.element = _upElement;
    }

    bool HitTest(FTouch touch)
    {
        return _hitRect.Contains(_sprite.StageToLocal(touch.position));
    }

    public bool HandleSingleTouchBegan(FTouch touch)
    {
        if (!_isEnabled || _sprite == null || !IsShownOnStage() || !HitTest(touch)) return false;
        _isTouchDown = true;
        _sprite.element = _downElement;
        if (!string.IsNullOrEmpty(_clickSoundName)) FSoundManager.PlaySound(_clickSoundName);
        if (SignalPress != null) SignalPress(this);
        return true;
    }

    // The release counts only when the touch ends inside the hit area of a button still on stage.
    public void HandleSingleTouchEnded(FTouch touch)
    {
        if (!_isTouchDown) return;
        ShowUp();
        // A touch that ends outside the hit area raises no event in this stub, whereas Futile's
        // FButton raises SignalReleaseOutside for it.
        if (_isEnabled && _stage != null && HitTest(touch) && SignalRelease != null) SignalRelease(this);
    }
}
