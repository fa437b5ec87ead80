using System.Data;
using System.Drawing;

/// <summary>
/// A table of a printed report: its caption (the table name, when given) and rows, each column as
/// wide as its widest cell.
/// </summary>
internal class PrintableLayer
{
    private readonly DataTable table;
    private readonly Font font;

    public PrintableLayer(DataTable table, Font font)
    {
        this.table = table;
        this.font = font;
    }

    /// <summary>
    /// Draws the rows that fit from the top of the area down; returns the height used.
    /// </summary>
    public float Draw(Graphics graphics, RectangleF area, bool withCaption)
    {
        float lineHeight = font.GetHeight(graphics);
        float y = area.Top;
        if (withCaption && !string.IsNullOrEmpty(table.TableName))
        {
            graphics.DrawString(table.TableName, font, Brushes.Black, area.Left, y);
            y += lineHeight;
        }
        float[] widths = new float[table.Columns.Count];
        foreach (DataRow row in table.Rows)
        {
            for (int i = 0; i < widths.Length; i++)
            {
                widths[i] = System.Math.Max(widths[i], graphics.MeasureString(row[i].ToString(), font).Width + lineHeight);
            }
        }
        foreach (DataRow row in table.Rows)
        {
            if (y + lineHeight > area.Bottom)
            {
                break;
            }
            float x = area.Left;
            for (int i = 0; i < widths.Length; i++)
            {
                graphics.DrawString(row[i].ToString(), font, Brushes.Black, x, y);
                x += widths[i];
            }
            y += lineHeight;
        }
        return y - area.Top;
    }
}
