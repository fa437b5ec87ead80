internal partial class SincFilterSettings
{
    public event ChangeHandler Changed;

    /// <summary>
    /// Private, so instances are created only inside the class.
    /// </summary>
    private SincFilterSettings()
    {
        // Both settings call RaiseChanged from their callbacks. The defaults are 1000 here and
        // true below.
        minimumSampleSize = new StoredSetting<int>("minimumsamplesize", "sincfilter", 1000, delegate { RaiseChanged(); });
        sincFilterActive = new StoredSetting<bool>("active", "sincfilter", true, delegate { RaiseChanged(); });
    }
}
