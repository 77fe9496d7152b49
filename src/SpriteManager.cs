using System;

/// <summary>
/// Makes the sprites of the sprite components: a plain FSprite for an atlas element name, or an
/// FAnimatedSpriteInstance for a sprite id of the animation library.
/// </summary>
public class SpriteManager
{
    private static SpriteManager instance = new SpriteManager();

    public static SpriteManager Instance
    {
        get { return instance; }
    }

    public T CreateSprite<T>(string spriteId) where T : FSprite
    {
        return (T)Activator.CreateInstance(typeof(T), spriteId);
    }
}
