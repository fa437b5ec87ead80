using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

/// <summary>
/// A packet list bound to the grid, filled and filtered in batches.
/// </summary>
internal interface IPacketBindingList
{
    bool RaiseListChanged { set; }

    void AddPackets(IBindingList newList);

    void ApplyTrigger(int triggeredIndex);

    void ApplyFilter(string propertyName, string[] values);

    void ApplyFilter(Dictionary<string, DictionaryEntry> filters);

    void ResetBindingMessage();
}
