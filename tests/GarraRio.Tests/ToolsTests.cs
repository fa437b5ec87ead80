/*
 * Runs three tool features end to end: a maths channel in a channel repository on the demo unit,
 * the slow-sampling transition page, and the custom probe wizard with its library file. The maths
 * test captures one block and evaluates a plain channel and the formula channel against the same
 * capture signature. The wizard tests drive real WinForms controls found by walking the control
 * tree with All. Each test restores the shared state it touches in a finally block.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using Velbebex.Common.Dal;
using Xunit;

public class ToolsTests
{
    [Fact]
    public void MathsChannelAddedToTheWindowComputesItsFormulaOverItsChannelsAndOneTheEngineCannotReadIsRefused()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        IDeviceModel model = manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
        // Channel A is enabled so that the capture holds data for the formula's {A} term.
        model.ChannelConfig(0).Enabled = true;
        ChannelRepository repository = new ChannelRepository(model, new[] { Color.Blue, Color.Red });
        int changes = 0;
        repository.Changed += delegate { changes++; };

        // The formula names channel A in braces. The result's middle sample must be twice A's
        // middle sample, to four decimal places.
        ChannelNode maths = repository.Add(new MathsFormula("{A}*2", Color.Green, "Double", null, null));
        Assert.Contains(maths, repository.lsr());
        Assert.Equal(maths, repository.a(maths.a()));

        // Both waits, on the capture and then on the data callback, are bounded at five seconds,
        // so a buffer that never fills fails the test instead of hanging it.
        model.BeginCapture(null).AsyncWaitHandle.WaitOne(5000);
        DataBuffer data = null;
        ManualResetEvent done = new ManualResetEvent(false);
        DataRequest request = new DataRequest(0, (uint)model.SamplingConfig.CurrentNumSamples, 1, DataRequestType.Block);
        model.Device.RequestData(new ObservableFlag(), model, delegate(DataBuffer d) { data = d; done.Set(); }, request, 0);
        Assert.True(done.WaitOne(5000));
        CaptureData capture = CaptureData.FromBuffer(data, request);
        CaptureSignature signature = new CaptureSignature(capture, null, null, null, capture.CaptureTime);
        // Both channels are evaluated against one signature built from the same capture, so the
        // doubled values line up sample for sample with A's.
        float[] a = ((ChannelResult)repository.a(0).a(signature)).GetValues();
        float[] doubled = ((ChannelResult)maths.a(signature)).GetValues();
        Assert.Equal(a.Length, doubled.Length);
        Assert.Equal(a[a.Length / 2] * 2, doubled[a.Length / 2], 4);

        repository.Remove(maths);
        Assert.DoesNotContain(maths, repository.lsr());
        // A formula written without braces is refused: Add throws a FormatException whose message
        // quotes the formula text.
        FormatException error = Assert.Throws<FormatException>(() => repository.Add(new MathsFormula("A+B", Color.Green, "Sum", null, null)));
        Assert.Contains("A+B", error.Message);
        // Two events: one for the successful add and one for the remove, so the refused add must
        // raise none.
        Assert.Equal(2, changes);
    }

    [Fact]
    public void SlowSamplingTransitionPickedOnThePageIsStoredOnApply()
    {
        SlowSamplingView view = new SlowSamplingView(StateNotifier.Default);
        try
        {
            SlowSamplingController controller = (SlowSamplingController)view.Controller;
            // Setting the transition only marks the page as changed. The value reaches the shared
            // notifier on Apply, and Reset brings it back to 0.
            controller.SetSlowSamplingTransition(3);
            Assert.True(controller.HasChanged);
            controller.Apply();
            Assert.Equal(3, StateNotifier.Default.a());
            controller.Reset();
            Assert.Equal(0, StateNotifier.Default.a());
        }
        finally
        {
            // StateNotifier.Default is shared by every test, so it is cleared even when an
            // assertion fails.
            StateNotifier.Default.Clear();
        }
    }

    /// <summary>
    /// Yields every descendant depth-first, each parent before its children, without control
    /// itself; a form holding a panel with a button gives the panel and then the button.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<Control> All(Control control)
    {
        return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }

    [Fact]
    public void CustomUnitsTypedInTheProbeWizardStayWithTheProbeThroughTheLibraryFile()
    {
        string path = System.IO.Path.GetTempFileName();
        using (CustomProbesWizard wizard = new CustomProbesWizard())
        {
            WizardSequencer sequencer = new WizardSequencer(wizard, null, DeviceVariant.Demo);
            wizard.Show();
            Button next = (Button)All(wizard).First(c => c.Name == "next");
            // Clicks next at most twice and stops as soon as the units step is in the tree, so the
            // test holds whichever page the wizard opens on.
            for (int i = 0; i < 2 && !All(wizard).OfType<ProbeUnitsStep>().Any(); i++)
            {
                next.PerformClick();
            }
            ProbeUnitsStep step = All(wizard).OfType<ProbeUnitsStep>().Single();
            All(step).OfType<RadioButton>().First(r => r.Text == "Custom units").Checked = true;
            TextBox[] boxes = All(step).OfType<TextBox>().ToArray();
            boxes[0].Text = "A";
            boxes[1].Text = "ms";
            next.PerformClick();
            try
            {
                // The probe goes through a real save and load of a temporary file, so the units
                // are checked after a round trip rather than in memory.
                ProbeRegistry.Instance.LibraryProbes.Add(sequencer.a());
                ProbeRegistry.Instance.SaveLibrary(path);
                ProbeSetting loaded = ProbeRegistry.LoadProbes(path)[0];
                Assert.Equal("A", loaded.CustomUnit);
                Assert.Equal("ms", loaded.CustomTimeUnit);
            }
            finally
            {
                ProbeRegistry.Instance.LibraryProbes.Clear();
                System.IO.File.Delete(path);
            }
        }
    }

    [Fact]
    public void ANewProbeNamedInTheWizardIsAddedToTheLibrary()
    {
        string library = CustomProbesDialog.LibraryPath;
        // The real library file is kept and written back afterwards, or deleted if there was none.
        byte[] kept = System.IO.File.Exists(library) ? System.IO.File.ReadAllBytes(library) : null;
        // It starts true, so the assertion also fails if no tick ever reached the name page.
        bool overlapped = true;
        int clicks = 0;
        // A timer, not Application.Idle: Mono's modal loop may go idle once, before the wizard is listed.
        System.Windows.Forms.Timer step = new System.Windows.Forms.Timer { Interval = 50 };
        // Each tick finds the open wizard. It types the name once, on the page whose name box is
        // empty and sits two levels deep, and records whether that box overlaps the Description
        // control. Then it clicks next, and after more than 20 clicks the timer stops so it cannot
        // tick forever.
        step.Tick += delegate
        {
            CustomProbesWizard wizard = Application.OpenForms.OfType<CustomProbesWizard>().FirstOrDefault();
            if (wizard == null)
                return;
            TextBox name = All(wizard).OfType<TextBox>().FirstOrDefault(t => t.Name == "_name");
            if (name != null && name.Parent.Parent != null && name.Text == "")
            {
                overlapped = name.Bounds.IntersectsWith(name.Parent.Controls["Description"].Bounds);
                name.Text = "Clamp";
            }
            if (++clicks > 20)
                step.Stop();
            ((Button)All(wizard).First(c => c.Name == "next")).PerformClick();
        };
        step.Start();
        try
        {
            // Clicking New probe... opens the wizard, which the timer ticks then drive to the end.
            using (CustomProbesDialog dialog = new CustomProbesDialog())
            {
                dialog.Show();
                ((Button)All(dialog).First(c => c.Text == "New probe...")).PerformClick();
            }
            step.Stop();
            Assert.False(overlapped);
            Assert.Contains(ProbeRegistry.LoadProbes(library), p => p.GetLocalizedName() == "Clamp");
        }
        finally
        {
            ProbeRegistry.Instance.LibraryProbes.Clear();
            if (kept != null)
                System.IO.File.WriteAllBytes(library, kept);
            else
                System.IO.File.Delete(library);
        }
    }
}
