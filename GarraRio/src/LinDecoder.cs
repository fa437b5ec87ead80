/*
 * Finds LIN frames in one channel's samples and hands each one, as a PacketLINBase, to
 * BlockingUpdate. CollectPackets walks the level changes: a long run at the non-idle level is
 * taken as the break, and then bytes are read like UART characters, with each bit sampled at its
 * centre. UpdateSettings must supply LinDecoderChannel settings first, because Initialize reports
 * false without them. The Columns table drives both the grid columns and the lookups from header
 * text to property name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// Decodes LIN frames on one channel: a break of at least 13 bit times at the non-idle level,
/// then bytes until the line stays idle for more than four bit times or eleven bytes are read.
/// </summary>
internal class LinDecoder : PacketDecoderBase
{
    /// <summary>
    /// Each row holds header text, data property name and description. The row index is the column
    /// order, and CreateColumnProperties also derives two GridColumn flags from it.
    /// </summary>
    private static readonly string[,] Columns =
    {
        { "No", "PacketNumber", "Frame Number" }, { "Frame", "Frame", "Frame type" }, { "Break", "Break", "Break length" },
        { "Sync", "Sync", "Sync byte" }, { "Frame ID", "FrameIDBits", "6 bit frame identifier" }, { "Parity", "ParityBits", "Identifier parity bits" },
        { "Data Count", "DataBytesLen", "Number of data bytes" }, { "Data bytes", "DATA", "Data bytes" }, { "Checksum", "Checksum", "Transmitted checksum" },
        { "Error", "Error", "Errors found" }, { "Calculated Checksum", "CalculatedChecksum", "Checksum of the received bytes" },
        { "Start Time", "CalculatedTimeStart", "Frame Start time" }, { "End Time", "CalculatedTimeEnd", "Frame End time" },
        { "Packet Time", "CalculatedTimeDiff", "Frame length in time" }, { "Min Voltage", "CalculatedVoltMin", "Minimum Voltage in the frame" },
        { "Max Voltage", "CalculatedVoltMax", "Maximum Voltage in the frame" }, { "Voltage Delta", "CalculatedVoltDiff", "Delta between Min and Max Voltages in the frame" }
    };

    private Dictionary<string, GridColumn> _columnProperties;

    public override bool RequiresMultipleChannel
    {
        get { return false; }
    }

    public override Dictionary<string, GridColumn> ColumnProperties
    {
        get { return _columnProperties; }
    }

    public static List<string> GetProtocolNames()
    {
        return new List<string> { "LIN" };
    }

    public override bool Initialize(uint circularBufferId, bool doChunking)
    {
        base.Initialize(circularBufferId, doChunking);
        // Every sampling offset is a multiple of SamplesPerBit, so fewer than one sample per bit
        // is refused. The result of the base call is ignored.
        return DecodingDependant != null && SamplesPerBit >= 1;
    }

    public override void UpdateSettings(DecoderSettingsBase settings)
    {
        LinDecoderChannel newSettings = settings as LinDecoderChannel;
        if (newSettings != null)
            DecodingDependant = newSettings;
    }

    public override void CollectPackets()
    {
        LinDecoderChannel settings = (LinDecoderChannel)DecodingDependant;
        bool idle = settings.IdleState == SerialLINIdleState.HigherVoltage;
        float spb = SamplesPerBit;
        int count = SampleCount;
        int packetNumber = 1;
        for (int i = 0; i < count && !BlockingUpdate.DoWork(); )
        {
            int next = GetFirstChangeInLevel(i, 0);
            // Skips idle runs, runs too short for a break and a run with no later change. The 12.5
            // lets a 13-bit break be half a bit short, so at 10 samples per bit the run needs 125
            // samples.
            if (Level(i, 0) == idle || next - i < 12.5f * spb || next >= count)
            {
                i = next;
                continue;
            }
            List<int> bytes = new List<int>();
            string errors = string.Empty;
            int position = next, end = next;
            while (bytes.Count < 11)
            {
                int start = GetFirstChangeInLevel(position, 0);
                int stopCentre = start + (int)(9.5f * spb);
                // The frame ends when the next start edge comes more than 14 bit times after the
                // break (first byte) or more than 4 bit times after the previous stop bit centre.
                // It also ends when the stop bit lies past the samples, or when the start level
                // lasts 12.5 bit times, which is a new break.
                if (start - position > (bytes.Count == 0 ? 14 : 4) * spb || stopCentre >= count
                    || GetFirstChangeInLevel(start, 0) - start >= 12.5f * spb)
                    break;
                int value = 0;
                for (int b = 0; b < 8; b++)
                {
                    // The start bit fills the first bit time, so bit b is sampled (b + 1.5) bit
                    // times after the edge and the stop bit at 9.5.
                    bool bit = Level(start + (int)((b + 1.5f) * spb), 0) == idle;
                    // The idle level reads as 1. Received bits 1,0,0,0,0,0,0,0 give 0x01 in LSB
                    // order and 0x80 in MSB order.
                    value = settings.BitOrdering == SerialBitOrdering.LSB ? value | (bit ? 1 << b : 0) : (value << 1) | (bit ? 1 : 0);
                }
                if (Level(stopCentre, 0) != idle)
                    errors = "Stop bit error";
                bytes.Add(value);
                position = stopCentre;
                end = start + (int)(10 * spb) - 1;
            }
            PacketLINBase packet = new PacketLINBase(this, settings.Checksum);
            // The break length is given in whole bit times: 134 samples at 10 per bit gives 13. A
            // break followed by no bytes is still a frame.
            packet.ProcessFrame(packetNumber++, i, (int)Math.Round((next - i) / spb), Math.Min(end, count - 1), bytes, errors);
            BlockingUpdate.AddPacket(packet);
            // Resumes at the last stop bit centre, or at the end of the break when no byte was
            // read, so the scan always moves forward.
            i = Math.Max(position, next);
        }
        ProcessCompleted();
    }

    public override Dictionary<string, GridColumn> CreateColumnProperties()
    {
        _columnProperties = new Dictionary<string, GridColumn>();
        for (int i = 0; i < Columns.GetLength(0); i++)
            _columnProperties.Add(Columns[i, 1], new GridColumn(Columns[i, 0], Columns[i, 2], i < 13, 75, i, string.Empty, i >= 10, false, "Hex"));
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
        return new List<string> { "Data", "Header", "Error", "Unknown" };
    }

    public override bool ShouldBeExcluded(string frameType)
    {
        return false;
    }

    public override IBindingList GetPacketDefinitions(string protocol)
    {
        return protocol == "LIN" ? new FilterableBindingList<PacketLINBaseDefinition>() : null;
    }

    public override float FindClosestBaudRate(float detectedBaudRate)
    {
        if (DecodingDependant == null)
            return detectedBaudRate;
        return DecodingDependant.GetSuitableBaudRateForDataRate(detectedBaudRate, new List<float> { 2400, 9600, 10417, 19200 });
    }

    public override string GetDisplayFormat(string columnDataPropertyName)
    {
        if (_columnProperties == null || !_columnProperties.ContainsKey(columnDataPropertyName))
            return "Hex";
        return _columnProperties[columnDataPropertyName].GetDisplayFormat();
    }

    public override string ParseProtocolName(string protocolName)
    {
        return protocolName;
    }
}
