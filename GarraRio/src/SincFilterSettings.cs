internal partial class SincFilterSettings
{
    /// <summary>
    /// The shared instance that SincFilterPage reads, saves and resets.
    /// </summary>
    public static readonly SincFilterSettings Instance = new SincFilterSettings();

    private readonly StoredSetting<int> minimumSampleSize;

    private readonly StoredSetting<bool> sincFilterActive;

    public int GetMinimumSampleSize()
    {
        return minimumSampleSize.Value;
    }

    public bool GetSincFilterActive()
    {
        return sincFilterActive.Value;
    }

    public void ResetDefaults()
    {
        sincFilterActive.Reset();
        minimumSampleSize.Reset();
    }

    /// <summary>
    /// Both values are written on every call, even if only one was edited on the page.
    /// </summary>
    public void SaveSettings(int sizeSetting, bool activeSetting)
    {
        minimumSampleSize.Value = sizeSetting;
        sincFilterActive.Value = activeSetting;
    }

    /// <summary>
    /// Checks for subscribers first, because raising an event with none attached would throw.
    /// </summary>
    private void RaiseChanged()
    {
        if (Changed != null)
        {
            Changed();
        }
    }
}
