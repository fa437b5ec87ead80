using System;

public partial class ScalingTable
{
  /// <summary>
  /// Maps each value through the table pair from -> to by linear interpolation between entries;
  /// values outside the from table become NaN.
  /// </summary>
  private static void Scale(float[] values, float[] from, float[] to, int startIndex, int length)
  {
    float min = Math.Min(from[0], from[from.Length - 1]);
    float max = Math.Max(from[0], from[from.Length - 1]);
    for (int i = startIndex; i < startIndex + length; i++)
    {
      float value = values[i];
      if (inRange(value, min, max) != Range.InsideByNum)
      {
        values[i] = float.NaN;
        continue;
      }
      for (int k = 1; k < from.Length; k++)
      {
        float low = Math.Min(from[k - 1], from[k]);
        float high = Math.Max(from[k - 1], from[k]);
        if (value >= low && value <= high)
        {
          float span = from[k] - from[k - 1];
          values[i] = span == 0 ? to[k - 1] : to[k - 1] + (value - from[k - 1]) / span * (to[k] - to[k - 1]);
          break;
        }
      }
    }
  }

  private void GetScaledLimits(float inputMin, float inputMax, out float min, out float max)
  {
    float[] limits = { inputMin, inputMax };
    Scale(limits);
    min = Math.Min(limits[0], limits[1]);
    max = Math.Max(limits[0], limits[1]);
  }

  /// <summary>
  /// The input values at which the scaled value is zero.
  /// </summary>
  private float[] GetZeroLevels()
  {
    if (!_canUnscale)
    {
      return new float[0];
    }
    float[] zero = { 0f };
    Scale(zero, _floatScaled, _floatInput, 0, 1);
    return float.IsNaN(zero[0]) ? new float[0] : zero;
  }

  /// <summary>
  /// The input range whose scaled values span minScaled to maxScaled, or null when the table
  /// cannot be inverted or the values lie outside it.
  /// </summary>
  public ChannelConfig GetScaledRangeAsInputRange(float minScaled, float maxScaled)
  {
    if (!_canUnscale)
    {
      return null;
    }
    float min = Unscale(minScaled);
    float max = Unscale(maxScaled);
    if (float.IsNaN(min) || float.IsNaN(max))
    {
      return null;
    }
    return new ChannelConfig(Math.Min(min, max), Math.Max(min, max));
  }
}
