/*
 * Lays out a header row (title and collapse box), a commands label and a filling notes box in a
 * four-row table. It then loads the two control-box images and wraps the control in a
 * WindowStateController before the control-box states are set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.GarraRio.Properties;

/// <summary>
/// The notes panel's other half: its controls (a header with the collapse box, the notes box) and
/// the window state it keeps in a WindowStateController.
/// </summary>
internal partial class NotesControl {
    private ControlBoxButton controlBox;

    public NotesControl() {
        InitializeComponent();
        this.shadedControlBox = Resources.ShadedControlBox;
        this.openControlBox = Resources.OpenControlBox;
        this.hfProxy = new WindowStateController(this);
        SetControlBoxStates();
    }

    /// <summary>
    /// Opens the panel so its host gives it the height the notes need.
    /// </summary>
    private void Expand() {
        // When the state is already Normal, OnWindowStateChanged is called directly, so the change
        // handling still runs.
        if (this.WindowState != FormWindowState.Normal)
            this.WindowState = FormWindowState.Normal;
        else
            OnWindowStateChanged(EventArgs.Empty);
    }

    private void InitializeComponent() {
        this.tlpMain = new TableLayoutPanel();
        this.lblNotes = new Label();
        this.controlBox = new ControlBoxButton();
        this.lblCommands = new Label();
        this.tbNotes = new TextBox();
        this.tlpMain.SuspendLayout();
        this.SuspendLayout();
        this.tlpMain.ColumnCount = 2;
        this.tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.tlpMain.RowCount = 4;
        this.tlpMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this.tlpMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this.tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 0F));
        this.tlpMain.Controls.Add(this.lblNotes, 0, 0);
        this.tlpMain.Controls.Add(this.controlBox, 1, 0);
        this.tlpMain.Controls.Add(this.lblCommands, 0, 1);
        this.tlpMain.SetColumnSpan(this.lblCommands, 2);
        this.tlpMain.Controls.Add(this.tbNotes, 0, 2);
        this.tlpMain.SetColumnSpan(this.tbNotes, 2);
        this.tlpMain.Dock = DockStyle.Fill;
        this.tlpMain.Margin = new Padding(0);
        this.tlpMain.Name = "tlpMain";
        this.lblNotes.AutoSize = true;
        this.lblNotes.Font = new Font(this.Font, FontStyle.Bold);
        this.lblNotes.Name = "lblNotes";
        this.lblNotes.Text = "Notes";
        this.controlBox.Size = new Size(16, 16);
        this.controlBox.Name = "controlBox";
        this.controlBox.Click += new EventHandler(this.OnControlBoxClick);
        this.lblCommands.AutoSize = true;
        this.lblCommands.Name = "lblCommands";
        this.tbNotes.Dock = DockStyle.Fill;
        this.tbNotes.Multiline = true;
        this.tbNotes.ScrollBars = ScrollBars.Vertical;
        this.tbNotes.Name = "tbNotes";
        this.Controls.Add(this.tlpMain);
        this.Name = "NotesControl";
        this.SizeChanged += new EventHandler(this.Control_SizeChanged);
        this.tlpMain.ResumeLayout(false);
        this.tlpMain.PerformLayout();
        this.ResumeLayout(false);
    }

    private class ControlBoxButton : PictureBox {
        public void SetImage(Icon icon) {
            // A null icon clears the picture.
            this.Image = icon == null ? null : icon.ToBitmap();
        }
    }
}
