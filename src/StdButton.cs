/*
 * A Futile button with a sliced or plain background and an optional centered label. The short
 * constructors scale sizes by Main.Instance.SpriteScale and chain to the full constructor. That
 * constructor looks up the atlas elements, builds the sprite, takes its hit area from the sprite
 * and enables touch. AddLabel then replaces any existing label and centers it on the sprite.
 */
using System;
using UnityEngine;

public class StdButton : FButton 
{
	/// <summary>
	/// The slice inset is 8 times the integer part of SpriteScale, so a scale of 1.5 gives 8, not
	/// 12.
	/// </summary>
	public StdButton(string txt, bool sliced = true) : this(64*Main.Instance.SpriteScale, 32*Main.Instance.SpriteScale, "slicebtnnocolor.png", "slicebtnnocolor.png", "slicebtnnocolor.png", "Click", 8*(int)Main.Instance.SpriteScale, sliced)
	{
		AddLabel(Main.Instance.MainFont, txt.ToUpper(), Color.black);
	}
	
	public StdButton(string txt, string btnnormal, string btnclicked, string fontName, Color color, int fontSize = 32, bool sliced = true) : this(64*Main.Instance.SpriteScale, 32*Main.Instance.SpriteScale, btnnormal, btnclicked, btnclicked, "Click", 8*(int)Main.Instance.SpriteScale, sliced)
	{
		AddLabel(fontName, txt.ToUpper(), color, fontSize);
	}
	
	public StdButton(float width, float height, string txt, string btnnormal, string btnclicked, string fontName, Color color, int fontSize = 32, bool sliced = true) : 
		this(width*Main.Instance.SpriteScale, height*Main.Instance.SpriteScale, btnnormal, btnclicked, btnclicked, "Click", 8*(int)Main.Instance.SpriteScale, sliced)
	{
		AddLabel(fontName, txt.ToUpper(), color, fontSize);
	}
	
	public StdButton(float width, float height, string btnnormal, string btnclicked, bool sliced = true) : 
		this(width*Main.Instance.SpriteScale, height*Main.Instance.SpriteScale, btnnormal, btnclicked, btnclicked, "Click", 8*(int)Main.Instance.SpriteScale, sliced)
	{
	}
	
	/// <summary>
	/// Passes sliced as false, so the zero size is never used and the sprite takes the element's
	/// own size.
	/// </summary>
	public StdButton(string btnnormal, string btnclicked) : 
		this(0, 0, btnnormal, btnclicked, btnclicked, "Click", 8*(int)Main.Instance.SpriteScale, false)
	{
	}
	
	public StdButton(float width, float height, string upElementName, string downElementName, string overElementName, string clickSoundName, int sliceSize = 16, bool sliced = true)
	{
        _upElement = Futile.atlasManager.GetElementWithName(upElementName);
        _downElement = Futile.atlasManager.GetElementWithName(downElementName);

        // Every shorter constructor passes its clicked element name as the over name. Unless that
        // name is null, each of them gets over support and the HandleUpdate listener.
        if (overElementName != null)
        {
            _overElement = Futile.atlasManager.GetElementWithName(overElementName);
            _supportsOver = true;
        }
		
		if(sliced){
			_sprite = new FSliceSprite(_upElement.name, width, height, sliceSize, sliceSize, sliceSize, sliceSize);
		}
		else{
			_sprite = new FSprite(_upElement.name);
		}
		
        _sprite.anchorX = _anchorX;
        _sprite.anchorY = _anchorY;

        AddChild(_sprite);

        this._hitRect = _sprite.textureRect;
        _clickSoundName = clickSoundName;

        EnableSingleTouch();

        if (_supportsOver)
        {
            ListenForUpdate(HandleUpdate);
        }
	
	}
	
	public float GetWidth() 
	{
		return sprite.width;
	}
	
	public float GetHeight()
	{
		return sprite.height;
	}
	
	
	// <summary>
    // Create a label inside this button 
    // <param fontName="fontName">
    // A <see cref="System.String"/>
    // </param>
    // <param text="text">
    // A <see cref="System.String"/>
    // </param>
    // </summary>	
    public override FLabel AddLabel(string fontName, string text, Color color)
    {
        return AddLabel(fontName, text, color, 32);
    }
    
    public FLabel AddLabel(string fontName, string text, Color color, int fontSize)
    {
        if (_label != null)
        {
            RemoveChild(_label);
        }

        // The requested font size is multiplied by Main.Instance.FontScale, so 32 at a scale of 2
        // renders at 64.
        _label = new FDFontLabel(fontName, text, fontSize * Main.Instance.FontScale);
        AddChild(_label);
		_label.color = color;
		_label.anchorX = 0.5f;
		_label.anchorY = 0.5f;
	
        // Offsets the centered label by the sprite's anchor so it sits at the sprite's middle:
        // anchor 0.5 gives x 0, and anchor 0 gives half the width.
        _label.x = -_anchorX * _sprite.width + _sprite.width/2;
        _label.y = -_anchorY * _sprite.height + _sprite.height/2;
		
		return _label;
	}
}
