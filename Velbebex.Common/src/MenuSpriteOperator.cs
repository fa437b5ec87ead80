/*
 * Builds the sprite for a menu item to match the kind of back buffer it is given: CreateSprite has
 * the buffer dispatch back to one OperateOn overload, which stores the sprite that CreateSprite
 * then returns.
 */
using System.Drawing;

public sealed class MenuSpriteOperator : ISpriteFactory, IBufferVisitor 
{
    private readonly Size size;
    private readonly Color colour;
    private readonly MenuSpriteRenderer.IMenuItem menuItem;
    private ISprite sprite;
    private Size offset;

    public MenuSpriteOperator(Size size, Color colour, MenuSpriteRenderer.IMenuItem menuSprite)
    {
        this.size = size;
        this.colour = colour;
        this.menuItem = menuSprite;
        
        // Half the size, negated, centres the sprite on the draw point: 40x20 gives (-20,-10); odd
        // sizes truncate, 41 giving -20.
        this.offset = new Size(-this.size.Width / 2, -this.size.Height / 2);
    }

    public ISprite CreateSprite(IBackBuffer backBuffer)
    {
        backBuffer.DispatchTo(this);
        return sprite;
    }

    public void OperateOn(BackBuffer2 context)
    {
        MenuSpriteRenderer renderer = new MenuSpriteRenderer(new OwnedBrush(colour), context, size, menuItem);
        sprite = new PositionedSprite(Size.Empty, renderer);
    }

    public void OperateOn(BackBuffer backBuffer)
    {
        MenuSpriteRenderer renderer = new MenuSpriteRenderer(new GdiBrush(colour), backBuffer, size, menuItem);
        // GDI and bitmap buffers pair the renderer with a background saver of their own kind, so
        // the area under the sprite can be restored.
        GdiBackgroundSaver saver = new GdiBackgroundSaver(backBuffer);
        sprite = new BackgroundedSprite(offset, size, renderer, saver);
    }

    public void OperateOn(BitmapBackBuffer backBuffer)
    {
        MenuSpriteRenderer renderer = new MenuSpriteRenderer(new OwnedBrush(colour), backBuffer, size, menuItem);
        BitmapBackgroundSaver saver = new BitmapBackgroundSaver(backBuffer);
        sprite = new BackgroundedSprite(offset, size, renderer, saver);
    }
}
