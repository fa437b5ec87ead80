/*
 * Keeps the owning device model and two flags, state-direction awareness and bound. Binding and
 * unbinding only flip the bound flag.
 */
using Velbebex.Common.Dal;

internal partial class StateDirectionAdapter
{
    private readonly IDeviceModel owner;

    public StateDirectionAdapter(IDeviceModel owner, bool stateDirectionAware)
    {
        this.owner = owner;
        this.isStateDirectionAware = stateDirectionAware;
    }

    /// <summary>
    /// Private. It only resets the awareness flag.
    /// </summary>
    private void ConfigureDirections(bool stateDirectionAware)
    {
        isStateDirectionAware = stateDirectionAware;
    }

    public void BindToSources()
    {
        isBound = true;
    }

    public void UnbindFromSources()
    {
        isBound = false;
    }
}
