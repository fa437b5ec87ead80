/// <summary>
/// Builds an ISprite drawn over the given back buffer.
/// </summary>
public interface ISpriteFactory
{
	ISprite CreateSprite(IBackBuffer backBuffer);
}
