/*
 * Wraps a borderless TextBox in a user control that draws its own one-pixel border, lines up
 * optional square buttons along its right edge, and can limit input length and characters. The
 * inner text box does the editing. Its key, focus, click and text-change events are raised again
 * as this control's own events, so callers subscribe on the wrapper. While the control is
 * disabled, a label laid over the same rectangle shows the text instead. The Text setter,
 * SetMaxLength and validation write the text to both children. Resizing, adding a button and a
 * button's visibility change all rerun the same layout pass.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Drawing;
#endregion
/// <summary>
/// TextBox Control with an optional border, attached buttons, a length limit and numeric-only input.
/// </summary>
public class DecoratedTextBox : UserControl, IHoverable {

    /// <summary>
    /// Buttons in the order added; layout puts the first visible one at the right edge and each
    /// later one to its left.
    /// </summary>
    private readonly List<CellButtonPainter> buttons;

    private readonly TextBox textBox;
    /// <summary>
    /// Shown in place of the text box while the control is disabled, and kept at the text box's
    /// location and size.
    /// </summary>
    private readonly AutoSizeLabel labelBox;
    private bool showBorder = true;
    private bool locked;
    /// <summary>
    /// Zero or negative means no limit, because every truncation check requires a positive value.
    /// </summary>
    private int maxLength;
    private bool allowOnlyNumeric;
    /// <summary>
    /// Multicast delegate raised when an added button reports focus; it is changed only under the
    /// instance lock taken by the Synchronized add and remove methods.
    /// </summary>
    private ItemClickHandler<DecoratedTextBox, CellButtonPainter> itemClickHandler;

    public event EventHandler Hover;
    public event EventHandler UnHover;

    public DecoratedTextBox() {
        SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

        buttons = new List<CellButtonPainter>();
        base.Font = Theme.DefaultFont;
        this.BorderStyle = BorderStyle.None;
        base.BackColor = System.Drawing.SystemColors.Window;

        // The events wired below carry the inner text box's activity back out through this
        // control, mostly by calling the matching On... method of the wrapper.
        textBox = new TextBox();
        textBox.BorderStyle = BorderStyle.None;
        textBox.ReadOnly = false;
        textBox.ImeMode = ImeMode.Off;
        textBox.TextChanged += OnEdited;
        textBox.Validating += OnValidating;
        textBox.PreviewKeyDown += OnTextBoxPreviewKeyDown;
        textBox.KeyDown += OnTextBoxKeyDown;
        textBox.KeyUp += OnTextBoxKeyUp;
        // Any size change of the text box itself reruns the positioning step, so the box is
        // centered again.
        textBox.Resize += OnResize;
        textBox.KeyPress += OnTextBoxKeyPress;
        textBox.MouseEnter += OnTextBoxMouseEnter;
        textBox.MouseLeave += OnTextBoxMouseLeave;
        textBox.LostFocus += OnTextBoxLostFocus;
        textBox.GotFocus += OnTextBoxGotFocus;
        textBox.Click += OnTextBoxClick;

        labelBox = new AutoSizeLabel();
        // The label starts as an exact overlay of the text box, and the positioning step keeps it
        // that way.
        labelBox.Location = textBox.Location;
        labelBox.Size = textBox.Size;
        labelBox.BorderStyle = BorderStyle.None;
        labelBox.Visible = false;
        labelBox.WordWrap = false;
        labelBox.TextOffset = new Size(-3, 0);
        
        // Font is assigned directly to both children, so they keep this font and do not take later
        // changes to this control's Font.
        labelBox.Font = Theme.DefaultFont;
        textBox.Font = Theme.DefaultFont;

        textBox.ForeColor = Theme.TextColor;
        labelBox.ForeColor = Theme.TextColor;

        textBox.BackColor = System.Drawing.Color.White;

        this.Controls.Add(textBox);
        this.Controls.Add(labelBox);

        AutoScaleMode = AutoScaleMode.None;
    }

    /// <summary>
    /// Only positions, never resizes: the text box sits 3 px from the left and is centered
    /// vertically, so a control height of 22 and a text box height of 16 give Top 3; the label
    /// copies the location and size.
    /// </summary>
    private void OnResize(object sender, EventArgs e) {
        textBox.Left = 3;
        textBox.Top = (this.Height - textBox.Height)/2;
        labelBox.Location = textBox.Location;
        labelBox.Size = textBox.Size;
    }

    /// <summary>
    /// Runs when focus leaves the text box, so typed or pasted text longer than the limit is cut
    /// here; with a limit of 5, "abcdefg" becomes "abcde".
    /// </summary>
    private void OnValidating(object sender, CancelEventArgs e) {
        if((maxLength > 0) && !string.IsNullOrEmpty(textBox.Text) && (textBox.Text.Length > maxLength)) {
            textBox.Text = textBox.Text.Substring(0, maxLength);
            labelBox.Text = textBox.Text;
        }
    }

    private void OnEdited(object sender, EventArgs e) {
        OnTextChanged(e);
    }

    /// <summary>
    /// When disabled, the editable box is hidden, the label is shown and the background switches to
    /// the theme background; enabling reverses all three.
    /// </summary>
    protected override void OnEnabledChanged(EventArgs e) {
        base.OnEnabledChanged(e);
        this.SuspendLayout();
        textBox.Visible = true;
        labelBox.Visible = !this.Enabled;
        textBox.Visible = this.Enabled;
        this.ResumeLayout();
        this.BackColor = this.Enabled ?
            System.Drawing.SystemColors.Window : Theme.Background;
    }

    public bool GetMultiline() {
        return textBox.Multiline;
    }

    /// <summary>
    /// Multiline also makes Enter and Tab insert characters and adds a vertical scroll bar; layout
    /// is rerun because multiline mode takes 4 px off the text height.
    /// </summary>
    public void SetMultiline(bool value) {
        textBox.Multiline = value;
        textBox.AcceptsReturn = value;
        textBox.AcceptsTab = value;
        textBox.WordWrap = value;
        textBox.ScrollBars = value ? ScrollBars.Vertical : ScrollBars.None;
        this.OnResize(EventArgs.Empty);
    }

    public bool GetShowBorder() {
        return showBorder;
    }

    /// <summary>
    /// Refresh repaints at once, so the border appears or vanishes immediately.
    /// </summary>
    public void SetShowBorder(bool value) {
        showBorder = value;
        Refresh();
    }

    /// <summary>
    /// The border is drawn by hand, one pixel wide, around the client rectangle, so the inherited
    /// BorderStyle is forced to None before each paint.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e) {
        BorderStyle = System.Windows.Forms.BorderStyle.None;

        if(showBorder) {
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Theme.Border, ButtonBorderStyle.Solid);
        }
        base.OnPaint(e);
    }

    public bool GetLocked() {
        return locked;
    }

    public void SetLocked(bool value) {
        locked = value;
    }

    public HorizontalAlignment GetTextAlign() {
        return textBox.TextAlign;
    }

    /// <summary>
    /// The label alignment is mirrored so that disabled text lines up the same way; a value outside
    /// the three cases leaves the label unchanged.
    /// </summary>
    public void SetTextAlign(HorizontalAlignment value) {
        textBox.TextAlign = value;
        switch(value) {
            case HorizontalAlignment.Center:
                labelBox.TextAlign = ContentAlignment.MiddleCenter;
                break;
            case HorizontalAlignment.Left:
                labelBox.TextAlign = ContentAlignment.MiddleLeft;
                break;
            case HorizontalAlignment.Right:
                labelBox.TextAlign = ContentAlignment.MiddleRight;
                break;
            default:
                break;
        }
    }

    public override string Text {
        get {
            return textBox.Text;
        }
        // Truncates to the limit first, then writes the text box and the label together; when
        // called from a thread other than the one that created the text box, Invoke runs the write
        // on that thread.
        set {
            if(maxLength > 0 && !string.IsNullOrEmpty(value) && value.Length > maxLength) {
                value = value.Substring(0, maxLength);
            }

            if(textBox.InvokeRequired) {
                textBox.Invoke((MethodInvoker) delegate() {
                    textBox.Text = value;
                    labelBox.Text = value;
                });
            } else {
                textBox.Text = value;
                labelBox.Text = value;
            }
        }
    }

    public int GetMaxLength() {
        return maxLength;
    }

    /// <summary>
    /// Applies the new limit to text already present; setting the same value again does nothing.
    /// </summary>
    public void SetMaxLength(int value) {
        if(maxLength != value) {
            maxLength = value;
            if((maxLength > 0) && !string.IsNullOrEmpty(textBox.Text) && (textBox.Text.Length > maxLength)) {
                textBox.Text = textBox.Text.Substring(0, maxLength);
                labelBox.Text = textBox.Text;
            }
        }
    }

    /// <summary>
    /// Lays out the buttons right to left as squares with a side of Height - 2, placed 1 px from
    /// the top, then gives the text box and label the remaining width. With Width 100, Height 22
    /// and two visible buttons, the side is 20, the lefts are 79 and 59, and the text width is 100
    /// - 6 - 40 = 54. Hidden buttons take no space.
    /// </summary>
    protected override void OnResize(EventArgs eventargs) {
        base.OnResize(eventargs);
        int totalButtonsWidth = 0;
        foreach(CellButtonPainter button in buttons) {
            if(button.Visible) {
                button.Width = button.Height = this.Height - 2;
                totalButtonsWidth += button.Width;
                button.Left = this.Width - 1 - totalButtonsWidth;
                button.Top = 1;
            }
        }
        // Multiline boxes are 4 px shorter than the control; single-line boxes get the full height
        // and are then centered by the call below.
        textBox.Height= labelBox.Height = this.Height - (textBox.Multiline ? 4 : 0);
        textBox.Width = labelBox.Width = this.Width - 6 - totalButtonsWidth;
        OnResize(this, EventArgs.Empty);
    }

    /// <summary>
    /// Synchronized locks on this instance, so concurrent add and remove calls do not lose each
    /// other's delegate combinations.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddItemClickHandler(ItemClickHandler<DecoratedTextBox, CellButtonPainter> handler) {
        itemClickHandler += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveItemClickHandler(ItemClickHandler<DecoratedTextBox, CellButtonPainter> handler) {
        itemClickHandler -= handler;
    }

    /// <summary>
    /// The button's focus notice raises the item click handlers, any focus it receives goes back to
    /// the text box, and a change in its visibility reruns layout. TabStop false keeps it out of
    /// the tab order. It becomes a child control and layout is rerun at once.
    /// </summary>
    public void AddItem(CellButtonPainter button) {
        button.AddFocusHandler(OnButtonFocus);
        button.GotFocus += OnComponentGotFocus;
        button.VisibleChanged += OnComponentVisibleChanged;
        button.TabStop = false;
        buttons.Add(button);
        this.Controls.Add(button);
        OnResize(EventArgs.Empty);
    }

    private void OnComponentVisibleChanged(object sender, EventArgs eventargs) {
        OnResize(EventArgs.Empty);
    }

    private void OnComponentGotFocus(object sender, EventArgs e) {
        textBox.Focus();
    }

    /// <summary>
    /// The sender is passed on as a CellButtonPainter, or as null if it is some other object.
    /// </summary>
    private void OnButtonFocus(object sender, EventArgs e) {
        if(itemClickHandler != null) {
            itemClickHandler(this, sender as CellButtonPainter);
        }
    }

    /// <summary>
    /// Passed on by hand because both children had their colors set directly in the constructor.
    /// </summary>
    protected override void OnForeColorChanged(EventArgs e) {
        base.OnForeColorChanged(e);
        textBox.ForeColor = ForeColor;
        labelBox.ForeColor = ForeColor;
    }

    private void OnTextBoxKeyPress(object sender, KeyPressEventArgs e) {
        // External KeyPress handlers see a copy of the event first; their Handled result is
        // combined with the numeric filter. In numeric mode a key counts as refused by them
        // unless one of them lets it through.
        KeyPressEventArgs keyFilter = new KeyPressEventArgs(e.KeyChar);
        keyFilter.Handled = GetNumericOnly();
        OnKeyPress(keyFilter);

        // Outside numeric mode the external handlers decide alone, and any replacement KeyChar
        // they set is used.
        if(!GetNumericOnly()) {
            e.KeyChar = keyFilter.KeyChar;
            e.Handled = keyFilter.Handled;
            return;
        }

        // The separators come from the current culture, so the allowed characters change with it;
        // each one is compared with the typed key as a one-character string, so a longer separator
        // can never match.
        NumberFormatInfo numberSet = CultureInfo.CurrentCulture.NumberFormat;
        string decimalSeparator = numberSet.NumberDecimalSeparator;
        string thousandsSeparator = numberSet.NumberGroupSeparator;
        string negativeNumberSeparator = numberSet.NegativeSign;

        // Refuse by default, then allow digits, the culture's decimal, group and negative signs,
        // and backspace (character 8). Char.IsDigit accepts any Unicode decimal digit, not only 0
        // to 9. Under a culture using '.' and ',', typing '5' or '-' passes, while 'a' is refused
        // unless an external handler cleared Handled.
        e.Handled = true;
        string keyInput = e.KeyChar.ToString();

        if(Char.IsDigit(e.KeyChar)) {
            e.Handled = false;
        } else if(keyInput.Equals(decimalSeparator) || keyInput.Equals(thousandsSeparator) || keyInput.Equals(
                      negativeNumberSeparator)) {
            e.Handled = false;
        } else if(e.KeyChar == 8) {
            e.Handled = false;
        }
        // A key passes if the numeric filter or an external handler allowed it.
        e.Handled &= keyFilter.Handled;
    }

    public bool GetNumericOnly() {
        return allowOnlyNumeric;
    }

    /// <summary>
    /// Read only during KeyPress, so the setting affects later keystrokes and leaves existing text
    /// as it is.
    /// </summary>
    public void SetNumericOnly(bool value) {
        allowOnlyNumeric = value;
    }

    public int GetSelectionStart() {
        return textBox.SelectionStart;
    }

    public void SetSelectionStart(int value) {
        textBox.SelectionStart = value;
    }

    public int GetSelectionLength() {
        return textBox.SelectionLength;
    }

    public void SetSelectionLength(int value) {
        textBox.SelectionLength = value;
    }

    /// <summary>
    /// UnHover is raised only when the cursor is outside the whole control, so moving from the
    /// inner text box onto the border or a button does not end the hover.
    /// </summary>
    private void OnTextBoxMouseLeave(object sender, EventArgs e) {
        Point point = PointToClient(Cursor.Position);
        if(!ClientRectangle.Contains(point) && UnHover != null) {
            UnHover(this, e);
        }
    }

    /// <summary>
    /// No Hover is raised while any mouse button is held, for example during a drag that enters the
    /// box.
    /// </summary>
    private void OnTextBoxMouseEnter(object sender, EventArgs e) {
        if(Control.MouseButtons != MouseButtons.None) {
            return;
        }

        if(Hover != null) {
            Hover(this, e);
        }
    }

    /// <summary>
    /// The wrapper's own mouse events reuse the text box logic, so hovering over the border area
    /// behaves the same.
    /// </summary>
    protected override void OnMouseLeave(EventArgs e) {
        OnTextBoxMouseLeave(this, e);
        base.OnMouseLeave(e);
    }

    protected override void OnMouseHover(EventArgs e) {
        OnTextBoxMouseEnter(this, e);
        base.OnMouseHover(e);
    }

    public bool CanHover {
        get {
            return true;
        }
    }

    public override Color BackColor {
        get {
            return base.BackColor;
        }
        set {
            base.BackColor = value;
        }
    }

    /// <summary>
    /// ShouldSerialize and Reset pair that the WinForms designer uses to decide whether BackColor
    /// is written out and what Reset restores.
    /// </summary>
    private bool ShouldSerializeBackColor() {
        return BackColor != Theme.DefaultBackColor;
    }

    private void ResetBackColor() {
        BackColor = Theme.DefaultBackColor;
    }

    public override Font Font {
        get {
            return base.Font;
        }
        set {
            // Assigning null restores the theme font.
            base.Font = value ?? Theme.DefaultFont;
        }
    }

    public bool GetFocused() {
        return textBox.Focused;
    }

    private bool ShouldSerializeFont() {
        return Font != Theme.DefaultFont;
    }

    private void ResetFont() {
        Font = Theme.DefaultFont;
    }

    /// <summary>
    /// These handlers raise the text box events again on this control; focus and click pass fresh
    /// empty arguments instead of the originals.
    /// </summary>
    private void OnTextBoxPreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
        OnPreviewKeyDown(e);
    }

    private void OnTextBoxKeyDown(object sender, KeyEventArgs e) {
        OnKeyDown(e);
    }

    private void OnTextBoxKeyUp(object sender, KeyEventArgs e) {
        OnKeyUp(e);
    }

    private void OnTextBoxLostFocus(object sender, EventArgs e) {
        OnLostFocus(EventArgs.Empty);
    }

    private void OnTextBoxGotFocus(object sender, EventArgs e) {
        OnGotFocus(EventArgs.Empty);
    }

    private void OnTextBoxClick(object sender, EventArgs e) {
        OnClick(EventArgs.Empty);
    }
}
