using System.Drawing;
using Velbebex.Common.Dal;

/// <summary>
/// A logic analyser port of the device as a source; the analogue channel views leave it out.
/// </summary>
internal class DataSourceModel : ChannelSource
{
    private readonly IDeviceModel model;

    public DataSourceModel(int session, int port, IDeviceModel model, Color colour)
        : base(session, port, model, colour)
    {
        this.model = model;
    }

    public override bool IsEnabled
    {
        get { return Channel < model.NumLogicAnalysers && model.LogicAnalyser(Channel).Enabled; }
    }

    /// <summary>
    /// A port's bits are not among the analogue samples of a capture.
    /// </summary>
    public override IBufferIndexSet a(CaptureSignature signature)
    {
        return null;
    }
}
