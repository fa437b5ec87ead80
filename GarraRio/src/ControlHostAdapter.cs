/*
 * Presents a WinForms control as IScreenBounds by forwarding the screen conversions, bounds and
 * disposed state to the control given at construction.
 */
using System.Drawing;
using System.Windows.Forms;

using Velbebex;

internal class ControlHostAdapter : IScreenBounds {
  private readonly Control parent;

  public ControlHostAdapter(Control parentControl) {
    parent = parentControl;
  }

  public Point PointToScreen(Point p) {
    return parent.PointToScreen(p);
  }

  public Rectangle RectangleToScreen(Rectangle r) {
    return parent.RectangleToScreen(r);
  }

  public Rectangle Bounds {
    get {
      return parent.Bounds;
    }
  }

  public bool IsDisposed {
    get {
      return parent.IsDisposed;
    }
  }
}
