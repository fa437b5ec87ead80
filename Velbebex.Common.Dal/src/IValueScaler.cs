/// <summary>
/// Converts between unscaled and scaled values one at a time or in place over arrays, optionally
/// from a start index for a length; it also gives the scaled limits of an input range and can copy
/// itself.
/// </summary>
public interface IValueScaler
{
    float Scale(float unscaled);

    void Scale(float[] unscaled);

    void Scale(float[] unscaled, int startIndex, int length);

    bool CanUnscale { get; }

    float Unscale(float scaled);

    void GetScaledLimits(ChannelConfig inputRange, out float min, out float max);

    ChannelConfig GetScaledRangeAsInputRange(float minScaled, float maxScaled);

    float GetSmallestChangeAtZero(float inputRangeChange);

    IValueScaler Copy();

    void ClearLoadedFlag();

    void SetLoadedFlag(IValueScaler scalingProvider);
}
