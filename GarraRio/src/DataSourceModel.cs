using System.Collections;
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
    /// The capture's digital inputs as the MSO group draws them: a bit array for each input of every
    /// port (input n is bit n % 8 of port n / 8), null where the port or the input was off; null
    /// when this port was off.
    /// </summary>
    public override IBufferIndexSet a(CaptureSignature signature)
    {
        CaptureData data = signature == null ? null : signature.a() as CaptureData;
        if (data == null || data.GetPort(Channel) == null)
        {
            return null;
        }
        BitArray[] inputs = new BitArray[data.NumPorts * 8];
        for (int port = 0; port < data.NumPorts; port++)
        {
            short[] values = data.GetPort(port);
            if (values == null || port >= model.NumLogicAnalysers)
            {
                continue;
            }
            foreach (int bit in model.LogicAnalyser(port).EnabledBits)
            {
                BitArray input = new BitArray(values.Length);
                for (int i = 0; i < values.Length; i++)
                {
                    input[i] = (values[i] >> bit & 1) != 0;
                }
                inputs[port * 8 + bit] = input;
            }
        }
        return new IndexedSampleData(inputs, new IndexRange(0, (uint)data.GetPort(Channel).Length - 1), 0);
    }
}
