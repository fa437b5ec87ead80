/// <summary>
/// A variable whose blocks are the running aggregate (average, min, max, peak) of another's.
/// </summary>
public class AggregateVariable : Variable
{
	readonly Variable _source;
	readonly IDataProcessor _processor;
	readonly string _name;
	/// <summary>
	/// Passed through as IsFrequency; it is not derived from the source.
	/// </summary>
	readonly bool _isFrequency;

	public AggregateVariable(Variable source, IDataProcessor processor, string name, bool isFrequency)
	{
		_source = source;
		_processor = processor;
		_name = name;
		_isFrequency = isFrequency;
	}

	public string Name { get { return _name; } }

	public string LocalisedName { get { return _name; } }

	public bool IsConstant { get { return _source.IsConstant; } }

	public bool IsFrequency { get { return _isFrequency; } }

	/// <summary>
	/// Taken from the processor rather than the source, because the processor decides how many
	/// blocks it produces.
	/// </summary>
	public uint NumDataSources { get { return _processor.NumDataSources; } }

	public bool CanEvaluate(uint bufferIndex)
	{
		return _source.CanEvaluate(bufferIndex);
	}

	public DataBlock[] Evaluate(bool calculateResult, uint bufferIndex)
	{
		DataBlock[] blocks = _source.Evaluate(calculateResult, bufferIndex);
		// A source that yields nothing makes the aggregate yield nothing as well, rather than
		// calling the processor.
		if (blocks == null || blocks.Length == 0)
		{
			return null;
		}
		// Only the source's first block reaches the processor; any further blocks, such as
		// per-peak ones, are not aggregated.
		return _processor.Evaluate(blocks[0], bufferIndex);
	}
}
