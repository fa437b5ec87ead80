using System.Windows.Forms;

/// <summary>
/// The offset of a threshold diagram: the plus and minus buttons step it, its label shows it and
/// the diagram is drawn again.
/// </summary>
internal class WaveformHandle
{
    private readonly Control diagram;
    private readonly Label value;
    private int offset;

    public WaveformHandle(Panel offsetPanel, Label value, Button plus, Button minus)
    {
        this.diagram = offsetPanel.Parent ?? offsetPanel;
        this.value = value;
        plus.Click += delegate { Step(1); };
        minus.Click += delegate { Step(-1); };
        Step(0);
    }

    private void Step(int by)
    {
        offset += by;
        value.Text = offset.ToString();
        diagram.Invalidate(true);
    }
}
