/*
 * Sets the pen's dash pattern from a LineStyle: Dash takes dotPatterns[0], Dot takes
 * dotPatterns[1], and any other style draws solid.
 */
using System.Drawing.Drawing2D;

internal partial class DashedPen {
    private void setStyle(LineStyle style) {
        if (style == LineStyle.Dash) {
            pen.DashPattern = dotPatterns[0];
        } else if (style == LineStyle.Dot) {
            pen.DashPattern = dotPatterns[1];
        } else {
            pen.DashStyle = DashStyle.Solid;
        }
    }
}
