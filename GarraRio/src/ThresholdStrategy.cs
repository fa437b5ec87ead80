internal partial class ThresholdStrategy
{
    private TriggerSettingsReader _settingsAdapter;
    /// <summary>
    /// A pixel offset, set by ThresholdLine.BeginDrag relative to the label position; the class
    /// returns it unchanged.
    /// </summary>
    private float _threshold;
    /// <summary>
    /// Set by ThresholdDragger.StartDrag and cleared by CompleteDrag, so it is true while a drag is
    /// in progress.
    /// </summary>
    private bool _locked;

    public ThresholdStrategy(ThresholdStrategy.ThresholdType type)
    {
        _type = type;
    }

    public void SetSettingsAdapter(TriggerSettingsReader settingsAdapter)
    {
        _settingsAdapter = settingsAdapter;
    }

    public float GetThreshold()
    {
        return _threshold;
    }

    public void SetThreshold(float threshold)
    {
        _threshold = threshold;
    }

    public void Lock()
    {
        _locked = true;
    }

    public void Unlock()
    {
        _locked = false;
    }

    public bool IsLocked
    {
        get { return _locked; }
    }
}
