using System.Collections.Generic;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// The packet table of the cache, shown as a tab of the lower section, and the table's settings kept
/// with the channel.
/// </summary>
internal partial class DataCache
{
    private PacketTableModel table;
    private bool filterRowEnabled;

    public PacketTableModel ScopeView()
    {
        if (table == null && decoder != null)
            table = new PacketTableModel(this);
        return table;
    }

    public PacketDecoderBase GetProtocol()
    {
        return decoder;
    }

    public bool IsFilterRowEnabled()
    {
        return filterRowEnabled;
    }

    public void SetFilterRowEnabled(bool value)
    {
        filterRowEnabled = value;
    }

    /// <summary>The table's font size: the default size times the scale.</summary>
    public float GetFontSize()
    {
        return 8.25f * scale;
    }

    public List<float> GetScaleOptions()
    {
        return new List<float> { 0.75f, 1f, 1.25f, 1.5f, 2f };
    }

    /// <summary>The protocols the channel can be decoded as.</summary>
    public List<string> GetMapNames()
    {
        return DecoderFactory.GetProtocolNames();
    }

    public string GetSelectedMapName()
    {
        return settings == null ? null : settings.Protocol;
    }

    /// <summary>Filters the table again with the frame types its presenter now selects.</summary>
    public void ResetFrameTypeSelection()
    {
        if (table != null)
            table.ApplyFrameFilter(null);
    }

    /// <summary>Every column back to its default visibility.</summary>
    public void ResetColumnSelection()
    {
        if (table == null)
            return;
        foreach (GridColumn column in new List<GridColumn>(decoder.ColumnProperties.Values))
            if (column.IsVisible != column.DefaultVisible)
                table.SetColumnVisibility(column.GetHeaderText(), column.DefaultVisible);
    }
}
