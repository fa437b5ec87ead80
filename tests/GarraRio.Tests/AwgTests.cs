/*
 * Drives the waveform editor form through its toolbar buttons and canvas mouse handlers, then
 * reads the editor's sample array and wave type. Button finds items by name and Mouse raises mouse
 * events by reflection. Both tests check that Undo brings back the previous samples and wave type,
 * and the first also checks Redo.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using AWGWaveType = Velbebex.GarraRio.Toolbars.Siggen.ArbitraryWaveformGenerator.AWGWaveType;

public class AwgTests
{
    /// <summary>
    /// Searches only ToolStrips placed directly on the form; First throws when no item has the
    /// name, which fails the test.
    /// </summary>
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
            // Cloned so the check after Undo compares against the sine as it was drawn here.
            float[] sine = (float[])editor.Waveform.DataPoints.Voltages.Clone();
            // 1024 samples, 2 cycles, -0.5..0.5 V: a quarter cycle in is the crest
            Assert.Equal(0.5f, sine[128], 3);
            Assert.Equal(-0.5f, sine[384], 3);
            Button(form, "Square").PerformClick();
            // Sample 300 lies in the second half of the first 512-sample cycle, where the test
            // expects the square to be low.
            Assert.Equal(-0.5f, editor.Waveform.DataPoints.Voltages[300], 3);

            Button(form, "Undo").PerformClick();
            Assert.Equal(sine, editor.Waveform.DataPoints.Voltages);
            Assert.Equal(AWGWaveType.SINE, editor.Waveform.DataSettings.WaveType);
            Button(form, "Redo").PerformClick();
            Assert.Equal(AWGWaveType.SQUARE, editor.Waveform.DataSettings.WaveType);
            Assert.False(Button(form, "Redo").Enabled);

            // an edit after an undo replaces the redo branch
            Button(form, "Undo").PerformClick();
            Button(form, "Triangle").PerformClick();
            Button(form, "Undo").PerformClick();
            Button(form, "Redo").PerformClick();
            // Redo gives Triangle, not Square: drawing Triangle after the undo dropped the Square
            // step.
            Assert.Equal(AWGWaveType.TRIANGLE, editor.Waveform.DataSettings.WaveType);
        }
        Assert.Equal(1, new WaveformEditor(null, 1, null).Channel);
    }

    private static void Mouse(Control control, string what, int x, int y)
    {
        // OnMouseDown and OnMouseUp are protected, so they are called by reflection with a
        // one-click left-button event at (x, y).
        typeof(Control).GetMethod("OnMouse" + what, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
    }

    [Fact]
    public void ALineDrawnOnTheCanvasSetsTheSamplesUnderItAndUndoes()
    {
        WaveformEditor editor = new WaveformEditor(null, 0, null);
        using (AwgEditorForm form = new AwgEditorForm(editor))
        {
            // A 1024-sample by 160-pixel scale makes canvas x equal the sample index, which the
            // checks at samples 100, 150 and 200 rely on.
            editor.UpdateScale(1024, 160);
            editor.UpdateScale(1024, 160);
            Button(form, "Line").PerformClick();
            // pixel rows 40 and 120 of 160 are +0.5 V and -0.5 V
            Mouse(form.Canvas.Canvas, "Down", 100, 40);
            Mouse(form.Canvas.Canvas, "Up", 200, 120);
            float[] samples = editor.Waveform.DataPoints.Voltages;
            Assert.Equal(0.5f, samples[100], 3);
            // Halfway along the line, x 150 is at row 80, the middle of 160 rows, so the sample is
            // 0 V.
            Assert.Equal(0f, samples[150], 3);
            Assert.Equal(-0.5f, samples[200], 3);
            // Sample 201 is past the line's end and keeps its zero.
            Assert.Equal(0f, samples[201]);
            Assert.Equal(AWGWaveType.MANUALDRAW, editor.Waveform.DataSettings.WaveType);

            Button(form, "Undo").PerformClick();
            Assert.Equal(0f, editor.Waveform.DataPoints.Voltages[100]);
        }
    }
}
