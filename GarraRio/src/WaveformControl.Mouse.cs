/*
 * Routes left-button presses on the canvas to drawing or to zooming, and lets the wheel zoom too.
 * A stroke spans three handlers linked by _isDrawing. Mouse down starts it, mouse move extends a
 * freehand stroke, and mouse up finishes it. Finishing marks the wave as manually drawn and
 * records an undo step. Zoom state lives in _scrollZoom, and each change resizes the picture box
 * inside the scrolling panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AWGWaveType = Velbebex.GarraRio.Toolbars.Siggen.ArbitraryWaveformGenerator.AWGWaveType;

/// <summary>
/// The mouse half of WaveformControl: drawing a line or freehand into the waveform, zooming in and
/// out by click or wheel, and the cursor's position in the status.
/// </summary>
internal partial class WaveformControl
{
    /// <summary>
    /// Set by a mouse down in a draw mode and cleared on mouse up; move and up only draw while it
    /// is set.
    /// </summary>
    private bool _isDrawing;

    private void OnCanvasMouseDown(object sender, MouseEventArgs e)
    {
        if (_smartView == null || _smartView.ActiveTool == null || e.Button != MouseButtons.Left)
        {
            return;
        }
        ToolType tool = _smartView.ActiveTool;
        // Any active draw mode takes precedence over the zoom tools.
        if (_smartView.Waveform.DataSettings.ManualDrawType != ManualDrawMode.None)
        {
            _isDrawing = true;
            _cursorPos = ToDataPoint(e.Location);
            // The start point is kept in _cursorPos for freehand segments and in LineStart for
            // line mode.
            tool.LineStart = _cursorPos;
            return;
        }
        if (tool.Mode == ToolType.ZoomIn || tool.Mode == ToolType.ZoomOut)
        {
            ZoomBy(tool.Mode == ToolType.ZoomIn);
        }
    }

    private void OnCanvasMouseMove(object sender, MouseEventArgs e)
    {
        if (_smartView == null)
        {
            return;
        }
        ShowCursorPosition(e.Location);
        // Each move draws from the previous point to this one, then advances. Line mode draws
        // nothing until release.
        if (_isDrawing && _smartView.Waveform.DataSettings.ManualDrawType == ManualDrawMode.Freehand)
        {
            PointF point = ToDataPoint(e.Location);
            _smartView.DrawLine(_cursorPos, point);
            _cursorPos = point;
            Redraw();
        }
    }

    private void OnCanvasMouseUp(object sender, MouseEventArgs e)
    {
        if (_smartView == null || !_isDrawing)
        {
            return;
        }
        _isDrawing = false;
        ToolType tool = _smartView.ActiveTool;
        // A line is drawn only if mouse down recorded a start point.
        if (_smartView.Waveform.DataSettings.ManualDrawType == ManualDrawMode.Line && tool.LineStart.HasValue)
        {
            _smartView.DrawLine(tool.LineStart.Value, ToDataPoint(e.Location));
        }
        tool.f();
        // Every finished stroke, freehand or line, switches the wave type and records one history
        // entry.
        _smartView.Waveform.DataSettings.WaveType = AWGWaveType.MANUALDRAW;
        _smartView.History.Record();
        Redraw();
    }

    private void OnPanelMouseWheel(object sender, MouseEventArgs e)
    {
        // A positive wheel delta zooms in and a negative one zooms out.
        if (_smartView != null && e.Delta != 0)
        {
            ZoomBy(e.Delta > 0);
        }
    }

    /// <summary>
    /// Each step in doubles the canvas in both directions inside the scrolling panel; stepping back
    /// to no zoom fits the canvas to the panel again.
    /// </summary>
    private void ZoomBy(bool zoomIn)
    {
        // Zooming out stops at no zoom, so ZoomInCount never goes below zero.
        if (!zoomIn && _scrollZoom.ZoomInCount <= 0)
        {
            return;
        }
        _smartView.Window.HideTooltip();
        _scrollZoom.ZoomInCount += zoomIn ? 1 : -1;
        // Scrolling returns to the origin before the canvas is resized.
        _panel.AutoScrollPosition = new Point(0, 0);
        if (_scrollZoom.ZoomInCount == 0)
        {
            ResetZoom();
            _panel.AutoScrollMinSize = new Size(0, 0);
            // The picture box keeps a 3-pixel margin on each side, hence the 6 subtracted.
            _pictureBox.Bounds = new Rectangle(3, 3, _panel.ClientSize.Width - 6, _panel.ClientSize.Height - 6);
        }
        else
        {
            // Two steps in give a factor of 4, so a 400x300 panel yields a 1600x1200 area and a
            // 1594x1194 picture box at (3,3).
            _scrollZoom.ZoomFactor = (float)Math.Pow(2, _scrollZoom.ZoomInCount);
            _scrollZoom.ZoomedArea = new Rectangle(0, 0, (int)(_panel.ClientSize.Width * _scrollZoom.ZoomFactor), (int)(_panel.ClientSize.Height * _scrollZoom.ZoomFactor));
            _pictureBox.Bounds = new Rectangle(3, 3, _scrollZoom.ZoomedArea.Width - 6, _scrollZoom.ZoomedArea.Height - 6);
            UpdateScrollSize();
        }
        CaptureSize();
        Redraw();
    }
}
