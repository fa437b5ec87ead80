using System;
using System.Windows.Forms;
using Velbebex.GarraRio;

internal partial class GraphView2
{
    private readonly GraphView dataSource;
    private readonly ScopeControl scopeControl;
    private readonly ScopeGraphHost renderer;
    private readonly MeasurementView measurementHost;
    private readonly MarkerGroup markers;
    private GraphView2 siblingGraph;
    private readonly ViewType viewType;
    private readonly ChannelManager viewChannelStore;
    private readonly DeviceModelSelector traceSettings;
    private readonly ChannelStore serialDecoding;
    private readonly IIoControl ioControl;
    private readonly AppearanceProxy channelSettingsValue;
    private readonly Guid graphKey = Guid.NewGuid();
    private AxisDataRegistry currentTrace;
    private MarkerStateWriter displayMode;
    private MethodInvoker mouseDownHandler;
    private ValueChangedHandler<bool> modeChangedHandler;
    private bool isRaising;
    private Label errorLabel;

    /// <summary>
    /// A view named name over the graph model, drawn by its scope control; a change of its channel
    /// map raises DataChanged.
    /// </summary>
    public GraphView2(ViewType viewType, string name, GraphView graph, ScopeControl scopeControl, ChannelManager channels, DeviceModelSelector modelSelector, MarkerGroup markers, MeasurementView measurementHost, ChannelStore serialDecoding, AppearanceProxy appearance, IIoControl ioControl)
    {
        this.InitializeComponent();
        this.viewType = viewType;
        this.Text = name;
        this.dataSource = graph;
        graph.SetOwner(this);
        this.scopeControl = scopeControl;
        this.renderer = scopeControl.GetScopeContext();
        this.viewChannelStore = channels;
        this.traceSettings = modelSelector;
        this.markers = markers;
        this.measurementHost = measurementHost;
        this.serialDecoding = serialDecoding;
        this.channelSettingsValue = appearance;
        this.ioControl = ioControl;
        scopeControl.Dock = DockStyle.Fill;
        this.Controls.Add(scopeControl);
        scopeControl.MouseDown += new MouseEventHandler(this.HandleGraphMouseDown);
        channels.AddChannelMapChangedHandler(this.HandleChannelMapChanged);
    }

    public void AddDataChanged(EventHandler handler)
    {
        this.DataChanged += handler;
    }

    public void RemoveDataChanged(EventHandler handler)
    {
        this.DataChanged -= handler;
    }
}
