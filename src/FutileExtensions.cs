/*
 * Helpers for Futile sprites: ChangeElement swaps a sprite's atlas element by name only when the
 * name differs, and the width and height getters wrap the sprite's own properties.
 */
using UnityEngine;

public static class FutileExtensions {

	public static void ChangeElement(this FSprite sprite, string elementname)
	{
		if(sprite.element.name != elementname)
		{
			sprite.element = Futile.atlasManager.GetElementWithName(elementname);
			sprite.HandleElementChanged();	
		}
	}
	
	public static void ChangeElement(this FAnimatedSpriteInstance sprite, string elementname)
	{
		((FSprite)sprite).ChangeElement(elementname);
	}
	
	public static float GetWidth(this FSprite sprite)
	{
		return sprite.width;
	}
	
	public static float GetHeight(this FSprite sprite)
	{
		return sprite.height;
	}
}
