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

    [Fact]
    public void AWaveformFileImportedOnThePanelReachesTheDemoUnit()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        IDeviceModel model = manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
        SiggenPanel panel = new SiggenPanel();
        new SiggenPresenter(new SiggenHost(model, 0), null, new PopUpButtonGroup(panel)).SetModel(panel.State);
        panel.State.SiggenOnMenu.Checked = true;
        string file = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(file, "0\n2\n-2\n");
        System.Windows.Forms.Timer open = new System.Windows.Forms.Timer { Interval = 50 };
        open.Tick += delegate
        {
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => All(f).Any(c => c is Button && c.Text == "Open"));
            if (dialog == null)
                return;
            open.Stop();
            All(dialog).OfType<ComboBox>().First(c => c.Text == "").Text = file;
            ((Button)All(dialog).First(c => c is Button && c.Text == "Open")).PerformClick();
        };
        open.Start();
        try
        {
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(panel.State.ImportMenu, new object[] { EventArgs.Empty });
        }
        finally
        {
            System.IO.File.Delete(file);
        }
        SignalGenerator generator = (SignalGenerator)model.Device.SiggenController(0);
        Assert.Equal(WaveType.Arbitrary, generator.WaveType);
        Assert.Equal(new short[] { 0, short.MaxValue, -short.MaxValue }, generator.ArbitraryWaveform);
    }
}
