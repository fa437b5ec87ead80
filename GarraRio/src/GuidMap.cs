/*
 * Hands out one random Guid per int key, creating it on first request and returning that same Guid
 * for every later request with the key.
 */
using System;
using System.Collections;

internal class GuidMap
{
    #region Fields

    static Hashtable guids = new Hashtable();
    #endregion

    #region Public Procedures and Functions
    public static Guid GetOrCreateGuid(int key)
    {
        if (!guids.ContainsKey(key))
        {
            guids.Add(key, Guid.NewGuid());
        }
        return (Guid)(guids[key]);
    }

    #endregion
}
