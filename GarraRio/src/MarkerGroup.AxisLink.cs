/// <summary>
/// MarkerGroup's links to the markers of a paired graph, and the release of its listeners.
/// </summary>
internal partial class MarkerGroup
{
    private AxisLink axisLink;

    public AxisLink GetAxisLink()
    {
        if (axisLink == null)
        {
            axisLink = new AxisLink(this);
        }
        return axisLink;
    }

    /// <summary>
    /// AttachWatcher's counterpart: the watcher leaves the canvas.
    /// </summary>
    public void DetachListeners()
    {
        if (!watcherAttached)
        {
            return;
        }
        Canvas().RemoveEditor(watcher);
        watcherAttached = false;
    }

    /// <summary>
    /// Carries the changes of its group's markers to the groups bound to it.
    /// </summary>
    internal class AxisLink
    {
        private readonly MarkerGroup owner;

        public AxisLink(MarkerGroup owner)
        {
            this.owner = owner;
        }

        public void AddBinding(bool enabled, AxisLink other)
        {
            if (enabled)
            {
                owner.AddChangedHandler(delegate { other.owner.RefreshMarkers(); });
            }
        }
    }
}
