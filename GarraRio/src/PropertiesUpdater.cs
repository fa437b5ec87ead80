/// <summary>
/// Holds the latest acquisition of the grid and tells the properties boxes of it.
/// </summary>
internal class PropertiesUpdater : IPropertiesUpdater
{
    private AcquisitionState state;

    public event ValueChangedHandler<AcquisitionState> Updated;

    public void a(AcquisitionState state)
    {
        this.state = state;
        lnm();
    }

    public void lnm()
    {
        if (Updated != null && state != null)
        {
            Updated(state);
        }
    }
}
