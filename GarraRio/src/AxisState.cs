internal partial class AxisState
{
    private AxisTransform transform;

    public AxisState()
    {
        zoomState = new GraphTransform(false);
        transform = new AxisTransform();
    }

    public AxisState(AxisState copyFrom)
    {
        zoomState = new GraphTransform(false);
        transform = new AxisTransform();
        copyFrom.zoomState.CopyTo(zoomState);
        copyFrom.transform.CopyTo(transform);
    }

    /// <summary>
    /// Despite the parameter name, this copies from the argument into this instance.
    /// </summary>
    public void CopyTo(AxisState source)
    {
        source.zoomState.CopyTo(zoomState);
        source.transform.CopyTo(transform);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public GraphTransform ZoomState()
    {
        return zoomState;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public AxisTransform Transform()
    {
        return transform;
    }
}
