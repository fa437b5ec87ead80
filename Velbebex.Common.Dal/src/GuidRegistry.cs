/*
 * Maps Guid keys to DeviceModel objects in a Hashtable, with lookup by key and a reverse lookup
 * that scans every entry.
 */
using System;
using System.Collections;

public class GuidRegistry
{
    private readonly Hashtable nodes;

    public GuidRegistry()
    {
        nodes = new Hashtable();
    }

    internal void Register(Guid id, DeviceModel node)
    {
        nodes[id] = node;
    }

    public Guid FindId(DeviceModel node)
    {
        return FindNodeKey(node);
    }

    internal DeviceModel Find(Guid id)
    {
        return nodes[id] as DeviceModel;
    }

    /// <summary>
    /// Returns Guid.Empty when no value equals node; if several keys hold the same node, the last
    /// one enumerated wins.
    /// </summary>
    private Guid FindNodeKey(DeviceModel node)
    {
        Guid key = Guid.Empty;

        DeviceModel device;
        foreach (DictionaryEntry entry in nodes)
        {
            device = entry.Value as DeviceModel;
            if (device == node)
            {
                key = (Guid)entry.Key;
            }
        }

        return key;
    }
}
