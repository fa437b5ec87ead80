using System;
using System.Drawing;
using System.Windows.Forms;
using AWGWaveType = Velbebex.GarraRio.Toolbars.Siggen.ArbitraryWaveformGenerator.AWGWaveType;

/// <summary>
/// The controls' half of AwgToolbarController: the editor window's tool buttons and settings, and
/// the handlers of the OK, cancel, draw and restore buttons.
/// </summary>
internal partial class AwgToolbarController
{
    /// <summary> A tool button: a(handler) wires its click, b/c set and read its pressed state </summary>
    internal class ToolButton : ToolStripButton
    {
        public ToolButton(string text)
            : base(text)
        {
            Name = text;
        }

        public void a(EventHandler handler)
        {
            Click += handler;
        }

        public void b(bool pressed)
        {
            Checked = pressed;
        }

        public bool c()
        {
            return Checked;
        }
    }

    /// <summary>
    /// The editor window's controls: OK (a), cancel (b), export (c), line (d) and freehand (e)
    /// drawing, restore (f), clear (g), normalise (h), undo (i), redo (j), zoom in (k), zoom out (l),
    /// no zoom (m), the shapes square, sine, triangle, ramp up, ramp down, exponential (n..s); the
    /// status (ikx) and the settings cycles (iky), minimum (ikz) and maximum (ila) voltage, duty
    /// cycle (ilb) and sample count.
    /// </summary>
    internal class AwgToolSet
    {
        public readonly ToolButton a = new ToolButton("OK"), b = new ToolButton("Cancel"), c = new ToolButton("Export");
        public readonly ToolButton d = new ToolButton("Line"), e = new ToolButton("Freehand"), f = new ToolButton("Restore");
        public readonly ToolButton g = new ToolButton("Clear"), h = new ToolButton("Normalise"), i = new ToolButton("Undo"), j = new ToolButton("Redo");
        public readonly ToolButton k = new ToolButton("ZoomIn"), l = new ToolButton("ZoomOut"), m = new ToolButton("NoZoom");
        public readonly ToolButton n = new ToolButton("Square"), o = new ToolButton("Sine"), p = new ToolButton("Triangle");
        public readonly ToolButton q = new ToolButton("RampUp"), r = new ToolButton("RampDown"), s = new ToolButton("Exponential");
        public readonly ToolStripStatusLabel ikx = new ToolStripStatusLabel();
        public readonly NumericUpDown iky = new NumericUpDown(), ikz = new NumericUpDown(), ila = new NumericUpDown(), ilb = new NumericUpDown();
        public readonly NumericUpDown samples = new NumericUpDown();

        public ToolButton[] Buttons
        {
            get { return new[] { a, b, c, d, e, f, g, h, i, j, k, l, m, n, o, p, q, r, s }; }
        }
    }

    private readonly AwgToolSet ikt;

    private ToolType ikv;

    private bool updating;

    /// <summary> OK: closes the editor window, which sends the waveform </summary>
    private void k(object sender, EventArgs e)
    {
        this.ikt.a.Owner.FindForm().DialogResult = DialogResult.OK;
    }

    /// <summary> Cancel: closes the editor window without sending </summary>
    private void l(object sender, EventArgs e)
    {
        this.ikt.b.Owner.FindForm().DialogResult = DialogResult.Cancel;
    }

    private void a(object sender, EventArgs e)
    {
        this.StartDrawing(this.ikt.d, this.ikt.e, ManualDrawMode.Line);
    }

    private void b(object sender, EventArgs e)
    {
        this.StartDrawing(this.ikt.e, this.ikt.d, ManualDrawMode.Freehand);
    }

    private void c(object sender, EventArgs e)
    {
        this.RestoreSavedWaveform(true);
    }

