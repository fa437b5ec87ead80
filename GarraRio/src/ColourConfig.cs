/*
 * Gives one capture window its graph colours and line widths, read from the preference store's
 * colour and thickness tables. The constructor loads both tables and subscribes to the store's
 * colour change event, which reloads them. Dispose unsubscribes; until then the store's event
 * keeps the instance referenced and refreshing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Velbebex.GarraRio.Graphing;

/// <summary>
/// The graph colours and line widths of one capture window, taken from the trace colour
/// preferences and refreshed whenever they change.
/// </summary>
internal class ColourConfig : IDisposable
{
    private Dictionary<ColourPreference, List<Color>> colours;
    private Dictionary<LineThicknessPreference, int> thicknesses;

    public ColourConfig()
    {
        Refresh();
        PreferenceStore.Instance.ColourChangeRequest += Refresh;
    }

    private void Refresh()
    {
        colours = PreferenceStore.Instance.GetColourPreferences();
        thicknesses = PreferenceStore.Instance.GetLineThicknessPreferences();
    }

    /// <summary>
    /// Each colour is the first entry of its preference's list, so an empty list or a missing key
    /// throws when read.
    /// </summary>
    public Color Background { get { return colours[ColourPreference.Background][0]; } }

    public Color GridColour { get { return colours[ColourPreference.GridLine][0]; } }

    public Color AxisColour { get { return colours[ColourPreference.HorizontalAxis][0]; } }

    public Color TextColour { get { return colours[ColourPreference.HorizontalAxis][0]; } }

    public Color ThumbnailFillColour { get { return colours[ColourPreference.Trigger][0]; } }

    public Color ThumbnailStrokeColour { get { return colours[ColourPreference.LiveTrigger][0]; } }

    public float LineWidth { get { return thicknesses[LineThicknessPreference.Channel]; } }

    public float BorderWidth { get { return thicknesses[LineThicknessPreference.GridLine]; } }

    public void Dispose()
    {
        PreferenceStore.Instance.ColourChangeRequest -= Refresh;
    }
}
