/*
 * Value formats for a group, and whether a source is a channel or a group.
 */
namespace Velbebex.GarraRio.MixedOscilloscope
{
    internal enum MSOGroupFormat
    {
        Hex,
        Binary,
        Decimal,
        Signed
    }

    internal enum MSOSourceType
    {
        Channel,
        Group
    }
}
