/*
 * Exporter that keeps the channel sources, a CSV flag and an interface manager, and writes through
 * a text writer built on the caller's stream. The sample cap is a fixed constant rather than a
 * setting.
 */
using Velbebex;
using Velbebex.Common;
using Velbebex.GarraRio;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

internal partial class CsvSampleExporter : IResultExporter
{
    private readonly IList<IChannelSource> sources;
    private readonly bool isCsv;
    private EngineeringMagnitude magnitude;
    private SortedList<int, float> scaleFactors;
    private readonly TextWriter writer;
    private readonly InterfaceManager interfaceManager;
    private int rowCount;
    private List<int> channelIndices;
    private ValueChangedHandler<float> formatter;
    /// <summary>
    /// "X4" formats an integer as at least four uppercase hexadecimal digits, e.g. 255 becomes
    /// "00FF".
    /// </summary>
    private string hexFormat = "X4";

    public CsvSampleExporter(Stream stream, IList<IChannelSource> sources, bool isCsv, InterfaceManager interfaceManager)
    {
        this.sources = sources;
        this.isCsv = isCsv;
        // The writer wraps the caller's stream; disposing it also closes that stream.
        this.writer = new StreamWriter(stream);
        this.interfaceManager = interfaceManager;
    }

    /// <summary>
    /// Exports are capped at 1048576 samples, 2 to the 20th.
    /// </summary>
    public int MaxExportSamples
    {
        get
        {
            return 1048576;
        }
    }
}
