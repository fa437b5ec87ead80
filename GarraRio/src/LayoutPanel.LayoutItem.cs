/*
 * Pairs a rectangle with a LayoutItemKind; the coordinate constructor builds the rectangle and
 * delegates, and both values are read back through Bounds and Blockable.
 */
using System.Windows.Forms;
using System.Drawing;

internal partial class LayoutPanel : Panel
{
    struct LayoutItem
    {
        Rectangle _rect;
        LayoutItemKind _type;

        public LayoutItem(int x, int y, int width, int height, LayoutItemKind type) :
            this(new Rectangle(x, y, width, height), type)
        {
        }
        public LayoutItem(Rectangle rect, LayoutItemKind type)
        {
            _rect = rect;
            _type = type;
        }

        public Rectangle Bounds { get { return _rect; } }
        public LayoutItemKind Blockable { get { return _type; } }
    }
}
