using System;
using Velbebex.Common.DalDefinitions;

partial class AutoRangeDispatcher
{
	/// <summary>
	/// On each new capture, every device channel that is on with auto-range set gets the smallest
	/// range that holds its peak with a tenth to spare (a clipped peak moves it up a range).
	/// </summary>
	public void ReceiveData(AcquisitionState state, BufferSynchroniser.SyncNode node)
	{
		if (!state.HasNewlyCapturedData)
		{
			return;
		}
		BufferElement element = synchroniser.CurrentElement;
		element.a(new SampleRequest((uint)element.GetSize()), delegate(CaptureSignature signature)
		{
			foreach (ChannelSource source in channelRepository.lsr())
			{
				IChannelConfig config = source.IsDevice && source.IsEnabled ? deviceModelAdapters.a().ChannelConfig(source.Channel) : null;
				ChannelResult result = source.a(signature) as ChannelResult;
				if (config != null && config.AutoRangeEnabled && result != null)
				{
					SetRange(config, result.GetValues());
				}
			}
		}, false);
	}

	private static void SetRange(IChannelConfig config, float[] volts)
	{
		float peak = 0f;
		foreach (float v in volts)
		{
			peak = Math.Max(peak, Math.Abs(v));
		}
		ProbeRangeInfo best = null;
		ProbeRangeInfo largest = null;
		foreach (ProbeRangeInfo range in config.ProbeRangeChoices)
		{
			float max = range.ScaledRange.Max.GetValueOrDefault();
			if (largest == null || max > largest.ScaledRange.Max.GetValueOrDefault())
			{
				largest = range;
			}
			if (max >= peak * 1.1f && (best == null || max < best.ScaledRange.Max.GetValueOrDefault()))
			{
				best = range;
			}
		}
		best = best ?? largest;
		if (best != null && !best.Equals(config.ProbeRange))
		{
			config.ProbeRange = best;
		}
	}
}
