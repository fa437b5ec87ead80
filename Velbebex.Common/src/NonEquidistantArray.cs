/*
 * Holds a unit plus one explicit float per sample, for axes whose steps differ, and lets that data
 * be loaded, saved, copied, indexed and searched. CanLoad checks for the same type id 1 that
 * TypeId reports when saving. Searches go through Array.BinarySearch, so they expect the values
 * sorted ascending. Equality and hashing both walk the values element by element.
 */
using System;

public class NonEquidistantArray : NumberArray
{
    float[] _Values;

    public NonEquidistantArray(float[] values, EngineeringUnit unit)
        : base(unit)
    {
        // Keeps the caller's array rather than a copy, so GetValues hands out this same buffer and
        // writes through it show up here.
        _Values = values;
    }

    public static NonEquidistantArray Load(IDataNode propertyBag, EngineeringUnit unit, ArrayReader reader)
    {
        // A bag without a binary child is refused before any read is tried.
        IDataNode binaryPropertyBag = propertyBag.GetItem("binary");

        if (binaryPropertyBag == null)
        {
            throw new InvalidOperationException("Cannot load EngineeringNumberArrayNonEquidistant");
        }

        float[] values = reader.ReadArray<float>(propertyBag);
        
        return new NonEquidistantArray(values, unit);
    }

    public static bool CanLoad(IDataNode propertyBag)
    {
        return NumberArray.IsCompatible(propertyBag, 1);
    }

    protected override void DoSave(IDataWriter writer, IDataNode item)
    {
        writer.Write(_Values, 0, _Values.Length, item);
    }

    protected override void DoSave(IDataNode item)
    {
        item.SetValue("count", _Values.Length);
    }

    protected override int TypeId
    {
        get { return 1; }
    }

    public override NumberArray Copy()
    {
        float[] newData = new float[_Values.Length];
        _Values.CopyTo(newData, 0);
        return new NonEquidistantArray(newData, Unit);
    }

    public override NumberArray Copy(int startIndex, int count)
    {
        // Both bounds are checked before allocating: with 5 values, start 3 and count 2 copies the
        // last two, while count 3 gives 6 > 5 and throws; any start on an empty array throws.
        if (startIndex < 0 || startIndex >= _Values.Length)
        {
            throw new IndexOutOfRangeException("The starting index must be inside the bounds of the EngineeringNumberArray");
        }

        if (startIndex + count > _Values.Length)
        {
            throw new IndexOutOfRangeException("The count must be inside the bounds of the EngineeringNumberArray");
        }

        float[] newData = new float[count];

        for (int i = 0; i < count; i++)
        {
            newData[i] = _Values[i + startIndex];
        }

        return new NonEquidistantArray(newData, Unit);
    }

    public override int BinarySearch(double target, int index, int length)
    {
        return Array.BinarySearch(_Values, index, length, (float)target);
    }

    public override int GetIndexOf(UnitValue number)
    {
        // A miss becomes the index of the nearest value below the target: for values 0, 1, 2 a
        // target of 1.5 gives ~2, then 2, then 1; a target below all values stays at 0, and one
        // above all of them gives the last index.
        int index = BinarySearch(number.SIValue, 0, _Values.Length);
        if (index < 0)
        {
            index = ~index;
            if (index > 0)
            {
                index--;
            }
        }

        return index;
    }

    public override float[] GetValues
    {
        get { return _Values; }
    }

    public override int Length
    {
        get { return _Values.Length; }
    }

    public override UnitValue this[int index]
    {
        get { return new UnitValue(ValueAt(index), Unit); }
    }

    public override ValueRange Range
    {
        // Built from the first and last entries, so Start and End follow the stored order.
        get { return new ValueRange(this[0], this[Length - 1]); }
    }

    public override float ValueAt(int index)
    {
        // Indexes at or past the end return NaN instead of throwing.
        if (index >= _Values.Length)
        {
            return float.NaN;
        }
        else
        {
            return _Values[index];
        }
    }

    public override void ConfigureSearcher(ArraySearcher searcher)
    {
        searcher.ConfigureNonEquidistant(_Values);
    }

    public override double ValueAtD(int index)
    {
        return ValueAt(index);
    }

    public override bool Equals(object obj)
    {
        NonEquidistantArray o = obj as NonEquidistantArray;
        return o != null && this.HasSameValues(o);
    }

    public override int GetHashCode()
    {
        // Hashes the stored values, so two instances with equal values give the same hash code.
        unchecked
        {
            int hash = _Values.Length;
            for (int i = 0; i < _Values.Length; i++)
            {
                // Zero is mapped to 0 so that 0 and -0, which HasSameValues treats as equal, also
                // hash alike.
                hash = hash * 31 + (_Values[i] == 0f ? 0 : _Values[i].GetHashCode());
            }
            return hash;
        }
    }

    public bool HasSameValues(NonEquidistantArray other)
    {
        if (other._Values.Length != _Values.Length)
            return false;

        for (int i = 0; i < _Values.Length; i++)
        {
            if (other._Values[i] != _Values[i])
                return false;
        }

        return true;
    }
}
