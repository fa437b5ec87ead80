/*
 * Assembles the arbitrary waveform editor window around a WaveformEditor. One AwgToolSet supplies
 * a text-only tool strip, a row of labelled number boxes and the status item, and the window adds
 * a canvas. The constructor ties the editor to this window and canvas, sets its view area and
 * scale from the canvas, wires the toolbar controller to the editor's settings, and initialises
 * the editor's history. Each waveform change redraws the canvas; closing the window removes that
 * handler and clears the editor's window.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The AWG editor's window: the tool buttons, the waveform's settings, the drawing canvas and the
/// status; OK sends the waveform (SiggenPresenter reads it after the window closes).
/// </summary>
internal class AwgEditorForm : Form
{
    private readonly WaveformEditor editor;
    private readonly WaveformControl canvas;
    private readonly AwgToolbarController toolbar;
    private readonly ToolTip tip = new ToolTip();

    public AwgEditorForm(WaveformEditor editor)
    {
        this.editor = editor;
        AwgToolbarController.AwgToolSet tools = new AwgToolbarController.AwgToolSet();
        ToolStrip strip = new ToolStrip();
        foreach (ToolStripItem button in tools.Buttons)
        {
            button.DisplayStyle = ToolStripItemDisplayStyle.Text;
            strip.Items.Add(button);
        }
        FlowLayoutPanel settings = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        AddSetting(settings, "Samples", tools.samples);
        AddSetting(settings, "Cycles", tools.iky);
        AddSetting(settings, "Min V", tools.ikz);
        AddSetting(settings, "Max V", tools.ila);
        AddSetting(settings, "Duty %", tools.ilb);
        StatusStrip status = new StatusStrip();
        status.Items.Add(tools.ikx);
        canvas = new WaveformControl { Dock = DockStyle.Fill };

        // The canvas is added first, so it is docked last and fills the space left by the settings
        // row, tool strip and status strip.
        Controls.Add(canvas);
        Controls.Add(settings);
        Controls.Add(strip);
        Controls.Add(status);
        ClientSize = new Size(1000, 460);
        Text = "Arbitrary waveform";

        canvas.Attach(editor);
        editor.Window = this;
        editor.ActiveTool = new ToolType(editor, canvas);
        editor.ViewArea = canvas.Canvas.ClientRectangle;
        editor.UpdateScale(canvas.Canvas.Width, canvas.Canvas.Height - 1);
        // Only the view area follows later canvas resizes; the scale set above is not recomputed
        // here.
        canvas.Canvas.Resize += delegate { editor.ViewArea = canvas.Canvas.ClientRectangle; };
        toolbar = new AwgToolbarController(tools);
        toolbar.SetDocument(editor.Settings);
        toolbar.WireSettings();
        editor.History.Initialize();
        toolbar.ResetState();
        editor.AddWaveformChanged(OnWaveformChanged);
    }

    public AwgToolbarController Toolbar
    {
        get { return toolbar; }
    }

    public WaveformControl Canvas
    {
        get { return canvas; }
    }

    public void HideTooltip()
    {
        tip.Hide(this);
    }

    private void AddSetting(FlowLayoutPanel panel, string name, NumericUpDown control)
    {
        control.Width = 70;
        tip.SetToolTip(control, name);
        panel.Controls.Add(new Label { Text = name, AutoSize = true, Padding = new Padding(0, 6, 0, 0) });
        panel.Controls.Add(control);
    }

    private void OnWaveformChanged(object sender, UpdateEventArgs e)
    {
        canvas.Redraw();
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        // Removing the handler stops the editor from redrawing this canvas after the window has
        // closed.
        editor.RemoveWaveformChanged(OnWaveformChanged);
        editor.Window = null;
        base.OnFormClosed(e);
    }
}
