/*
 * Gives NotesControl, a collapsible notes panel, its window-like visibility and window state
 * through WindowStateController. The controller stores both values and, only when a value actually
 * changes, calls back into the control to update the control-box icon and raise its
 * IsVisibleChanged or WindowStateChanged event. The control sizes itself from its table rows and
 * from the number of lines in the notes box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.GarraRio.Properties;

/// <summary>
/// Any IDialogWindow can be driven, but the constructor takes a NotesControl and hides it at once.
/// </summary>
internal class WindowStateController : IWindowStateful {
    private readonly IDialogWindow hf;
    private bool isVisible;
    private FormWindowState windowState;

    public WindowStateController(NotesControl gui) {
        this.hf = gui;
        this.hf.Visible = false;
    }

    public FormWindowState WindowState {
        get { return windowState; }
        set {
            if (windowState != value) {
                windowState = value;
                this.hf.SetControlBoxStates();
                this.hf.OnWindowStateChanged(EventArgs.Empty);
            }
        }
    }


    public bool IsVisible {
        get { return isVisible; }
        set {
            if (isVisible != value) {
                isVisible = value;
                this.hf.OnIsVisibleChanged(EventArgs.Empty);
            }
        }
    }
}

internal partial class NotesControl : UserControl, IWindowStateful, IDialogWindow {
    private readonly Icon shadedControlBox;
    private readonly Icon openControlBox;
    private readonly WindowStateController hfProxy;
    private Label lblCommands;
    private System.Windows.Forms.TableLayoutPanel tlpMain;
    private System.Windows.Forms.TextBox tbNotes;
    private System.Windows.Forms.Label lblNotes;

    /// <summary>
    /// Updates the stored flag and the control's real Visible property together.
    /// </summary>
    public bool IsVisible {
        get { return hfProxy.IsVisible; }
        set {
            hfProxy.IsVisible = value;
            this.Visible = value;
        }
    }

    public FormWindowState WindowState {
        get { return hfProxy.WindowState; }
        set { hfProxy.WindowState = value; }
    }

    public string Notes {
        get { return tbNotes.Text; }
        set { tbNotes.Text = value; }
    }

    /// <summary>
    /// The offset of the notes box from the top, which is the height that shows only the rows above
    /// it.
    /// </summary>
    public int MinimizedHeight {
        get { return this.tbNotes.Location.Y; }
    }

    private EventHandler isVisibleChanged;
    public event EventHandler IsVisibleChanged {
        add { this.isVisibleChanged += value; }
        remove { this.isVisibleChanged -= value; }
    }

    public void OnIsVisibleChanged(EventArgs e) {
        if (this.isVisibleChanged != null)
            this.isVisibleChanged(this, e);
    }

    private EventHandler windowStateChanged;
    public event EventHandler WindowStateChanged {
        add { this.windowStateChanged += value; }
        remove { this.windowStateChanged -= value; }
    }

    /// <summary>
    /// In any state other than Normal, focus moves to the parent before listeners are told, so the
    /// collapsed control does not keep the focus.
    /// </summary>
    public void OnWindowStateChanged(EventArgs e) {
        if (this.WindowState != FormWindowState.Normal)
            Parent.Focus();
        if (this.windowStateChanged != null)
            this.windowStateChanged(this, e);
    }

    public void SetControlBoxStates() {
        controlBox.SetImage(this.WindowState == FormWindowState.Normal ? this.shadedControlBox : this.openControlBox);
    }

    /// <summary>
    /// Adds every row height except the last two, then adds the height the notes text needs. For
    /// rows of 20, 15, 30 and 100 this gives 35 plus the text box height.
    /// </summary>
    public int ComputeHeight() {
        int[] heights = this.tlpMain.GetRowHeights();
        int height = 0;
        for (int i = 0; i < heights.Length-2; i++) {
            height += heights[i];
        }
        return height+GetTextBoxHeight();
    }

    private int GetTextBoxHeight() {
        // The line count comes from the line index of the last character plus one. For example, a
        // font height of 13, 3 lines and a border of 4 give 39 + 3 + 4 = 46.
        int lines = this.tbNotes.GetLineFromCharIndex(tbNotes.TextLength)+1;
        int borderThickness = this.tbNotes.Height - this.tbNotes.ClientSize.Height;
        return this.tbNotes.Font.Height * lines + 3 + borderThickness;
    }

    private void Control_SizeChanged(object sender, EventArgs e) {
        int height = ComputeHeight();
        // Grows only when the content needs more room than the current height, and only while that
        // height stays under 250.
        if (height > Height && height < 250) {
            this.Expand();
        }
    }

    private void Control_VisibleChanged(object sender, EventArgs e) {
        this.hfProxy.IsVisible = false;
    }

    private void OnControlBoxClick(object sender, EventArgs e) {
        // Any state other than Normal goes back to Normal, and Normal goes to Minimized.
        this.WindowState = WindowState != FormWindowState.Normal
                               ? FormWindowState.Normal
                               : FormWindowState.Minimized;
    }

    void IDialogWindow.PerformLayout() {
        this.PerformLayout();
    }

    Size IDialogWindow.Size {
        get { return this.Size; }
        set { this.Size = value; }
    }

    bool IDialogWindow.Visible {
        get { return this.Visible; }
        set { this.Visible = value; }
    }
}
