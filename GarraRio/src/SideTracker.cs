/// <summary>
/// Keeps, for the two lines of a MarkerPair, whether each sample's value is set and what it is, and
/// after each Update reports which side changed.
/// </summary>
internal class SideTracker
{
    private bool _isActive;
    private bool[] _visible = new bool[2];
    private double[] _values = new double[2];
    private bool[] _changed = new bool[2];

    public SideTracker()
    {
        _visible[0] = _visible[1] = false;
        _values[0] = _values[1] = 0d;
    }

    public void Update(MarkerPair pair)
    {
        // Both sides are checked on every call, so each stored state stays current.
        _changed[0] = UpdateSide(pair.Line1(), 0);
        _changed[1] = UpdateSide(pair.Line2(), 1);
        _isActive = _changed[0] || _changed[1];
    }

    public int GetActiveSide()
    {
        // Side 0 wins when both changed; -1 means neither changed.
        int side = -1;
        if (_changed[0])
        {
            side = 0;
        }
        else if (_changed[1])
        {
            side = 1;
        }
        return side;
    }

    public bool IsActive()
    {
        return _isActive;
    }

    private bool UpdateSide(AxisSample sample, int side)
    {
        bool changed = false;
        // A change in visibility or in value each counts as a change.
        if (sample.IsFloatValueSet() != _visible[side])
        {
            _visible[side] = sample.IsFloatValueSet();
            changed = true;
        }
        if (sample.Data() != _values[side])
        {
            _values[side] = sample.Data();
            changed = true;
        }
        return changed;
    }
}
