/*
 * Keeps an element-wise running mean of every data block it is given, clamping each block first.
 * DataAggregator.Evaluate decides when Process runs, and Save and Load persist the mean under
 * "averageData".
 */
namespace Velbebex.Common
{
	using System;

	internal class AverageAggregator : DataAggregator
	{
		/// <summary>
		/// Current mean per element; its length fixes the block length that is averaged.
		/// </summary>
		private float[] averageValueV;

		/// <summary>
		/// Number of blocks folded into the mean.
		/// </summary>
		private uint count;

		protected override unsafe void Process(DataBlock input)
		{
			if (input.Data != null)
			{
				int num = input.Data.Length;
				fixed (float* samplesV = input.Data)
				{
					// The clamp bounds widen the x range by 1.001 of each end's magnitude: Max 10
					// gives 20.01 and Min -5 gives -10.005. The thresholds work in place, so the
					// caller's input.Data is altered.
					float num2 = input.XRange.Max + Math.Abs((input.XRange.Max)) * 1.001f;
					float num3 = input.XRange.Min - Math.Abs((input.XRange.Min))* 1.001f;
					ipp.sp.Velbebex_ippsThreshold_32f_I(samplesV, num, num2, ipp.IppCmpOp.ippCmpGreater);
					ipp.sp.Velbebex_ippsThreshold_32f_I(samplesV, num, num3, ipp.IppCmpOp.ippCmpLess);
				}
				// A length change restarts the mean, and count restarts with it.
				count += 1u;
				if (averageValueV == null || averageValueV.Length != num)
				{
					count = 1u;
					averageValueV = new float[num];
					Array.Copy(input.Data, averageValueV, num);
					return;
				}
				fixed (float* meanSrcDstM = averageValueV)
				{
					// Turns the old mean back into a sum, adds the new block and divides: a mean
					// of 4 after one block plus a block of 10, with count 2, gives (4·1+10)/2 = 7.
					ipp.sp.Velbebex_ippsMulC_32f_I((float) (count - 1u), meanSrcDstM, num);
					fixed (float* point2SrcM = input.Data)
					{
						ipp.sp.Velbebex_ippsAdd_32f_I(point2SrcM, meanSrcDstM, num);
						ipp.sp.Velbebex_ippsDivC_32f_I((float) count, meanSrcDstM, num);
					}
				}
			}
		}

		public override DataBlock[] Result()
		{
			// Returns the live array, not a copy, with the attributes of the last input; it is
			// null before any block.
			return new DataBlock[]
			{
				new DataBlock(averageValueV, xRange, yRange, unit, indexRange, signal, isFrequency)
			};
		}

		public override void Reset()
		{
			base.Reset();
			count = 0u;
			averageValueV = null;
		}

		public override void Save(IDataNode item, IDataWriter writer)
		{
			if (averageValueV == null || averageValueV.Length == 0)
			{
				return;
			}
			writer.Write<float>(averageValueV, 0 , averageValueV.Length, item.CreateItem("averageData"));
		}

		public override void Load(IDataNode item, ArrayReader reader)
		{
			// A missing node returns before base.Load, so processing stays enabled; after a load,
			// further Process calls stop until Reset, and count is not consulted again.
			IDataNode item2 = item.GetItem("averageData");
			if (item2 == null)
			{
				return;
			}
			averageValueV = reader.ReadArray<float>(item2);
			base.Load(item, reader);
		}
	}
}
