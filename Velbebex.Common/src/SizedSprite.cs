/*
 * Base for sprites with a settable size, stored in offset and empty until SetOffset is called.
 */
using System.Drawing;

public abstract class SizedSprite : SpriteBase {
    protected Size offset = Size.Empty;

    public void SetOffset(Size size) {
        this.offset = size;
    }
}
