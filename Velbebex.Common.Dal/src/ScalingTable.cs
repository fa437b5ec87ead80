/*
 * Maps input values to scaled values through a pair of tables held as decimal mantissas with
 * base-10 exponents, with float copies derived once in the constructor. Scale and Unscale pass the
 * float tables to one shared routine, and Unscale passes them swapped. CanUnscale reports whether
 * the scaled table is strictly monotonic.
 */
using System;
using System.IO;

public partial class ScalingTable : IValueScaler
{
  private float[] _floatInput;
  private float[] _floatScaled;
  private decimal[] _decInput;
  private decimal[] _decScaled;
  private int _inputExponent;
  private int _scaledExponent;
  private bool _canUnscale;

  /// <summary>
  /// Each decimal takes 16 bytes, so trailing bytes short of a full value are ignored; the stream
  /// must report its Length, and it is closed afterwards.
  /// </summary>
  private static decimal[] BytesToMantissas(Stream bytes)
  {
    decimal[] array = new decimal[bytes.Length / 16];
    var reader = new BinaryReader(bytes);
    for (int i = 0; i < array.Length; i++)
    {
      array[i] = reader.ReadDecimal();
    }
    bytes.Close();
    return array;
  }

  /// <summary>
  /// The returned stream is left positioned at its end, so it must be rewound before
  /// BytesToMantissas reads it.
  /// </summary>
  private static Stream MantissasToBytes(decimal[] numbers)
  {
    var bytes = new MemoryStream();
    var writer = new BinaryWriter(bytes);
    for (int i = 0; i < numbers.Length; i++)
    {
      writer.Write(numbers[i]);
    }
    return bytes;
  }

  public ScalingTable(decimal[] input, decimal[] scaled, int inputExponent,
    int scaledExponent)
  {
    _decInput = input;
    _decScaled = scaled;

    //Derive exponents
    float exp_10_i = (float)Math.Pow(10, inputExponent);
    float exp_10_s = (float)Math.Pow(10, scaledExponent);

    //Setup & derive floating point versions of the tables
    _floatInput = new float[input.Length];
    _floatScaled = new float[scaled.Length];
    // The loop runs over the input length, so the scaled array must be at least as long.
    for (int i = 0; i < _floatInput.Length; i++)
    {
      _floatInput[i] = (float)_decInput[i] * exp_10_i;
      _floatScaled[i] = (float)_decScaled[i] * exp_10_s;
    }

    //Will not allow unscaling where multiple scaled values map to any value
    //i.e. where the scaled table is not strictly monotonic.
    _canUnscale = !DetectDupes(_floatScaled);

    _inputExponent = inputExponent;
    _scaledExponent = scaledExponent;
  }

  /// <summary>
  /// Shares the arrays with the source table rather than copying them, so Copy returns a table
  /// backed by the same arrays.
  /// </summary>
  public ScalingTable(ScalingTable table)
  {
    _decInput = table._decInput;
    _decScaled = table._decScaled;
    _floatInput = table._floatInput;
    _floatScaled = table._floatScaled;
    _inputExponent = table._inputExponent;
    _scaledExponent = table._scaledExponent;
    _canUnscale = table._canUnscale;
  }

  public int InputExponent
  {
    get { return _inputExponent; }
  }

  public int ScaledExponent
  {
    get { return _scaledExponent; }
  }

  /// <summary>
  /// Returns the raw mantissas, without the exponent applied.
  /// </summary>
  public Array Input
  {
    get { return _decInput; }
  }

  public Array Scaled
  {
    get { return _decScaled; }
  }

  private static bool DetectDupes(float[] floats)
  {
    // The direction comes from the first pair, so at least two entries are needed. Any later step
    // not strictly in that direction counts as a duplicate, so {0, 1, 1, 2} and {0, 2, 1} both
    // return true.
    bool hasDupes = floats[1] == floats[0];
    bool ascending = floats[1] > floats[0];
    for (int i = 2; i < floats.Length; i++)
    {
      if (ascending && floats[i] <= floats[i - 1])
      {
        hasDupes = true;
        break;
      }
      else if (!ascending && floats[i] >= floats[i - 1])
      {
        hasDupes = true;
        break;
      }
    }
    return hasDupes;
  }


  /// <summary>
  /// Gives the full scaled span; an empty table leaves float.MaxValue and float.MinValue.
  /// </summary>
  private void MinMax(out float min, out float max)
  {
    min = float.MaxValue;
    max = float.MinValue;
    for (int i = 0; i < _floatScaled.Length; i++)
    {
      min = Math.Min(min, _floatScaled[i]);
      max = Math.Max(max, _floatScaled[i]);
    }
  }

  enum Range
  {
    InsideByNum = 0,
    AboveByNum = 1,
    BelowByNum = 2
  }

  /// <summary>
  /// Bounds count as inside, and NaN fails both tests, so it counts as inside too.
  /// </summary>
  private static Range inRange(float value, float min, float max)
  {
    if (value > max)
    {
      return Range.AboveByNum;
    }
    if (value < min)
    {
      return Range.BelowByNum;
    }
    return Range.InsideByNum;
  }

  /// <summary>
  /// For each zero level, measures the scaled span of stepping the input up and down by the change
  /// and keeps the smallest span that is not NaN. With no zero levels, or no valid span, the result
  /// is NaN.
  /// </summary>
  public float GetSmallestChangeAtZero(float inputRangeChange)
  {
    float[] zeroLevels = GetZeroLevels();
    if (zeroLevels.Length == 0)
    {
      return float.NaN;
    }
    float ans = float.MaxValue;
    foreach (float zeroLevel in zeroLevels)
    {
      float zl = (float)zeroLevel;
      float minLarge, maxLarge;
      GetScaledLimits(zl, zl + inputRangeChange, out minLarge, out maxLarge);
      float diffLarge = maxLarge - minLarge;
      if (!float.IsNaN(diffLarge))
      {
        ans = Math.Min(ans, diffLarge);
      }
      float minSmall, maxSmall;
      GetScaledLimits(zl, zl - inputRangeChange, out minSmall, out maxSmall);
      float diffSmall = maxSmall - minSmall;

      if (!float.IsNaN(diffSmall))
      {
        ans = Math.Min(ans, diffSmall);
      }
    }
    return ans == float.MaxValue ? float.NaN : Math.Abs(ans);
  }

  public float Scale(float unscaled)
  {
    float[] input = { unscaled };
    Scale(input, _floatInput, _floatScaled, 0, input.Length);
    return input[0];
  }

  public void Scale(float[] unscaled)
  {
    Scale(unscaled, _floatInput, _floatScaled, 0, unscaled.Length);
  }

  public void Scale(float[] unscaled, int startIndex, int length)
  {
    Scale(unscaled, _floatInput, _floatScaled, startIndex, length);
  }

  public float Unscale(float scaled)
  {
    float[] input = { scaled };
    Scale(input, _floatScaled, _floatInput, 0, 1);
    return input[0];
  }

  public bool CanUnscale
  {
    get { return _canUnscale; }
  }

  public void GetScaledLimits(ChannelConfig inputRange, out float min, out float max)
  {
    if (inputRange == null)
    {
      MinMax(out min, out max);
    }
    else
    {
      GetScaledLimits(inputRange.Min.Value, inputRange.Max.Value, out min, out max);
    }
  }

  public IValueScaler Copy()
  {
    return new ScalingTable(this);
  }

  public void ClearLoadedFlag()
  {
  }

  public void SetLoadedFlag(IValueScaler scalingProvider)
  {
  }
}
