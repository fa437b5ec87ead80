namespace Velbebex.Common.DalDefinitions
{
    /// <summary>
    /// Input coupling of a channel.
    /// </summary>
    public enum Coupling
    {
        Dc1MOhm,
        Low,
        DC,
        Threshold
    }
}