    /// <summary> A draw button: pressed, the canvas draws in its mode; released, drawing ends </summary>
    private void StartDrawing(ToolButton button, ToolButton other, ManualDrawMode mode)
    {
        button.b(!button.c());
        other.b(false);
        this.ikv.a(ToolType.Pointer);
        if (!button.c())
        {
            this.CancelDrawing();
            this.settings.Editor.Waveform.DataSettings.ManualDrawType = ManualDrawMode.None;
            return;
        }
        this.settings.Editor.Waveform.DataSettings.ManualDrawType = mode;
        this.ikv.c().Canvas.Cursor = Cursors.Cross;
        this.RefreshView();
    }

    /// <summary> Shows the waveform's settings and which of them apply </summary>
    private void b()
    {
        WaveformDataSettings data = this.settings.Editor.Waveform.DataSettings;
        this.updating = true;
        SetValue(this.ikt.iky, data.NumCycles);
        SetValue(this.ikt.ikz, (decimal)data.MinVoltage);
        SetValue(this.ikt.ila, (decimal)data.MaxVoltage);
        SetValue(this.ikt.ilb, (decimal)data.DutyCycle * 100);
        SetValue(this.ikt.samples, data.NumSamples);
        this.updating = false;
        this.UpdateControlStates();
    }

    private static void SetValue(NumericUpDown control, decimal value)
    {
        control.Value = Math.Max(control.Minimum, Math.Min(control.Maximum, value));
    }

    /// <summary> Whether the shape settings apply </summary>
    public void c(bool enabled)
    {
        this.settings.Editor.Waveform.DataSettings.AreControlsEnabled = enabled;
        this.b();
    }

    /// <summary> The draw buttons are offered only while not zoomed </summary>
    private void d(bool enabled)
    {
        this.ikt.d.Enabled = enabled;
        this.ikt.e.Enabled = enabled;
    }

    /// <summary> Wires the settings to the waveform: a shape is drawn again with the new values </summary>
    internal void WireSettings()
    {
        this.ikt.iky.Minimum = this.settings.NumCyclesRange.Minimum;
        this.ikt.iky.Maximum = this.settings.NumCyclesRange.Maximum;
        this.ikt.samples.Minimum = this.settings.NumSamplesRange.Minimum;
        this.ikt.samples.Maximum = this.settings.NumSamplesRange.Maximum;
        foreach (NumericUpDown voltage in new[] { this.ikt.ikz, this.ikt.ila })
        {
            voltage.Minimum = (decimal)this.settings.MinVoltageRange.Minimum;
            voltage.Maximum = (decimal)this.settings.MaxVoltageRange.Maximum;
            voltage.DecimalPlaces = 2;
            voltage.Increment = 0.05m;
        }
        this.ikt.ilb.Maximum = 100;
        this.ikt.iky.ValueChanged += delegate { this.Apply(() => this.settings.NumCycles = (int)this.ikt.iky.Value); };
        this.ikt.ikz.ValueChanged += delegate { this.Apply(() => this.settings.MinVoltage = (float)this.ikt.ikz.Value); };
        this.ikt.ila.ValueChanged += delegate { this.Apply(() => this.settings.MaxVoltage = (float)this.ikt.ila.Value); };
        this.ikt.ilb.ValueChanged += delegate { this.Apply(() => this.settings.Editor.Waveform.DataSettings.DutyCycle = (float)this.ikt.ilb.Value / 100f); };
        this.ikt.samples.ValueChanged += delegate { this.Apply(() => this.settings.NumSamples = (int)this.ikt.samples.Value); };
    }

    private void Apply(Action change)
    {
        if (this.updating || this.settings == null)
        {
            return;
        }
        change();
        AWGWaveType type = this.settings.Editor.Waveform.DataSettings.WaveType;
        if (type != AWGWaveType.NONE && type != AWGWaveType.MANUALDRAW && type != AWGWaveType.UNKNOWN)
        {
            this.settings.Editor.ApplyWaveType();
        }
        this.ikv.c().Redraw();
        this.settings.Editor.History.Record();
    }
}
