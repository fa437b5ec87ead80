/*
 * Holds one text string split on '\n' into lines, which it measures and lays out with a shared 8pt
 * body font or an 18pt title font. Measuring and layout take a range of lines, and the whole-text
 * variants return an empty size or do nothing when the text is null. SetLayout stores the maximum
 * width and line range; FitText compares against that width and rewrites the text through wrapping
 * when it does not fit.
 */
using System;
using System.Drawing;
using System.Text;

internal partial class TextBlock
{
    private string _text;
    private float _verticalMargin;
    private float _horizontalMargin;
    private Brush _brush;
    private float _maxWidth;
    private int _firstLine;
    private int _lastLine;
    private int _lineHeight;

    public Font TextFont
    {
        get { return BodyFont; }
    }

    public Size MeasureSize(int firstLine, int lineCount)
    {
        SizeF size = MeasureTextSizeF(firstLine, lineCount);
        // The casts truncate, so a width of 120.9 becomes 120.
        return new Size((int)size.Width, (int)size.Height);
    }

    public void SetText(string text)
    {
        _text = string.Copy(text);
    }

    /// <summary>
    /// If _text is null, Append adds nothing, so the result starts with "\n" and has an empty first
    /// line.
    /// </summary>
    public void AppendLine(string line)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(_text);
        builder.Append("\n");
        builder.Append(line);
        _text = string.Copy(builder.ToString());
    }

    public Size MeasureTextSize()
    {
        // Checks for null first because LineCount would throw on null text.
        if (_text == null)
        {
            return default(Size);
        }
        return MeasureSize(0, LineCount);
    }

    public SizeF MeasureTextSizeF(int firstLine, int lineCount)
    {
        return MeasureLines(firstLine, lineCount, BodyFont);
    }

    public SizeF MeasureTitle(int firstLine, int lineCount)
    {
        return MeasureLines(firstLine, lineCount, TitleFont);
    }

    public SizeF MeasureFullText()
    {
        if (_text == null)
        {
            return default(SizeF);
        }
        return MeasureTextSizeF(0, LineCount);
    }

    public int LineCount
    {
        // Empty text counts as one line, and a trailing '\n' adds an empty line, so "a\nb\n" gives
        // 3.
        get { return _text.Split(new char[] { '\n' }).Length; }
    }

    public void SetMargins(float horizontal, float vertical)
    {
        _verticalMargin = vertical;
        _horizontalMargin = horizontal;
    }

    public void LayoutAll()
    {
        if (_text == null)
        {
            return;
        }
        LayoutLines(0, LineCount);
    }

    public void LayoutAllTitle()
    {
        if (_text == null)
        {
            return;
        }
        LayoutRange(0, LineCount, TitleFont);
    }

    public void LayoutLines(int firstLine, int lineCount)
    {
        LayoutRange(firstLine, lineCount, BodyFont);
    }

    public void SetLayout(float maxWidth, int firstLine, int lastLine, int lineHeight)
    {
        _maxWidth = maxWidth;
        _firstLine = firstLine;
        _lastLine = lastLine;
        _lineHeight = lineHeight;
    }

    public int LineSpan
    {
        get
        {
            // -1 means one end is unset. Before SetLayout both fields are 0, which gives 0. A
            // first line of 2 and a last line of 5 give 3.
            if (_lastLine != -1 && _firstLine != -1)
            {
                return _lastLine - _firstLine;
            }
            return -1;
        }
    }

    public void FitText(float width, Font font)
    {
        // _maxWidth stays 0 until SetLayout runs; then nothing measures below the limit and the
        // text is always wrapped.
        if (MeasureFullText().Width < Math.Min(width, _maxWidth))
        {
            return;
        }
        _text = WrapText(width, font);
    }

    public int CountWrappedLines(float width)
    {
        string wrapped = WrapText(width, BodyFont);
        if (string.IsNullOrEmpty(wrapped))
        {
            return 0;
        }
        return wrapped.Split(new char[] { '\n' }).Length;
    }

    public void LayoutWithWidth(float width)
    {
        FitText(width, BodyFont);
    }

    /// <summary>
    /// Cuts text from the first '\n' when that newline is after position 0 and followed by a
    /// non-newline, so "ab\ncd" becomes "ab". Otherwise it cuts at the last space or tab, so "one
    /// two three" becomes "one two", or else drops the last character, so "word" becomes "wor".
    /// Empty text throws.
    /// </summary>
    private static string TrimLastSegment(string text)
    {
        int index = text.IndexOf('\n');
        if (index > 0 && text.Length > index + 1 && text[index + 1] != '\n')
        {
            text = text.Remove(index);
            return text;
        }
        index = text.LastIndexOfAny(new char[] { ' ', '\t' });
        if (index > 0)
        {
            text = text.Remove(index);
        }
        else
        {
            text = text.Remove(text.Length - 1);
        }
        return text;
    }

    /// <summary>
    /// Static, so every TextBlock shares these two font objects.
    /// </summary>
    private static readonly Font BodyFont = new Font(FontFamily.GenericSansSerif, 8f);
    private static readonly Font TitleFont = new Font(FontFamily.GenericSansSerif, 18f);
}
