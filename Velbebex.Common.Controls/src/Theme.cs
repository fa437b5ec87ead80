/*
 * Holds the shared colors and default font as static fields, so every control that reads them
 * picks up a change made here.
 */
using System.Drawing;

public static class Theme {
    public static readonly Color Background = Color.FromArgb(247, 245, 241);
    public static readonly Color Border = Color.FromArgb(194, 186, 180);
    public static readonly Color Accent = Color.FromArgb(140, 116, 100);
    public static readonly Font DefaultFont = new Font("Tahoma", 8);
    public static readonly Color TextColor = Color.Black;
    public static readonly Color DisabledColor = Color.LightGray;
    public static readonly Color DefaultBackColor = Color.White;
    public static readonly Color HighlightBackground = Color.FromArgb(251, 250, 248);
}
