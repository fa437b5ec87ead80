/*
 * Tests check maths channels and the mask editor. The Capture helper runs one capture on the model
 * and wraps the buffer it receives in a CaptureSignature. The maths tests compare a formula
 * channel's values and axis range with those of the channels it names.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Threading;
using Velbebex.Common.Dal;
using Xunit;

public class AnalysisTests
{
    [Fact]
    public void MathsChannelIsItsFormulaOverTheCapturedChannels()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        IDeviceModel model = manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
        model.ChannelConfig(0).Enabled = true;
        model.ChannelConfig(1).Enabled = true;
        ChannelRepository repository = new ChannelRepository(model, new[] { Color.Blue, Color.Red });
        // The maths node takes as its index the Count of what lsr() returns, and its formula
        // {A}-{B} stands for the first channel minus the second.
        ChannelNode maths = new ChannelNode(repository.lsr().Count, new MathsFormula("{A}-{B}", Color.Green, "Difference", null, null), repository, model);

        CaptureSignature capture = Capture(model);
        float[] a = ((ChannelResult)repository.a(0).a(capture)).GetValues();
        float[] b = ((ChannelResult)repository.a(1).a(capture)).GetValues();
        float[] difference = ((ChannelResult)maths.a(capture)).GetValues();

        // The two channels must differ, since a difference of zero would pass the element-wise
        // check without proving that any subtraction happened.
        Assert.NotEqual(a, b);
        Assert.Equal(a.Length, difference.Length);
        for (int i = 0; i < a.Length; i++)
        {
            Assert.Equal(a[i] - b[i], difference[i], 4);
        }
        // A formula naming {D}, which this two-channel repository lacks, gives a null result
        // rather than values.
        Assert.Null(new ChannelNode(3, new MathsFormula("{A}-{D}", Color.Green, "Unknown", null, null), repository, model).a(capture));
    }

    [Fact]
    public void MathsChannelAxisSpansTheRangeItsFormulaCalculatesFromItsChannels()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        IDeviceModel model = manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
        model.ChannelConfig(0).Enabled = true;
        model.ChannelConfig(1).Enabled = true;
        ChannelRepository repository = new ChannelRepository(model, new[] { Color.Blue, Color.Red });
        ChannelNode maths = repository.Add(new MathsFormula("{A}-{B}", Color.Green, "Difference", null, null));
        ChannelNode other = repository.Add(new MathsFormula("{A}*2", Color.Green, "Twice", null, null));

        Series series = new Series(Guid.NewGuid(), null, new Channel2(maths, null, null, null, null), null);
        float a = model.ChannelConfig(0).ProbeRange.ScaledRange.Max.Value;
        float b = model.ChannelConfig(1).ProbeRange.ScaledRange.Max.Value;
        // Expects the maths series' Range to equal the sum of the two channels' scaled maxima; for
        // example, maxima of 5 and 2 give 7.
        Assert.Equal(a + b, series.Range(), 4);
        // Two maths channels added to the same repository must get different SourceIndex values.
        Assert.NotEqual(new Channel2(maths, null, null, null, null).SourceIndex, new Channel2(other, null, null, null, null).SourceIndex);
    }

    private static CaptureSignature Capture(IDeviceModel model)
    {
        model.BeginCapture(null).AsyncWaitHandle.WaitOne(5000);
        DataBuffer data = null;
        ManualResetEvent done = new ManualResetEvent(false);
        DataRequest request = new DataRequest(0, (uint)model.SamplingConfig.CurrentNumSamples, 1, DataRequestType.Block);
        // The callback stores the buffer and sets the event, and the assertion below fails if no
        // data arrives within five seconds.
        model.Device.RequestData(new ObservableFlag(), model, delegate(DataBuffer d) { data = d; done.Set(); }, request, 0);
        Assert.True(done.WaitOne(5000));
        CaptureData capture = CaptureData.FromBuffer(data, request);
        return new CaptureSignature(capture, null, null, null, capture.CaptureTime);
    }
}

public class MaskEditorTests
{
    [Fact]
    public void DeletingAPolygonBelowThreePointsRemovesIt()
    {
        Mask mask = new Mask("m", EngineeringUnit.Seconds, EngineeringUnit.Volts);
        mask.Polygons.Add(new Polyline(new[] { new PointF(0, 0), new PointF(1, 1), new PointF(2, 0) }));
        mask.Polygons.Add(new Polyline(new[] { new PointF(5, 5), new PointF(6, 6), new PointF(7, 5), new PointF(6, 4) }));
        MaskEditorForm editor = new MaskEditorForm();
        editor.SetMask(mask);

        // With index 1 selected, deleting a point from the four-point polygon leaves three points,
        // which is enough to keep it, so both polygons remain.
        editor.SelectIndex(1);
        // OnDeletePointClick is private, so it is invoked by reflection with a null sender and
        // EventArgs.Empty.
        typeof(MaskEditorForm).GetMethod("OnDeletePointClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { null, EventArgs.Empty });
        Assert.Equal(2, mask.PolygonCount);
        Assert.Equal(3, mask.GetPolygon(1).Count);

        // Deleting a point from the three-point polygon would leave two, so the whole polygon is
        // removed, and the remaining polygon moves to index 0 with its three points.
        editor.SelectIndex(0);
        typeof(MaskEditorForm).GetMethod("OnDeletePointClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { null, EventArgs.Empty });
        Assert.Equal(1, mask.PolygonCount);
        Assert.Equal(3, mask.GetPolygon(0).Count);
    }
}
