/*
 * Evaluates two operand variables for the same buffer and combines their block arrays through one
 * BlockOperation. The constant-operand constructors wrap the float in a ConstantVariable and adapt
 * the operation to it, so Evaluate has only one path. Constancy, frequency and source count are
 * derived from both operands.
 */
using System;

/// <summary>
/// A variable made by a two-operand operation on two variables, or on a variable and a constant.
/// A source with several blocks (e.g. peak) is paired block by block with the other's single one.
/// </summary>
public class BinaryVariable : Variable
{
	public delegate DataBlock BlockOperation(DataBlock left, DataBlock right);

	public delegate DataBlock BlockConstantOperation(DataBlock left, float right);

	public delegate DataBlock ConstantBlockOperation(float left, DataBlock right);

	readonly Variable _left;
	readonly Variable _right;
	readonly BlockOperation _operation;
	readonly string _name;

	public BinaryVariable(Variable left, Variable right, BlockOperation operation, string name)
	{
		_left = left;
		_right = right;
		_operation = operation;
		_name = name;
	}

	public BinaryVariable(Variable left, float right, BlockConstantOperation operation, string name)
		: this(left, new ConstantVariable(right.ToString(), right), (l, r) => operation(l, r.Constant), name)
	{
	}

	public BinaryVariable(float left, Variable right, ConstantBlockOperation operation, string name)
		: this(new ConstantVariable(left.ToString(), left), right, (l, r) => operation(l.Constant, r), name)
	{
	}

	public string Name { get { return _name; } }

	public string LocalisedName { get { return _name; } }

	/// <summary>
	/// Constant only when both sides are constant; one live side makes the result live.
	/// </summary>
	public bool IsConstant { get { return _left.IsConstant && _right.IsConstant; } }

	public bool IsFrequency { get { return _left.IsFrequency || _right.IsFrequency; } }

	/// <summary>
	/// Reports the larger count, matching the array length Evaluate produces.
	/// </summary>
	public uint NumDataSources { get { return Math.Max(_left.NumDataSources, _right.NumDataSources); } }

	public bool CanEvaluate(uint bufferIndex)
	{
		return _left.CanEvaluate(bufferIndex) && _right.CanEvaluate(bufferIndex);
	}

	public DataBlock[] Evaluate(bool calculateResult, uint bufferIndex)
	{
		DataBlock[] left = _left.Evaluate(calculateResult, bufferIndex);
		DataBlock[] right = _right.Evaluate(calculateResult, bufferIndex);
		// If either side has no data, the whole result is null, not a partial result.
		if (left == null || right == null || left.Length == 0 || right.Length == 0)
		{
			return null;
		}
		DataBlock[] result = new DataBlock[Math.Max(left.Length, right.Length)];
		for (int i = 0; i < result.Length; i++)
		{
			// The shorter side repeats its last block. For example, left with 3 blocks and right
			// with 1 pairs every left block with right[0]; with 3 and 2, index 2 uses right[1].
			result[i] = _operation(left[Math.Min(i, left.Length - 1)], right[Math.Min(i, right.Length - 1)]);
		}
		return result;
	}
}
