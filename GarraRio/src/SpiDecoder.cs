/*
 * Turns captured samples into SPI packets for the decoding grid and describes the grid's columns.
 * CollectPackets scans the samples once, gathers bits on the clock edge into words and groups the
 * words into packets handed to BlockingUpdate. The scan stops early when DoWork returns true. The
 * Columns table drives column creation and the header-to-property lookups, so header texts used
 * elsewhere must match it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// Decodes one SPI data line (MOSI or MISO): channel 0 is the data, channel 1 the clock and
/// channel 2, when enabled, the chip select. Data is read on the settings' clock edge; one packet
/// holds the words of one chip-select period, or one word without chip select.
/// </summary>
internal class SpiDecoder : PacketDecoderBase
{
    /// <summary>
    /// Each row holds the header text, the data property name and the description. The first seven
    /// rows and the last four get different GridColumn flags.
    /// </summary>
    private static readonly string[,] Columns =
    {
        { "No", "PacketNumber", "Packet Number" }, { "Packet", "Frame", "Packet Type" }, { "Data bytes", "DATA", "Words in the packet" },
        { "Word Count", "WordCount", "Number of words" }, { "Error", "Error", "Incomplete word" },
        { "Start Time", "CalculatedTimeStart", "Packet Start time" }, { "End Time", "CalculatedTimeEnd", "Packet End time" },
        { "Packet Time", "CalculatedTimeDiff", "Packet length in time" }, { "Min Voltage", "CalculatedVoltMin", "Minimum Voltage in the packet" },
        { "Max Voltage", "CalculatedVoltMax", "Maximum Voltage in the packet" }, { "Voltage Delta", "CalculatedVoltDiff", "Delta between Min and Max Voltages in the packet" }
    };

    private Dictionary<string, GridColumn> _columnProperties;

    public override bool RequiresMultipleChannel
    {
        get { return true; }
    }

    public override Dictionary<string, GridColumn> ColumnProperties
    {
        get { return _columnProperties; }
    }

    public static List<string> GetProtocolNames()
    {
        return new List<string> { "SPI" };
    }

    public override bool Initialize(uint circularBufferId, bool doChunking)
    {
        base.Initialize(circularBufferId, doChunking);
        // Decoding needs settings and at least the data and clock channels.
        return DecodingDependant != null && ChannelCount >= 2;
    }

    public override void UpdateSettings(DecoderSettingsBase settings)
    {
        // Settings of any other type are ignored and the previous ones stay.
        SpiDecoderSettings newSettings = settings as SpiDecoderSettings;
        if (newSettings != null)
            DecodingDependant = newSettings;
    }

    public override void CollectPackets()
    {
        SpiDecoderSettings settings = (SpiDecoderSettings)DecodingDependant;
        // Chip select is used only when it is enabled and a third channel exists.
        bool chipSelect = settings.IsSecondaryEnabled && ChannelCount >= 3;
        bool activeLevel = settings.ActiveEdge == SerialSPIChipSelActiveEdge.ActiveHigh;
        bool sampleOnRise = settings.EdgeClock == SerialSPISamplingEdge.RisingEdge;
        // A NumBits of zero or less falls back to 8-bit words.
        int wordBits = settings.NumBits > 0 ? settings.NumBits : 8;
        int count = SampleCount;
        int packetNumber = 1;
        PacketSPIBase packet = null;
        StringBuilder word = new StringBuilder();
        List<string> words = new List<string>();
        int start = -1;

        // Starts at 1 so i - 1 is always a valid earlier sample. It runs to count, one past the
        // last sample, so the final packet is flushed.
        for (int i = 1; i <= count && !BlockingUpdate.DoWork(); i++)
        {
            // At i == count there is no sample, so chip select counts as inactive.
            bool selected = !chipSelect || (i < count && Level(i, 2) == activeLevel);
            // A packet ends at the end of the data or, with chip select, on the first inactive
            // sample after the packet started.
            bool ends = i == count || (chipSelect && !selected && start >= 0);
            // A sampling edge is a clock change whose new level equals sampleOnRise. On the rising
            // edge that means 0 then 1.
            if (!ends && selected && Level(i, 1) != Level(i - 1, 1) && Level(i, 1) == sampleOnRise)
            {
                if (start < 0)
                    start = i;
                // Data is read at the same sample as the clock edge.
                bool bit = Level(i, 0);
                if (settings.BitOrder == SerialBitOrdering.LSB)
                    word.Insert(0, bit ? '1' : '0');
                else
                    word.Append(bit ? '1' : '0');
                if (word.Length == wordBits)
                {
                    words.Add(word.ToString());
                    word.Length = 0;
                    // Without chip select, each complete word closes a packet at once.
                    ends = !chipSelect;
                }
            }
            if (ends && start >= 0)
            {
                packet = new PacketSPIBase(this, BlockingUpdate.GetSwitchState());
                // Clamped to count - 1 so the end index stays inside the data when the flush runs
                // at i == count. The leftover bit count of a partial word is reported with the
                // words.
                packet.ProcessWords(packetNumber++, start, Math.Min(i, count - 1), words, word.Length);
                BlockingUpdate.AddPacket(packet);
                words = new List<string>();
                word.Length = 0;
                // The reset lets the next sampling edge start a new packet.
                start = -1;
            }
        }
        // Runs even when DoWork cut the scan short.
        ProcessCompleted();
    }

    public override Dictionary<string, GridColumn> CreateColumnProperties()
    {
        _columnProperties = new Dictionary<string, GridColumn>();
        for (int i = 0; i < Columns.GetLength(0); i++)
            _columnProperties.Add(Columns[i, 1], new GridColumn(Columns[i, 0], Columns[i, 2], i < 7, 75, i, string.Empty, i >= 7, false, "Hex"));
        return _columnProperties;
    }

    public override string GetDataPropertyName(string columnHeaderText)
    {
        for (int i = 0; i < Columns.GetLength(0); i++)
            if (Columns[i, 0] == columnHeaderText)
                return Columns[i, 1];
        return null;
    }

    public override string GetPacketStartTime()
    {
        return GetDataPropertyName("Start Time");
    }

    public override string GetPacketEndTime()
    {
        return GetDataPropertyName("End Time");
    }

    public override List<string> GetStatisticColumnHeaders()
    {
        return new List<string> { "Packet Time", "Min Voltage", "Max Voltage", "Voltage Delta" };
    }

    public override List<string> GetFrameTypes()
    {
        return new List<string> { "Data", "Error" };
    }

    public override bool ShouldBeExcluded(string frameType)
    {
        return false;
    }

    public override IBindingList GetPacketDefinitions(string protocol)
    {
        // Only "SPI" has packet definitions. Any other name gives null.
        return protocol == "SPI" ? new FilterableBindingList<PacketSPIBaseDefinition>() : null;
    }

    public override float FindClosestBaudRate(float detectedBaudRate)
    {
        // Returned unchanged.
        return detectedBaudRate;
    }

    public override string GetDisplayFormat(string columnDataPropertyName)
    {
        // Before CreateColumnProperties runs, or for an unknown property, the format is "Hex".
        if (_columnProperties == null || !_columnProperties.ContainsKey(columnDataPropertyName))
            return "Hex";
        return _columnProperties[columnDataPropertyName].GetDisplayFormat();
    }

    public override string ParseProtocolName(string protocolName)
    {
        return protocolName;
    }
}
