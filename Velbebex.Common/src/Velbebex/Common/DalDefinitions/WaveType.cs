namespace Velbebex.Common.DalDefinitions
{
	/// <summary>
	/// The waveforms a signal generator can produce.
	/// </summary>
	public enum WaveType
	{
		Sine,
		Square,
		Triangle,
		RampUp,
		RampDown,
		DcVoltage,
		Arbitrary,
		ArbitraryWaveform
	}
}
