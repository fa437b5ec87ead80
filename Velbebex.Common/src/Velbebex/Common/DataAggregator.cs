/*
 * Base for the aggregators. Evaluate copies the block's attributes, runs the subclass's Process
 * once per buffer id, and returns the subclass's Result. AvailableBuffers must be set before
 * CanEvaluate or RequiredBuffers report anything. Load switches processing off so restored results
 * stay fixed, and Reset clears the ids, the range and that switch.
 */
namespace Velbebex.Common
{
	using System;
	using System.Collections.Generic;

	internal abstract class DataAggregator : IDataProcessor
	{
		protected Range<float> xRange;

		protected Range<float> yRange;

		protected EngineeringUnit unit;

		protected Range<int> indexRange;

		protected NumberArray signal;

		protected bool isFrequency;

		/// <summary>
		/// Ids already folded in; each id is processed at most once.
		/// </summary>
		private readonly List<uint> processedBufferIds;

		private Range<uint> availableBuffers;

		/// <summary>
		/// Set by Load; while true, Evaluate still records ids but leaves the restored result
		/// untouched.
		/// </summary>
		private bool usePreValue;

		protected abstract void Process(DataBlock input);

		public abstract DataBlock[] Result();

		public abstract void Save(IDataNode item, IDataWriter writer);

		protected DataAggregator()
		{
			processedBufferIds = new List<uint>();
		}

		public Range<uint> AvailableBuffers
		{
			set
			{
				availableBuffers = value;
			}
		}

		private void CopyAttributes(DataBlock data)
		{
			xRange = data.XRange;
			yRange = data.YRange;
			unit = data.Unit;
			indexRange = data.NumDataSources;
			signal = data.XAxis;
			isFrequency = data.IsFrequency;
		}

		/// <summary>
		/// bufferIndex is not consulted; the answer depends only on whether a range has been set.
		/// </summary>
		public bool CanEvaluate(uint bufferIndex)
		{
			if (availableBuffers == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Example: range 3..6 with 4 already processed returns [3, 5, 6]; null means there is no
		/// range or nothing is left.
		/// </summary>
		public IList<uint> RequiredBuffers
		{
			get
			{
				if (availableBuffers == null)
				{
					return null;
				}
				List<uint> list = new List<uint>();
				// Iteration is inclusive; if Max is uint.MaxValue, i wraps and the loop never
				// ends.
				for (uint i = availableBuffers.Min; i <= availableBuffers.Max; i++)
				{
					if (!processedBufferIds.Contains(i))
					{
						list.Add(i);
					}
				}
				if (list.Count <= 0)
				{
					return null;
				}
				return list;
			}
		}

		/// <summary>
		/// Number of blocks Result returns; MinMaxAggregator overrides it with 2.
		/// </summary>
		public virtual uint NumDataSources
		{
			get
			{
				return 1u;
			}
		}

		public DataBlock[] Evaluate(DataBlock input, uint bufferId)
		{
			// Attributes are refreshed even when the data is null or the id is a repeat, so Result
			// always carries the latest block's axes and unit.
			CopyAttributes(input);
			if (input.Data != null && !processedBufferIds.Contains(bufferId))
			{
				processedBufferIds.Add(bufferId);
				if (!usePreValue)
				{
					Process(input);
				}
			}
			return Result();
		}

		public bool HasProcessed(uint bufferId)
		{
			return processedBufferIds.Contains(bufferId);
		}

		public virtual void Reset()
		{
			usePreValue = false;
			processedBufferIds.Clear();
			availableBuffers = null;
		}

		public virtual void Load(IDataNode item, ArrayReader reader)
		{
			usePreValue = true;
		}
	}
}
