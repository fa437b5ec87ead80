using System.Collections.Generic;
using System.Drawing;
using Velbebex.GarraRio.Drawing;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// SerialPacketAnnotation's construction and release: the callout of one data cache's packets on a
/// graph. On a time-domain graph the whole plot is its hotspot, so a click selects the packet at
/// the clicked time.
/// </summary>
internal partial class SerialPacketAnnotation
{
    private readonly GraphView myParentView;
    private readonly IGraphHost myTransformProvider;
    private readonly PlotArea myScope;
    private DataCache myDecodedData;
    private List<SerialPacket> myPackets;
    private Rectangle myPacketBox;
    private float myHeightAboveCursor;
    private bool myIsVisible;
    private PointF myOwnersCursor;
    private bool myIsDragging;
    private PositionedSize myDragStartPosition;
    private readonly bool myIsTimeBased;

    public SerialPacketAnnotation(GraphView view, SeriesRegistry series, int zOrder, DataCache decodedData, bool isTimeBased)
        : base(isTimeBased ? new Rectangle(0, 0, short.MaxValue, short.MaxValue) : Rectangle.Empty, view.Host, (ZOrder)zOrder)
    {
        myParentView = view;
        myTransformProvider = view.Host;
        myScope = new PlotArea(view.Host);
        myDecodedData = decodedData;
        myIsTimeBased = isTimeBased;
        myPackets = new List<SerialPacket>(decodedData.GetPackets());
        decodedData.PacketsUpdated += OnPacketsUpdated;
    }

    /// <summary>
    /// A copy over the same data cache, on another graph.
    /// </summary>
    public SerialPacketAnnotation(SerialPacketAnnotation copyFrom, GraphView view, int zOrder, bool isTimeBased)
        : this(view, view.GetSeriesCollection(), zOrder, copyFrom.myDecodedData, isTimeBased)
    {
    }

    private IGraphHost Owner
    {
        get { return myTransformProvider; }
    }

    /// <summary>
    /// The graph's series of the decoded channel, whose vertical axis the callout may track.
    /// </summary>
    private Series myVerticalAxisUnit
    {
        get { return myParentView.GetAxisSet().FindSeries(myDecodedData.Channel); }
    }

    public bool OccupiesPoint(PointF point)
    {
        return myIsVisible && myPacketBox.Contains(Point.Round(point));
    }

    /// <summary>
    /// Marks each packet in view on the callout row, from its start to its end sample, in the
    /// channel's colour (red for an error packet); a packet running past a plot edge is left open there.
    /// </summary>
    public void Draw(Graphics graphics)
    {
        DoGetScreenLocation();
        AxisTransform2 horizontal = myTransformProvider.GetHorizontalTransform();
        if (!myIsVisible || !myIsTimeBased || horizontal == null)
        {
            return;
        }
        RectangleF area = myScope.ClientArea;
        foreach (SerialPacket packet in myPackets)
        {
            float start = horizontal.ToPixel(packet.StartIndex);
            float end = horizontal.ToPixel(packet.EndIndex);
            if (end < area.Left || start > area.Right)
            {
                continue;
            }
            PointF[] ends = GetEndPoints(new PointF(System.Math.Max(start, area.Left), myPacketBox.Y), new PointF(System.Math.Min(end, area.Right), myPacketBox.Y));
            CalloutShape shape = BuildCallout(packet, ends[0], ends[1], new SizeF(ends[1].X - ends[0].X, myPacketBox.Height));
            Color colour = packet.Validity == SerialPacketValidity.Error ? Color.Red : myDecodedData.Channel.Colour;
            using (Brush brush = new SolidBrush(Color.FromArgb(80, colour)))
            using (Pen pen = new Pen(colour))
            {
                graphics.FillPolygon(brush, shape.PolygonVertices.ToArray());
                graphics.DrawPolygon(pen, shape.PolygonVertices.ToArray());
            }
        }
    }

    public void Close()
    {
        myDecodedData.PacketsUpdated -= OnPacketsUpdated;
    }

    private sealed class PlotArea
    {
        private readonly IGraphHost host;

        public PlotArea(IGraphHost host)
        {
            this.host = host;
        }

        public RectangleF ClientArea
        {
            get { return host.InnerArea; }
        }
    }
}
