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

    /// <summary>Asks for a waveform file (one value per line or separated by commas, spaces or
    /// tabs) and sends its values to the generator as its arbitrary waveform.</summary>
    /// <returns>the values, or null when no file was chosen or it held no number</returns>
    internal static float[] importArbWavePoints(System.Windows.Forms.IWin32Window owner, IParentHost host)
    {
        using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
        {
            dialog.Filter = "(*.csv;*.txt)|*.csv;*.txt|(*.*)|*.*";
            if (dialog.ShowDialog(owner) != System.Windows.Forms.DialogResult.OK)
            {
                return null;
            }
            return importArbWavePoints(dialog.FileName, host);
        }
    }

    /// <summary>Reads the chosen waveform file and sends its values to the generator.</summary>
    /// <returns>the values, or null when the file held no number</returns>
    internal static float[] importArbWavePoints(string fileName, IParentHost host)
    {
        System.Collections.Generic.List<float> points = new System.Collections.Generic.List<float>();
        foreach (string item in System.IO.File.ReadAllText(fileName).Split(new[] { '\r', '\n', ',', ' ', '\t', ';' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            float value;
            if (float.TryParse(item, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                points.Add(value);
            }
        }
        if (points.Count == 0)
        {
            return null;
        }
        float[] samples = WaveformMath.Normalize(points.ToArray(), false);
        host.SetArbitraryWaveform(samples);
        return samples;
    }

    /// <summary>Asks for a file and writes the waveform's samples to it, one value per line.</summary>
    internal static void a(System.Windows.Forms.IWin32Window owner, float[] samples)
    {
        using (System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog())
        {
            dialog.Filter = "(*.csv;*.txt)|*.csv;*.txt|(*.*)|*.*";
            if (dialog.ShowDialog(owner) == System.Windows.Forms.DialogResult.OK)
            {
                System.IO.File.WriteAllText(dialog.FileName, FormatWithSplitter(samples, new[] { ',' }, System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
