using System;

/// <summary>
/// Provides a moving average filter for time based waveforms
/// </summary>
public class MovingAverageFilter : SignalFilter
{
	/// <summary>
	/// Number of samples averaged; a value of 1 or less means no averaging.
	/// </summary>
	int _Resolution;
	/// <summary>
	/// Samples dropped from the output; always at least the resolution so the window stays inside
	/// the input.
	/// </summary>
	int _MaxExtraSamples;
	readonly bool _IsClone;

	/// <summary>
	/// Default constructor
	/// </summary>
	public MovingAverageFilter() : this(0)
	{
		
	}

	MovingAverageFilter(MovingAverageFilter movingAverageFilter)
	{
		_Resolution = movingAverageFilter._Resolution;
		_MaxExtraSamples = movingAverageFilter._MaxExtraSamples;
		_IsClone = true;
	}

	/// <summary>
	/// Constructs a new instance of MovingAverageFilter
	/// </summary>
	public MovingAverageFilter(int resolution)
	{
		this._Resolution = resolution;
		this._MaxExtraSamples = resolution;
	}

	/// <summary>
	/// Length of the filter 
	/// </summary>
	public int ExtraSamples
	{
		get
		{
			if (_Resolution <= 1)
			{
				return 0;
			}

			return _Resolution;
		}
	}

	/// <summary>
	/// Max length of the filter 
	/// </summary>
	public int MaxExtraSamples { get { return _MaxExtraSamples; } set { _MaxExtraSamples = value; } }

	/// <summary>
	/// Applies the filter using the given input data.
	/// </summary>
	public short[] ApplyFilter(short[] inputData, Range<short> range)
	{
		// Input no longer than the dropped samples gives no output, and null is returned.
		if (inputData.Length <= _MaxExtraSamples)
		{
			return null;

		}

		var rawData = new short[FilteredLength(inputData.Length)];
		// Centres the averaging window within the dropped samples. With MaxExtraSamples 10 and
		// Resolution 4 the window starts at input index 3.
		int startindex = _MaxExtraSamples/2 - _Resolution/2;
		try
		{
			if (_Resolution > 1)
			{
				// Using a Simple Moving Average: http://en.wikipedia.org/wiki/Moving_average

				// average of first n-1 samples (ie - outputsample 0)
				long _sum = 0;
				for (int i = 0; i < _Resolution; i++)
				{
					_sum += inputData[i+startindex];
				}
				rawData[0] = (short)(_sum / _Resolution);

				//note: we start at index 1 in output Wave and 
				//    at index 0 in the inputData.SamplingInterval
				for (int i = 1; i < rawData.Length; i++)
				{
					// Running sum: adds the sample entering the window and removes the one leaving
					// it.
					_sum += inputData[_Resolution + i-1 + startindex] - inputData[i-1 + startindex];
					rawData[i] = (short)(_sum / _Resolution);
				}
			}
			else
			{

				//If there's no filtering, return a section of the original data, that starts from startIndex and is the correct length
				int length = Math.Max(Math.Min(rawData.Length, inputData.Length - startindex), 0);
				// BlockCopy counts bytes, so indexes and lengths are doubled for two-byte shorts.
				Buffer.BlockCopy(inputData, startindex*2, rawData, 0, length*2);
			}
		} 
		catch (Exception)
		{
			// Its possible the limit have been set incorrectly
			return inputData;
		}

		return rawData;
	}

	/// <summary>
	/// Adjusts the times provided to match a moving average filtered waveform.
	/// </summary>
	public NumberArray AdjustTimes(NumberArray times)
	{
		int rawLength = FilteredLength(times.Length);
		if (rawLength <= 0)
		{
			rawLength = 1; 
			// this is to prevent some objects from erroring out because the input is too small.  
			// It results in very crude data, but at least it's available.
		}
		// take initial times directly, scale difference for rest.
		EquidistantNumberArray timesDouble = times as EquidistantNumberArray;
		if (timesDouble != null)
		{
			float step = timesDouble.GetInterval();
			// The first output time is the input time at half the dropped samples, matching the
			// centre of the filter window.
			float middle = times[_MaxExtraSamples/2].SIValue;
			return new EquidistantNumberArray(middle, step, rawLength, times.Unit);
		}
		else // implies times is of type NonEquidistantArray
		{
			// Non-equidistant times are returned unchanged and are not shortened to the filtered
			// length.
			return times;
		}

	}

	/// <summary>
	/// Clones the filter.
	/// </summary>
	/// <returns>A clone of this filter.</returns>
	public SignalFilter Clone()
	{
		return new MovingAverageFilter(this);
	}
    
	/// <summary>
	/// Gets the length of the resized buffer.
	/// </summary>
	public int FilteredLength(int inputLength)
	{
		return inputLength - _MaxExtraSamples;
	}

	/// <summary>
	/// Sets the new resolution for the filter
	/// </summary>
	public void SetResolution(int resolution)
	{
		_Resolution = resolution;

		// Raising the resolution also raises the dropped samples, but lowering it leaves them as
		// they were.
		if (_MaxExtraSamples < _Resolution)
		{
			_MaxExtraSamples = _Resolution;
		}
	}
    
	/// <summary>
	/// Compares another instance of this class with the current instance.
	/// </summary>
	/// <param name="other">The object of type MovingAverageFilter that should be compared.</param>
	public bool HasSameSettings(MovingAverageFilter other)
	{
		if (Object.ReferenceEquals(null, other))
			return false;

		if (Object.ReferenceEquals(this, other))
			return true;

		return other._Resolution == _Resolution && other._MaxExtraSamples == _MaxExtraSamples;
	}

	public override bool Equals(object obj)
	{
		if (Object.ReferenceEquals(null, obj)) 
			return false;

		if (Object.ReferenceEquals(this, obj))
			return true;

		// Exact type match, so derived filters never compare equal to this one.
		if (obj.GetType() != typeof(MovingAverageFilter))
			return false;

		return HasSameSettings((MovingAverageFilter)obj);
	}

	public override int GetHashCode()
	{
		unchecked
		{
			return (_Resolution.GetHashCode()*397) ^(_MaxExtraSamples.GetHashCode());
		}
	}
}
