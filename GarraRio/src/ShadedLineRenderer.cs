/*
 * Accumulates per-cell hit counts from captured samples and renders them as a brightness picture.
 * DoUpdate adds a capture's hits to density under syncRoot, either through drawChannel for values
 * at successive columns from offset, or through drawScaled for x/y pairs when useAlternateData is
 * set. Data reads the same grid under the same lock.
 */
using System;

internal partial class ShadedLineRenderer
{
	/// <summary>
	/// Matches DrawLines and DrawScatter(values, offset).
	/// </summary>
	private delegate void DrawHandler(float[] values, int offset);

	private delegate void ScaledDrawHandler(float[] xValues, float[] yValues);

	/// <summary>
	/// Each cell's hit count through the brightness table, which saturates at half the highest count.
	/// </summary>
	public override RenderData Data {
		get {
			lock (syncRoot) {
				ushort highest = 1;
				foreach (var hits in density) {
					highest = Math.Max(highest, hits);
				}

				// highest starts at 1, so an empty grid still gives the table a nonzero count, and
				// the cap keeps that count within the table's length.
				UpdateIntensityLookup((ushort)Math.Min(highest + 1, intensityLookup.Length));
				var picture = new byte[rowCount, GetCellCount()];
				for (var x = 0; x < rowCount; x++) {
					for (var y = 0; y < GetCellCount(); y++) {
						picture[x, y] = intensityLookup[Math.Min(density[x, y], intensityLookup.Length - 1)];
					}
				}

				return new RenderData(picture);
			}
		}
	}

	/// <summary>
	/// Adds the capture's hits to the counts.
	/// </summary>
	protected override void DoUpdate(IBufferIndexSet transformedData, DateTime timeStamp, int offset)
	{
		lock (syncRoot) {
			if (useAlternateData) {
				drawScaled(((ScaledChannelResult)(object)transformedData).GetXValues(), ((ScaledChannelResult)(object)transformedData).GetYValues());
			} else {
				drawChannel(((ChannelResult)(object)transformedData).GetValues(), offset);
			}

			hasData = true;
		}
	}

	private void Hit(int x, int y)
	{
		// Counts stop at ushort.MaxValue instead of wrapping to zero.
		if (density[x, y] < ushort.MaxValue) {
			density[x, y]++;
		}
	}

	/// <summary>
	/// Fills each column from its sample's row up to the row before the next sample's.
	/// </summary>
	private void DrawLines(float[] values, int offset)
	{
		for (var i = 0; i < values.Length && offset + i < rowCount; i++) {
			var from = ToCell(values[i]);
			var to = i + 1 < values.Length ? ToCell(values[i + 1]) : from;
			var step = to < from ? -1 : 1;
			var y = from;
			// The do-while always hits the sample's own cell and leaves the next sample's cell to
			// that sample's column. From cell 3 to cell 6 it hits 3, 4 and 5, and equal cells are
			// hit once.
			do {
				Hit(offset + i, y);
				y += step;
			} while (y != to && y - step != to);
		}

		sampleCount = Math.Min(rowCount, offset + values.Length);
	}

	private void DrawScatter(float[] values, int offset)
	{
		for (var i = 0; i < values.Length && offset + i < rowCount; i++) {
			Hit(offset + i, ToCell(values[i]));
		}

		sampleCount = Math.Min(rowCount, offset + values.Length);
	}

	private void DrawScatter(float[] xValues, float[] yValues)
	{
		for (var i = 0; i < xValues.Length; i++) {
			Hit(ToColumn(xValues[i]), ToCell(yValues[i]));
		}
	}
}
