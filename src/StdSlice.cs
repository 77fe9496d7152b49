/*
 * Builds a nine-slice sprite whose size and four equal insets are all multiplied by
 * Main.Instance.SpriteScale.
 */
using UnityEngine;

public class StdSlice : FSliceSprite
{
	public StdSlice(string elementName, float width, float height, float inset) : base(elementName, 
		width * Main.Instance.SpriteScale, 
		height * Main.Instance.SpriteScale, 
		inset * Main.Instance.SpriteScale, 
		inset * Main.Instance.SpriteScale, 
		inset * Main.Instance.SpriteScale,
		inset * Main.Instance.SpriteScale)
	{
	}
}
