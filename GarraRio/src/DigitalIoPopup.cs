using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Popup listing the digital I/O panels
/// </summary>
internal partial class DigitalIoPopup : ITabHost
{
  #region Fields
  /// <summary>
  /// The view that owns this popup
  /// </summary>
  private readonly DigitalIoPopupView _digitalIoPopupView;
  /// <summary>
  /// Container for the control
  /// </summary>
  private System.ComponentModel.IContainer components;
  /// <summary>
  /// Panel holding the digital I/O panels
  /// </summary>
  private FlowLayoutPanel _flowLayoutPanel;
  #endregion

  #region Construction
  /// <summary>
  /// The constructor
  /// </summary>
  /// <param name="digitalIoPopupSmartView">The view that owns this popup</param>
  public DigitalIoPopup(DigitalIoPopupView digitalIoPopupSmartView)
  {
    _digitalIoPopupView = digitalIoPopupSmartView;
    InitializeComponent();
  }
  #endregion

  #region Methods
  /// <summary>
  /// Updates every digital I/O panel in the popup
  /// </summary>
  public void RefreshChannels()
  {
    // Children that are not DigitalIoPanel instances are skipped.
    foreach (Control control in _flowLayoutPanel.Controls)
    {
      DigitalIoPanel panel = control as DigitalIoPanel;
      if (panel != null)
      {
        panel.UpdateDisplay();
      }
    }
  }

  /// <summary>
  /// Dispose of allocated resources
  /// </summary>
  /// <param name="disposing"></param>
  protected override void Dispose(bool disposing)
  {
    if (disposing && (components != null))
    {
      // The container is disposed only on an explicit dispose, not from a finalizer.
      components.Dispose();
    }
    base.Dispose(disposing);
  }

  private void InitializeComponent()
  {
    this._flowLayoutPanel = new FlowLayoutPanel();
    this.SuspendLayout();
    //
    // _flowLayoutPanel
    //
    this._flowLayoutPanel.AutoSize = true;
    this._flowLayoutPanel.Dock = DockStyle.Fill;
    this._flowLayoutPanel.FlowDirection = FlowDirection.TopDown;
    this._flowLayoutPanel.Location = new Point(0, 0);
    this._flowLayoutPanel.Name = "_flowLayoutPanel";
    this._flowLayoutPanel.Size = new Size(150, 150);
    this._flowLayoutPanel.TabIndex = 4;
    this._flowLayoutPanel.WrapContents = false;
    //
    // DigitalIoPopup
    //
    this.AutoSize = true;
    this.Controls.Add(this._flowLayoutPanel);
    this.Name = "DigitalIoPopup";
    this.ResumeLayout(false);
    this.PerformLayout();
  }
  #endregion
}
