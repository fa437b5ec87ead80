/*
 * Turns a capture window's trigger state into source channel indices and display strings. A main
 * source of -1 means "none". When the configuration lists no channels, `GetSourceChannels` falls
 * back to a single channel. The name and label builders map each channel in order, and the
 * direction helpers map threshold directions to one of two resource string sets.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Velbebex.Common.Dal;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;
using Velbebex.GarraRio.Properties;

internal class TriggerDirectionNames
{
	public static int GetMainSource(CaptureWindow2 window)
	{
		int result = -1;
		// Yields -1 unless the adapter reports a main source.
		if (window.GetTriggerController().GetTriggerAdapter().HasMainSource)
		{
			result = window.GetTriggerController().GetTriggerAdapter().MainSource;
		}
		return result;
	}

	public static int GetDigitalMainSource(CaptureWindow2 window)
	{
		int result = -1;
		// Only a Digital advanced trigger gives a main source here; every other type yields -1.
		if (window.GetTriggerController().GetAdvancedType() == AdvancedTriggerType.Digital)
		{
			result = window.GetTriggerController().GetTriggerAdapter().MainSource;
		}
		return result;
	}

	public static ReadOnlyCollection<int> GetSourceChannels(CaptureWindow2 window)
	{
		// Returns null when the window is null or when it has no trigger configuration.
		if (window == null)
		{
			return null;
		}
		TriggerConfiguration config = window.GetTriggerController().TriggerConfig;
		ReadOnlyCollection<int> channels = null;
		if (config != null)
		{
			channels = config.SourceChannels;
			if (channels == null)
			{
				int mainSource = GetMainSource(window);
				// Falls back to a single channel: the main source, or channel 0 when it is -1. For
				// example, no main source gives [0].
				if (mainSource < 0)
				{
					mainSource = 0;
				}
				channels = new ReadOnlyCollection<int>(new int[] { mainSource });
			}
		}
		return channels;
	}

	public static string[] GetSourceNames(CaptureWindow2 window, ReadOnlyCollection<int> channels)
	{
		if (window == null)
		{
			return null;
		}
		List<string> names = new List<string>();
		// The null check covers only the window, so `channels` must be non-null. The output
		// follows the channel order.
		foreach (int channel in channels)
		{
			names.Add(ChannelNames.GetSourceName(channel, window.a()));
		}
		return names.ToArray();
	}

	public static string[] GetChannelLabels(CaptureWindow2 window, ReadOnlyCollection<int> channels)
	{
		if (window == null)
		{
			return null;
		}
		List<string> labels = new List<string>();
		foreach (int channel in channels)
		{
			labels.Add(ChannelNames.FormatChannelLabel(channel));
		}
		return labels.ToArray();
	}

	public static string[] GetDirectionLabels(IEnumerable<TriggerThresholdDirection> directions, bool alternate)
	{
		List<string> labels = new List<string>();
		foreach (TriggerThresholdDirection direction in directions)
		{
			labels.Add(GetDirectionLabel(direction, alternate));
		}
		return labels.ToArray();
	}

	public static string GetDirectionLabel(TriggerThresholdDirection direction, bool alternate)
	{
		// A direction that no case matches returns an empty string.
		string label = string.Empty;
		// The alternate flag switches to the other resource string set for the same five
		// directions.
		if (alternate)
		{
			switch (direction)
			{
				case TriggerThresholdDirection.Above:
					label = Resources.rF();
					break;
				case TriggerThresholdDirection.Below:
					label = Resources.rH();
					break;
				case TriggerThresholdDirection.Rising:
					label = Resources.rG();
					break;
				case TriggerThresholdDirection.Falling:
					label = Resources.rJ();
					break;
				case TriggerThresholdDirection.RisingOrFalling:
					label = Resources.rL();
					break;
			}
		}
		else
		{
			switch (direction)
			{
				case TriggerThresholdDirection.Above:
					label = Resources.rN();
					break;
				case TriggerThresholdDirection.Below:
					label = Resources.rI();
					break;
				case TriggerThresholdDirection.Rising:
					label = Resources.rO();
					break;
				case TriggerThresholdDirection.Falling:
					label = Resources.rw();
					break;
				case TriggerThresholdDirection.RisingOrFalling:
					label = Resources.rx();
					break;
			}
		}
		return label;
	}
}
