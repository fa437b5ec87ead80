using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The button and point of a mouse event on the graph, as handed to the mouse tools.
/// </summary>
internal class MouseEventDetails
{
    private readonly MouseButtons button;
    private readonly Point location;

    public MouseEventDetails(MouseEventArgs e)
    {
        button = e.Button;
        location = e.Location;
    }

    public MouseButtons Button
    {
        get { return button; }
    }

    public Point Location
    {
        get { return location; }
    }
}
