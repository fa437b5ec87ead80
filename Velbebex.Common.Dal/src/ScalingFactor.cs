/// <summary>
/// Scaling by a constant factor.
/// </summary>
public class ScalingFactor : IValueScaler
{
    private float factor;
    /// <summary>
    /// The factor that Scale and Unscale actually use; a new Factor waits until a() is called.
    /// </summary>
    private float appliedFactor;
    private IValueScaler loadedFrom;

    public ScalingFactor(float factor)
    {
        this.factor = factor;
        appliedFactor = factor;
    }

    public float Factor
    {
        get { return factor; }
        set { factor = value; }
    }

    /// <summary>
    /// Takes a changed factor into use; returns whether it changed since the last time.
    /// </summary>
    public bool a()
    {
        // Example: changing factor 2 to 3 leaves Scale(5) at 10 until a() returns true, after
        // which it gives 15; a second call returns false.
        bool changed = appliedFactor != factor;
        appliedFactor = factor;
        return changed;
    }

    public float Scale(float unscaled)
    {
        return unscaled * appliedFactor;
    }

    public void Scale(float[] unscaled)
    {
        Scale(unscaled, 0, unscaled.Length);
    }

    public void Scale(float[] unscaled, int startIndex, int length)
    {
        // Scales in place over startIndex..startIndex+length-1; the whole-array overload passes 0
        // and the array length.
        for (int i = startIndex; i < startIndex + length; i++)
        {
            unscaled[i] *= appliedFactor;
        }
    }

    public bool CanUnscale
    {
        // Unscale divides by the applied factor, so callers check this before unscaling.
        get { return appliedFactor != 0f; }
    }

    public float Unscale(float scaled)
    {
        return scaled / appliedFactor;
    }

    public void GetScaledLimits(ChannelConfig inputRange, out float min, out float max)
    {
        // A negative factor swaps the order: with -2 and input range -1..1, min is 2 and max is
        // -2.
        min = Scale(inputRange.Min.Value);
        max = Scale(inputRange.Max.Value);
    }

    public ChannelConfig GetScaledRangeAsInputRange(float minScaled, float maxScaled)
    {
        return new ChannelConfig(Unscale(minScaled), Unscale(maxScaled));
    }

    public float GetSmallestChangeAtZero(float inputRangeChange)
    {
        // The absolute value keeps the step positive under a negative factor: -2 and 0.5 give 1.
        return System.Math.Abs(Scale(inputRangeChange));
    }

    public IValueScaler Copy()
    {
        ScalingFactor copy = new ScalingFactor(factor);
        // The copy carries both factors, so a change not yet taken in with a() stays pending in
        // it.
        copy.appliedFactor = appliedFactor;
        return copy;
    }

    public void ClearLoadedFlag()
    {
        loadedFrom = null;
    }

    public void SetLoadedFlag(IValueScaler scalingProvider)
    {
        loadedFrom = scalingProvider;
    }
}
