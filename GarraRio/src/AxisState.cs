internal partial class AxisState
{
    private AxisTransform transform;

    /// <summary>
    /// Both members are created fresh here; the GraphTransform is built with false, the same as in
    /// the copy constructor.
    /// </summary>
    public AxisState()
    {
        zoomState = new GraphTransform(false);
        transform = new AxisTransform();
    }

    /// <summary>
    /// New objects are built and copyFrom's values copied into them, so the two states share no
    /// transform instances.
    /// </summary>
    public AxisState(AxisState copyFrom)
    {
        zoomState = new GraphTransform(false);
        transform = new AxisTransform();
        copyFrom.zoomState.CopyTo(zoomState);
        copyFrom.transform.CopyTo(transform);
    }

    /// <summary>
    /// Writes into target's existing objects instead of replacing them.
    /// </summary>
    public void CopyTo(AxisState target)
    {
        zoomState.CopyTo(target.zoomState);
        transform.CopyTo(target.transform);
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
