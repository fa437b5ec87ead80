/// <summary>
/// CouplingDiagramController's other half: it shows a threshold diagram for one input channel of
/// the active window's device.
/// </summary>
internal partial class CouplingDiagramController
{
    public CouplingDiagramController(ChannelSettings channelSettings, WaveformDiagram diagram, InterfaceManager interfaceManager, int channelIndex)
    {
        this.channelSettings = channelSettings;
        this.diagram = diagram;
        this.interfaceManager = interfaceManager;
        this.channelIndex = channelIndex;
    }

    /// <summary> The channel's settings on the active window's device, null without one </summary>
    private IChannelConfig CurrentChannelSettings()
    {
        IDocumentWindow window = interfaceManager.a();
        if (window.IsNull || window.DeviceModelAdapters == null)
        {
            return null;
        }
        return window.DeviceModelAdapters.a().ChannelConfig(channelIndex);
    }
}
