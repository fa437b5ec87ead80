internal static class FloatArrayFormatter
{
    /// <summary>Using spliter format the waveform data.</summary>
    /// <param name="floats">floats array</param>
    /// <param name="splitter">splitter array</param>
    /// <param name="provider">IFormatProvider</param>
    /// <returns>formated waveform data</returns>
    private static string FormatWithSplitter(float[] floats, char[] splitter, System.IFormatProvider provider)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        float value;
        foreach(float item in floats)
        {
            value = (float)item;
            builder.Append(value.ToString("f8", provider));
            builder.Append(splitter);
            if (splitter != null)
            {
                builder.Remove(builder.Length - splitter.Length, splitter.Length);
                builder.AppendLine();
            }
        }
        return builder.ToString();
    }
}
