/*
 * Turns a child control into a panel that floats inside its parent, with a header, the header
 * buttons egn, ego and egp, and extra tracked header controls, in a Normal, Minimized or Maximized
 * state. While no button is held, OnMouseMove picks a cursor through UpdateResizeCursor.
 * OnMouseDown reads that cursor back to start either a move (SizeAll) or an edge resize, the
 * following moves go to MoveWindow or ResizeFromCursor, and OnMouseUp ends the gesture. Every
 * bounds change goes through ApplyBoundsClamped, which keeps the panel inside its parent and runs
 * again whenever the parent is resized. _restoreSize carries the normal size across minimize,
 * maximize and restore.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

// ReSharper disable once CheckNamespace
internal abstract partial class FloatingPanel : UserControl
{
    /// <summary>
    /// Counter read by NextId; the post-increment there makes the first id 0.
    /// </summary>
    private static long s_nextId;
    /// <summary>
    /// Identity used by Equals and GetHashCode, so two panels compare equal only when they share
    /// this id.
    /// </summary>
    private readonly long _id;
    private static readonly Icon s_minimizeIcon;
    private static readonly Icon s_restoreIcon;
    private static readonly Icon s_closeIcon;
    private static readonly Icon s_maximizeIcon;
    private readonly Font _headerFont;
    private static readonly Color s_backColour;
    /// <summary>
    /// Minimize, Maximize and Restore each check this first, so repeating the current state does
    /// nothing.
    /// </summary>
    private FormWindowState _windowState;
    /// <summary>
    /// Size saved by Minimize (always) and by Maximize (only from Normal), and put back by Restore.
    /// </summary>
    private Size _restoreSize;
    private bool _raiseOnPress;
    /// <summary>
    /// Laid out right to left in the header by LayoutHeaderButtons; the dictionary below needs an
    /// entry for every control in this list.
    /// </summary>
    private readonly List<Control> _trackedControls;
    private readonly Dictionary<Control, bool> _keepVisibleWhenMinimized;
    private bool _startMinimized;
    private Point _resizeStartCursor;
    /// <summary>
    /// Edge flags set by UpdateResizeCursor on each idle mouse move and read by ResizeFromCursor
    /// during a drag.
    /// </summary>
    private bool _resizeLeft;
    private bool _resizeRight;
    private bool _resizeTop;
    private bool _resizeBottom;
    /// <summary>
    /// Set by OnMouseDown and cleared by OnMouseUp; while either is set, OnMouseMove drives the
    /// gesture instead of choosing a cursor.
    /// </summary>
    private bool _isResizing;
    private bool _isMoving;
    private Point _moveStartCursor;
    private Point _moveStartLocation;
    /// <summary>
    /// Bounds at the press; resize offsets are applied to these, not to the current bounds, so the
    /// error does not add up over moves.
    /// </summary>
    private Rectangle _resizeStartBounds;
    private bool _autoFitToChild;
    /// <summary>
    /// When set, OnMouseMove only shows the default cursor and stops refreshing the edge flags.
    /// </summary>
    private bool _cursorLocked;
    private Control _childControl;
    /// <summary>
    /// Last value given to RequestVisibility; CheckVisibility turns it into the real Visible value.
    /// </summary>
    private bool _requestedVisible;
    /// <summary>
    /// Re-entry guard for ApplyBoundsClamped, since setting Bounds raises events that can call it
    /// again.
    /// </summary>
    private bool _applyingBounds;
    /// <summary>
    /// Parent whose SizeChanged is subscribed, kept so the handler can be removed when the panel
    /// moves to another parent.
    /// </summary>
    private Control _trackedParent;

    protected abstract string HeaderText { get; }

    /// <summary>
    /// Header height plus a 5 px margin; Minimize uses it as the collapsed height, e.g. a 20 px
    /// header gives 25.
    /// </summary>
    public int GetCollapsedHeight() => GetHeaderSize().Height + 5;

    protected void SetRaiseOnPress(bool value) => _raiseOnPress = value;

    /// <summary>
    /// LayoutHeaderButtons reads egp, so it only runs once egp is set.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e) {
        if (egp != null) {
            this.LayoutHeaderButtons();
        }
        base.OnVisibleChanged(e);
    }

    protected bool IsMinimizeButtonVisible() => egn.Visible;

    /// <summary>
    /// Each visibility setter lays out again, because hidden egp and ego take up no width when the
    /// rest are placed.
    /// </summary>
    protected void SetMinimizeButtonVisible(bool value)
    {
        egn.Visible = value;
        this.LayoutHeaderButtons();
    }

    protected bool IsMaximizeButtonVisible() => ego.Visible;

    protected void SetMaximizeButtonVisible(bool value)
    {
        ego.Visible = value;
        this.LayoutHeaderButtons();
    }

    protected bool IsCloseButtonVisible() => egp.Visible;

    protected void SetCloseButtonVisible(bool value)
    {
        egp.Visible = value;
        this.LayoutHeaderButtons();
    }

    /// <summary>
    /// The keep-visible flag is stored before the control joins the list, since layout looks up
    /// every tracked control in the dictionary. The last control added sits nearest the buttons.
    /// </summary>
    protected void AddTrackedControl(Control control, bool keepVisibleWhenMinimized)
    {
        _keepVisibleWhenMinimized[control] = keepVisibleWhenMinimized;
        _trackedControls.Add(control);
        this.Controls.Add(control);
        this.LayoutHeaderButtons();
    }

    /// <summary>
    /// Hides the panel, then calls egb if it is set.
    /// </summary>
    protected virtual void OnCloseButtonClick(object sender, EventArgs e)
    {
        this.Visible = false;
        if (null != egb) {
            egb();
        }
    }

    /// <summary>
    /// Subclasses can override this to combine the requested visibility with their own conditions.
    /// </summary>
    protected virtual void CheckVisibility() => Visible = _requestedVisible;

    /// <summary>
    /// The header spans the full panel width; its height is taken from egn.
    /// </summary>
    protected Size GetHeaderSize() => new Size(Size.Width, egn.Height);

    protected virtual bool UseTitle => true;

    /// <summary>
    /// In child coordinates. While empty, the child never forwards mouse presses, moves or releases
    /// to the panel.
    /// </summary>
    protected virtual Rectangle ExtraDragRegion => Rectangle.Empty;

    protected bool IsAutoFitToChild() => _autoFitToChild;

    protected void SetAutoFitToChild(bool value) => _autoFitToChild = value;

    protected bool IsCursorLocked() => _cursorLocked;

    protected void SetCursorLocked(bool value) => _cursorLocked = value;

    /// <summary>
    /// The child sits 3 px inside the border and below the header when UseTitle is true. The direct
    /// call to OnChildSizeChanged sizes the panel at once when auto-fit is on.
    /// </summary>
    protected void AttachChildControl(Control child)
    {
        child.Location = new Point(3, 3 + (UseTitle ? GetHeaderSize().Height : 0));
        _childControl = child;
        Controls.Add(child);
        child.SizeChanged += this.OnChildSizeChanged;
        this.OnChildSizeChanged(child, EventArgs.Empty);
        _childControl.MouseMove += this.OnChildMouseMove;
        _childControl.MouseLeave += this.OnChildMouseLeave;
        _childControl.MouseDown += this.OnChildMouseDown;
        _childControl.MouseUp += this.OnChildMouseUp;
    }

    /// <summary>
    /// A release is forwarded only when it lands inside a non-empty ExtraDragRegion, so it can end
    /// a drag started there.
    /// </summary>
    private void OnChildMouseUp(object sender, MouseEventArgs e)
    {
        if (null != _childControl)
        {
            var region = ExtraDragRegion;
            if (region.IsEmpty) return;
            if (!ExtraDragRegion.Contains(e.Location)) return;
        }
        else
        {
            return;
        }
        OnMouseUp(this.TranslateChildMouseArgs(e));
    }

    /// <summary>
    /// A press inside the drag region acts like a press on the panel itself and can start a move or
    /// resize; any other left press only raises the panel when _raiseOnPress is set.
    /// </summary>
    private void OnChildMouseDown(object sender, MouseEventArgs e)
    {
        if (null != _childControl)
        {
            var region = ExtraDragRegion;
            if (!region.IsEmpty && ExtraDragRegion.Contains(e.Location))
            {
                OnMouseDown(this.TranslateChildMouseArgs(e));
                return;
            }
        }
        if (_raiseOnPress && (e.Button & MouseButtons.Left) != 0)
        {
            BringToFront();
        }
    }

    private void OnChildMouseLeave(object sender, EventArgs e) => Cursor = Cursors.Default;

    /// <summary>
    /// Inside the drag region the panel's own cursor logic runs; elsewhere over the child the
    /// cursor is reset.
    /// </summary>
    private void OnChildMouseMove(object sender, MouseEventArgs e)
    {
        if (null != _childControl)
        {
            var region = ExtraDragRegion;
            if (region.IsEmpty) return;
        }
        else
        {
            return;
        }

        if (ExtraDragRegion.Contains(e.Location))
        {
            OnMouseMove(this.TranslateChildMouseArgs(e));
            return;
        }
        Cursor = Cursors.Default;
    }

    /// <summary>
    /// Adds the child's offset, e.g. child at (3, 23) and child point (10, 5) gives panel point
    /// (13, 28).
    /// </summary>
    private MouseEventArgs TranslateChildMouseArgs(MouseEventArgs e) => new MouseEventArgs(e.Button, e.Clicks, e.Location.X + _childControl.Left, e.Location.Y + _childControl.Top, e.Delta);

    protected virtual Size ChildSizeAdjust => Size.Empty;

    /// <summary>
    /// Width is a 3 px margin on each side plus the child width; height is the child's top, which
    /// already includes the header, plus its height plus 3 px. Example: child at y 23 and 100x50
    /// with no adjustment gives a 106x76 panel. It is skipped while minimized so the collapsed
    /// height stays.
    /// </summary>
    private void OnChildSizeChanged(object sender, EventArgs e)
    {
        if (!_autoFitToChild) return;
        if (!(sender is Control child)) return;
        if (GetWindowState() != FormWindowState.Minimized)
        {
            Size = new Size(6 + child.Width + ChildSizeAdjust.Width, child.Location.Y + 3 + child.Height + ChildSizeAdjust.Height);
        }
    }

    protected internal FormWindowState GetWindowState() => _windowState;

    protected virtual void OnMinimizeButtonClick(object sender, EventArgs e)
    {
        if (_windowState == FormWindowState.Minimized)
        {
            Restore();
        }
        else
        {
            Minimize();
        }
    }

    protected virtual void OnMaximizeButtonClick(object sender, EventArgs e)
    {
        if (_windowState == FormWindowState.Maximized)
        {
            Restore();
        }
        else
        {
            Maximize();
        }
    }

    /// <summary>
    /// Only the height follows the parent; the width is kept. The clamp afterwards shifts the panel
    /// up so it fits, e.g. parent height 400 and top 50 gives a bottom at 450, so the top moves to
    /// 0. egc runs before the clamp.
    /// </summary>
    protected void Maximize()
    {
        if (_windowState == FormWindowState.Maximized) return;
        ego.a(s_restoreIcon);
        egn.a(s_minimizeIcon);
        if (_windowState == FormWindowState.Normal)
        {
            _restoreSize = Size;
        }
        _windowState = FormWindowState.Maximized;
        this.LayoutHeaderButtons();
        Height = Parent.Height;
        if (null != egc)
        {
            egc();
        }
        this.ApplyBoundsClamped(Bounds, false);
        Invalidate();
    }

    /// <summary>
    /// The width is the total of visible tracked widths, plus a 5 px gap if any, plus egn, plus
    /// visible egp and ego, plus 12 px, plus the measured header text. Left then moves by the lost
    /// width, so the right edge stays put, e.g. 300 to 120 moves Left by 180.
    /// </summary>
    protected void Minimize()
    {
        if (_windowState == FormWindowState.Minimized) return;
        _windowState = FormWindowState.Minimized;
        egn.a(s_restoreIcon);
        ego.a(s_maximizeIcon);
        _restoreSize = Size;
        this.LayoutHeaderButtons();
        Height = this.GetCollapsedHeight();
        var trackedWidth = 0;
        foreach (var control in _trackedControls)
        {
            if (control.Visible)
            {
                trackedWidth += control.Width;
            }
        }

        if (trackedWidth > 0)
        {
            trackedWidth += 5; // Add some further spacing before displaying the first visible control
        }
        Width = (int) (trackedWidth + egn.Width + (egp.Visible ? egp.Width : 0) + (ego.Visible ? ego.Width : 0) + 12 + Graphics.FromHwnd(Handle).MeasureString(HeaderText, _headerFont).Width);
        Left += _restoreSize.Width - Width;
        if (null != egc)
        {
            egc();
        }
        Invalidate();
    }

    /// <summary>
    /// Undoes the left shift from Minimize so the right edge stays where it was, then MoveTo clamps
    /// the restored size back into the parent.
    /// </summary>
    public void Restore()
    {
        if (_windowState == FormWindowState.Normal) return;
        _windowState = FormWindowState.Normal;
        egn.a(s_minimizeIcon);
        ego.a(s_maximizeIcon);
        Left -= _restoreSize.Width - Width;
        Size = _restoreSize;
        this.LayoutHeaderButtons();
        this.MoveTo(Location);
        if (null != egc)
        {
            egc();
        }
        Invalidate();
    }

    protected void SetMaximizeButtonEnabled(bool value) => ego.Enabled = value;

    protected void SetMinimizeButtonEnabled(bool value) => egn.Enabled = value;
    
    /// <summary>
    /// Header buttons are placed from the right edge, so each size change places them again.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
        this.LayoutHeaderButtons();
        base.OnSizeChanged(e);
    }

    /// <summary>
    /// Fills the background, draws a white border inset by 1 px, and draws the header text at (2,
    /// 2).
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        // Rectangle
        e.Graphics.FillRectangle(new SolidBrush(s_backColour), 0, 0, Width, Height);
        e.Graphics.DrawRectangle(new Pen(Color.White), 1, 1, Width - 3, Height - 3);
        e.Graphics.DrawString(HeaderText, _headerFont, Brushes.White, 2, 2);
        base.OnPaint(e);
    }

    /// <summary>
    /// Works leftward from 2 px inside the right edge: egp, ego, egn, a 5 px gap, then the tracked
    /// controls from last to first. Example: width 200 with 16 px buttons puts egp at 182, ego at
    /// 166, egn at 150, and the first tracked control ends at 145. When minimized, controls not
    /// marked keep-visible are hidden and take no space. Every other one is forced visible on each
    /// layout.
    /// </summary>
    private void LayoutHeaderButtons()
    {
        var x = ClientSize.Width - 2;
        x -= egp.Visible ? egp.Width : 0;
        egp.Location = new Point(x, 2);
        x -= ego.Visible ? ego.Width : 0;
        ego.Location = new Point(x, 2);
        x -= egn.Width;
        egn.Location = new Point(x, 2);
        x -= 5;

        if (_trackedControls.Count > 0)
        {
            for (var index = _trackedControls.Count - 1; index >= 0; index--)
            {
                if (_windowState == FormWindowState.Minimized && !_keepVisibleWhenMinimized[_trackedControls[index]])
                {
                    _trackedControls[index].Visible = false;
                }
                else
                {
                    _trackedControls[index].Visible = true;
                    x -= _trackedControls[index].Width;
                    _trackedControls[index].Location = new Point(x, 2);
                }
            }
        }
        Invalidate();
    }

    /// <summary>
    /// Runs the start-minimized request once; clearing the flag stops a later load from minimizing
    /// again.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        if (_windowState != FormWindowState.Minimized && _startMinimized)
        {
            _startMinimized = false;
            this.OnMinimizeButtonClick(this, EventArgs.Empty);
        }
        base.OnLoad(e);
    }

    protected void SetStartMinimized(bool value) => _startMinimized = value;

    protected override void OnMouseLeave(EventArgs e)
    {
        this.Cursor = Cursors.Default;
        base.OnMouseLeave(e);
    }
    
    /// <summary>
    /// The cursor chosen on the last move decides the gesture. SizeAll starts a move, and
    /// UpdateResizeCursor always gives SizeAll when minimized. Any other cursor starts a resize
    /// with the current edge flags, but not while minimized. Capture keeps mouse events coming
    /// after the cursor leaves the panel.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        if ((e.Button & MouseButtons.Left) != 0)
        {
            if (_raiseOnPress)
            {
                BringToFront();
            }
            if (this.Cursor == Cursors.SizeAll)
            {
                _isMoving = true;
                this.Capture = true;
                _moveStartCursor = Cursor.Position;
                _moveStartLocation = this.Location;
            }
            else if (_windowState != FormWindowState.Minimized)
            {
                _resizeStartCursor = Cursor.Position;
                _resizeStartBounds = this.Bounds;
                _isResizing = true;
                this.Capture = true;
            }
        }
        base.OnMouseDown(e);
    }

    /// <summary>
    /// An active move or resize comes before cursor choice, so the cursor does not change during a
    /// drag.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (_isMoving)
        {
            MoveWindow();
        }
        else if (_isResizing)
        {
            this.ResizeFromCursor();
        }
        else if (IsCursorLocked())
        {
            this.Cursor = Cursors.Default;
        }
        else if (!IsOverTrackedControl(e.Location))
        {
            this.UpdateResizeCursor(e);
        }
        else
        {
            this.Cursor = Cursors.Default;
        }
        base.OnMouseMove(e);
    }

    /// <summary>
    /// Hit-test in panel coordinates, so visible header controls keep the default cursor and a
    /// press on them does not start a move.
    /// </summary>
    private bool IsOverTrackedControl(Point location)
    {
        foreach (var control in _trackedControls)
        {
            if (control.Visible)
            {
                if (control.Bounds.Contains(location))
                {
                    return true;
                }
            }
        }
        return false;
    }

    protected virtual bool CanResizeVertical => true;

    protected virtual bool CanResizeHorizontal => true;

    /// <summary>
    /// ResizeEnd fires only when a resize was actually in progress.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        _isMoving = false;
        if (_isResizing)
        {
            ResizeEnd();
        }
        _isResizing = false;
        Capture = false;
        base.OnMouseUp(e);
    }

    protected virtual void ResizeEnd() {}

    /// <summary>
    /// The screen offset since the press is added to the start location, e.g. start (100, 50) and a
    /// cursor move of (+20, -10) gives (120, 40). The result is clamped by shifting, not shrinking.
    /// </summary>
    protected virtual void MoveWindow()
    {
        var point = Cursor.Position;
        var offset = new Size(point.X - _moveStartCursor.X, Cursor.Position.Y - _moveStartCursor.Y);
        this.ApplyBoundsClamped(new Rectangle(_moveStartLocation + offset, Size), false);
    }

    /// <summary>
    /// Dragging the left or top edge moves that edge and changes the size by the opposite amount.
    /// Size is held to at least 35x35. Example: start (100, 100, 200, 150) with the left edge
    /// dragged +180 gives left 280 and width 20; the 15 px shortfall makes it 35 wide at left 265,
    /// so the right edge stays at 300. A top drag is then capped so the bottom never passes its
    /// start position: top 240 with height 35 against a start bottom of 250 becomes top 215.
    /// </summary>
    private void ResizeFromCursor()
    {
        Parent.SuspendLayout();
        SuspendLayout();
        var point = Cursor.Position;
        var offset = new Size(point.X - _resizeStartCursor.X, Cursor.Position.Y - _resizeStartCursor.Y);
        var width = this.Width;
        var height = this.Height;
        var left = this.Left;
        var top = this.Top;
        if (_resizeLeft)
        {
            width = _resizeStartBounds.Width - offset.Width;
            left = _resizeStartBounds.Left + offset.Width;
        }
        else if (_resizeRight)
        {
            width = _resizeStartBounds.Width + offset.Width;
        }
        if (_resizeTop)
        {
            height = _resizeStartBounds.Height - offset.Height;
            top = _resizeStartBounds.Top + offset.Height;
        }
        else if (_resizeBottom)
        {
            height = _resizeStartBounds.Height + offset.Height;
        }
        if (width < 35)
        {
            var widthShortfall = 35 - width;
            width += widthShortfall;
            if (_resizeLeft)
            {
                left -= widthShortfall;
            }
        }
        if (height < 35)
        {
            var heightShortfall = 35 - height;
            height += heightShortfall;
            if (_resizeRight)
            {
                top -= 35 - height;
            }
        }
        if (_resizeTop && top + height > _resizeStartBounds.Bottom)
        {
            top = _resizeStartBounds.Bottom - height;
        }
        this.ApplyBoundsClamped(new Rectangle(left, top, width, height), true);
        ResumeLayout();
        Parent.ResumeLayout();
        Parent.Refresh();
    }

    /// <summary>
    /// Each edge has a 7 px band, e.g. width 200 makes x of 193 or more the right edge. Corners
    /// give diagonal cursors and the interior gives SizeAll, which OnMouseDown treats as a move.
    /// When minimized the flags are still set, but the cursor is always SizeAll.
    /// </summary>
    protected void UpdateResizeCursor(MouseEventArgs e)
    {
        _resizeLeft = e.X < 7 && CanResizeHorizontal;
        _resizeRight = e.X >= Width - 7 && CanResizeHorizontal;
        _resizeTop = e.Y < 7 && CanResizeVertical;
        _resizeBottom = e.Y >= Height - 7 && CanResizeVertical;
        var horizontal = _resizeLeft || _resizeRight;
        var vertical = _resizeTop || _resizeBottom;
        if (_windowState != FormWindowState.Minimized)
        {
            if (_resizeLeft && _resizeTop || _resizeRight && _resizeBottom)
            {
                Cursor = Cursors.SizeNWSE;
                return;
            }
            if (_resizeRight && _resizeTop || _resizeLeft && _resizeBottom)
            {
                Cursor = Cursors.SizeNESW;
                return;
            }
            if (horizontal)
            {
                Cursor = Cursors.SizeWE;
                return;
            }
            if (vertical)
            {
                Cursor = Cursors.SizeNS;
                return;
            }
            Cursor = Cursors.SizeAll;
            return;
        }
        Cursor = Cursors.SizeAll;
    }

    public override bool Equals(object obj) => obj is FloatingPanel other && other._id == this._id;

    public override int GetHashCode() => this._id.GetHashCode();

    /// <summary>
    /// Public entry that places the panel by shifting it inside the parent, without shrinking it.
    /// </summary>
    public void ApplyBounds(Rectangle bounds) => this.ApplyBoundsClamped(bounds, false);

    /// <summary>
    /// Clamps into the new parent and moves the SizeChanged subscription from the old parent to the
    /// new one.
    /// </summary>
    protected override void OnParentChanged(EventArgs e)
    {
        base.OnParentChanged(e);
        this.ApplyBoundsClamped(Bounds, false);
        if (null != _trackedParent)
        {
            _trackedParent.SizeChanged -= this.OnParentSizeChanged;
        }
        _trackedParent = Parent;
        if (null != _trackedParent)
        {
            _trackedParent.SizeChanged += this.OnParentSizeChanged;
        }
    }

    /// <summary>
    /// Keeps the panel inside a parent that was resized, but leaves it alone while the owning form
    /// is minimized.
    /// </summary>
    private void OnParentSizeChanged(object sender, EventArgs e)
    {
        var form = FindForm();
        if (null == form || form.WindowState == FormWindowState.Minimized) return;
        this.ApplyBoundsClamped(Bounds, false);
    }

    /// <summary>
    /// Does nothing without a parent. With resize false an overflowing panel is shifted back
    /// inside; with resize true the overflowing side is trimmed. Example: parent width 500 and
    /// bounds X 450, width 100: shifting gives X 400, trimming gives width 50 at X 450. Bounds is
    /// assigned only when it changes.
    /// </summary>
    protected void ApplyBoundsClamped(Rectangle bounds, bool resize)
    {
        if (this._applyingBounds || Parent == null) return;
        _applyingBounds = true;
        SuspendLayout();
        if (bounds.X < 0)
        {
            if (resize)
            {
                bounds.Width += bounds.X;
            }
            bounds.X = 0;
        }
        else if (bounds.Right > Parent.Width)
        {
            if (resize)
            {
                bounds.Width -= bounds.Right - Parent.Width;
            }
            bounds.X -= bounds.Right - Parent.Width;
        }
        if (bounds.Y < 0)
        {
            if (resize)
            {
                bounds.Height += bounds.Y;
            }
            bounds.Y = 0;
        }
        else if (bounds.Bottom > Parent.Height)
        {
            if (resize)
            {
                bounds.Height -= bounds.Bottom - Parent.Height;
            }
            bounds.Y -= bounds.Bottom - Parent.Height;
        }
        if (Bounds != bounds)
        {
            Bounds = bounds;
        }
        ResumeLayout();
        _applyingBounds = false;
    }

    public void MoveTo(Point location) => this.ApplyBoundsClamped(new Rectangle(location, Size), false);
    
    /// <summary>
    /// Range of top-left positions that keep the panel inside the parent, e.g. a 200x100 panel in
    /// 800x600 gives 600x500 from (0, 0).
    /// </summary>
    public Rectangle GetAvailableMoveArea()
    {
        var origin = new Point(0, 0);
        var size = new Size(Parent.Size.Width - Width, Parent.Size.Height - Height);
        return new Rectangle(origin, size);
    }

    private static long NextId() => s_nextId++;

    /// <summary>
    /// Asking again for the current value is ignored, so CheckVisibility runs only on a change.
    /// </summary>
    public void RequestVisibility(bool visible)
    {
        if (visible == _requestedVisible) return;
        _requestedVisible = visible;
        CheckVisibility();
    }
}
