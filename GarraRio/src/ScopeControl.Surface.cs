using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// ScopeControl's other half: the cursor the graph's tools ask for, repainting when the plot's
/// objects change, and the rubber band drawn by XOR on the plot surface.
/// </summary>
internal partial class ScopeControl
{
  /// <summary> The graph's tools name their cursor by a Cursor; any other key is the default </summary>
  public void SetCursor(object cursorKey)
  {
    m_graphicObjectSelectable.Cursor = cursorKey as Cursor ?? Cursors.Default;
  }

  private void GraphicObjectsChanged(object sender, EventArgs e)
  {
    m_graphicObjectSelectable.Invalidate();
  }

  private partial class RubberBandPainter
  {
    /// <summary> Drawing the same rectangle twice takes it away again </summary>
    public void DrawXorRectangle(Point location, Size size)
    {
      ControlPaint.DrawReversibleFrame(m_drawingMarkerSurface.RectangleToScreen(new Rectangle(location, size)), Color.White, FrameStyle.Dashed);
      m_location = location;
      m_size = size;
      m_isVisible = !m_isVisible;
    }
  }
}
