/*
 * Trigger setting enums: advanced trigger kinds, how a pulse-width condition is qualified, and a
 * logic operation for combining inputs.
 */
namespace Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters
{
    internal enum AdvancedTriggerType
    {
        /// <summary>
        /// NonAdvancedEdge is 0, so a default-initialised value holds it.
        /// </summary>
        NonAdvancedEdge,
        Edge,
        Window,
        PulseWidth,
        Interval,
        WindowPulseWidth,
        LevelDropout,
        WindowDropout,
        Digital,
        Logic,
        Runt
    }

    internal enum PulseWidthQualifyStyle
    {
        PulseWidth,
        WindowDwell,
        Interval,
        Runt
    }

    internal enum SimpleLogicOperation
    {
        And,
        Nand,
        Or,
        Nor,
        Xor,
        Xnor
    }
}
