using System.Drawing;
using System.Windows.Forms;

public class BufferedDataGridView : DataGridView
{
    public BufferedDataGridView()
    {
        // Double buffering keeps the disabled shading from flickering over the freshly painted
        // grid.
        SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        // call base class
        base.OnPaint(e);

        // check if grid is disabled
        if (Enabled == false)
        {
            // shade the whole grid
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(200, SystemColors.ControlLight)), 0, 0, Width, Height);
        }
    }
}
