using System;

/// <summary>
/// One block of evaluated samples, or a single constant, with its value range, extents, unit,
/// source index range and x axis.
/// </summary>
public class DataBlock
{
	readonly float[] _data;
	readonly float _constant;
	readonly bool _isConstant;
	readonly Range<float> _range;
	readonly Range<float> _extents;
	readonly EngineeringUnit _unit;
	readonly Range<int> _numDataSources;
	readonly NumberArray _xAxis;
	readonly DateTime _timestamp;
	readonly bool _isFrequency;

	public DataBlock(float constant, bool isFrequency)
		: this(constant, new Range<float>(constant, constant))
	{
		_isFrequency = isFrequency;
	}

	public DataBlock(float constant, Range<float> extents)
	{
		_constant = constant;
		_isConstant = true;
		_range = new Range<float>(constant, constant);
		_extents = extents;
	}

	public DataBlock(float[] data, Range<float> range, Range<float> extents, EngineeringUnit unit, Range<int> numDataSources, NumberArray xAxis, bool isFrequency)
	{
		_data = data;
		_range = range;
		_extents = extents;
		_unit = unit;
		_numDataSources = numDataSources;
		_xAxis = xAxis;
		_isFrequency = isFrequency;
	}

	public DataBlock(float[] data, Range<float> range, Range<float> extents, EngineeringUnit unit, NumberArray xAxis, DateTime timestamp, bool isFrequency)
		: this(data, range, extents, unit, (Range<int>)null, xAxis, isFrequency)
	{
		_timestamp = timestamp;
	}

	/// <summary>The samples; null for a constant or an empty block.</summary>
	public float[] Data { get { return _data; } }

	public float[] Values { get { return _data; } }

	public int Length { get { return _data == null ? 0 : _data.Length; } }

	public bool IsConstant { get { return _isConstant; } }

	public float Constant { get { return _constant; } }

	public float ConstantValue { get { return _constant; } }

	/// <summary>The range the values can take.</summary>
	public Range<float> Range { get { return _range; } }

	public Range<float> XRange { get { return _range; } }

	/// <summary>The extents shown for the values.</summary>
	public Range<float> Extents { get { return _extents; } }

	public Range<float> YRange { get { return _extents; } }

	public EngineeringUnit Unit { get { return _unit; } }

	/// <summary>The sample indexes that hold data of every source; null means no limit.</summary>
	public Range<int> NumDataSources { get { return _numDataSources; } }

	public NumberArray XAxis { get { return _xAxis; } }

	public DateTime Timestamp { get { return _timestamp; } }

	public bool IsFrequency { get { return _isFrequency; } }
}
