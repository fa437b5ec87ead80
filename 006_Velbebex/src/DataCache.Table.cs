/// <summary>
/// The packet table of the cache, shown as a tab of the lower section.
/// </summary>
internal partial class DataCache
{
    private PacketTableModel table;

    public PacketTableModel ScopeView()
    {
        if (table == null && decoder != null)
            table = new PacketTableModel(this);
        return table;
    }
}
