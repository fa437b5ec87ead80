/// <summary>
/// What a measurement or a channel source yields.
/// </summary>
internal enum MeasurementKind
{
	Waveform,
	Numeric,
	Digital,
	RMS,
	ScopeTrigger
}
