using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The capture window's properties column: a close button over the side boxes (sample settings,
/// capture stamps, digital ports), kept up to date with the shown window.
/// </summary>
internal class PropertiesGui : Panel
{
  private readonly Button closeButton = new Button();
  private readonly FlowLayoutPanel boxes = new FlowLayoutPanel();
  private readonly ScopePropertiesBox scopeBox = new ScopePropertiesBox();
  private readonly CollectionInfoPropertiesBox collectionInfoBox = new CollectionInfoPropertiesBox();
  private readonly MsoPropertiesBox portsBox = new MsoPropertiesBox();

  public PropertiesGui()
  {
    this.closeButton.Text = "x";
    this.closeButton.FlatStyle = FlatStyle.Flat;
    // Sized to its text: at a fixed 18 pixels Mono's flat button had no room to draw the "x".
    this.closeButton.AutoSize = true;
    this.closeButton.Dock = DockStyle.Top;
    this.boxes.FlowDirection = FlowDirection.TopDown;
    this.boxes.WrapContents = false;
    this.boxes.AutoSize = true;
    this.boxes.Dock = DockStyle.Top;
    this.boxes.Controls.Add(this.scopeBox);
    this.boxes.Controls.Add(this.collectionInfoBox);
    this.boxes.Controls.Add(this.portsBox);
    this.Controls.Add(this.boxes);
    this.Controls.Add(this.closeButton);
  }

  /// <summary> The button that closes the column (PropertiesPanelHost listens to it) </summary>
  public Control DividerDisplays
  {
    get { return this.closeButton; }
  }

  public ScopePropertiesBox ScopeBox
  {
    get { return this.scopeBox; }
  }

  public MsoPropertiesBox PortsBox
  {
    get { return this.portsBox; }
  }

  /// <summary> Shows the boxes for a real window only, with its alarms state </summary>
  public void Update(IDocumentWindow window)
  {
    bool shown = window != null && !window.IsNull;
    this.boxes.Visible = shown;
    this.collectionInfoBox.SetAlarmsEnabled(shown && window.AlarmsEnabled);
  }
}
