/// <summary>
/// A variable made by applying a one-operand operation to each block of another variable.
/// </summary>
public class FunctionVariable : Variable
{
	/// <summary>
	/// Evaluate calls this once for each block the source returns, in order.
	/// </summary>
	public delegate DataBlock NegateOperation(DataBlock source);

	readonly Variable _source;
	readonly NegateOperation _operation;
	readonly string _name;
	readonly bool _isFrequency;

	public FunctionVariable(Variable source, NegateOperation operation, string name, bool isFrequency)
	{
		_source = source;
		_operation = operation;
		_name = name;
		_isFrequency = isFrequency;
	}

	public string Name { get { return _name; } }

	/// <summary>
	/// Gives back the same name passed to the constructor, unlocalised.
	/// </summary>
	public string LocalisedName { get { return _name; } }

	/// <summary>
	/// Constancy, the data-source count and whether a buffer can be evaluated all come from the
	/// source, since the operation adds no inputs of its own.
	/// </summary>
	public bool IsConstant { get { return _source.IsConstant; } }

	public bool IsFrequency { get { return _isFrequency; } }

	public uint NumDataSources { get { return _source.NumDataSources; } }

	public bool CanEvaluate(uint bufferIndex)
	{
		return _source.CanEvaluate(bufferIndex);
	}

	public DataBlock[] Evaluate(bool calculateResult, uint bufferIndex)
	{
		// A null from the source passes through as null; otherwise the result has one block per
		// source block, in the same order, each produced by _operation.
		DataBlock[] blocks = _source.Evaluate(calculateResult, bufferIndex);
		if (blocks == null)
		{
			return null;
		}
		DataBlock[] result = new DataBlock[blocks.Length];
		for (int i = 0; i < blocks.Length; i++)
		{
			result[i] = _operation(blocks[i]);
		}
		return result;
	}
}
