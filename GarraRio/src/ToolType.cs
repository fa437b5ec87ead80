using System.Drawing;

/// <summary>
/// The AWG editor's canvas tool: what a click on the canvas does (zoom in, zoom out or nothing; a
/// drawing follows the waveform's ManualDrawType) and the line being drawn.
/// </summary>
internal class ToolType
{
    public const int ZoomIn = 0;
    public const int ZoomOut = 1;
    public const int Pointer = 2;

    private readonly WaveformEditor editor;
    private readonly WaveformControl canvas;
    private int mode = Pointer;
    private PointF? lineStart;

    public ToolType(WaveformEditor editor, WaveformControl canvas)
    {
        this.editor = editor;
        this.canvas = canvas;
    }

    public int Mode
    {
        get { return mode; }
    }

    /// <summary> The point a line drawing started at, null while none is drawn </summary>
    public PointF? LineStart
    {
        get { return lineStart; }
        set { lineStart = value; }
    }

    /// <summary> Chooses the click's action; a zoom tool ends drawing </summary>
    public void a(int mode)
    {
        this.mode = mode;
        lineStart = null;
        if (mode != Pointer)
        {
            editor.Waveform.DataSettings.ManualDrawType = ManualDrawMode.None;
        }
    }

    /// <summary> The editor window's toolbar, null while no window shows the editor </summary>
    public AwgToolbarController b()
    {
        return editor.Window == null ? null : editor.Window.Toolbar;
    }

    /// <summary> The canvas </summary>
    public WaveformControl c()
    {
        return canvas;
    }

    /// <summary> Clears the samples and shows the flat waveform </summary>
    public void e()
    {
        editor.ClearSamples();
        canvas.Redraw();
    }

    /// <summary> Drops a line drawing in progress </summary>
    public void f()
    {
        lineStart = null;
    }
}
