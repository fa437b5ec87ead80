/*
 * A back buffer over an existing Graphics whose Size is the value given at construction, not one
 * read from the Graphics.
 */
using System.Drawing;

public class SizedGraphicsBuffer : BackBuffer2 {
    private readonly Size defaultSize;

    public SizedGraphicsBuffer(Size size, System.Drawing.Graphics graphics)
        : base(graphics) {
        defaultSize = size;
    }

    public override Size Size {
        get { return defaultSize; }
    }
}
