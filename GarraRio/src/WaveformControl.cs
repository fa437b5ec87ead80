/*
 * Hosts the waveform plot as a picture box inside an auto-scrolling panel and paints it from a
 * WaveformEditor that is attached after construction. Each paint clears the canvas, draws a dashed
 * eight-by-eight grid, the +1/0/-1 labels and the sample count, then draws the editor's points,
 * scaled, as one line. A ZoomState decides whether resizes grow the scroll area and whether paints
 * put saved scroll offsets back. The handlers do nothing until Attach has run.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

internal partial class WaveformControl : UserControl
{
    //Data
    private WaveformEditor _smartView;
    /// <summary>
    /// Created by Attach, so it is null before then; the handlers read it only after checking that
    /// the editor is attached.
    /// </summary>
    private ZoomState _scrollZoom;
    /// <summary>
    /// Last horizontal offset reported by OnPanelScroll; RestoreScrollPosition puts it back after
    /// each paint while zoomed in.
    /// </summary>
    private int _prevScrollHorizontalPosition = 0;
    private int _prevScrollVerticalPosition = 0;
    private bool _isSizeChanged = false;
    private Size _prevPanelSize;
    private PointF _cursorPos;
    private Panel _panel;
    private PictureBox _pictureBox;
    #region Getters/ Setters
    public ZoomState Zoom
    {
        get { return _scrollZoom; }
    }

    public bool IsPanning
    {
        get { return _isSizeChanged; }
        set { _isSizeChanged = value; }
    }

    public Panel ScrollPanel
    {
        get { return _panel; }
    }

    public PictureBox Canvas
    {
        get { return _pictureBox; }
    }
    #endregion
    public WaveformControl() 
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Must run before painting or resizing does anything. The zoom starts unzoomed with count 0,
    /// factor 1 and an empty area, which OnPanelResize replaces with the panel bounds.
    /// </summary>
    public void Attach(WaveformEditor smartView)
    {
        _smartView = smartView;
        _scrollZoom = new ZoomState(0, new Rectangle(0, 0, 0, 0), 1.0F, 
            new PointF(0, 0), ZoomSetting.Default);
    }

    /// <summary>
    /// Set the Panel Scroll size
    /// </summary>
    public void UpdateScrollSize()
    {
        // The scrollable minimum equals the zoomed area, so the panel shows scrollbars once that
        // area is larger than the panel.
        _panel.AutoScrollMinSize = new Size(_scrollZoom.ZoomedArea.Width, _scrollZoom.ZoomedArea.Height);
    }

    /// <summary>
    /// Records the baseline that the next OnPanelResize subtracts from the new panel size.
    /// </summary>
    public void CaptureSize()
    {
        _prevPanelSize = _panel.Size;
    }

    public void ResetZoom()
    {
        _scrollZoom.ZoomInCount = 0;
        _scrollZoom.Setting = ZoomSetting.Default;
        _scrollZoom.ZoomFactor = 1.0F;
        // With zooming undone, the zoomed area matches the panel's current location and size, as
        // OnPanelResize keeps it while unzoomed.
        _scrollZoom.ZoomedArea = new Rectangle(_panel.Location.X, _panel.Location.Y, 
            _panel.Size.Width, _panel.Size.Height);
    }

    public void Redraw()
    {
        _panel.Invalidate();
        _pictureBox.Invalidate();
    }

    private void OnCanvasPaint(object sender, PaintEventArgs e)
    {
        if (_smartView == null)
        {
            return;
        }
        // The grid clears the canvas, so it has to be drawn before the waveform line.
        DrawGrid(e.Graphics);

        e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

        PointF[] dataPoints = _smartView.ToPointArray();
        // Refreshes the scale for the current canvas size, passing one less than its height,
        // before ScaleX and ScaleY are read below.
        _smartView.UpdateScale(_pictureBox.Width, _pictureBox.Height - 1);
        // Only more than two points are drawn; with two or fewer the grid alone shows.
        if (dataPoints.Length > 2)
        {
            PointF[] scaledDataPoints =
                new PointF[dataPoints.Length];

            for (int i = 0; i < scaledDataPoints.Length; i++)
            {
                PointF pt = dataPoints[i];
                // Editor points are in data units; multiplying by the scale gives pixels, the
                // inverse of ToDataPoint.
                scaledDataPoints[i] = new PointF(pt.X * _smartView.ScaleX, pt.Y * _smartView.ScaleY);
            }
            e.Graphics.DrawLines(new Pen(_smartView.GetChannelColour(_smartView.DefaultChannel), _smartView.PlotStyle.LineWidth), scaledDataPoints);
        }
        RestoreScrollPosition();
    }

    private void OnCanvasResize(object sender, EventArgs e)
    {
        if (_smartView != null)
        {
            // Unzoomed, the scroll minimum is cleared so the panel shows no scrollbars.
            if (_scrollZoom.ZoomInCount <= 0)
            {
                _panel.AutoScrollMinSize = new Size(0, 0);
            }
            Redraw();
        }
    }

    private void OnPanelResize(object sender, EventArgs e)
    {
        if (_smartView == null)
        {
            return;
        }
        _smartView.Window.HideTooltip();
        if (_scrollZoom.ZoomInCount > 0)
        {
            // While zoomed, the scroll area changes by the change in panel size: a 600-pixel-wide
            // zoomed area with the panel widened from 297 to 397 gives a minimum width of 700.
            int xDiff = _panel.Size.Width - _prevPanelSize.Width;
            int yDiff = _panel.Size.Height - _prevPanelSize.Height;
            _prevPanelSize = _panel.Size;
            _panel.AutoScrollMinSize = new Size(_scrollZoom.ZoomedArea.Width + xDiff, _scrollZoom.ZoomedArea.Height + yDiff - 18);
            Redraw();
        }
        else
        {
            _scrollZoom.ZoomedArea = new Rectangle(_panel.Location.X, _panel.Location.Y, _panel.Size.Width, _panel.Size.Height);
            _prevPanelSize = _panel.Size;
        }
    }

    private void OnPanelScroll(object sender, ScrollEventArgs e)
    {
        if (_smartView == null)
        {
            return;
        }
        _smartView.Window.HideTooltip();
        if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
        {
            _prevScrollHorizontalPosition = e.NewValue;
        }

        if (e.ScrollOrientation == ScrollOrientation.VerticalScroll)
        {
            _prevScrollVerticalPosition = e.NewValue;
        }
    }

    private void DrawGrid(Graphics g)
    {
        g.Clear(_pictureBox.BackColor);
        _panel.BackColor = _pictureBox.BackColor;

        Pen pen = new Pen(_smartView.PlotStyle.Colour);
        pen.Width = 1.0F;
        pen.DashPattern = new float[] { 3.0F, 3.0F, 3.0F, 3.0F };
        // Seven lines at eighths of the height and seven at eighths of the width make an 8 by 8
        // grid; a 167-pixel-high canvas gives rows 20.875 pixels apart.
        float verticalDivisionInterval = _pictureBox.Height / 8.0F;

        for (int i = 1; i < 8; i++)
        {
            g.DrawLine(pen, (float)_pictureBox.Location.X, verticalDivisionInterval * i, (float)_pictureBox.Right, verticalDivisionInterval * i);
        }
        float horizontalDivisionInterval = _pictureBox.Width / 8.0F;
        for (int i = 1; i < 8; i++)
        {
            g.DrawLine(pen, horizontalDivisionInterval * i, (float)_pictureBox.Location.Y, horizontalDivisionInterval * i, (float)_pictureBox.Bottom);
        }

        ControlPaint.DrawBorder(g, _pictureBox.ClientRectangle, _smartView.PlotStyle.Colour, ButtonBorderStyle.Solid);
        DrawYLabels(g);   //Drawing the Y Count

        DrawXLabel(g); //Drawing X Count
    }

    /// <summary>
    /// Draw the Y count on the picture box
    /// </summary>
    /// <param name="g"></param>
    private void DrawYLabels(Graphics g)
    {
        // Joins the culture's positive sign to 1, such as +1. The three labels match
        // PixelToVoltage, which maps the top pixel to +1, half height to 0 and the bottom to -1.
        string posYD = (NumberFormatInfo.CurrentInfo.PositiveSign + 1.0f).ToString();
        string ZeroYD = 0f.ToString();
        string NegYD = (-1.0f).ToString(); 

        RectangleF textrectYD = new RectangleF();
        SizeF _textSize = g.MeasureString(posYD, _pictureBox.Font);
        textrectYD.X = _pictureBox.Location.X;
        textrectYD.Y = _pictureBox.Location.Y;

        textrectYD.Size = _textSize;
        DrawLabel(g, posYD, textrectYD);

        _textSize = g.MeasureString(ZeroYD, _pictureBox.Font);
        textrectYD.X = _pictureBox.Location.X;
        textrectYD.Y = _pictureBox.Height / 2f;
        textrectYD.Size = _textSize;
        DrawLabel(g, ZeroYD, textrectYD);

        _textSize = g.MeasureString(NegYD, _pictureBox.Font);
        textrectYD.X = _pictureBox.Location.X;
        // Raised by its own height so the -1 label stays inside the canvas.
        textrectYD.Y = _pictureBox.Height - _textSize.Height;

        textrectYD.Size = _textSize; 
        DrawLabel(g, NegYD, textrectYD);
    }

    /// <summary>
    /// Draw the X count on the picture box
    /// </summary>
    /// <param name="g"></param>
    private void DrawXLabel(Graphics g)
    {
        string samples = _smartView.Waveform.DataSettings.NumSamples.ToString();
        RectangleF textrect = new RectangleF();
        SizeF textSize = g.MeasureString(samples, _pictureBox.Font);
        textrect.X = _pictureBox.Width - textSize.Width;
        textrect.Y = _pictureBox.Height / 2f;
        textrect.Size = textSize;
        DrawLabel(g, samples, textrect);
    }

    private void DrawLabel(Graphics g, string text, RectangleF bounds)
    {
        Font font = _pictureBox.Font;
        Color color = _smartView.PlotStyle.Colour;
        ControlPaint.DrawStringDisabled(g, text, font, color, bounds, new StringFormat(StringFormatFlags.FitBlackBox));
    }

    private PointF ToDataPoint(PointF point)
    {
        if (_smartView != null && _smartView.ScaleX != 0.0f && _smartView.ScaleY != 0.0f)
        {
            // Undoes the scaling applied in OnCanvasPaint; a zero scale returns the origin rather
            // than dividing by zero.
            return new PointF(point.X / _smartView.ScaleX, point.Y / _smartView.ScaleY);
        }
        return new PointF(0, 0);
    }

    private void RestoreScrollPosition()
    {
        // Acts only while zoomed in at a factor other than 1; both scrollbar values are set, then
        // AutoScrollPosition.
        if (_scrollZoom.ZoomInCount > 0 && _scrollZoom.ZoomFactor != 1)
        {
            _panel.HorizontalScroll.Value = _prevScrollHorizontalPosition;
            _panel.VerticalScroll.Value = _prevScrollVerticalPosition;
            _panel.AutoScrollPosition = new Point(_prevScrollHorizontalPosition, _prevScrollVerticalPosition);
        }
    }

    private void ShowCursorPosition(PointF point)
    {
        if (point.X >= _pictureBox.Width - 1)
        {
            point.X = point.X + 1;
        }
        // Y becomes a voltage rounded to three decimals and X a sample index rounded and held
        // within 0 to NumSamples-1, so with 1000 samples a point at 1000.4 shows 999.
        point = ToDataPoint(point);
        double y = Math.Round(WaveformMath.PixelToVoltage(point.Y, _smartView.PlotHeight), 3);
        int x = WaveformMath.ClampToInt(point.X, 0, _smartView.Waveform.DataSettings.NumSamples - 1);

        string ystr = y.ToString();
        string xstr = x.ToString();
        // The exact values 1, -1 and 0 get one decimal, reading 1.0, -1.0 and 0.0 instead of 1, -1
        // and 0.
        if (y == 1)
        {
            ystr = "1.0";
        }
        else if (y == -1)
        {
            ystr = "-1.0";
        }
        else if (y == 0)
        {
            ystr = "0.0";
        }
        _smartView.Window.Toolbar.ShowStatus(ystr, xstr);
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        _panel = new System.Windows.Forms.Panel();
        _pictureBox = new System.Windows.Forms.PictureBox();
        _panel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(_pictureBox)).BeginInit();
        this.SuspendLayout();
        // 
        // _panel
        // 
        _panel.Controls.Add(_pictureBox);
        _panel.Dock = DockStyle.Fill;
        _panel.Location = new System.Drawing.Point(0, 0);
        _panel.Name = "_panel";
        _panel.Size = new System.Drawing.Size(297, 173);
        _panel.TabIndex = 0;
        _panel.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.OnPanelMouseWheel);
        _panel.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnPanelScroll);
        _panel.Resize += new EventHandler(this.OnPanelResize);
        // 
        // _pictureBox
        // 
        _pictureBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                    | AnchorStyles.Left)
                    | AnchorStyles.Right)));
        _pictureBox.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
        _pictureBox.Location = new System.Drawing.Point(3, 3);
        _pictureBox.Name = "_pictureBox";
        _pictureBox.Size = new System.Drawing.Size(291, 167);
        _pictureBox.TabIndex = 0;
        _pictureBox.TabStop = false;
        _pictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnCanvasMouseMove);
        _pictureBox.Resize += new EventHandler(this.OnCanvasResize);
        _pictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnCanvasMouseDown);
        _pictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.OnCanvasPaint);
        _pictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnCanvasMouseUp);
        // 
        // AWGWaveformControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.Controls.Add(_panel);
        this.Name = "AWGWaveformControl";
        this.Size = new System.Drawing.Size(297, 173);
        _panel.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(_pictureBox)).EndInit();
        this.ResumeLayout(false);
    }
    #endregion
}
