/*
 * Carries one DataCache as event data, set at construction and read back through GetDataCache.
 */
using System;

internal class DataCacheEventArgs : EventArgs
{
    private readonly DataCache dataCache;

    public DataCacheEventArgs(DataCache dataCache)
    {
        this.dataCache = dataCache;
    }

    public DataCache GetDataCache()
    {
        return this.dataCache;
    }
}
