/*
 * Byte-packed struct with a single 16-bit Flags field for native layout.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct PacketHeader
{
	public ushort Flags;
}
