/*
 * Draws a threshold marker as a head plus a vertical line between the marker position and the
 * handle's threshold value, with a different head and line layout when the handle is unlocked.
 * Reset stores both positions, and every size and offset here is derived from their distance.
 */
using System;
using System.Drawing;

internal partial class ThresholdMarker : ChartMarkerBase, IDisposable
{
    public System.Drawing.Rectangle Bounds
    {
        get
        {
            // An 11-pixel-wide box from x -5 to 5 around the marker, its top and height taken from
            // the offset helpers.
            var markerPoint = new System.Drawing.Point(-5, 
                                                    this.GetTopOffset());
            var markerSize = new System.Drawing.Size(11, 
                                                    this.GetBoundsHeight());
            var markerRectangle = new Rectangle(markerPoint, markerSize);
            return markerRectangle;
        }
    }

    public void Draw(System.Drawing.Point location)
    {
        if (myThresholdHandle.GetIsUnlocked())
        {
            DrawUnlocked(location);
            return;
        }

        DrawLocked(location);

    }

    private void DrawLocked(Point markerLocation)
    {
        // The locked line is 2 pixels shorter than the unlocked one: distance-7 against
        // distance-5.
        myLineSize.SetSize(new System.Drawing.Size(3, this.GetOffsetMagnitude() - 7));
        myLine.Draw(new System.Drawing.Point(markerLocation.X, 
                                markerLocation.Y + this.GetUpperLineOffset()));
        myLockedHead.Draw(new System.Drawing.Point(markerLocation.X, 
                            markerLocation.Y));
    }

    private void DrawUnlocked(Point markerLocation)
    {
        myLineSize.SetSize(new System.Drawing.Size(3, this.GetOffsetMagnitude() - 5));
        myUnlockedHead.Draw(new System.Drawing.Point(markerLocation.X, 
                        markerLocation.Y));
        myLine.Draw(new System.Drawing.Point(markerLocation.X, 
                                markerLocation.Y + this.GetLowerLineOffset()));
    }

    protected int GetOffsetMagnitude()
    {
        // Rounded distance between marker and threshold, e.g. 100 and 40.4 give 60.
        return ((int)System.Math.Round((double)Math.Abs(myMarkerPosition - myThresholdPosition)));
    }

    protected int GetTopOffset()
    {
        // When the threshold is not greater than the marker position, the box starts at 4 minus
        // the distance: marker 100 and threshold 40 give top -56 and height 60.
        if (myThresholdPosition <= myMarkerPosition)
        {
            return 4 - this.GetOffsetMagnitude();
        }

        // Otherwise an unlocked handle moves the top up 2 pixels, matched by 2 extra pixels of
        // height in GetBoundsHeight.
        if (myThresholdHandle.GetIsUnlocked())
        {
            return -2;
        }
        return 0;
    }

    protected int GetBoundsHeight()
    {
        if (myThresholdPosition <= myMarkerPosition)
        {
            return this.GetOffsetMagnitude();
        }

        if (myThresholdHandle.GetIsUnlocked())
        {
            return this.GetOffsetMagnitude() + 2;
        }
        return this.GetOffsetMagnitude();
    }

    protected int GetUpperLineOffset()
    {
        if (myThresholdPosition <= myMarkerPosition)
        {
            return this.GetTopOffset();
        }
        return 5;
    }

    protected int GetLowerLineOffset()
    {
        if (myThresholdPosition <= myMarkerPosition)
        {
            return this.GetTopOffset();
        }
        return 2;
    }

    public void Reset(Point location)
    {
        myThresholdPosition = myThresholdHandle.GetThresholdValue();
        myMarkerPosition = location.Y;
    }
}
