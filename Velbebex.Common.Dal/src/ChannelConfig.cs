/*
 * Holds a fixed voltage range with value equality, so ranges can key dictionaries and be matched
 * against a unit's range list.
 */
using System;

/// <summary>
/// An input range of a device, from Min to Max volts.
/// </summary>
public class ChannelConfig
{
    private readonly float min;
    private readonly float max;

    public ChannelConfig(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    /// <summary>
    /// Always holds a value; the nullable type only wraps the stored float.
    /// </summary>
    public float? Min
    {
        get { return min; }
    }

    public float? Max
    {
        get { return max; }
    }

    public Limit HighLimit()
    {
        return new Limit(max);
    }

    public Limit LowLimit()
    {
        return new Limit(min);
    }

    public override bool Equals(object obj)
    {
        ChannelConfig other = obj as ChannelConfig;
        // Compares both float ends exactly.
        return other != null && other.min == min && other.max == max;
    }

    public override int GetHashCode()
    {
        // Multiplication binds tighter than ^, so this is (hash of min × 31) XOR hash of max;
        // equal ranges hash alike.
        return min.GetHashCode() * 31 ^ max.GetHashCode();
    }

    public override string ToString()
    {
        // Shows only Max, so a −2..5 V range prints as ±5 V.
        return "±" + max + " V";
    }

    public struct Limit
    {
        private readonly float volts;

        public Limit(float volts)
        {
            this.volts = volts;
        }

        public float Volts()
        {
            return volts;
        }
    }
}
