using System;

internal abstract partial class BaseRenderer
{
	/// <summary>
	/// One column per sample up to the persistence sample limit (the count SampleLimitAdapter
	/// pins in persistence mode), and 8 divisions of 32 rows; a full-scale trace spans ±1.
	/// alternateXAxis set means XY data, whose x values take the columns on the same ±1 scale.
	/// </summary>
	protected BaseRenderer(PersistanceConfig config, ChannelSource channel, DataSource filterManager, Channel2 alternateXAxis)
	{
		syncRoot = new object();
		settings = config;
		dataSource = filterManager;
		sampleLimit = 1256;
		rowCount = (int)sampleLimit;
		columnsPerDivision = 32;
		bufferHeight = 8;
		scaleFactor = GetCellCount() / 2f;
		useAlternateData = alternateXAxis != null;
	}

	/// <summary>
	/// The row of a value, clamped to the picture.
	/// </summary>
	protected int ToCell(float value)
	{
		return Math.Max(0, Math.Min(GetCellCount() - 1, (int)(value * scaleFactor + GetCellCount() / 2)));
	}

	/// <summary>
	/// The column of an XY x value, clamped to the picture.
	/// </summary>
	protected int ToColumn(float value)
	{
		return Math.Max(0, Math.Min(rowCount - 1, (int)(value * rowCount / 2 + rowCount / 2)));
	}
}
