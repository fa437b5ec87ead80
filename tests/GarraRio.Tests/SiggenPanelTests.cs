using System;
using System.Linq;
using System.Windows.Forms;
using Velbebex.Common.Dal;
using Velbebex.Common.DalDefinitions;
using Xunit;

[Collection("GARRARIO_SCOPE")]
public class SiggenPanelTests
{
    [Fact]
    public void AWaveTypePickedOnTheGeneratorsPanelReachesTheDemoUnit()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        IDeviceModel model = manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
        SiggenPanel panel = new SiggenPanel();
        new SiggenPresenter(new SiggenHost(model, 0), null, new PopUpButtonGroup(panel)).SetModel(panel.State);
        panel.State.SiggenOnMenu.Checked = true;
        panel.State.WaveTypeMenu.SelectedIndex = panel.State.WaveTypeMenu.Options.IndexOf(WaveType.Square);
        SignalGenerator generator = (SignalGenerator)model.Device.SiggenController(0);
        Assert.True(generator.Enabled);
        Assert.Equal(WaveType.Square, generator.WaveType);
    }

    private static System.Collections.Generic.IEnumerable<Control> All(Control control)
    {
        return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }
}
