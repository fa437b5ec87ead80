/*
 * Checks the digital inputs of a mixed-signal device that OpenWindow selects by an environment
 * variable, which is set only while devices are enumerated. Capture starts a block capture and
 * returns the buffer delivered to the RequestData callback. Word rebuilds each 16-bit sample from
 * the two ports, and the trigger tests check the bit at the sample half way in, the trigger point
 * at 50 % pre-trigger. The xUnit collection attribute keeps these tests from running in parallel
 * with other tests in the same collection, since they touch a process-wide variable.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Velbebex.Common.Dal;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;
using Velbebex.GarraRio.Gui;
using Xunit;

/// <summary>
/// The stand-in mixed-signal unit (PS4000/PS4224MSO): its two digital ports carry a 16-bit counter
/// at 100 kHz (port 1 the high byte).
/// </summary>
[Collection("GARRARIO_SCOPE")]
public class MsoTests
{
    /// <summary>
    /// Gives DigitalTriggerView the window through DeviceModelAdapters; Refresh does nothing.
    /// </summary>
    private class Provider : IDeviceModelProvider
    {
        public CaptureWindow2 DeviceModelAdapters { get; set; }

        public void Refresh()
        {
        }
    }

    private static CaptureWindow2 OpenWindow()
    {
        // The variable is set before enumeration and cleared in finally, even when opening fails,
        // so it affects only this enumeration.
        Environment.SetEnvironmentVariable("GARRARIO_SCOPE", "PS4000/PS4224MSO");
        try
        {
            DeviceSelectionManager manager = new DeviceSelectionManager();
            manager.EnumerateDevices(DeviceSeries.PS4000, null, new DeviceSeries[0], false);
            CaptureWindow2 window = new CaptureWindow2(manager.SelectDevice(null, false, false, null).Open().CreateModel(false), CaptureWindowType.Scope);
            window.AttachComponents();
            return window;
        }
        finally
        {
            Environment.SetEnvironmentVariable("GARRARIO_SCOPE", null);
        }
    }

    private static DataBuffer Capture(IDeviceModel model)
    {
        // Waits at most 5 s for the capture, then asks for all CurrentNumSamples samples as one
        // block; the callback stores the buffer and releases the wait below.
        model.BeginCapture(null).AsyncWaitHandle.WaitOne(5000);
        DataBuffer data = null;
        ManualResetEvent done = new ManualResetEvent(false);
        model.Device.RequestData(new ObservableFlag(), model, delegate(DataBuffer d) { data = d; done.Set(); }, new DataRequest(0, (uint)model.SamplingConfig.CurrentNumSamples, 1, DataRequestType.Block), 0);
        Assert.True(done.WaitOne(5000));
        return data;
    }

    private static int Word(DataBuffer data, int i)
    {
        // Takes each port's low byte, port 1 as the high byte: for example, 0x12 on port 1 and
        // 0x34 on port 0 give 0x1234.
        return (data.Port(1)[i] & 0xFF) << 8 | data.Port(0)[i] & 0xFF;
    }

    [Fact]
    public void ThePortBuffersHoldTheCountersBitsAfterACapture()
    {
        IDeviceModel model = OpenWindow().a();
        Assert.Equal(2, model.NumLogicAnalysers);
        Assert.Equal(16, model.TriggerConfig.NumLogicAnalyserSources);
        DataBuffer data = Capture(model);
        // Counter steps expected per sample: the interval in seconds × 100 000; for example, 1 µs
        // gives 0.1, so neighbouring words differ by 0 or 1.
        double counts = model.SamplingConfig.CurrentSamplingInterval.ToNanoseconds() * 1e-9 * 100000;
        for (int i = 1; i < data.NumSamples; i++)
        {
            // The difference is masked to 16 bits, so a wrap from 0xFFFF to 0 still counts as a
            // step of 1.
            Assert.InRange((Word(data, i) - Word(data, i - 1)) & 0xFFFF, Math.Floor(counts), Math.Ceiling(counts));
        }
        int last = (int)data.NumSamples - 1;
        // Over the whole buffer the total step must lie within the floor and ceiling of last ×
        // counts, so small steps can't drift.
        Assert.InRange((Word(data, last) - Word(data, 0)) & 0xFFFF, Math.Floor(last * counts), Math.Ceiling(last * counts));
    }

    /// <summary>
    /// Input 9 (port 1, bit 1) rises every 10.24 ms; typed as R in the Digital type's pattern (D15
    /// first), its rise falls at the trigger point, here half way into the capture.
    /// </summary>
    [Fact]
    public void ADigitalTriggerOnOneInputsRisingEdgePutsThatEdgeAtTheTriggerPoint()
    {
        CaptureWindow2 window = OpenWindow();
        IDeviceModel model = window.a();
        TriggerController controller = window.GetTriggerController();
        controller.TriggerConfig.Mode = TriggerMode.Repeat;
        controller.TriggerConfig.PreTrigger = 50f;
        controller.SetAdvancedType(AdvancedTriggerType.Digital);
        Assert.Equal(AdvancedTriggerType.Digital, controller.GetAdvancedType());
        using (DigitalTriggerView view = new DigitalTriggerView(new Provider { DeviceModelAdapters = window }, new ColourConfig()))
        {
            foreach (Control control in view.Panel.Controls)
            {
                if (control is DecoratedTextBox)
                {
                    // Sixteen characters with D15 first, so the R at position 6 (counting from 0)
                    // marks D9 as rising and the X's mark the other inputs.
                    control.Text = "XXXXXXRXXXXXXXXX";
                }
            }
        }
        // The typed pattern reaches the model's trigger properties once the view has been
        // disposed.
        Assert.Equal(LogicAnalyserTriggerDirection.Rising, model.TriggerConfig.GetLogicAnalyserTriggerProperties(9).Direction);
        DataBuffer data = Capture(model);
        int at = (int)data.NumSamples / 2;
        // Bit 9 is low one sample before the trigger point and high at it.
        Assert.Equal(0, Word(data, at - 1) >> 9 & 1);
        Assert.Equal(1, Word(data, at) >> 9 & 1);
    }

    /// <summary>
    /// The digital pane's plot starts at the x of the analog one (beside A's and B's axes), so the
    /// two panes' times line up.
    /// </summary>
    [Fact]
    public void TheDigitalPanesPlotStartsWhereTheAnalogPanesDoes()
    {
        IDeviceModel model = OpenWindow().a();
        InterfaceManager documents = new InterfaceManager(null);
        using (CaptureWindowGui gui = new CaptureWindowGui())
        {
            // A document on the MSO model with a no-progress reporter, registered with the
            // interface manager before a scope view is added.
            CaptureWindow document = new CaptureWindow(model, CaptureWindowType.Scope, gui.Presenter, documents, null, new CaptureTests.NoProgress());
            documents.Add(document);
            document.AddViewType(Velbebex.GarraRio.ViewType.ScopeView);
            GraphView2 view = (GraphView2)document.ViewportGrid.SelectedViewport.GetSelectedViewportChild();
            GraphView analog = view.GetData(), digital = view.GetSiblingGraph().GetData();
            foreach (GraphView graph in new[] { analog, digital })
            {
                // Both graphs get the same 400 × 300 size and are laid out before their plot edges
                // are compared.
                graph.SetGraphSize(new System.Drawing.Size(400, 300));
                graph.ResizeGraph();
            }
            Assert.Equal(analog.PlotBounds.Left, digital.PlotBounds.Left);
            document.Dispose();
        }
    }

    /// <summary>
    /// The Logic type with the digital inputs in, alone or with A (a set of sources): D5 falling
    /// with D7 high falls at the trigger point.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ALogicConditionOnTheDigitalInputsFiresAtItsEdge(bool withA)
    {
        CaptureWindow2 window = OpenWindow();
        IDeviceModel model = window.a();
        TriggerController controller = window.GetTriggerController();
        controller.TriggerConfig.Mode = TriggerMode.Repeat;
        controller.TriggerConfig.PreTrigger = 50f;
        controller.SetAdvancedType(AdvancedTriggerType.Logic);
        // Puts the digital inputs' source into the Logic type's set; source 0, channel A, joins it
        // only when withA is true.
        controller.GetTriggerAdapter().SimpleLogicAdapter.SetState(model.TriggerConfig.GetLogicAnalyserSourceIndex(), true);
        controller.GetTriggerAdapter().SimpleLogicAdapter.SetState(0, withA);
        // D5 falling and D7 high are the two conditions the capture below must meet at the trigger
        // point.
        model.TriggerConfig.GetLogicAnalyserTriggerProperties(5).ApplyDirection(LogicAnalyserTriggerDirection.Falling);
        model.TriggerConfig.GetLogicAnalyserTriggerProperties(7).ApplyDirection(LogicAnalyserTriggerDirection.High);
        DataBuffer data = Capture(model);
        int at = (int)data.NumSamples / 2;
        // D5 goes from 1 to 0 across the trigger point while D7 is 1 at it.
        Assert.Equal(1, Word(data, at - 1) >> 5 & 1);
        Assert.Equal(0, Word(data, at) >> 5 & 1);
        Assert.Equal(1, Word(data, at) >> 7 & 1);
    }
}
