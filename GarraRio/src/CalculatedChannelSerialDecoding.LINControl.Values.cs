using Velbebex.Common.Dal;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// The LIN settings' values: bit time, the idle thresholds of a 12 V bus and the settings view model.
/// </summary>
internal partial class LinDecoderChannel
{
	private AutoDetectionViewModel _control;
	private int _bit0;
	private TimeInterval _bitSlotTime;
	private float _IDLE_HIGHER_THRESHOLD;
	private float _IDLE_LOWER_THRESHOLD;
	private SerialLINIdleState _CalculatedSerialLIN_IDLE_STATE;
	private SerialLINChecksum _CalculatedSerialLIN_Checksum;
	private SerialBitOrdering _CalculatedSerialLIN_BIT_ORDERING;

	/// <summary>
	/// The bit rate (bit/s).
	/// </summary>
	public float BitRate
	{
		get { return _bitSlotTime.ToNanoseconds() == 0 ? 0f : 1e9f / _bitSlotTime.ToNanoseconds(); }
		set { _bitSlotTime = TimeInterval.FromNanoseconds(value > 0 ? (ulong)(1e9f / value) : 0); }
	}

	/// <summary>
	/// Midway between the recessive and dominant thresholds.
	/// </summary>
	/// <summary>
	/// The logic threshold (volts): midway between the idle thresholds, which keep their gap when it moves.
	/// </summary>
	public float Threshold
	{
		get { return CalculateDisplayLocation(); }
		set
		{
			float half = (_IDLE_HIGHER_THRESHOLD - _IDLE_LOWER_THRESHOLD) / 2;
			_IDLE_HIGHER_THRESHOLD = value + half;
			_IDLE_LOWER_THRESHOLD = value - half;
		}
	}

	public override float CalculateDisplayLocation()
	{
		return (_IDLE_HIGHER_THRESHOLD + _IDLE_LOWER_THRESHOLD) / 2;
	}

	/// <summary>
	/// Bits of one byte field: start, eight data, stop.
	/// </summary>
	private int Data_getAllBits()
	{
		return 10;
	}

	private TimeInterval Data_getBitTime()
	{
		return TimeInterval.FromNanoseconds(52083);
	}

	private float Data_getIdleHigherThreshold()
	{
		return 7.2f;
	}

	private float Data_getIdleLowerThreshold()
	{
		return 4.8f;
	}
}
