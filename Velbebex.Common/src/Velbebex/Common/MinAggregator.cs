/*
 * Keeps the element-wise minimum of all blocks given to Process and persists it under "minData".
 * The first block, or a block of a new length, restarts it.
 */
namespace Velbebex.Common
{
	using System;

	internal class MinAggregator : DataAggregator
	{
		private float[] minValueV;

		protected override unsafe void Process(DataBlock input)
		{
			if (input.Data != null)
			{
				int num = input.Data.Length;
				if (minValueV == null || minValueV.Length != num)
				{
					minValueV = new float[num];
					Array.Copy(input.Data, minValueV, num);
					return;
				}
				fixed (float* minValueM = minValueV)
				{
					fixed (float* points2M = input.Data)
					{
						// Works in place: [1,5] followed by [3,2] leaves [1,2].
						ipp.sp.Velbebex_ippsMinEvery_32f_I(points2M, minValueM, num);
					}
				}
			}
		}

		public override DataBlock[] Result()
		{
			return new DataBlock[]
			{
				new DataBlock(minValueV, xRange, yRange, unit, indexRange, signal, isFrequency)
			};
		}

		public override void Reset()
		{
			base.Reset();
			minValueV = null;
		}

		public override void Save(IDataNode item, IDataWriter writer)
		{
			if (minValueV == null || minValueV.Length == 0)
			{
				return;
			}
			writer.Write<float>(minValueV, 0, minValueV.Length, item.CreateItem("minData"));
		}

		public override void Load(IDataNode item, ArrayReader reader)
		{
			// A missing node returns before base.Load, so processing stays enabled.
			IDataNode item2 = item.GetItem("minData");
			if (item2 == null)
			{
				return;
			}
			minValueV = reader.ReadArray<float>(item2);
			base.Load(item, reader);
		}
	}
}
