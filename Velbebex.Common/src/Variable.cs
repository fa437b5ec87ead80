/// <summary>
/// A named source of data blocks that a formula can use: a device channel, a constant, or the
/// result of an operation on other variables.
/// </summary>
public interface Variable
{
	string Name { get; }

	string LocalisedName { get; }

	bool IsConstant { get; }

	bool IsFrequency { get; }

	uint NumDataSources { get; }

	bool CanEvaluate(uint bufferIndex);

	DataBlock[] Evaluate(bool calculateResult, uint bufferIndex);
}
