using System;
using System.Drawing;

/// <summary>
/// A surface that takes managed pens and brushes, native GDI handles, or both.
/// </summary>
public interface IPenBrushTarget
{
    void SetPenGdiPlus(Pen pen);
    void SetPenGdi(IntPtr pen);
    void SetBrushGdiPlus(Brush brush);
    void SetBrushGdi(IntPtr brush);
}
