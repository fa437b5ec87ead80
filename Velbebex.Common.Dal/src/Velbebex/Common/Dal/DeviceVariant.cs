namespace Velbebex.Common.Dal
{
    /// <summary>
    /// The unit models within the series.
    /// </summary>
    public enum DeviceVariant
    {
        None = -1,
        Demo,
        PS2104,
        PS2105,
        PS2203,
        PS2204,
        PS2205,
        PS2205_03,
        PS4224,
        PS5204,
        PS6402,
        VelbebexLog1012,
        DrDaq,
        PS4224MSO
    }
}
