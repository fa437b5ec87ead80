/*
 * Samples a control's Text on a WinForms timer and keeps a rolling history of the number at the
 * start of that text. It draws the history as a bar chart with the text centred over it. Sampling
 * starts in the constructor, and DrawGraph must be called from the owner's paint code. Queue reads
 * and writes share _lock.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Drawing;

internal class ValueHistoryGraph
{
    //history of data
    private readonly Queue<Single> _data = new Queue<Single>();
    //owner
    private readonly Control _owner;
    //maximum hitory
    private int _maxhistory;
    //maxvalue
    private Single _maxValue;
    //regular expression for parsing data
    readonly Regex _regex = new Regex(@"[-+]?[0-9]*\.?[0-9]*", RegexOptions.Compiled);
    //timer to read data
    readonly Timer _timer = new Timer();
    //sync
    readonly object _lock = new object();

    public ValueHistoryGraph(Control parent, int interval, int maxHistory)
    {
        _owner = parent;
        SampleInterval = interval;
        MaxHistory = maxHistory;
        _timer.Tick += timer_Tick;
        _timer.Start();
    }

    void timer_Tick(object sender, EventArgs e)
    {
        Single value;
        lock (_lock)
        {
            // The pattern can match zero characters, and Match returns the first position where it
            // fits. So "CPU 42%" gives an empty match and is skipped, while "42%" gives 42; a lone
            // "." fails TryParse.
            var m = _regex.Match(_owner.Text);
            if (m.Length > 0 && Single.TryParse(m.Value, out value))
            {
                // The check runs before enqueueing, so the queue holds up to MaxHistory + 1
                // values; for example, MaxHistory 3 keeps 4.
                if (_data.Count > _maxhistory)
                    _data.Dequeue();
                _data.Enqueue(value);
                // Only grows, starting at 0, and sets the bitmap height in DrawGraph.
                _maxValue = Math.Max(_maxValue, value);
            }
        }
    }

    /// <summary>
    /// Gets and sets maximum hotory remember
    /// </summary>
    public int MaxHistory
    {
        get { return _maxhistory; }
        set { _maxhistory = value; }
    }

    public int SampleInterval
    {
        get
        {
            return _timer.Interval;
        }
        set
        {
            _timer.Interval = value;
        }
    }

    /// <summary>
    /// Paint method
    /// </summary>
    public void DrawGraph(Graphics g, Rectangle rect)
    {
        float[] data;
        lock (_lock)
            data = _data.ToArray();

        // Bars are drawn at one pixel per unit on a bitmap at least 100 wide and as tall as the
        // peak (minimum 2), then stretched into rect. Heights are therefore relative to the
        // largest sample seen, and the newest sample sits at the right edge.
        using (var bitmap = new Bitmap(Math.Max(100, data.Length), Math.Max(2, (Int32)_maxValue)))
        {
            using (var gr = Graphics.FromImage(bitmap))
            {
                gr.FillRectangle(Brushes.AntiqueWhite, 0, 0, bitmap.Width - 1, bitmap.Height - 1);
                for (var i = 0; i < data.Length; i++)
                    gr.DrawLine(Pens.LawnGreen, bitmap.Width - i, bitmap.Height, bitmap.Width - i, bitmap.Height - data[data.Length - i - 1]);
            }
            g.DrawImage(bitmap, rect);
        }

        // Centres the owner's current text over the graph.
        var sz = g.MeasureString(_owner.Text, _owner.Font);
        g.DrawString(_owner.Text, _owner.Font, Brushes.Black, rect.Left + 0.5f * (rect.Width - sz.Width), rect.Top + 0.5f * (rect.Height - sz.Height));
    }
}
