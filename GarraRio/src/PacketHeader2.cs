using System.Runtime.InteropServices;

/// <summary>
/// Packed header preceding a decoded packet
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct PacketHeader2
{
    public int Sequence;
    public ushort Status;
    public ushort Crc;
}
