using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class AnalogTraceRenderer : IDrawable
{
	#region Private fields

	private readonly ChannelResult _dataSource;
	private readonly int _extraSamples;
	private GraphView _graph;
	private AxisTransform2 _transform;

	private Dictionary<int, int> _charWidthLookup;
	private Font _font = new Font("Arial", 7f, FontStyle.Regular);

	#endregion

	#region Constructor / destructor

	public AnalogTraceRenderer(ChannelResult data, int extraSamples)
	{
		_dataSource = data;
		_extraSamples = extraSamples;
	}

	public void SetCancel(FlagLatch jobInterruptFlag)
	{
		
	}

	#endregion

	#region Public Properties

	public float MinimumTime
	{
		set { }
	}

	public uint Buffer
	{
		get { return 0; }
	}

	#endregion

	#region Private functions
	private string TruncateString(string text, int channelPixelSize)
	{
		// 16 is the limit used when no lookup entry reaches the given pixel width.
		int maxCharacters = 16; //Set this to be max by default.
		
		//Max through each string available and find largest that fits.
		foreach (var pair in _charWidthLookup)
		{
			// The first entry at least as wide as the channel wins, so the lookup must be ordered
			// by ascending character count for the smallest fit to be chosen.
			if (pair.Value >= channelPixelSize)
			{
				maxCharacters = pair.Key;
				break;
			}
		}

		//Truncate the string depending on necessary characters, or don't truncate if there are none.
		if (text.Length < maxCharacters)
		{
			return text;
		}

		if (maxCharacters > 2)
		{
			// Two characters are given up for "..", so a limit of 10 keeps 8 characters plus the
			// dots. Text shorter than the limit is returned as it is.
			return text.Substring(0, maxCharacters - 2) + "..";
		}
		
		if (maxCharacters > 0)
		{
			return text.Substring(0, maxCharacters);
		}
		
		return text;
	}

	private static List<int> IndexesOfChangedValues<T>(T[] times, T[] values, IIndexBuffer<int> visibleRange) 
									where T: IComparable 
	{
		var changedIndexes = new List<int>();
		
		//Prepare list with initial values.
		T lastTime = times[visibleRange.Minimum];
		T lastValue = values[visibleRange.Minimum];
		changedIndexes.Add(visibleRange.Minimum);

		//Roam through times and values, adding indexes every time a value changed.
		for (int i = visibleRange.Minimum + 1; i <= visibleRange.Maximum; ++i)
		{
			if ((lastTime.CompareTo(times[i]) != 0 || lastValue.CompareTo(values[i]) != 0) 
				|| i == times.Length - 1)
			{
				changedIndexes.Add(i);
				lastTime = times[i];
				lastValue = values[i];
			}
		}

		return changedIndexes;
	}
	
	public static PointF[] BuildBracketPoints(float x, int top, int bottom, float width, 
		bool flagLeft, bool flagRight)
	{
		//Ensure there is an odd number of pixels in the height, so we can 
		//evaluate half the height and not lose an integer pixel.
		if ((bottom - top)%2 == 1)
		{
			bottom--;
		}

		//Find the width in pixels of the pointy bits.
		int pointySize = -(top - bottom)/2;

		//Create an array of points to draw a lozenge from.
		return new[]
			{
				new PointF(x, (bottom + top)/2f),
				new PointF(x + (flagLeft ? pointySize : 0), top),
				new PointF(x + width - (flagRight ? pointySize : 0), top),
				new PointF(x + width, (bottom + top)/2f),
				new PointF(x + width - (flagRight ? pointySize : 0), bottom),
				new PointF(x + (flagLeft ? pointySize : 0), bottom)
			};
	}
	#endregion
}
