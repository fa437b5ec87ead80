/*
 * Draws and handles one decoded serial-data annotation on a scope view. It is a box across the
 * client area whose vertical position is kept on the shared DataCache as Ypos. DoGetScreenLocation
 * lays out that box on each call. It stacks the box below other cursor-following annotations or
 * maps Ypos through the vertical axis, then clamps it into the client area. SelectAtPoint stores
 * the last cursor, which the tooltip and Location read, and clicks and tooltips map the cursor X
 * to a time to find a packet. Dragging writes the clamped vertical position back to Ypos.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Velbebex.GarraRio.SerialDecoding;
using Velbebex.GarraRio.Drawing;
using System.Windows.Forms;

internal partial class SerialPacketAnnotation : GraphicBase, IToolTipLocatable, IDraggable, ILimitListener
{
    #region Properties

    public DataCache GetSeries()
    {
        return myDecodedData;
    }

    public void SetSeries(DataCache value)
    {
        myDecodedData = value;
    }

    #endregion

    #region Public interface

    public override bool NeedsComplete
    {
        get { return true; }
    }

    /// <summary>
    /// In this code myIsVisible is only set by DoGetScreenLocation, so the result reflects the last
    /// layout: true only when the data follows the cursor.
    /// </summary>
    protected override bool DoGetVisibility()
    {
        return myIsVisible;
    }

    /// <summary>
    /// Returns the tooltip of the packet under the last cursor stored by SelectAtPoint, or null
    /// when there is no horizontal transform, the cursor is not near, or no packet covers that
    /// time.
    /// </summary>
    public string GetToolTip()
    {
        var horizontalTransform = myTransformProvider.GetHorizontalTransform();

        // The tooltip only comes from a packet under the cursor.
        if (horizontalTransform != null && base.IsNearPoint(myOwnersCursor))
        {
            var time = horizontalTransform.ToAxisValue(myOwnersCursor.X);
            var packet = myDecodedData.FindPacketAt(time);

            if (packet != null)
            {
                return packet.GetTooltipContent();
            }
        }

        return null;
    }


    #endregion

    #region Overrides

    public ILocationProvider Location
    {
        get
        {
            return new SpecifiedPoint(new System.Drawing.Point((int)myOwnersCursor.X, 
                                                    (int)myOwnersCursor.Y), 
                                                    LocationSpec.Both);
        }
    }

    public override void SelectAtPoint(System.Drawing.PointF point, 
                                        ISelectionAccumulator selectionAccumulator)
    {
        // The cursor is stored before the nearness test, so GetToolTip and Location see every
        // point passed in, even ones that miss this annotation.
        myOwnersCursor = point;
        if (! base.IsNearPoint(point))
        {
            return;
        }

        selectionAccumulator.Collect(this);
    }

    public void HandleMouseClick(MouseEventDetails cursorEvent)
    {
        // Only a left click that SelectableAtPoint accepts selects a packet; the packet found at
        // the click time, which may be null, is passed straight to SelectPacket.
        if (cursorEvent.Button == MouseButtons.Left && SelectableAtPoint(cursorEvent.Location))
        {
            var horizontalTransform = myTransformProvider.GetHorizontalTransform();

            if (horizontalTransform != null)
            {
                var time = horizontalTransform.ToAxisValue((float)cursorEvent.Location.X);

                var packet = myDecodedData.FindPacketAt(time);

                myDecodedData.SelectPacket(packet);
            }
        }
    }

    public override void SetClip(Clipper clipper)
    {
        clipper.SetClip();
    }

    #endregion

    /// <summary>
    /// Result of BuildCallout: the outline vertices of a packet callout and a number telling which
    /// of its three layouts was used.
    /// </summary>
    private class CalloutShape
    {
        public int Orientation { get; set; }

        public System.Collections.Generic.List<PointF> PolygonVertices { get; set; }

        public CalloutShape() { PolygonVertices = new System.Collections.Generic.List<PointF>(); }
    }


    /// <summary>
    /// Lays out the packet box on each call: full client width, a height taken from the client
    /// area, and a Y taken from stacking, from the vertical axis or from the stored Ypos. Returns
    /// the client area's top-left corner, or an empty point when data, axis unit or scope is
    /// missing.
    /// </summary>
    protected override PointF DoGetScreenLocation()
    {
        if (myDecodedData == null || myVerticalAxisUnit == null || myScope == null)
        {
            return new PointF();
        }

        // The box is 4% of the client height with a floor of 5 pixels: a 400-pixel area gives 16,
        // a 100-pixel area gives 4, raised to 5.
        myHeightAboveCursor = myScope.ClientArea.Height * 0.04f;
        if (myHeightAboveCursor < 5)
        {
            myHeightAboveCursor = 5;
        }

        myPacketBox.X = (int)myScope.ClientArea.Left;
        myPacketBox.Y = (int)myScope.ClientArea.Top;
        myPacketBox.Width = (int)myScope.ClientArea.Width;
        myPacketBox.Height = (int)myHeightAboveCursor;

        // Visibility is reset on every layout, so the box shows only while the data follows the
        // cursor.
        myIsVisible = false;
        if (myDecodedData.FollowCursor)
        {
            myIsVisible = true;

            float yCoord = (int)myScope.ClientArea.Top;
            if (myDecodedData.Source != null && myDecodedData.Source.DataSource is DataSourceModel)
            {
                //Stack the box below any other boxes that already occupy the position
                if (myDecodedData.Source.RepositionRequired)
                {
                    // Each step moves the candidate Y down by the box height plus the client top:
                    // with top 10 and height 16, index 1 gives 16+10+10 = 36 and index 2 gives
                    // 32+20+10 = 62. The loop stops at the first Y no other annotation occupies.
                    int stackIndex = 0;
                    while (IsPositionOccupied(new PointF(myScope.ClientArea.Left, yCoord)))
                    {
                        stackIndex++;
                        yCoord = myHeightAboveCursor * stackIndex + myScope.ClientArea.Top * stackIndex + myScope.ClientArea.Top;
                    }
                    // Clearing the flag makes later layouts reuse the stored Ypos instead of
                    // stacking again.
                    myDecodedData.Source.RepositionRequired = false;
                }
                else
                {
                    yCoord = myDecodedData.Ypos;
                }
            }
            else
            {
                //If we are using a vertical axis item, track the cursor along it
                if (myDecodedData.Source.RepositionRequired)
                {
                    var verticalTransform = myTransformProvider.GetPointTransformFor(myVerticalAxisUnit);
                    if (verticalTransform != null)
                    {
                        var axisValue = myDecodedData.Ypos;
                        // Maps the stored Ypos from axis units to a rounded pixel Y; a negative
                        // pixel falls back to half the client area's height.
                        yCoord = (float)Math.Round(verticalTransform.ToPixel((double)axisValue));
                        if (yCoord < 0)
                        {
                            var clientArea = myScope.ClientArea;
                            yCoord = clientArea.Height / 2;
                        }
                    }
                    myDecodedData.Source.RepositionRequired = false;
                }
                else
                {
                    //else just track the cursor normally
                    yCoord = myDecodedData.Ypos;
                }
            }

            // Clamps the box inside the client area: with bottom 500 and box height 16, any Y at
            // or below 500 puts the box at 500-16-1 = 483, and a Y above the top snaps to the top.
            if (yCoord >= myScope.ClientArea.Bottom)
            {
                myPacketBox.Y = (int)myScope.ClientArea.Bottom - (int)myHeightAboveCursor - 1;
            }
            else if (yCoord < myScope.ClientArea.Top)
            {
                myPacketBox.Y = (int)myScope.ClientArea.Top;
            }
            else
            {
                myPacketBox.Y = (int)yCoord;
            }

            // The clamped pixel Y is written back as Ypos, so later layouts without a reposition
            // request start from it.
            myDecodedData.Ypos = myPacketBox.Y;
        }

        return new PointF(myScope.ClientArea.Left, myScope.ClientArea.Top);
    }

    public void RequestRedraw()
    {
        if (Owner != null)
        {
            Owner.RequestDisplayUpdate();
        }
    }

    #region Dragging

    /// <summary>
    /// Records the press point as the origin that MoveBy passes to BoundsLimiter with each offset.
    /// </summary>
    public void StartDrag(System.Drawing.Point point)
    {
        myIsDragging = true;
        myDragStartPosition = new PositionedSize();
        myDragStartPosition.SetOrigin(point);
    }


    public void MoveBy(System.Drawing.SizeF offset)
    {
        if (myIsDragging)
        {
            if (myVerticalAxisUnit != null && myDecodedData != null)
            {
                // The drag offset is clamped through BoundsLimiter, and this object is passed in
                // as the ILimitListener; only the vertical result is kept as Ypos.
                myDragStartPosition.SetSize(BoundsLimiter.ClampToLimits(myDragStartPosition.Origin, offset, this));
                // The top of the clamped bounds becomes the stored Ypos that DoGetScreenLocation
                // uses when no reposition is pending.
                myDecodedData.Ypos = myDragStartPosition.Bounds.Y;
                Owner.RequestDisplayUpdate();
            }
        }
    }

    public void EndDrag()
    {
        // Clearing the state makes later MoveBy calls do nothing until StartDrag is called again.
        if (myIsDragging)
        {
            myIsDragging = false;
            myDragStartPosition = null;
        }
    }

    /// <summary>
    /// Returns the cursor ID to display when the mouse rolls over one of this handler's items.
    /// </summary>
    /// <param name="location">The location of the mouse.</param>
    /// <returns></returns>
    public int GetDragCursor(System.Drawing.Point location)
    {
        return 8;
    }

    /// <summary>
    /// Returns the cursor ID to display when this object is being dragged around the screen.
    /// </summary>
    /// <returns></returns>
    public int GetDraggingCursor()
    {
        return GetDragCursor(Point.Empty);
    }

    public bool CanDrag
    {
        get { return true; }
    }

    #endregion

    #region Unimplemented methods

    public bool UsePointerTool
    {
        get { return true; }
    }

    public void OverXLimit(float overValue)
    {
    }

    public void OverYLimit(float overValue)
    {
    }

    /// <summary>
    /// X limits span the client area's left to right edge, and Y limits span its top to bottom
    /// edge.
    /// </summary>
    public IIndexBuffer<float> XLimits { get { return new ValueLimits<float>(myScope.ClientArea.Left, myScope.ClientArea.Right); } }

    public IIndexBuffer<float> YLimits { get { return new ValueLimits<float>(myScope.ClientArea.Top, myScope.ClientArea.Bottom); } }

    #endregion

    /// <summary>
    /// Builds the callout outline for a packet spanning startPoint to endPoint. A packet within 1
    /// pixel of the left edge gets orientation 3, flat on the left edge and pointed on the right.
    /// One within 3 pixels of the right edge gets orientation 2, flat on the right edge and pointed
    /// on the left. Any other packet gets orientation 1, pointed at both ends.
    /// </summary>
    private CalloutShape BuildCallout(SerialPacket packet, 
                                    PointF startPoint, PointF endPoint, SizeF packetSize)
    {
        CalloutShape shape = new CalloutShape();
        var vertices = new System.Collections.Generic.List<PointF>();

        float bodyX = startPoint.X;

        // Gaps are whole pixels between the packet ends and the client edges, e.g. a start X of
        // 10.6 with left edge 10 gives Floor(0.6) = 0.
        float leftGap = (float)(Math.Floor(Math.Abs(startPoint.X - myScope.ClientArea.Left)));
        float rightGap = (float)(Math.Floor(Math.Abs(endPoint.X - myScope.ClientArea.Right)));

        if (leftGap <= 1)
        {
            vertices.Add(new PointF(myScope.ClientArea.Left, startPoint.Y));

            // Each shoulder sits 10% of the packet width in from the end it faces, but never more
            // than 25 pixels: width 100 gives end-10, while width 400 would give end-40 and is
            // capped to end-25.
            bodyX = endPoint.X - (packetSize.Width * 0.1f);
            if (Math.Abs(bodyX - endPoint.X) > 25f)
            {
                bodyX = endPoint.X - 25f;
            }
            vertices.Add(new PointF(bodyX, startPoint.Y)); 


            // The tip lies at mid-height of the packet box, measured from myPacketBox.Y rather
            // than startPoint.Y.
            vertices.Add(new PointF(startPoint.X + packetSize.Width, myPacketBox.Y + packetSize.Height / 2));

            bodyX = endPoint.X - (packetSize.Width * 0.1f);
            if (Math.Abs(bodyX - endPoint.X) > 25f)
            {
                bodyX = endPoint.X - 25f;
            }
            vertices.Add(new PointF(bodyX, startPoint.Y + packetSize.Height));


            vertices.Add(new PointF(myScope.ClientArea.Left, startPoint.Y + packetSize.Height));

            shape.Orientation = 3;
        }
        else if (rightGap <= 3)
        {
            vertices.Add(new PointF(myScope.ClientArea.Right, endPoint.Y));

            bodyX = startPoint.X + (packetSize.Width * 0.1f);
            if (Math.Abs(bodyX - startPoint.X) > 25f)
            {
                bodyX = startPoint.X + 25f;
            }
            vertices.Add(new PointF(bodyX, startPoint.Y));


            vertices.Add(new PointF(startPoint.X, myPacketBox.Y + packetSize.Height / 2));

            bodyX = startPoint.X + (packetSize.Width * 0.1f);
            if (Math.Abs(bodyX - startPoint.X) > 25f)
            {
                bodyX = startPoint.X + 25f;
            }
            vertices.Add(new PointF(bodyX, startPoint.Y + packetSize.Height));


            vertices.Add(new PointF(myScope.ClientArea.Right, endPoint.Y + packetSize.Height));
            shape.Orientation = 2;
        }
        else
        {
            vertices.Add(new PointF(startPoint.X, myPacketBox.Y + packetSize.Height / 2));

            bodyX = startPoint.X + (packetSize.Width * 0.1f);
            if (Math.Abs(bodyX - startPoint.X) > 25f)
            {
                bodyX = startPoint.X + 25f;
            }
            vertices.Add(new PointF(bodyX, startPoint.Y));


            bodyX = endPoint.X - (packetSize.Width * 0.1f);
            if (Math.Abs(bodyX - endPoint.X) > 25f)
            {
                bodyX = endPoint.X - 25f;
            }
            vertices.Add(new PointF(bodyX, startPoint.Y));

            vertices.Add(new PointF(startPoint.X + packetSize.Width, myPacketBox.Y + packetSize.Height / 2));

            bodyX = endPoint.X - (packetSize.Width * 0.1f);
            if (Math.Abs(bodyX - endPoint.X) > 25f)
            {
                bodyX = endPoint.X - 25f;
            }
            vertices.Add(new PointF(bodyX, startPoint.Y + packetSize.Height));

            bodyX = startPoint.X + (packetSize.Width * 0.1f);
            if (Math.Abs(bodyX - startPoint.X) > 25f)
            {
                bodyX = startPoint.X + 25f;
            }
            vertices.Add(new PointF(bodyX, startPoint.Y + packetSize.Height));


            vertices.Add(new PointF(startPoint.X, myPacketBox.Y + packetSize.Height / 2));
            shape.Orientation = 1;
        }
        shape.PolygonVertices = vertices;

        return shape;
    }

    private PointF[] GetEndPoints(PointF startPoint, PointF endPoint)
    {
        var points = new PointF[2];
        points[0] = PointF.Empty;
        points[1] = PointF.Empty;

        if (startPoint != PointF.Empty)
        {
            points[0] = startPoint;
        }
        if (endPoint != PointF.Empty)
        {
            points[1] = endPoint;
        }
        return points;
    }

    /// <summary>
    /// True when another annotation on the parent surface occupies the point, if that annotation
    /// follows the cursor and its source is a DataSourceModel; false when there is no surface or no
    /// such annotation.
    /// </summary>
    private bool IsPositionOccupied(PointF point)
    {
        if (myParentView.GetSurface() != null)
        {
            var items = myParentView.GetSurface().GetTypes(typeof(SerialPacketAnnotation));

            if (items != null && items.Count > 0)
            {
                foreach (IGraphicSelectable item in items)
                {
                    var other = item as SerialPacketAnnotation;

                    if (other != null && other != this && other.GetSeries() != null && other.GetSeries().Source != null
                        && other.GetSeries().Source.DataSource != null && other.GetSeries().Source.DataSource is DataSourceModel
                        && other.GetSeries().FollowCursor && other.OccupiesPoint(point))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    private void OnDataUpdated(DataCache data)
    {
        // Only updates for the same source as this annotation's data trigger a redraw.
        if (myDecodedData.Source.Matches(data.Source))
        {
            RequestRedraw();
        }
    }

    private void OnPacketsUpdated(DataCache data, 
                            System.Collections.Generic.List<SerialPacket> packets)
    {
        if (myDecodedData.Source.Matches(data.Source))
        {
            // The packet list is copied, so later changes to the caller's list do not reach this
            // annotation.
            myPackets = new System.Collections.Generic.List<SerialPacket>(packets);
            RequestRedraw();
        }
    }
}
