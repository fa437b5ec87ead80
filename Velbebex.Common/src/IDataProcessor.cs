/// <summary>
/// Turns each block of a variable into aggregated blocks (average, min, max, peak).
/// </summary>
public interface IDataProcessor
{
	uint NumDataSources { get; }

	DataBlock[] Evaluate(DataBlock input, uint bufferId);
}
