/*
 * Adds a TabColor property to a tab page that stores and returns a color in its own field,
 * separate from BackColor.
 */
using System.Drawing;
using System.Windows.Forms;

public class TabPageWithColor : TabPage
{
    Color origBackColor;

    public TabPageWithColor()
    {
    }

    public Color TabColor
    {
        get
        {
            return origBackColor;
        }
        set
        {
            origBackColor = value;
        }
    }
}
