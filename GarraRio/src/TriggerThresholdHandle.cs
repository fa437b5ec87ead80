/*
 * A draggable handle at a set display point that stores a trigger threshold value and a lock flag,
 * which ThresholdMarker reads. Drag start, move and end are passed on to optional callbacks, and
 * moves and ends only take effect between StartDrag and EndDrag.
 */
using System.Drawing;
using Velbebex.GarraRio.Drawing;

internal sealed partial class TriggerThresholdHandle : GraphicBase, IDraggable
{
    #region Properties

    /// <summary>
    /// Sets the location on the display that represents the threshold.
    /// </summary>
    public void SetAnchorPoint(System.Drawing.PointF value)
    {
        myDisplayLocation = value;
    }     

    #endregion

    #region Public methods

    /// <summary>
    /// Returns the location on the display that represents the threshold.
    /// </summary>
    protected override PointF DoGetScreenLocation()
    {
        return myDisplayLocation;
    }

    /// <summary>
    /// The visibility of this handle.
    /// </summary>
    protected override bool DoGetVisibility()
    {
        return myIsVisible;
    }

    public void SetThresholdValue(float value)
    {
        myThresholdValue = value;
    }

    public float GetThresholdValue()
    {
        return myThresholdValue;
    }

    public bool GetIsUnlocked()
    {
        return !myIsLocked;
    }

    public void SetIsLocked(bool value)
    {
        myIsLocked = value;
    }

    #endregion

    #region Overrides

    
    public void StartDrag(System.Drawing.Point point)
    {
        myIsDragging = true;

        if (myOnDragStart != null)
        {
            myOnDragStart(point);
        }

        Log.Write(System.Diagnostics.TraceLevel.Info, "TriggerThreshold drag start");
    }

    public void MoveBy(System.Drawing.SizeF offset)
    {
        // Moves are dropped unless a drag is in progress and a move callback is set.
        if (myIsDragging && myOnDragMove != null)
        {
            myOnDragMove(offset);
        }

    }

    
    public void EndDrag()
    {
        // The end callback runs only for a drag in progress and before the flag is cleared, so
        // repeated EndDrag calls invoke it once.
        if (myIsDragging)
        {
            if (myOnDragEnd != null)
            {
                myOnDragEnd();
            }
            myIsDragging = false;
        }
    }



    /// <summary>
    /// Both cursor queries return the same fixed id, whatever the location.
    /// </summary>
    public int GetDragCursor(System.Drawing.Point location)
    {
        return 5;
    }

    public int GetDraggingCursor()
    {
        return 5;
    }

    public bool CanDrag
    {
        get { return true; }
    }

    #endregion

    #region Misc

    public bool UsePointerTool
    {
        get { return true; }
    }
    #endregion


    public override void SelectAtPoint(System.Drawing.PointF point, ISelectionAccumulator selectionAccumulator)
    {
        // Only a point near the handle adds it to the selection.
        if (base.IsNearPoint(point))
        {
            selectionAccumulator.Collect(this);
        }
    }

    public override void SetClip(Clipper clipper)
    {
        clipper.SetClip();
    }

}
