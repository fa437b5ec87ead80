using System.Collections.Generic;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// A channel's probe and the probe range in use, with the probe choices offered.
/// </summary>
public class ProbeManager
{
    private ProbeSetting probe;
    private ProbeRangeInfo range;
    private bool connected;
    private ProbeSettingsChangedHandler changed;

    /// <summary>
    /// A copy with the same probe and range; handlers are carried over only when keepHandlers.
    /// </summary>
    public ProbeManager bmb(bool keepHandlers)
    {
        ProbeManager copy = new ProbeManager();
        copy.probe = probe;
        copy.range = range;
        copy.connected = connected;
        if (keepHandlers)
        {
            copy.changed = changed;
        }
        return copy;
    }

    public void a(ProbeSettingsChangedHandler handler)
    {
        changed += handler;
    }

    public void a(bool deviceConnected)
    {
        connected = deviceConnected;
    }

    public ProbeSetting a()
    {
        return probe;
    }

    public ProbeRangeInfo Range()
    {
        return range;
    }

    /// <summary>
    /// Returns true when the probe changed. The range is kept when the new probe offers it.
    /// </summary>
    public bool a(ProbeSetting newProbe)
    {
        if (ReferenceEquals(probe, newProbe))
        {
            return false;
        }
        probe = newProbe;
        if (range != null)
        {
            a(range.InputRange);
        }
        OnChanged();
        return true;
    }

    /// <summary>
    /// Selects the probe's range that uses the given input range.
    /// </summary>
    public bool a(ChannelConfig inputRange)
    {
        if (probe == null || inputRange == null)
        {
            return false;
        }
        return a(probe.RangeFor(inputRange));
    }

    public bool a(ProbeRangeInfo newRange)
    {
        if (Equals(range, newRange))
        {
            return false;
        }
        range = newRange;
        OnChanged();
        return true;
    }

    public ProbeSetting[] bmd()
    {
        return ProbeRegistry.Instance.BuiltInProbes.ToArray();
    }

    public ProbeSetting[] b()
    {
        return ProbeRegistry.Instance.LibraryProbes.ToArray();
    }

    public ProbeSetting[] c()
    {
        return ProbeRegistry.Instance.LoadedProbes.ToArray();
    }

    private void OnChanged()
    {
        ProbeSettingsChangedHandler handler = changed;
        if (handler != null)
        {
            handler(this);
        }
    }
}
