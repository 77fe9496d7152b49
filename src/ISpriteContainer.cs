/// <summary>
/// Glue between a component and its Futile nodes: the sprite it draws, the container holding its
/// children and the container it is added to.
/// </summary>
public interface ISpriteContainer
{
    FSprite Sprite { get; }

    FContainer Container { get; }

    FContainer Parent { get; set; }
}
