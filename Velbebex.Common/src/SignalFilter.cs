/// <summary>
/// A filter over the raw samples of a time-based waveform, which shortens the block and so also
/// adjusts its times.
/// </summary>
public interface SignalFilter
{
	int ExtraSamples { get; }

	short[] ApplyFilter(short[] inputData, Range<short> range);

	NumberArray AdjustTimes(NumberArray times);

	int FilteredLength(int inputLength);

	SignalFilter Clone();
}
