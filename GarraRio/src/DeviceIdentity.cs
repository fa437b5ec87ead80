/*
 * Byte-packed sequential struct that marshals as a fixed 12-byte serial array followed by a fixed
 * 20-byte signature array.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct DeviceIdentity
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public byte[] Serial;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
	public byte[] Signature;
}
