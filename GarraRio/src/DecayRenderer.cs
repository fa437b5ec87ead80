/*
 * Keeps a grid of remaining life per cell for a fading trace. The draw methods pass decayTicks to
 * DrawLine, ApplyDecay subtracts the elapsed time, and Data maps each cell through the brightness
 * table into a byte picture. All grid work is done under syncRoot.
 */
using System;
using Velbebex.GarraRio.Persistance;

internal partial class DecayRenderer
{
	private delegate void ChannelDrawHandler(float[] values, int offset);

	private delegate void ScaledDrawHandler(float[] xValues, float[] yValues);

	/// <summary>
	/// Each cell's remaining life through the brightness table.
	/// </summary>
	public override RenderData Data {
		get {
			// The lookup is refreshed before the lock is taken. Each ushort life value then
			// indexes it to give one byte.
			UpdateIntensityLookup();
			lock (syncRoot) {
				var picture = new byte[rowCount, GetCellCount()];
				for (var x = 0; x < rowCount; x++) {
					for (var y = 0; y < GetCellCount(); y++) {
						picture[x, y] = intensityLookup[intensity[x, y]];
					}
				}

				return new RenderData(picture);
			}
		}
	}

	/// <summary>
	/// Every lit cell loses the elapsed milliseconds of life; under DataHold.Infinite nothing fades.
	/// </summary>
	private void ApplyDecay(short elapsed)
	{
		lock (syncRoot) {
			if (settings.GetDataHoldMode() != DataHold.Infinite) {
				for (var x = 0; x < rowCount; x++) {
					for (var y = 0; y < GetCellCount(); y++) {
						// Clamped at 0 so the value cannot wrap. For example, a cell at 30 after
						// 50 ms becomes 0, not 65516.
						intensity[x, y] = (ushort)Math.Max(0, intensity[x, y] - elapsed);
					}
				}
			}

			// The touched mask is cleared even under DataHold.Infinite.
			ResetDecay(null);
		}
	}

	/// <summary>
	/// Starts a new update: no cell counts as touched.
	/// </summary>
	private void ResetDecay(object state)
	{
		lock (syncRoot) {
			Array.Clear(hitMask, 0, hitMask.Length);
		}
	}

	private void DrawLines(float[] values, int offset)
	{
		// Joins neighbouring samples and stops at the last row. For example, offset 95 with 100
		// rows draws four segments.
		for (var i = 1; i < values.Length && offset + i < rowCount; i++) {
			DrawLine(decayTicks, offset + i - 1, offset + i, ToCell(values[i - 1]), ToCell(values[i]));
		}

		sampleCount = Math.Min(rowCount, offset + values.Length);
	}

	private void DrawScatter(float[] values, int offset)
	{
		for (var i = 0; i < values.Length && offset + i < rowCount; i++) {
			// Each point is drawn as a segment one column wide at a single cell.
			DrawLine(decayTicks, offset + i, offset + i + 1, ToCell(values[i]), ToCell(values[i]));
		}

		sampleCount = Math.Min(rowCount, offset + values.Length);
	}

	private void DrawLines(float[] xValues, float[] yValues)
	{
		for (var i = 1; i < xValues.Length; i++) {
			// Columns come from xValues through ToColumn, so this overload neither bounds by
			// rowCount nor updates sampleCount.
			DrawLine(decayTicks, ToColumn(xValues[i - 1]), ToColumn(xValues[i]), ToCell(yValues[i - 1]), ToCell(yValues[i]));
		}
	}

	private void DrawScatter(float[] xValues, float[] yValues)
	{
		for (var i = 0; i < xValues.Length; i++) {
			var x = ToColumn(xValues[i]);
			DrawLine(decayTicks, x, x + 1, ToCell(yValues[i]), ToCell(yValues[i]));
		}
	}
}
