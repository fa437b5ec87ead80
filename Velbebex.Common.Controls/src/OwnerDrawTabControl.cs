/*
 * Paints a tab strip and page frame from two skin images that are loaded into static fields by the
 * first instance and shared by all later ones. The header image is cut into five equal rows
 * stacked vertically. OnDrawItem uses row 0 for normal, 1 for hot and 2 for selected, and
 * stretches the row with nine-slice drawing. OnPaint draws the unselected tabs, then the page
 * frame, then the selected tab last so that it overlaps the frame. Mouse enter, move and leave
 * keep the hovered tab index in highlight and repaint only the old and new tabs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

public class OwnerDrawTabControl : TabControl {
    /// <summary>
    /// Returned by BackColor, whose setter ignores assigned values.
    /// </summary>
    private readonly Color backgroundColor;

    /// <summary>
    /// Index of the tab under the cursor, or -1 for none.
    /// </summary>
    private int highlight = -1;

    private static Image backgroundImage;

    private static Image tabImage;

    public OwnerDrawTabControl() {
        DrawMode = TabDrawMode.OwnerDrawFixed;

        SetStyle(
            ControlStyles.UserPaint
            | ControlStyles.ResizeRedraw
            | ControlStyles.SupportsTransparentBackColor
            | ControlStyles.AllPaintingInWmPaint
            | ControlStyles.OptimizedDoubleBuffer,
            true
        );

        // Fixed header size; OnDrawItem takes the tab height from ItemSize.Height rather than from
        // the item bounds.
        ItemSize = new Size(200, 20);
        backgroundColor = Color.FromArgb(247, 245, 241);
        HotTrack = true;

        if(backgroundImage == null) {
            backgroundImage = SkinnedControlPainter.LoadSkinnedImage("tabpane.png");
        }
        if(tabImage == null) {
            tabImage = SkinnedControlPainter.LoadSkinnedImage("tabheader.png");
        }
    }

    protected override void OnDrawItem(DrawItemEventArgs e) {
        // Items that GetControl does not return as a TabPage are not drawn.
        TabPage current = GetControl(e.Index) as TabPage;

        if(current == null) {
            return;
        }

        // Height of one state row in the header image; a 100 px image gives 20 px rows, so the hot
        // row is read from y 20 and the selected row from y 40.
        int tabHeight = (tabImage.Height / 5);
        int renderHeight = tabHeight;

        Rectangle bounds = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, ItemSize.Height);

        // When the tab's bottom lies more than 5 px above the page area, for example with
        // DisplayRectangle.Top 30 and a tab bottom of 20, one pixel less of the source row is used
        // and the target is 2 px shorter.
        if(DisplayRectangle.Top - e.Bounds.Bottom > 5) {
            renderHeight--;
            bounds.Height -= 2;
        }

        // The switch matches whole values only, so a state that combines flags falls to row 0. A
        // selected tab grows by 2 px on every side and is trimmed by 3 px if it then touches the
        // client's right edge.
        int stateRow = 0;
        switch(e.State) {
            case DrawItemState.Selected:
                stateRow = 2;
                bounds.Inflate(2, 2);
                if(ClientRectangle.Right - bounds.Right == 0) {
                    bounds.Width -= 3;
                }
                break;
            case DrawItemState.HotLight:
                stateRow = 1;
                break;
            default:
                break;
        }

        Rectangle source = new Rectangle(0, tabHeight * stateRow, tabImage.Width, renderHeight);
        SkinnedControlPainter.DrawNineSliceImage(e.Graphics, bounds, source, tabImage, 7, 7, 7, 5);

        Size tabTextSize = new Size(bounds.Width, bounds.Height);
        tabTextSize = TextRenderer.MeasureText(current.Text, e.Font, tabTextSize);

        TextFormatFlags centerAlign = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
        string textValue = current.Text;

        // If the text is at least as wide as the clip bounds, characters are dropped from the end
        // one at a time and the text is remeasured with "..." appended, until it fits or nothing
        // is left; horizontal centering is turned off. "Settings" may become "Setti...".
        if(tabTextSize.Width >= e.Graphics.ClipBounds.Width) {
            centerAlign = centerAlign & ~TextFormatFlags.HorizontalCenter;
            StringBuilder textBuilder = new StringBuilder(textValue);
            do {
                if(textBuilder.Length == 0) {
                    break;
                }
                textBuilder.Remove(textBuilder.Length - 1, 1);
                tabTextSize = TextRenderer.MeasureText(textBuilder + "...", e.Font, tabTextSize);
            } while(tabTextSize.Width >= e.Graphics.ClipBounds.Width);
            textValue = textBuilder + "...";
        }

        // Text goes in the original item bounds, not the inflated ones, and is always drawn black.
        TextRenderer.DrawText(e.Graphics, textValue, e.Font, e.Bounds, Color.Black, centerAlign);
    }

    public override Color BackColor {
        get {
            return backgroundColor;
        }
        set {
        }
    }

    /// <summary>
    /// The frame rectangle starts 3 px above the page area, so it reaches under the bottoms of the
    /// tabs.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e) {
        Rectangle source = new Rectangle(Point.Empty, backgroundImage.Size);
        Rectangle interior = new Rectangle(ClientRectangle.Left, DisplayRectangle.Top - 3,
                                           ClientRectangle.Width, ClientRectangle.Bottom
                                           - DisplayRectangle.Top + 3);

        for (int i = 0; i < TabCount; i++) {
            if(i != SelectedIndex) {
                DrawItemState state = DrawItemState.None;
                if(i == highlight) {
                    state = DrawItemState.HotLight;
                }
                Rectangle tabRect = GetTabRect(i);
                OnDrawItem(new DrawItemEventArgs(e.Graphics, Font, tabRect, i, state, ForeColor, BackColor));
            }
        }

        SkinnedControlPainter.DrawNineSliceImage(e.Graphics, interior, source, backgroundImage, 3, 3, 6, 6);

        if(SelectedIndex >= 0) {
            Rectangle tabRect = GetTabRect(SelectedIndex);
            OnDrawItem(new DrawItemEventArgs(e.Graphics, Font, tabRect, SelectedIndex,
                                             DrawItemState.Selected, ForeColor, BackColor));
        }
    }

    protected override void OnMouseEnter(EventArgs e) {
        UpdateHighlight();
        base.OnMouseEnter(e);
    }

    protected override void OnMouseMove(MouseEventArgs e) {
        UpdateHighlight();
        base.OnMouseMove(e);
    }

    protected override void OnMouseLeave(EventArgs e) {
        UpdateHighlight();
        base.OnMouseLeave(e);
    }

    /// <summary>
    /// Tests each tab rectangle against the cursor. If the index changed, the old and new tabs are
    /// invalidated, each bounds-checked in case pages were removed, and Update paints them
    /// synchronously.
    /// </summary>
    private void UpdateHighlight() {
        int newHighlight = -1;
        Point mousePoint = PointToClient(Cursor.Position);
        for (int i = 0; i < TabPages.Count; i++) {
            if(GetTabRect(i).Contains(mousePoint)) {
                newHighlight = i;
                break;
            }
        }

        if(newHighlight == highlight) {
            return;
        }

        if((highlight != -1) && (highlight < TabPages.Count)) {
            Invalidate(GetTabRect(highlight));
        }

        highlight = newHighlight;

        if((highlight != -1) && (highlight < TabPages.Count)) {
            Invalidate(GetTabRect(highlight));
        }

        Update();
    }
}
