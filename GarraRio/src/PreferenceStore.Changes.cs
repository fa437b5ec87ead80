/*
 * Keeps colour and line-thickness preferences in one shared instance and raises change events,
 * with batching. Between BeginBatch and EndBatch, the trigger methods only record that a redraw or
 * reprocess is pending. EndBatch then raises ProcessingChangeRequest before ColourChangeRequest,
 * each at most once. A second BeginBatch inside a batch keeps the pending flags, and a single
 * EndBatch ends the batch.
 */
using System.Collections.Generic;
using System.Drawing;

using Velbebex.GarraRio.Graphing;

[System.CLSCompliant(false)]
internal partial class PreferenceStore
{
	private readonly Dictionary<ColourPreference, List<PreferenceOption<Color>>> colourOptions;
	private readonly Dictionary<LineThicknessPreference, PreferenceOption<int>> lineThicknessOptions;
	private readonly Dictionary<ColourPreference, List<Color>> colours;
	private readonly Dictionary<LineThicknessPreference, int> lineThicknesses;
	private bool suppressColoursChange;
	private bool somethingChanged;
	private bool processingChanged;

	public event System.Action ColourChangeRequest;
	public event System.Action ProcessingChangeRequest;

	private class PreferenceOption<T>
	{
		public readonly string XmlName;
		public readonly T DefaultValue;

		public PreferenceOption(string xmlConst, T defaultValue)
		{
			this.XmlName = xmlConst;
			this.DefaultValue = defaultValue;
		}
	}

	public static PreferenceStore Instance
	{
		get
		{
			return INSTANCE;
		}
	}

	/// <summary>
	///  Trigger renderer with new settings.
	/// </summary>
	/// <remarks>
	///   This allows batch updates with only once being sent.
	/// </remarks>
	private void TriggerRendererWithNewSettings()
	{
		if (suppressColoursChange)
		{
			somethingChanged = true;
			return;
		}

		if (ColourChangeRequest != null)
		{
			ColourChangeRequest();
		}
	}

	private void TriggerReprocess()
	{
		if (suppressColoursChange)
		{
			processingChanged = true;
			return;
		}

		if (ProcessingChangeRequest != null)
		{
			ProcessingChangeRequest();
		}
	}

	public void BeginBatch()
	{
		if (suppressColoursChange == false)
		{
			suppressColoursChange = true;
			processingChanged = false;
			somethingChanged = false;
		}
	}

	public void EndBatch()
	{
		if (suppressColoursChange == true)
		{
			// The flag is cleared before the triggers run, so they raise their events instead of
			// recording them again.
			suppressColoursChange = false;

			if (processingChanged)
			{
				TriggerReprocess();
			}

			if (somethingChanged)
			{
				TriggerRendererWithNewSettings();
			}
		}
	}

	public Dictionary<ColourPreference, List<Color>> GetColourPreferences()
	{
		// This hands out the stored dictionary itself, so changes by the caller reach the store.
		// GetLineThicknessPreferences returns a new copy.
		return colours;
	}

	public Dictionary<LineThicknessPreference, int> GetLineThicknessPreferences()
	{
		Dictionary<LineThicknessPreference, int> result =
			new Dictionary<LineThicknessPreference, int>();
		foreach (LineThicknessPreference key in lineThicknesses.Keys)
		{
			result.Add(key, lineThicknesses[key]);
		}

		return result;
	}

	private static readonly PreferenceStore INSTANCE = new PreferenceStore();
}
