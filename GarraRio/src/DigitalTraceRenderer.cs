using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;


internal partial class DigitalTraceRenderer : IDrawable
{
	#region Private fields

	private GraphView _graph;
	private IndexedSampleData _dataSource;
	private readonly int _extraSamples;

	private readonly IIndexBuffer<int> _visibleRange;
	private readonly BitArray[] _bitArrayValues;
	private AxisTransform2 _transform;

	private readonly Font _font = new Font("Arial", 7f, FontStyle.Regular);
	private Dictionary<int,int> _charWidthLookup;

	#endregion

	#region Constructor / destructor

	public DigitalTraceRenderer(IndexedSampleData data, int extraSamples)
	{
		_dataSource = data;
		_extraSamples = extraSamples;

		// The visible range, pixel limit and bit arrays are read once here, so later changes to
		// the data are not seen by this renderer.
		_visibleRange = data.Indices;
		_maxXPixelsReached = data.MaxXPixels();
		_bitArrayValues = data.GetBitArrays();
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
	
	private string TruncateString(string text, int channelPixelSize)
	{
		int maxCharacters = 16; //Set this to be max by default.
		
		// As in the analogue renderer, the first entry wide enough decides the limit, so the
		// lookup order matters.
		foreach (KeyValuePair<int, int> pair in _charWidthLookup)
		{
			if (pair.Value >= channelPixelSize)
			{
				maxCharacters = pair.Key;
				break;
			}
		}
		
		// Truncate the string depending on necessary characters, or
		// don't truncate if there are none.
		if (text.Length < maxCharacters)
		{
			return text;
		}
		if (maxCharacters > 2)
		{
			return text.Substring(0, maxCharacters - 2) + "..";
		}
		if (maxCharacters > 0)
		{
			return text.Substring(0, maxCharacters);
		}
		return text;
	}

	private static List<int> IndexesOfChangedValues<T>(T[] times, IIndexBuffer<int> range) where T: IComparable
	{
		var changedIndexes = new List<int>();

		//Add channel values of first sample.
		T lastTime = times[range.Minimum];

		changedIndexes.Add(range.Minimum);

		//Through each sample, if the channel values of this sample
		//differ to the last, add the sample as marking a value change.
		for (int i = range.Minimum + 1; i <= range.Maximum; i++)
		{
			if ((lastTime.CompareTo(times[i]) != 0) || i == times.Length - 1)
			{
				changedIndexes.Add(i);
				lastTime = times[i];
			}
		}

		return changedIndexes;
	}
}
