/*
 * Holds the mutable zoom state of the waveform plot: how many zoom-in steps are active, the zoomed
 * area in pixels, the zoom factor, a cursor point and the zoom setting.
 */
using System.Drawing;

internal class ZoomState
{
    private int _zoomInCount;
    private Rectangle _zoomedArea;
    private float _zoomFactor;
    private PointF _cursorPoint;
    private ZoomSetting _setting;

    /// <summary>
    /// WaveformControl treats a count above zero as zoomed in, keeping the scroll extent on resize
    /// and restoring scroll offsets after paint.
    /// </summary>
    public int ZoomInCount
    {
        get { return _zoomInCount; }
        set { _zoomInCount = value; }
    }

    public Rectangle ZoomedArea
    {
        get { return _zoomedArea; }
        set { _zoomedArea = value; }
    }

    public float ZoomFactor
    {
        get { return _zoomFactor; }
        set { _zoomFactor = value; }
    }

    public PointF CursorPoint
    {
        get { return _cursorPoint; }
        set { _cursorPoint = value; }
    }

    public ZoomSetting Setting
    {
        get { return _setting; }
        set { _setting = value; }
    }

    public ZoomState(int zoomInCount, Rectangle zoomedArea, float zoomFactor, PointF cursorPoint, ZoomSetting setting)
    {
        _zoomInCount = zoomInCount;
        _zoomedArea = zoomedArea;
        _zoomFactor = zoomFactor;
        _cursorPoint = cursorPoint;
        _setting = setting;
    }
}
