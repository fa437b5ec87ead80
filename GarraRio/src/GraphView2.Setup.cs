/*
 * Builds the view from the collaborators it is given. The graph model is told this view owns it,
 * and the scope context comes from the scope control, which fills the view under a hidden
 * over-range label. Packet annotations are painted whenever the control's selectable surface
 * paints, and the view subscribes to mouse-down and channel-map changes. Serial-decoding activity
 * is followed only when a channel store is given.
 */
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
    /// <summary>
    /// A new Guid per instance, so each view has its own key.
    /// </summary>
    private readonly Guid graphKey = Guid.NewGuid();
    private AxisDataRegistry currentTrace;
    private MarkerStateWriter displayMode;
    private MethodInvoker mouseDownHandler;
    private ValueChangedHandler<bool> modeChangedHandler;
    private bool isRaising;
    private Label errorLabel;
    private Label overVoltageLabel;
    private CaptureControl captureControl;
    private ITriggerHost triggerHost;
    private readonly MarkerGroup markerHost;
    private readonly ViewBounds displayReset;

    /// <summary>
    /// A view named name over the graph model, drawn by its scope control; a change of its channel
    /// map raises DataChanged. ResetDisplay brings the graph's view bounds home.
    /// </summary>
    public GraphView2(ViewType viewType, string name, GraphView graph, ViewBounds bounds, ScopeControl scopeControl, ChannelManager channels, DeviceModelSelector modelSelector, MarkerGroup markers, MeasurementView measurementHost, ChannelStore serialDecoding, AppearanceProxy appearance, IIoControl ioControl)
    {
        // Runs first so the designer-made controls exist before the scope control and label are
        // added.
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
        // Both marker fields hold the same group.
        this.markerHost = markers;
        this.displayReset = bounds;
        this.measurementHost = measurementHost;
        this.serialDecoding = serialDecoding;
        this.channelSettingsValue = appearance;
        this.ioControl = ioControl;
        scopeControl.Dock = DockStyle.Fill;
        // WinForms docks in reverse z-order, so the Top label added later is placed first and the
        // Fill scope control takes the space below it.
        this.Controls.Add(scopeControl);
        if (serialDecoding != null)
        {
            // Subscribed only when a store is given; with none, active changes are never handled.
            serialDecoding.ActiveChanged += this.HandleMarkerActiveChanged;
        }
        ((Control)scopeControl.GraphicObjectSelectable).Paint += this.DrawPacketAnnotations;
        this.overVoltageLabel = new Label();
        this.overVoltageLabel.Dock = DockStyle.Top;
        this.overVoltageLabel.AutoSize = true;
        this.overVoltageLabel.ForeColor = System.Drawing.Color.Red;
        this.overVoltageLabel.Visible = false;
        this.Controls.Add(this.overVoltageLabel);
        scopeControl.MouseDown += new MouseEventHandler(this.HandleGraphMouseDown);
        channels.AddChannelMapChangedHandler(this.HandleChannelMapChanged);
    }

    /// <summary>
    /// The items drawn on the graph (serial packet annotations among them).
    /// </summary>
    private GraphSurface measurementItems
    {
        get { return this.dataSource.GetSurface(); }
    }

    /// <summary>
    /// The packet callouts over the plot's picture (GraphicBase has no drawing step of its own).
    /// </summary>
    private void DrawPacketAnnotations(object sender, PaintEventArgs e)
    {
        System.Collections.Generic.List<IGraphicSelectable> items = this.GetMeasurementItems();
        if (items != null)
        {
            // The foreach casts each item to SerialPacketAnnotation, so the list must hold only
            // annotations.
            foreach (SerialPacketAnnotation annotation in items)
            {
                annotation.Draw(e.Graphics);
            }
        }
    }

    public ScopeControl GetScopeControl()
    {
        return this.scopeControl;
    }

    private void CreateCaptureControl()
    {
        // The capture control works on the same graph model this view shows.
        this.captureControl = new CaptureControl(this.dataSource);
    }

    /// <summary>
    /// Names the channels of the mask (A for bit 0) that went over their range in the capture.
    /// </summary>
    public void ShowOverVoltage(ChannelMask overVoltage)
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder("Over range:");
        foreach (short channel in overVoltage.CapturedUntilTriggeredChannels)
        {
            // Channel numbers become letters counted from 'A': channels 0 and 2 give "Over range:
            // A C".
            text.Append(' ').Append((char)('A' + channel));
        }
        this.overVoltageLabel.Text = text.ToString();
        // Visibility follows HasAnyChannel, and the text is rebuilt either way.
        this.overVoltageLabel.Visible = overVoltage.HasAnyChannel;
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
