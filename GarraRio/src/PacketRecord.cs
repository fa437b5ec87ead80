using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// One row of the packet table: the text of a decoded packet's fields, looked up by column header
/// or by data property name.
/// </summary>
internal abstract class PacketRecord
{
    public abstract SerialPacket GetPacketInfo();

    public abstract string GetPropertyContentBasedOnColumnHeader(string columnHeaderText);

    public abstract string GetPropertyContentBasedOnDataProperty(string dataPropertyName);

    public abstract bool ContainsDataProperty(string dataPropertyName);

    public abstract bool ContainsColumnHeader(string columnHeaderName);

    public abstract int GetProtocolRelatedColumnCount();

    /// <summary>
    /// Reads the field again from the packet it came from, so a changed display format shows.
    /// </summary>
    public void Update(string dataPropertyName)
    {
        SerialPacket packet = GetPacketInfo();
        if (packet != null)
            packet.CopyField(this, dataPropertyName);
    }
}
