/*
 * At construction, registers a list of default colours for each colour preference and one default
 * for each of three line thicknesses. Each entry is paired with a current value read from
 * SettingsStore's "TraceColours" category under a name built from the preference and its index.
 * The options dictionaries hold the names and defaults, and colours and lineThicknesses hold the
 * current values. The setters skip unchanged values, write the new value to SettingsStore, and
 * then ask for a redraw; persistence colours also trigger a reprocess first.
 */
using System.Collections.Generic;
using System.Drawing;

using Velbebex.GarraRio.Graphing;

internal partial class PreferenceStore
{
	private const string Category = "TraceColours";

	/// <summary>
	/// Sets the length of every Repeat array and the cycle length of the digital colours.
	/// </summary>
	private const int ChannelCount = 8;

	private PreferenceStore()
	{
		colourOptions = new Dictionary<ColourPreference, List<PreferenceOption<Color>>>();
		lineThicknessOptions = new Dictionary<LineThicknessPreference, PreferenceOption<int>>();
		colours = new Dictionary<ColourPreference, List<Color>>();
		lineThicknesses = new Dictionary<LineThicknessPreference, int>();

		Color[] channels = { Color.Blue, Color.Red, Color.Green, Color.Goldenrod, Color.Purple, Color.Gray, Color.DeepSkyBlue, Color.DeepPink };
		AddColours(ColourPreference.Channel, channels);
		Color[] digital = new Color[16];
		for (int i = 0; i < digital.Length; i++)
		{
			// The sixteen digital colours cycle through the eight channel colours; index 9 gets
			// channels[1], Red.
			digital[i] = channels[i % ChannelCount];
		}
		AddColours(ColourPreference.DigitalChannels, digital);
		AddColours(ColourPreference.DigitalGroups, Color.DarkOrange, Color.Teal);
		// Alpha 96 makes the mask colour partly transparent. It is repeated for all eight
		// channels.
		AddColours(ColourPreference.Mask, Repeat(Color.FromArgb(96, Color.Gray)));
		AddColours(ColourPreference.MaskFail, Repeat(Color.FromArgb(96, Color.Red)));
		AddColours(ColourPreference.GridLine, Color.LightGray);
		AddColours(ColourPreference.Background, Color.White);
		AddColours(ColourPreference.LiveTrigger, Color.Orange);
		AddColours(ColourPreference.Trigger, Color.Yellow);
		AddColours(ColourPreference.HorizontalAxis, Color.Black);
		AddColours(ColourPreference.Markers, Color.Black);
		AddColours(ColourPreference.DigitalAxis, Color.DimGray);
		AddColours(ColourPreference.PersistenceHot, Repeat(Color.Red));
		AddColours(ColourPreference.PersistenceTepid, Repeat(Color.Yellow));
		AddColours(ColourPreference.PersistenceCool, Repeat(Color.Blue));

		foreach (LineThicknessPreference preference in new[] { LineThicknessPreference.Channel, LineThicknessPreference.GridLine, LineThicknessPreference.Markers })
		{
			// The name is the enum name plus "Thickness", for example "GridLineThickness", with a
			// default of 1.
			PreferenceOption<int> option = new PreferenceOption<int>(preference + "Thickness", 1);
			lineThicknessOptions[preference] = option;
			// Only these three preferences get entries, so GetDefault or SetThickness with any
			// other preference finds no key.
			lineThicknesses[preference] = SettingsStore.GetInstance().GetInt(Category, option.XmlName, option.DefaultValue);
		}
	}

	private static Color[] Repeat(Color colour)
	{
		Color[] result = new Color[ChannelCount];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = colour;
		}
		return result;
	}

	private void AddColours(ColourPreference preference, params Color[] defaults)
	{
		List<PreferenceOption<Color>> options = new List<PreferenceOption<Color>>();
		List<Color> values = new List<Color>();
		for (int i = 0; i < defaults.Length; i++)
		{
			// Names are the preference plus the index, for example "Channel3" for the fourth
			// channel.
			PreferenceOption<Color> option = new PreferenceOption<Color>(preference + i.ToString(), defaults[i]);
			options.Add(option);
			// Colours are stored as ARGB integers; the default is passed in as ToArgb and turned
			// back into a Color.
			values.Add(Color.FromArgb(SettingsStore.GetInstance().GetInt(Category, option.XmlName, defaults[i].ToArgb())));
		}
		colourOptions[preference] = options;
		colours[preference] = values;
	}

	public Color GetDefault(ColourPreference preference, int index)
	{
		// The index must lie within that preference's list: eight for Channel, two for
		// DigitalGroups, one for GridLine.
		return colourOptions[preference][index].DefaultValue;
	}

	public int GetDefault(LineThicknessPreference preference)
	{
		return lineThicknessOptions[preference].DefaultValue;
	}

	/// <summary>
	/// A changed persistence colour needs the persisted data reprocessed; any other colour only a redraw.
	/// </summary>
	public void SetColour(ColourPreference preference, int index, Color colour)
	{
		// Comparing ToArgb values instead of Color.Equals makes Color.Red and Color.FromArgb(255,
		// 255, 0, 0) count as the same, so nothing is written.
		if (colours[preference][index].ToArgb() == colour.ToArgb())
		{
			return;
		}

		colours[preference][index] = colour;
		SettingsStore.GetInstance().SetValue(Category, colourOptions[preference][index].XmlName, colour.ToArgb());

		// Any member whose value is at or above PersistenceHot counts as a persistence colour.
		if (preference >= ColourPreference.PersistenceHot)
		{
			// The reprocess is requested before the redraw.
			TriggerReprocess();
		}

		TriggerRendererWithNewSettings();
	}

	public void SetThickness(LineThicknessPreference preference, int thickness)
	{
		if (lineThicknesses[preference] == thickness)
		{
			return;
		}

		lineThicknesses[preference] = thickness;
		SettingsStore.GetInstance().SetValue(Category, lineThicknessOptions[preference].XmlName, thickness);
		TriggerRendererWithNewSettings();
	}
}
