/// <summary>
/// One numeric value of a serial decoder's settings (a rate, a threshold); c() reads it.
/// </summary>
internal class DecoderSetting
{
    private float value;

    public DecoderSetting(float value)
    {
        this.value = value;
    }

    public float c()
    {
        return value;
    }

    public void Set(float value)
    {
        this.value = value;
    }

    /// <summary>Reads a value typed in a settings screen, in the user's culture.</summary>
    public static bool TryParse(string text, out float value)
    {
        return float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out value);
    }
}
