/*
 * Abstract base for caching a device's sample-count range: subclasses compute the range, decide
 * whether a query is possible, and mark the cache valid for a device model or empty.
 */
using Velbebex.Common.DalDefinitions;

internal abstract class SampleRangeCache
{
    private ValueRange<int> numSamples;
    protected abstract ValueRange<int> DoGetNumSamplesRange(IDeviceModel model);

    protected abstract bool IsCacheValid(IDeviceModel deviceModel);
    protected abstract void SetValidStateToCurrent(IDeviceModel model);
    protected abstract void SetValidStateEmpty();
    protected abstract bool CanQuery(IDeviceModel model);

    /// <summary>
    /// Returns the stored range as is, without checking validity.
    /// </summary>
    private ValueRange<int> GetRepeatedUsed
    {
        get
        {
            return numSamples;
        }
    }
}
