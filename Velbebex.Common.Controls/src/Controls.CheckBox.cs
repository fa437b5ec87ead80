/*
 * A check box that draws itself from a shared skin image. It picks a square cell by hover, press
 * or disabled state and by the checked value, then draws its text to the right. Mouse and
 * enabled-state handlers move a PushButtonState field between Normal, Hot, Pressed and Disabled
 * and call Invalidate, so OnPaint picks the new cell. The IInteraction members let callers toggle,
 * set, clear or read Checked by action name. When needed they first marshal to the UI thread
 * through UiInvoker, and each change they make is written to the trace log.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Diagnostics;

[ToolboxBitmap(typeof(System.Windows.Forms.CheckBox))]
public class VisualCheckBox : CheckBox, INotifyPropertyChanged, IInteraction
{
    /// <summary>
    /// Loaded on the first construction and then shared by every instance.
    /// </summary>
    static Image backgroundSheet;
    PushButtonState state = PushButtonState.Normal;
    /// <summary>
    /// Set while the pointer is over the control, whatever the state is; OnMouseUp uses it to
    /// choose between Hot and Normal.
    /// </summary>
    bool isHot = false;
    /// <summary>
    /// When checked, true selects the cell one third down the sheet and false the cell two thirds
    /// down; see OnPaint.
    /// </summary>
    bool animated = true;
    string _id;

    public bool UseFirstHalf
    {
        get
        {
            return animated;
        }
        set
        {
            animated = value;
        }
    }

    public VisualCheckBox()
    {
        if (VisualCheckBox.backgroundSheet == null)
        {
            VisualCheckBox.backgroundSheet = SkinnedControlPainter.LoadSkinnedImage(@"checkbox.png");
        }

        this.UseVisualStyleBackColor = false;

        this.Font = Theme.DefaultFont;
        this.AutoSize = true;
    }

    protected override System.Drawing.Size DefaultSize
    {
        get
        {
            return new System.Drawing.Size(100, 15);
        }
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
        base.SetBoundsCore(x, y, width, height, specified);
    }

    protected override void OnPaint(PaintEventArgs pevent)
    {
        int locY = 0;
        switch (state)
        {
            case PushButtonState.Normal:
            case PushButtonState.Default:
                locY = 0;
                break;
            case PushButtonState.Disabled:
                locY = 3;
                break;
            case PushButtonState.Hot:
                locY = 1;
                break;
            case PushButtonState.Pressed:
                locY = 2;
                break;
        }
        // Cells are squares whose side is the sheet width, so the state index becomes a row
        // offset. With a 13 px wide sheet, Hot gives 13.
        locY *= backgroundSheet.Width;

        BackgroundPainter.SetBackColor(pevent.Graphics, this.BackColor, this.Size);

        if (Checked)
        {
            // With a 156 px tall sheet, a checked Hot box starts at 13 + 52 = 65 when UseFirstHalf
            // is true, and at 13 + 104 = 117 when it is false.
            locY += animated ?
                backgroundSheet.Height / 3 : 2 * backgroundSheet.Height / 3;
        }

        Rectangle source = new Rectangle
        (
            0, locY,
            backgroundSheet.Width,
            backgroundSheet.Width
        );

        // Puts the cell at the left edge, centered vertically: a 15 px tall control and a 13 px
        // cell give a top of 1.
        Rectangle destination = new Rectangle
        (
            0, (Height - backgroundSheet.Width) / 2,
            backgroundSheet.Width,
            backgroundSheet.Width
        );

        // The plain check box under the skin's cell shows the state where the skin's picture is a
        // blank placeholder; a drawn skin covers it.
        ControlPaint.DrawCheckBox(pevent.Graphics, destination, (Checked ? ButtonState.Checked : ButtonState.Normal) | (Enabled ? ButtonState.Normal : ButtonState.Inactive));

        pevent.Graphics.DrawImage
        (   backgroundSheet,
            destination,
            source,
            GraphicsUnit.Pixel
        );

        // The text box is at least as tall as a cell even when the control is shorter.
        int parentWidthAdjustment = Math.Max(backgroundSheet.Width, this.Height);

        Rectangle bounds =
            new Rectangle
            (
                this.Height + 2,
                0,
                this.Width - backgroundSheet.Width,
                parentWidthAdjustment
            );

        TextRenderer.DrawText
        (
            pevent.Graphics,
            this.Text,
            this.Font,
            bounds,
            this.Enabled ? this.ForeColor : Theme.DisabledColor,
            TextFormatFlags.Default
        );


        if (this.Focused)
        {
            ControlPaint.DrawFocusRectangle(pevent.Graphics, this.DisplayRectangle);
        }

    }

    protected override void OnEnabledChanged(EventArgs e)
    {
        // Whichever way Enabled changes, hover tracking is cleared, so the next paint shows Normal
        // or Disabled and never Hot.
        isHot = false;
        if (!this.Enabled)
        {
            state = PushButtonState.Disabled;
        }
        else
        {
            state = PushButtonState.Normal;
        }

        base.OnEnabledChanged(e);
        Invalidate();

        if (PropertyChanged != null)
        {
            // The event is raised with the name "Checked" even though Enabled is what changed.
            PropertyChanged(this, new PropertyChangedEventArgs("Checked"));
        }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        if (isHot)
        {
            state = PushButtonState.Hot;
        }
        else
        {
            state = PushButtonState.Normal;
        }
        base.OnMouseUp(e);
        // Logs after the base handling, so the record shows Checked as it stands then.
        SendStatusChange();
        Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        state = PushButtonState.Pressed;
        base.OnMouseDown(e);
        Invalidate();
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        // Only Normal becomes Hot, so a Pressed or Disabled look is kept while the pointer enters.
        if (state == PushButtonState.Normal)
        {
            state = PushButtonState.Hot;
        }

        isHot = true;

        base.OnMouseEnter(e);
        Invalidate();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        if (state == PushButtonState.Hot)
        {
            state = PushButtonState.Normal;
        }

        isHot = false;

        base.OnMouseLeave(e);
        Invalidate();
    }
    #region Interface Implementations

    public event PropertyChangedEventHandler PropertyChanged;

    public void AddCheckedChangedHandler(EventHandler e)
    {
        this.CheckedChanged += e;
    }
    public void RemoveCheckedChangedHandler(EventHandler e)
    {
        this.CheckedChanged -= e;
    }


    #endregion
    #region IInteraction

    public ICollection<string> Actions
    {
        // Each call returns a new array; the names match the cases in Do(string), compared after
        // trimming and lowercasing.
        get { return new[] { "Toggle", "Set", "Clear" }; }
    }


    public ICollection<string> Inputs
    {
        get { return new[] { "Checked" }; }
    }

    public ICollection<string> Outputs
    {
        get { return new[] { "Checked" }; }
    }

    public string Id
    {
        get { return _id; }
    }

    public bool Do(string action)
    {
        // A disabled box refuses before any thread switch.
        if (!Enabled) { return (false); }
        if (UiInvoker.IsInvokeRequired())
        {
            // Runs this same method again on the UI thread and returns its result.
            return (bool)UiInvoker.InvokeOnUiThread((ResultDelegate<bool>)delegate
            {
                return Do(action);
            });
        }
        switch (action.Trim().ToLower())
        {
            case "toggle":
            // An empty or all-blank action also toggles.
            case "":
                Checked = !Checked;
                SendStatusChange();
                return (true);
            case "set":
                Checked = true;
                SendStatusChange();
                return (true);
            case "clear":
                Checked = false;
                SendStatusChange();
                return (true);
            default:
                return (false);
        }
    }

    public bool Do(string action, string input)
    {
        if (UiInvoker.IsInvokeRequired())
        {
            return (bool)UiInvoker.InvokeOnUiThread((ResultDelegate<bool>)delegate
            {
                return Do(action, input);
            });
        }

        // Only the action "checked" is taken; bool.TryParse accepts "true" or "false" in any case,
        // and any other input returns false with Checked unchanged.
        if (action.Trim().ToLower() == "checked")
        {
            bool d;
            if (bool.TryParse(input, out d))
            {
                Checked = d;
                SendStatusChange();
                return true;
            }
        }

        return false;
    }

    public bool Do(string action, out string output)
    {
        if (UiInvoker.IsInvokeRequired())
        {
            // C# does not let an anonymous method use an out parameter, so the result is passed
            // back through this local.
            string outp = bool.FalseString;
            bool result = (bool)UiInvoker.InvokeOnUiThread((ResultDelegate<bool>)delegate
            {
                return Do(action, out outp);
            });
            output = outp;
            return result;
        }

        if (action.Trim().ToLower() == "checked")
        {
            // Gives "True" or "False".
            output = Checked.ToString();
            return true;
        }

        output = bool.FalseString;
        return false;
    }

    private void SendStatusChange()
    {
        // Without an id, the log entry reads, for a box named box1, "Unregistered (box1)
        // Checkbox.Checked=True".
        string id = _id ?? "Unregistered (" + this.Name + ") Checkbox";
        TraceLogger.Log(TraceLevel.Info, id + ".Checked=" + Checked.ToString(), "Interaction");
    }

    #endregion

}
