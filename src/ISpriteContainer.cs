/// <summary>
/// Glue between a component and its Futile nodes: the sprite it draws and the container holding its
/// children.
/// </summary>
public interface ISpriteContainer
{
    FSprite Sprite { get; }

    FContainer Container { get; }
}
