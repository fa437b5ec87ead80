/*
 * Draws axis labels for a view. Render stores the target rectangle and a solid brush in the text
 * colour, then lets the axis direction dispatch each non-axis label back to this object. The
 * object places the label at the top or left edge of the rectangle. The unit listener, when given,
 * draws through the same object while the brush is still alive, and ShowItem and ShowItemAt place
 * single labels.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal partial class LabelRenderer : IOffsetHandler
{
    public Font Font { get { return _viewSettings.Font; } }
    public float FontSize { get { return _viewSettings.FontSize; } set { _viewSettings.FontSize = value; } }
    public void SetColor(Color color)
    {
        _textColor = color;
    }
    public void SetStyle(TextStyle textStyle)
    {
        _textStyle = textStyle;
    }
    public void SetSpacing(int spacing)
    {
        _spacing = spacing;
    }

    Color _textColor;
    TextStyle _textStyle;
    int _spacing;
    RectangleF _rectangle;
    Brush _backBrush;
    AxisLabel _label;

    public void Render(IList parentChildViews, RectangleF rectangle, AxisDirection direction, AxisUnitListener penInfo)
    {
        if (parentChildViews == null)
        {
            return;
        }

        _rectangle = rectangle;

        // The brush is disposed when this block ends, so _backBrush may only be used by calls made
        // inside it.
        using (Brush backBrush = new SolidBrush(_textColor))
        {
            _backBrush = backBrush;
            // The foreach casts each element to AxisLabel, so a list holding another type throws
            // InvalidCastException; null entries and axis labels are skipped.
            foreach (AxisLabel child in parentChildViews)
            {
                if (child != null && !child.IsAxis)
                {
                    _label = child;
                    direction.DispatchTo(this);
                }
            }
            if (penInfo != null)
            {
                penInfo.Draw(this);
            }
        }
    }

    #region IOffsetHandler Members
    /// <summary>
    /// Horizontal dispatch places the label at the rectangle's top.
    /// </summary>
    void IOffsetHandler.HandleHorizontal()
    {
        this.PaintBottom();
    }

    void IOffsetHandler.HandleVertical()
    {
        PaintLeft(_rectangle.Left);
    }

    /// <summary>
    /// Relies on _rectangle and _backBrush from the last Render call.
    /// </summary>
    public void ShowItem(AxisLabel label)
    {
        _label = label;
        PaintLeft(_rectangle.Left);
    }

    public void ShowItemAt(AxisLabel label, float yOffset)
    {
        _label = label;
        this.PaintLeft(yOffset);
    }
    #endregion

    #region private

    void PaintBottom()
    {
        _label.ForceSetLocation(_rectangle.Top, _labelSettings, _backBrush, _viewSettings.Font);
    }

    void PaintLeft(float yOffset)
    {
        _label.ForceSetLocation(yOffset, _labelSettings, _backBrush, _viewSettings.Font);
    }

    #endregion
}
