/*
 * Measures, lays out and wraps the block's text using a single shared 1x1 bitmap Graphics, taking
 * a lock on it around every measurement. Lines splits the text on newlines and clips the requested
 * range. MeasureLines takes the widest line and the total line height and adds the margins, and
 * LayoutRange passes that width and the line range to SetLayout. WrapText shortens over-wide lines
 * until they fit.
 */
using System.Drawing;
using System.Text;

/// <summary>
/// Measuring, laying out and wrapping the block's lines for printing.
/// </summary>
internal partial class TextBlock
{
    private static readonly Graphics Measurer = Graphics.FromImage(new Bitmap(1, 1));

    private string[] Lines(int firstLine, int lineCount)
    {
        string[] lines = _text.Split('\n');
        // The count is clamped to the lines that exist: with 5 lines, firstLine 3 and lineCount
        // 10, count is min(10, 2) = 2.
        int count = System.Math.Max(0, System.Math.Min(lineCount, lines.Length - firstLine));
        string[] range = new string[count];
        System.Array.Copy(lines, firstLine, range, 0, count);
        return range;
    }

    /// <summary>
    /// The size of the lines in the font, margins included.
    /// </summary>
    private SizeF MeasureLines(int firstLine, int lineCount, Font font)
    {
        float width = 0f;
        string[] lines = Lines(firstLine, lineCount);
        lock (Measurer)
        {
            foreach (string line in lines)
            {
                width = System.Math.Max(width, Measurer.MeasureString(line, font).Width);
            }
        }
        // Width is the widest line plus a margin on each side; height is the line count times the
        // font height plus the top and bottom margins.
        return new SizeF(width + 2 * _horizontalMargin, lines.Length * font.GetHeight() + 2 * _verticalMargin);
    }

    private void LayoutRange(int firstLine, int lineCount, Font font)
    {
        // The end index uses the number of lines actually returned, so a range running past the
        // text ends at its last line.
        SetLayout(MeasureLines(firstLine, lineCount, font).Width, firstLine, firstLine + Lines(firstLine, lineCount).Length, font.Height);
    }

    /// <summary>
    /// The text broken into lines no wider than the width, at newlines, spaces or tabs where it can.
    /// </summary>
    private string WrapText(float width, Font font)
    {
        if (_text == null)
        {
            return null;
        }
        StringBuilder wrapped = new StringBuilder();
        string rest = _text;
        lock (Measurer)
        {
            while (rest.Length > 0)
            {
                int newline = rest.IndexOf('\n');
                string line = newline >= 0 ? rest.Substring(0, newline) : rest;
                // Trimming stops at one character, so a single character wider than the width
                // still goes out on its own line and rest always shrinks.
                while (line.Length > 1 && Measurer.MeasureString(line, font).Width > width)
                {
                    line = TrimLastSegment(line);
                }
                wrapped.Append(line);
                rest = rest.Substring(line.Length);
                // A break at a newline drops that newline; a break inside a line drops the spaces
                // and tabs that would start the next line.
                rest = rest.StartsWith("\n") ? rest.Substring(1) : rest.TrimStart(' ', '\t');
                // No newline is added after the last piece, so the result has no trailing line
                // break.
                if (rest.Length > 0)
                {
                    wrapped.Append('\n');
                }
            }
        }
        return wrapped.ToString();
    }
}
