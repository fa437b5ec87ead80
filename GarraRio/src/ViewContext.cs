/*
 * Event arguments carrying a capture window's device adapters, acquisition context, viewport grid
 * and an untyped extra context object. A shared instance with all four values null stands for no
 * context, and GetEmpty returns it.
 */
using System;

internal class ViewContext : EventArgs
{
    /// <summary>
    /// Built once in the static constructor and shared by every caller of GetEmpty.
    /// </summary>
    private static readonly ViewContext empty;
    private readonly CaptureWindow2 deviceModelAdapters;
    private readonly AcquisitionContext circularBuffer;
    private readonly IViewportGrid viewportGrid;
    private readonly object context;

    static ViewContext()
    {
        ViewContext.empty = new ViewContext((CaptureWindow2) null, (AcquisitionContext) null, (IViewportGrid) null, (object) null);
    }

    public ViewContext(CaptureWindow2 deviceModelAdapters, AcquisitionContext circularBuffer, IViewportGrid viewportGrid, object context)
    {
        this.deviceModelAdapters = deviceModelAdapters;
        this.circularBuffer = circularBuffer;
        this.viewportGrid = viewportGrid;
        this.context = context;
    }

    public static ViewContext GetEmpty()
    {
        return ViewContext.empty;
    }

    /// <summary>
    /// Tests that all four fields are null instead of comparing with the shared instance, so any
    /// instance built from four nulls also counts as empty.
    /// </summary>
    public bool IsEmpty()
    {
        if (this.deviceModelAdapters == null && this.circularBuffer == null && this.viewportGrid == null)
            return this.context == null;
        else
            return false;
    }

    public CaptureWindow2 GetDeviceModelAdapters()
    {
        return this.deviceModelAdapters;
    }

    public AcquisitionContext GetCircularBuffer()
    {
        return this.circularBuffer;
    }

    public IViewportGrid GetViewportGrid()
    {
        return this.viewportGrid;
    }

    public object GetContext()
    {
        return this.context;
    }
}
