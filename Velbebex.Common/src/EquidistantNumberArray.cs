/*
 * Represents an evenly spaced sequence of numbers with a unit. It stores only start, interval and
 * count, and computes element i as start + i*interval whenever it is needed. Indexing, copies,
 * ranges and searches all go through that formula instead of a backing array. The three parameters
 * are saved to and loaded from a data node under the keys "start", "interval" and "count".
 */
using System;

public class EquidistantNumberArray : NumberArray {
    private readonly double start;
    private readonly float interval;
    private readonly int count;

    public EquidistantNumberArray(double start, float interval, int numValues, EngineeringUnit unit) : base(unit) {
        this.start = start;
        this.interval = interval;
        this.count = numValues;
    }

    private double GetValue(int index) {
        return this.start + index*this.interval;
    }

    public override NumberArray Copy() {
        return new EquidistantNumberArray(start, interval, count, unit);
    }

    public override NumberArray Copy(int startIndex, int count) {
        // The slice keeps the interval and starts at the value of element startIndex; for example,
        // start 10, interval 2 and startIndex 3 give a new start of 16.
        return new EquidistantNumberArray(this[startIndex].Number, interval, count, unit);
    }

    public override int GetIndexOf(UnitValue number) {
        // The position is truncated toward zero and then clamped to 0..count-1; for example, start
        // 0, interval 0.5 and value 1.3 give 2.6, so the result is 2.
        double x = (number.Number - start)/interval;
        int value = (int) x;
        if (value < 0) {
            value = 0;
        } else if (value > this.count - 1) {
            value = this.count - 1;
        }
        return value;
    }

    public override int BinarySearch(double target, int index, int length) {
        if (index < 0 || length < 0) {
            throw new ArgumentOutOfRangeException();
        }
        if (index + length > this.count) {
            throw new ArgumentException();
        }
        // The checks above guarantee index + length <= this.count, so this always equals length.
        int count = Math.Min(length, this.count - index);
        double y = (target - start)/interval;
        // Floor selects the element at or below the target. An exact hit inside the range is
        // returned as is; any other case returns the bitwise complement of the insertion index.
        long value = (long) Math.Floor(y);
        // Past the searched range, the complement uses the end of the searched range, index + count.
        if (value >= index + count) {
            value = ~(index + count);
        } else if (y - value != 0.0) {
            // Here the target lies between two elements, so it would be inserted at the next one,
            // but never before index; for example, start 0, interval 2, target 5 and index 0 give
            // y 2.5 and return ~3.
            value = ~Math.Max(value + 1, index);
        } else if (value < index) {
            // An exact hit below the searched range is inserted at the range start.
            value = ~index;
        }
        return (int) value;
    }

    public static bool CanLoadFrom(IDataNode item) {
        return IsCompatible(item, 0);
    }

    public static EquidistantNumberArray LoadFrom(IDataNode item, EngineeringUnit unit) {
        // NaN and -1 are the defaults for missing keys, so any absent key makes loading fail; a
        // count of 0 is accepted.
        float start = item.GetFloat("start", float.NaN);
        float interval = item.GetFloat("interval", float.NaN);
        int count = item.GetInt("count", -1);
        if (float.IsNaN(start) || float.IsNaN(interval) || count < 0) {
            throw new InvalidOperationException("Cannot load EngineeringNumberArrayEquidistant from file.");
        }
        return new EquidistantNumberArray(start, interval, count, unit);
    }

    protected override void DoSave(IDataWriter writer, IDataNode item) {
    }

    protected override void DoSave(IDataNode item) {
        item.SetValue("start", this.start);
        item.SetValue("interval", this.interval);
        item.SetValue("count", this.count);
    }

    protected override int TypeId {
        // This is the same id that CanLoadFrom checks through IsCompatible.
        get { return 0; }
    }

    public override float[] GetValues {
        get {
            float[] numArray = new float[count];
            for (int i = 0; i < this.count; i++) {
                // Each value is computed in double and then narrowed to float.
                numArray[i] = (float) this.GetValue(i);
            }
            return numArray;
        }
    }

    public override int Length {
        get {
            return this.count;
        }
    }

    public override UnitValue this[int index] {
        get {
            return new UnitValue((float) this.GetValue(index), this.unit);
        }
    }

    public float GetInterval() {
        return this.interval;
    }

    public override ValueRange Range {
        get {
            // The range spans the first and last elements, so a negative interval puts the larger
            // value first.
            return new ValueRange(this[0], this[this.Length - 1]);
        }
    }

    public override float ValueAt(int index) {
        return (float) this.GetValue(index);
    }

    public override void ConfigureSearcher(ArraySearcher searcher) {
        searcher.ConfigureEquidistant((float) this.start, (float) this.interval);
    }

    public override double ValueAtD(int index) {
        return this.GetValue(index);
    }

    public override bool Equals(object obj) {
        EquidistantNumberArray other = obj as EquidistantNumberArray;
        return ((other != null) && this.HasSameParametersAs(other));
    }

    public override int GetHashCode() {
        // Equal arrays always have equal counts, so this hash agrees with Equals.
        return this.count;
    }

    public bool HasSameParametersAs(EquidistantNumberArray other) {
        // The parameters are compared for exact floating-point equality.
        return ((this.start == other.start) && (this.interval == other.interval) && (this.count == other.count));
    }
}
