using System.Linq;
using System.Windows.Forms;
using Xunit;
using AWGWaveType = Velbebex.GarraRio.Toolbars.Siggen.ArbitraryWaveformGenerator.AWGWaveType;

public class AwgTests
{
    private static ToolStripItem Button(AwgEditorForm form, string name)
    {
        return form.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).First(i => i.Name == name);
    }

    [Fact]
    public void AShapeButtonDrawsItsWaveformAndUndoRedoRestoreIt()
    {
        WaveformEditor editor = new WaveformEditor(null, 0, null);
        using (AwgEditorForm form = new AwgEditorForm(editor))
        {
            Button(form, "Sine").PerformClick();
            float[] sine = (float[])editor.Waveform.DataPoints.Voltages.Clone();
            // 1024 samples, 2 cycles, -0.5..0.5 V: a quarter cycle in is the crest
            Assert.Equal(0.5f, sine[128], 3);
            Assert.Equal(-0.5f, sine[384], 3);
            Button(form, "Square").PerformClick();
            Assert.Equal(-0.5f, editor.Waveform.DataPoints.Voltages[300], 3);

            Button(form, "Undo").PerformClick();
            Assert.Equal(sine, editor.Waveform.DataPoints.Voltages);
            Assert.Equal(AWGWaveType.SINE, editor.Waveform.DataSettings.WaveType);
            Button(form, "Redo").PerformClick();
            Assert.Equal(AWGWaveType.SQUARE, editor.Waveform.DataSettings.WaveType);
            Assert.False(Button(form, "Redo").Enabled);
        }
    }

    [Fact]
    public void ADrawnLineSetsTheSamplesUnderIt()
    {
        WaveformEditor editor = new WaveformEditor(null, 0, null);
        editor.UpdateScale(1024, 160);
        // pixel rows 40 and 120 of 160 are +0.5 V and -0.5 V
        editor.DrawLine(new System.Drawing.PointF(100, 40), new System.Drawing.PointF(200, 120));
        Assert.Equal(0.5f, editor.Waveform.DataPoints.Voltages[100], 3);
        Assert.Equal(0f, editor.Waveform.DataPoints.Voltages[150], 3);
        Assert.Equal(-0.5f, editor.Waveform.DataPoints.Voltages[200], 3);
        Assert.Equal(0f, editor.Waveform.DataPoints.Voltages[201]);
    }
}
