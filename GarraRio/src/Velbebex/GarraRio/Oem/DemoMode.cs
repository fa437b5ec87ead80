/*
 * Three levels: no demo, demo allowed, or demo only.
 */
namespace Velbebex.GarraRio.Oem
{
    internal enum DemoMode
    {
        None,
        Allowed,
        Only
    }
}
