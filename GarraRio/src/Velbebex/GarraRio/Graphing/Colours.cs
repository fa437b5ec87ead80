/*
 * Preference keys for graph colours and line thicknesses.
 */
namespace Velbebex.GarraRio.Graphing
{
    public enum ColourPreference
    {
        Channel = 0,
        DigitalChannels = 1,
        DigitalGroups = 2,
        Mask = 3,
        MaskFail = 4,
        GridLine = 5,
        Background = 6,
        LiveTrigger = 7,
        Trigger = 8,
        HorizontalAxis = 9,
        Markers = 10,
        DigitalAxis = 11,
        /// <summary>
        /// The persistence entries are 4096 to 4098, leaving a gap after DigitalAxis at 11.
        /// </summary>
        PersistenceHot = 4096,
        PersistenceTepid = 4097,
        PersistenceCool = 4098
    }

    internal enum LineThicknessPreference
    {
        Channel,
        GridLine,
        Markers
    }
}
