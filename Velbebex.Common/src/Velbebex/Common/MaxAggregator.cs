/*
 * Keeps the element-wise maximum of all blocks given to Process and persists it under "maxData".
 * The first block, or a block of a new length, restarts it.
 */
namespace Velbebex.Common
{
	using System;

	internal class MaxAggregator : DataAggregator
	{
		private float[] maxValueV;

		protected override unsafe void Process(DataBlock input)
		{
			if (input.Data != null)
			{
				int num = input.Data.Length;
				if (maxValueV == null || maxValueV.Length != num)
				{
					maxValueV = new float[num];
					Array.Copy(input.Data, maxValueV, num);
					return;
				}
				fixed (float* points1M = maxValueV)
				{
					fixed (float* points2M = input.Data)
					{
						// Works in place: [1,5] followed by [3,2] leaves [3,5].
						ipp.sp.Velbebex_ippsMaxEvery_32f_I(points2M, points1M, num);
					}
				}
			}
		}

		public override DataBlock[] Result()
		{
			return new DataBlock[]
			{
				new DataBlock(maxValueV, xRange, yRange, unit, indexRange, signal, isFrequency)
			};
		}

		public override void Reset()
		{
			base.Reset();
			maxValueV = null;
		}

		public override void Save(IDataNode item, IDataWriter writer)
		{
			if (maxValueV == null || maxValueV.Length == 0)
			{
				return;
			}
			writer.Write<float>(maxValueV, 0 , maxValueV.Length, item.CreateItem("maxData"));
		}

		public override void Load(IDataNode item, ArrayReader reader)
		{
			// A missing node returns before base.Load, so processing stays enabled.
			IDataNode item2 = item.GetItem("maxData");
			if (item2 == null)
			{
				return;
			}
			maxValueV = reader.ReadArray<float>(item.GetItem("maxData"));
			base.Load(item, reader);
		}
	}
}
