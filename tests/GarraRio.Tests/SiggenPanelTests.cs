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

    [Fact]
    public void AWaveformFileImportedForTheGeneratorReachesTheDemoUnit()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        IDeviceModel model = manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
        string file = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(file, "0\n2\n-2\n");
        try
        {
            // what the Import button's file dialog hands on
            FloatArrayFormatter.importArbWavePoints(file, new SiggenHost(model, 0));
        }
        finally
        {
            System.IO.File.Delete(file);
        }
        SignalGenerator generator = (SignalGenerator)model.Device.SiggenController(0);
        Assert.Equal(WaveType.Arbitrary, generator.WaveType);
        Assert.Equal(new short[] { 0, short.MaxValue, -short.MaxValue }, generator.ArbitraryWaveform);
    }

    [Fact]
    public void TheAwgEditorsShapeClosedWithOkReachesTheDemoUnit()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        IDeviceModel model = manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
        using (SiggenPanel panel = new SiggenPanel())
        {
            SiggenPresenter presenter = new SiggenPresenter(new SiggenHost(model, 0), null, new PopUpButtonGroup(panel));
            presenter.SetModel(panel.State);
            // the editor the ArbitraryWaveform entry opens, without its modal loop
            using (AwgEditorForm form = new AwgEditorForm(presenter.WaveformEditor))
            {
                foreach (string button in new[] { "Square", "OK" })
                    form.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).First(i => i.Name == button).PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            Assert.True(presenter.sendArbitraryWave());
        }
        SignalGenerator generator = (SignalGenerator)model.Device.SiggenController(0);
        Assert.Equal(WaveType.Arbitrary, generator.WaveType);
        // 1024 samples, 2 cycles between -0.5 and 0.5 V
        Assert.Equal(short.MaxValue / 2, generator.ArbitraryWaveform[100], 1f);
        Assert.Equal(-short.MaxValue / 2, generator.ArbitraryWaveform[300], 1f);
    }
}
