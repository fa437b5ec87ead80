/// <summary>
/// A sequence of numbers in one unit, such as the times or frequencies of the samples of a block.
/// Saved with a type id that tells the kinds apart on load (see ArrayFactory).
/// </summary>
public abstract class NumberArray
{
	protected readonly EngineeringUnit unit;

	protected NumberArray(EngineeringUnit unit)
	{
		this.unit = unit;
	}

	public EngineeringUnit Unit
	{
		get { return unit; }
	}

	public abstract NumberArray Copy();

	public abstract NumberArray Copy(int startIndex, int count);

	public abstract int GetIndexOf(UnitValue number);

	public abstract int BinarySearch(double target, int index, int length);

	protected abstract void DoSave(IDataWriter writer, IDataNode item);

	protected abstract void DoSave(IDataNode item);

	protected abstract int TypeId { get; }

	public abstract float[] GetValues { get; }

	public abstract int Length { get; }

	public abstract UnitValue this[int index] { get; }

	public abstract ValueRange Range { get; }

	public abstract float ValueAt(int index);

	public abstract void ConfigureSearcher(ArraySearcher searcher);

	public abstract double ValueAtD(int index);

	public void Save(IDataNode item, IDataWriter writer)
	{
		item.SetValue("type", TypeId);
		unit.SaveTo(item);
		DoSave(item);
		DoSave(writer, item);
	}

	protected static bool IsCompatible(IDataNode item, int typeId)
	{
		return item.GetInt("type", -1) == typeId;
	}

	public static EngineeringUnit LoadUnit(IDataNode item)
	{
		return EngineeringUnit.Load(item);
	}
}
