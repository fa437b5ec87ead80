/*
 * Writes the samples of one capture as delimited text, comma-separated for CSV and tab-separated
 * otherwise. Save first gathers every source that has a non-empty channel result. From these it
 * takes one time step, using the active window's sampling interval and down-sample ratio, and a
 * power-of-ten scale for each channel, based on that channel's peak. It then writes a header row
 * and one row per sample index. Magnitude picks the engineering step that sets both the time unit
 * and the units of the device channels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Velbebex.Common;

internal partial class CsvSampleExporter
{
    /// <summary>
    /// Writes the channels' samples of one capture, a row per sample (at most MaxExportSamples): the
    /// time from the window's sample interval, then each channel's value in its unit; a header row
    /// names the columns first.
    /// </summary>
    public void Save(IDictionary<int, AcquisitionResult> results)
    {
        string separator = this.isCsv ? "," : "\t";
        List<float[]> columns = new List<float[]>();
        List<bool> isDevice = new List<bool>();
        this.channelIndices = new List<int>();
        this.scaleFactors = new SortedList<int, float>();
        List<string> names = new List<string>();
        double interval = 0;
        int rows = 0;
        foreach (IChannelSource source in this.sources)
        {
            AcquisitionResult result;
            if (!results.TryGetValue(source.SourceIndex, out result) || result.IsEmpty())
            {
                continue;
            }
            ChannelResult data = result.Data as ChannelResult;
            float[] values = data == null ? null : data.GetValues();
            if (values == null)
            {
                continue;
            }
            // Only the first usable result sets the interval, and later channels reuse it.
            if (interval == 0)
            {
                // Microseconds times 1e-6 gives seconds, and a down-sample ratio of 0 counts as 1.
                // For example, 2 µs at ratio 5 gives 1e-5 s per row.
                interval = this.interfaceManager.ActiveWindow.DeviceModelAdapters.a().SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds() * 1e-6
                    * Math.Max(1u, result.Header.GetDecimationSettings().DownSampleRatio);
            }
            EngineeringUnit unit = data.Samples.Unit;
            // Only device channels in an SI unit are rescaled. For example, a peak of 0.0042 gives
            // milli, so values are multiplied by 1000 and the header shows the milli short name.
            EngineeringMagnitude channelMagnitude = source.IsDevice && unit.IsSIUnit ? Magnitude(Peak(values)) : EngineeringMagnitude.Unity;
            this.channelIndices.Add(source.SourceIndex);
            this.scaleFactors[source.SourceIndex] = (float)Math.Pow(10, -(int)channelMagnitude);
            columns.Add(values);
            isDevice.Add(source.IsDevice);
            names.Add(source.Name + " (" + (unit.IsSIUnit ? unit.GetShortSiName(channelMagnitude) : unit.ShortName) + ")");
            // Rows follows the longest channel, so shorter channels leave empty cells after their
            // end.
            rows = Math.Max(rows, values.Length);
        }
        if (this.MaxExportSamples > 0)
        {
            rows = Math.Min(rows, this.MaxExportSamples);
        }
        // The time unit follows the whole span. For example, 1e-5 s × 1000 rows = 0.01 s gives
        // milli, so times print as 0, 0.01, 0.02 and so on.
        this.magnitude = Magnitude(interval * rows);
        this.writer.Write("Time (" + EngineeringUnit.Seconds.GetShortSiName(this.magnitude) + ")");
        foreach (string name in names)
        {
            this.writer.Write(separator + name);
        }
        this.writer.WriteLine();
        double timeScale = Math.Pow(10, -(int)this.magnitude);
        for (this.rowCount = 0; this.rowCount < rows; this.rowCount++)
        {
            this.writer.Write((this.rowCount * interval * timeScale).ToString("G8", CultureInfo.InvariantCulture));
            for (int column = 0; column < columns.Count; column++)
            {
                this.writer.Write(separator);
                float[] values = columns[column];
                // The separator is already written, so a channel that has run out leaves an empty
                // field and later columns stay aligned.
                if (this.rowCount >= values.Length)
                {
                    continue;
                }
                float scale = this.scaleFactors[this.channelIndices[column]];
                // Device channels print the scaled value with six significant digits, and other
                // channels print the value truncated to an integer with hexFormat.
                this.formatter = isDevice[column]
                    ? (ValueChangedHandler<float>)delegate(float value) { this.writer.Write((value * scale).ToString("G6", CultureInfo.InvariantCulture)); }
                    : delegate(float value) { this.writer.Write(((int)value).ToString(this.hexFormat)); };
                this.formatter(values[this.rowCount]);
            }
            this.writer.WriteLine();
        }
        this.writer.Flush();
    }

    private static float Peak(float[] values)
    {
        float peak = 0;
        foreach (float value in values)
        {
            peak = Math.Max(peak, Math.Abs(value));
        }
        return peak;
    }

    /// <summary>
    /// The engineering magnitude (pico to unity) that shows the value with one to three digits before the point.
    /// </summary>
    private static EngineeringMagnitude Magnitude(double value)
    {
        // Zero, negative, NaN and infinite values fall back to unity, so a capture with interval
        // or rows of 0 gives plain seconds.
        if (value <= 0 || double.IsNaN(value) || double.IsInfinity(value))
        {
            return EngineeringMagnitude.Unity;
        }
        int exponent = (int)Math.Floor(Math.Log10(value) / 3) * 3;
        // Clamped to -12..0. For example, 5e-15 gives -15, which is raised to -12, and 2500 gives
        // 3, which is lowered to 0.
        return (EngineeringMagnitude)Math.Max(-12, Math.Min(0, exponent));
    }
}
