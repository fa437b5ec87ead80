/*
 * Lays out a two-column table: on the left, a horizontal split container with a notes control in
 * its lower panel; on the right, a properties panel held at 200 pixels wide. The constructor
 * builds these controls and then hands them to a PropertiesPanelHost, which Presenter exposes.
 * Notes, ScopeBox and PortsBox pass straight through to the child controls.
 */
using System.Drawing;
using System.Windows.Forms;

using Velbebex.GarraRio;

using Velbebex.Common;

internal sealed class CaptureWindowGui : UserControl
{
  #region Private Data
  private SplitContainer _notesSplitContainer;
  private readonly PropertiesPanelHost _inputHandler;
  private NotesControl _captureWindowNotesGui;
  private TableLayoutPanel _mainTable;
  private PropertiesGui _viewPropertiesGui;
  #endregion

  #region constructors
  public CaptureWindowGui()
  {
    InitializeComponent();
    // Must run after InitializeComponent, since the host is given the split container, notes
    // control and properties panel that it creates.
    _inputHandler = new PropertiesPanelHost(this, this._notesSplitContainer, this._viewPropertiesGui.DividerDisplays, this._captureWindowNotesGui, this._viewPropertiesGui);
  }
  #endregion 

  #region Public Properties
  public bool PropertiesColumnAutoSize
  {
    set
    {
      // Column 1 holds the 200-pixel properties panel; AutoSize shows it at that width, Absolute 0
      // collapses it so the notes split container in column 0 takes the full width.
      _mainTable.ColumnStyles[1] = value ? new ColumnStyle(SizeType.AutoSize) : new ColumnStyle(SizeType.Absolute, 0);
    }
  }

  public string Notes
  {
    get
    {
      return _captureWindowNotesGui.Notes;
    }
    set
    {
      _captureWindowNotesGui.Notes = value;
    }
  }

  public ScopePropertiesBox ScopeBox
  {
    get
    {
      return _viewPropertiesGui.ScopeBox;
    }
  }

  public MsoPropertiesBox PortsBox
  {
    get
    {
      return _viewPropertiesGui.PortsBox;
    }
  }

  public PropertiesPanelHost Presenter
  {
    get
    {
      return _inputHandler;
    }
  }
  #endregion

  #region Windows Designer Code

  /// <summary>
  /// Layout is suspended on the control, table and split container while the children are
  /// configured and resumed at the end, so positions are computed once. The notes control starts
  /// hidden, and column 1 starts auto-sized.
  /// </summary>
  private void InitializeComponent()
  {
    this._notesSplitContainer = new SplitContainer();
    this._captureWindowNotesGui = new NotesControl();
    this._mainTable = new TableLayoutPanel();
    this._viewPropertiesGui = new PropertiesGui();
    this._notesSplitContainer.Panel2.SuspendLayout();
    this._notesSplitContainer.SuspendLayout();
    this._mainTable.SuspendLayout();
    this.SuspendLayout();

    //
    // _notesSplitContainer
    //
    this._notesSplitContainer.Dock = DockStyle.Fill;
    this._notesSplitContainer.Location = new Point(0, 0);
    this._notesSplitContainer.Margin = new Padding(0);
    this._notesSplitContainer.Name = "_notesSplitContainer";
    this._notesSplitContainer.Orientation = Orientation.Horizontal;
    this._notesSplitContainer.Panel2.Controls.Add(this._captureWindowNotesGui);
    this._notesSplitContainer.Size = new Size(444, 412);
    this._notesSplitContainer.SplitterDistance = 359;
    this._notesSplitContainer.SplitterWidth = 1;
    this._notesSplitContainer.TabIndex = 0;
    this._notesSplitContainer.TabStop = false;
    // 
    // _captureWindowNotesGui
    // 
    this._captureWindowNotesGui.AutoSize = true;
    this._captureWindowNotesGui.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    this._captureWindowNotesGui.BackColor = Color.FromArgb(247, 245, 241);
    this._captureWindowNotesGui.BorderStyle = BorderStyle.FixedSingle;
    this._captureWindowNotesGui.Dock = DockStyle.Fill;
    this._captureWindowNotesGui.IsVisible = true;
    this._captureWindowNotesGui.Location = new Point(0, 0);
    this._captureWindowNotesGui.Name = "_captureWindowNotesGui";
    this._captureWindowNotesGui.Notes = string.Empty;
    this._captureWindowNotesGui.Size = new Size(444, 52);
    this._captureWindowNotesGui.TabIndex = 0;
    this._captureWindowNotesGui.Visible = false;
    this._captureWindowNotesGui.WindowState = FormWindowState.Normal;

    // 
    // _mainTable
    //
    this._mainTable.ColumnCount = 2;
    this._mainTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
    this._mainTable.ColumnStyles.Add(new ColumnStyle());
    this._mainTable.Controls.Add(this._viewPropertiesGui, 1, 0);
    this._mainTable.Controls.Add(this._notesSplitContainer, 0, 0);
    this._mainTable.Dock = DockStyle.Fill;
    this._mainTable.Location = new Point(0, 0);
    this._mainTable.Margin = new Padding(0);
    this._mainTable.Name = "_mainTable";
    this._mainTable.RowCount = 1;
    this._mainTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
    this._mainTable.Size = new Size(644, 412);
    this._mainTable.TabIndex = 2;
    // 
    // _viewPropertiesGui
    // 
    this._viewPropertiesGui.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                | AnchorStyles.Left)));
    this._viewPropertiesGui.AutoScroll = true;
    this._viewPropertiesGui.BackColor = Color.FromArgb(247, 245, 241);
    this._viewPropertiesGui.BorderStyle = BorderStyle.FixedSingle;
    this._viewPropertiesGui.Location = new Point(444, 0);
    this._viewPropertiesGui.Margin = new Padding(0);
    this._viewPropertiesGui.MaximumSize = new Size(200, 10000);
    this._viewPropertiesGui.MinimumSize = new Size(200, 2);
    this._viewPropertiesGui.Name = "_viewPropertiesGui";
    this._viewPropertiesGui.Size = new Size(200, 412);
    this._viewPropertiesGui.TabIndex = 0;

    // 
    // CaptureWindowGui
    // 
    this.AutoScaleMode = AutoScaleMode.Inherit;
    this.BackColor = SystemColors.Control;
    this.Controls.Add(this._mainTable);
    this.Name = "CaptureWindowGui";
    this.Size = new Size(644, 412);
    this._notesSplitContainer.Panel2.ResumeLayout(false);
    this._notesSplitContainer.Panel2.PerformLayout();
    this._notesSplitContainer.ResumeLayout(false);
    this._mainTable.ResumeLayout(false);
    this.ResumeLayout(false);
  }
  #endregion
}
