/*
 * Tracks the element-wise minimum and maximum together for the "peak" function. Result returns two
 * blocks, minimum first, and both arrays are persisted under "minData" and "maxData".
 */
namespace Velbebex.Common
{
	using System;

	internal class MinMaxAggregator : DataAggregator
	{
		/// <summary>
		/// Matches the two blocks that Result returns.
		/// </summary>
		public override uint NumDataSources
		{
			get
			{
				return 2u;
			}
		}

		private float[] minValueV;

		private float[] maxValueV;

		protected override unsafe void Process(DataBlock input)
		{
			if (input.Data != null)
			{
				int num = input.Data.Length;
				// Only the minimum array's length is checked; both arrays are created and replaced
				// together, so they share a length.
				if (minValueV == null || minValueV.Length != num)
				{
					minValueV = new float[num];
					maxValueV = new float[num];
					Array.Copy(input.Data, minValueV, num);
					Array.Copy(input.Data, maxValueV, num);
					return;
				}
				fixed (float* minValueM = minValueV)
				{
					fixed (float* points2M = input.Data)
					{
						ipp.sp.Velbebex_ippsMinEvery_32f_I(points2M, minValueM, num);
					}
				}
				fixed (float* maxValueM = maxValueV)
				{
					fixed (float* points2M2 = input.Data)
					{
						ipp.sp.Velbebex_ippsMaxEvery_32f_I(points2M2, maxValueM, num);
					}
				}
			}
		}

		public override DataBlock[] Result()
		{
			return new DataBlock[]
			{
				new DataBlock(minValueV, xRange, yRange, unit, indexRange, signal, isFrequency),
				new DataBlock(maxValueV, xRange, yRange, unit, indexRange, signal, isFrequency)
			};
		}

		public override void Reset()
		{
			base.Reset();
			minValueV = null;
			maxValueV = null;
		}

		public override void Save(IDataNode item, IDataWriter writer)
		{
			// The minimum array alone decides whether both arrays are saved.
			if (minValueV == null || minValueV.Length == 0)
			{
				return;
			}
			writer.Write<float>(minValueV, 0, minValueV.Length, item.CreateItem("minData"));
			writer.Write<float>(maxValueV, 0, maxValueV.Length, item.CreateItem("maxData"));
		}

		public override void Load(IDataNode item, ArrayReader reader)
		{
			IDataNode item2 = item.GetItem("minData");
			if (item2 == null)
			{
				return;
			}
			minValueV = reader.ReadArray<float>(item2);
			// Expects "maxData" to have been written alongside "minData", as Save does.
			maxValueV = reader.ReadArray<float>(item.GetItem("maxData"));
			base.Load(item, reader);
		}
	}
}
