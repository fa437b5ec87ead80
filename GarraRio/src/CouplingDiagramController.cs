/*
 * Shows the coupling diagram only while the current channel settings exist and their coupling mode
 * is threshold, and hides it otherwise.
 */
using Velbebex.Common.DalDefinitions;

internal partial class CouplingDiagramController
{
    private readonly ChannelSettings channelSettings;
    private readonly WaveformDiagram diagram;
    private readonly InterfaceManager interfaceManager;
    private readonly int channelIndex;

    public void UpdateCouplingVisibility()
    {
        diagram.Visible = CurrentChannelSettings() != null && CurrentChannelSettings().CouplingMode == Coupling.Threshold;
    }
}
