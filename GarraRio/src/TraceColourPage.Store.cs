/*
 * Constructs the trace colour page over its view and the shared PreferenceStore instance, for a
 * unit with the given numbers of channels and digital groups. It fills in the fixed choices: ten
 * colours, line widths 1 to 5, and lookups built over ColourPreference and
 * LineThicknessPreference. The custom and default labels are read from AppConfig, and the colour
 * selection map starts empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Velbebex.GarraRio.Graphing;

internal partial class TraceColourPage
{
    private readonly int _channels;
    private readonly PersistenceImages _images = new PersistenceImages();

    /// <summary>
    /// The page over the shared colour store, for a unit of the given channels and digital groups.
    /// </summary>
    public TraceColourPage(ColourPageView view, int channels, int digitalGroups)
    {
        _view = view;
        _defaults = PreferenceStore.Instance;
        _channels = channels;
        // The channel count is stored in both _channels and _channelCount.
        _channelCount = channels;
        _digitalGroupCount = digitalGroups;
        _colourRepertoire = new List<Color> { Color.Black, Color.White, Color.Gray, Color.Red, Color.Orange, Color.Yellow, Color.Green, Color.Blue, Color.Purple, Color.Brown };
        _lineSizeOptions = new List<int> { 1, 2, 3, 4, 5 };
        _colourNamesLookup = ChannelSettings.Create(typeof(ColourPreference));
        _lineNameLookup = ChannelSettings.Create(typeof(LineThicknessPreference));
        _colourSelectionPreferences = new Dictionary<string, ColourKey>();
        _CUSTOM = AppConfig.GetString("CustomColours.Custom");
        _DEFAULT = AppConfig.GetString("CustomColours.Default");
    }
}
