/*
 * The static constructor draws each icon once for all panels. Every panel builds its three header
 * buttons from those icons and wires their clicks to its minimise, maximise and close handlers.
 * Each icon is a white drawing on a 16 by 16 bitmap, turned into an Icon.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// FloatingPanel's header: the minimise, maximise and close buttons, and the callbacks raised when
/// the window state changes (egc) and when the close button hides the panel (egb).
/// </summary>
internal abstract partial class FloatingPanel
{
    private readonly HeaderButton egn;
    private readonly HeaderButton ego;
    private readonly HeaderButton egp;

    public event Action egc;

    public event Action egb;

    static FloatingPanel()
    {
        s_backColour = Color.FromArgb(72, 72, 72);
        s_minimizeIcon = CreateIcon(g => g.DrawLine(Pens.White, 4, 11, 11, 11));
        s_maximizeIcon = CreateIcon(g => g.DrawRectangle(Pens.White, 3, 3, 9, 9));
        // The restore icon is two overlapping 6 by 6 squares, offset by 3 pixels.
        s_restoreIcon = CreateIcon(g => { g.DrawRectangle(Pens.White, 6, 3, 6, 6); g.DrawRectangle(Pens.White, 3, 6, 6, 6); });
        s_closeIcon = CreateIcon(g => { g.DrawLine(Pens.White, 4, 4, 11, 11); g.DrawLine(Pens.White, 11, 4, 4, 11); });
    }

    protected FloatingPanel()
    {
        _id = NextId();
        _trackedControls = new List<Control>();
        _keepVisibleWhenMinimized = new Dictionary<Control, bool>();
        _headerFont = new Font(Font, FontStyle.Bold);
        // Double buffering, painting only in WM_PAINT and redrawing on resize avoid flicker as the
        // panel resizes.
        SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
        egn = new HeaderButton(s_minimizeIcon);
        ego = new HeaderButton(s_maximizeIcon);
        egp = new HeaderButton(s_closeIcon);
        egn.Click += OnMinimizeButtonClick;
        ego.Click += OnMaximizeButtonClick;
        egp.Click += OnCloseButtonClick;
        Controls.AddRange(new Control[] { egn, ego, egp });
        LayoutHeaderButtons();
    }

    private static Icon CreateIcon(Action<Graphics> draw)
    {
        using (Bitmap bitmap = new Bitmap(16, 16))
        {
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                draw(g);
            }
            // GetHicon makes a separate icon handle, so the bitmap can be disposed when the using
            // block ends.
            return Icon.FromHandle(bitmap.GetHicon());
        }
    }

    private class HeaderButton : Button
    {
        public HeaderButton(Icon icon)
        {
            // Flat, borderless, 20 by 20 and out of the tab order, so each button shows only its
            // icon.
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            Size = new Size(20, 20);
            TabStop = false;
            a(icon);
        }

        public void a(Icon icon)
        {
            Image = icon.ToBitmap();
        }
    }
}
