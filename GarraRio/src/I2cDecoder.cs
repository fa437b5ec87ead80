/*
 * Decodes I2C from two captured channels, and supplies the grid columns, protocol names and packet
 * lists the decoder host asks for. Initialize runs the base setup, then needs settings and a
 * second channel before it loads the data rates. FinishProcessing finds the bit rate once base
 * processing ends, unless the work was cancelled. The scan helpers share __CachedSamples, the two
 * hysteresis thresholds and BlockingUpdate, which they poll on every sample so they can stop
 * early. In every scan, sample index i maps to bufferData[i - loopRange].
 */
using Velbebex.Common;
using Velbebex.GarraRio.Properties;
using Velbebex.GarraRio.SerialDecoding;
using System;
using System.Collections.Generic;
using System.ComponentModel;

partial class I2cDecoder : PacketDecoderBase
{
    /// <summary>
    /// ShouldBeExcluded reads this list without a null check, so it must be set before filtering
    /// runs.
    /// </summary>
    private List<string> __FilterFields = null;
    /// <summary>
    /// Keyed by data property name. It stays null until CreateColumnProperties runs, and that call
    /// replaces it each time.
    /// </summary>
    private Dictionary<string, GridColumn> __ColumnProperties = null;
    private Queue<Range<uint>> __UsedPlotIndexBuffer = null;
    /// <summary>
    /// DetermineIntersect and the two cached-sample scans compare against __HysteresisAbove. The
    /// four edge scans compare against __HysteresisBelow.
    /// </summary>
    private float __HysteresisAbove = 0; // high threshold
    private float __HysteresisBelow = 0; // low threshold
    /// <summary>
    /// One-shot flags. DetermineIntersect clears each flag the first time it reports that
    /// direction, and then returns None for that direction while the flag stays false.
    /// </summary>
    private bool __CanGoHigh = true;
    private bool __CanGoLow = true;
    private int __CalculatedBitRate = 0;
    private int __NumberOfTimesSampledLow = 0;
    private int __NumberofTimesSampledHigh = 0;
    private int __EdgeCount = 0;
    private List<float> __ListDataPointsForMinMax = null;
    private List<float> __ListDataPointsForMinMaxSCL = null;
    private List<float> __ListDataPointsForMinMaxSDA = null;

    #region Overrides

    /// <summary>
    /// Because this is true, FindAvailableDecodeChannels requires the settings to supply a channel.
    /// </summary>
    public override bool RequiresMultipleChannel
    {
        get { return true; }
    }

    /// <summary>
    /// While this is null or empty, GetDisplayFormat returns "Hex".
    /// </summary>
    public override Dictionary<string, GridColumn> ColumnProperties
    {
        get { return __ColumnProperties; }
    }

    /// <summary>
    /// False when there is no BlockingUpdate. CreatePacket passes this value into every new packet.
    /// </summary>
    public bool SwitchState
    {
        get
        {
            if (BlockingUpdate != null)
                return BlockingUpdate.GetSwitchState();

            else
                return false;
        }
    }

    /// <summary>
    /// decoderName is not used. Every protocol gets the same packet type with the given addressing.
    /// </summary>
    public PacketI2CBase CreatePacket(string decoderName, SerialI2CAddressingType addressingType)
    {
        return new PacketI2CBase(this, SwitchState, addressingType);
    }

    /// <summary>
    /// The base setup runs even if the checks below then fail. The null check must come before
    /// FindAvailableDecodeChannels, which reads DecodingDependant.
    /// </summary>
    public override bool Initialize(uint circularBufferId, bool doChunking)
    {
        base.Initialize(circularBufferId, doChunking);

        if (DecodingDependant == null || !FindAvailableDecodeChannels())
            return false;

        // Find Data Rates
        FindDataRates();

        return true;
    }

    public override void FinishProcessing()
    {
        base.FinishProcessing();

        // The bit rate is skipped when the work has been cancelled during base processing.
        if (BlockingUpdate.DoWork())
            return;

        FindBitRate();

        if (BlockingUpdate.DoWork())
            return;
    }

    public override void UpdateSettings(DecoderSettingsBase settings)
    {
        // The cast throws on other settings types, so the null check only catches a null argument.
        I2cDecoderSettings tempSettings = (I2cDecoderSettings)settings;
        // A null argument leaves the previous settings in place.
        if (tempSettings != null)
            DecodingDependant = tempSettings;
    }

    /// <summary>
    /// The keys must match the names GetDataPropertyName returns for each header text, so a column
    /// added or renamed here must change there too.
    /// </summary>
    public override Dictionary<string, GridColumn> CreateColumnProperties()
    {
        __ColumnProperties = new Dictionary<string, GridColumn>();

        // counter gives each column its display position in insertion order, from 0 for "No" to 12
        // for "Voltage Delta".
        int counter = 0;

        GridColumn templateColumnProp = new GridColumn("No", "Packet Number", true, 33, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("PacketNumber", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Packet", "Packet Type", true, 75, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("Frame", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Address", "7 bit or 10 bit Slave Address", true, 75, counter, string.Empty, false, false, "Hex");
        __ColumnProperties.Add("Address", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Read/Write", "Read or Write instruction", true, 75, counter, string.Empty, false, false, "Hex");
        __ColumnProperties.Add("ReadWrite", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Data bytes", "Variable length data bytes (MSB-LSB)"
            , true, 215, counter, string.Empty, false, false, "Hex");
        __ColumnProperties.Add("DATA", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Acknowledge", "Acknowledge Status", true, 75, counter, string.Empty, false, false, "Hex");
        __ColumnProperties.Add("Ack", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Baud Rate", "Calculated Maximum Baud Rate in the packet", false, 75, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("CalculatedBaudRate", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Start Time", "Packet Start time", true, 75, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("CalculatedTimeStart", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("End Time", "Packet End time", true, 75, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("CalculatedTimeEnd", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Packet Time", "Packet length in time", false, 75, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("CalculatedTimeDiff", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Min Voltage", "Minimum Voltage in the packet", false, 75, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("CalculatedVoltMin", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Max Voltage", "Maximum Voltage in the packet", false, 75, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("CalculatedVoltMax", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Voltage Delta", "Delta between Min and Max Voltages in the packet", false, 75, counter, string.Empty, true, false, "Hex");
        // The last column gets no counter++, so counter ends at 12.
        __ColumnProperties.Add("CalculatedVoltDiff", templateColumnProp);

        return __ColumnProperties;
    }

    /// <summary>
    /// Exact, case-sensitive matches on header text. Any other text returns null.
    /// </summary>
    public override string GetDataPropertyName(string columnHeaderText)
    {
        switch (columnHeaderText)
        {
            case "No":
                return "PacketNumber";
            case "Packet":
                return "Frame";
            case "Address":
                return "Address";
            case "Read/Write":
                return "ReadWrite";
            case "Data bytes":
                return "DATA";
            case "Acknowledge":
                return "Ack";
            case "Baud Rate":
                return "CalculatedBaudRate";
            case "Start Time":
                return "CalculatedTimeStart";
            case "End Time":
                return "CalculatedTimeEnd";
            case "Packet Time":
                return "CalculatedTimeDiff";
            case "Min Voltage":
                return "CalculatedVoltMin";
            case "Max Voltage":
                return "CalculatedVoltMax";
            case "Voltage Delta":
                return "CalculatedVoltDiff";
            default:
                return null;
        }
    }

    /// <summary>
    /// The start and end times go through the header map, so renaming the "Start Time" or "End
    /// Time" header must also change these two calls.
    /// </summary>
    public override string GetPacketStartTime()
    {
        return GetDataPropertyName("Start Time");
    }

    public override string GetPacketEndTime()
    {
        return GetDataPropertyName("End Time");
    }

    /// <summary>
    /// These are header texts, not property names. Each one must have a case in
    /// GetDataPropertyName.
    /// </summary>
    public override List<string> GetStatisticColumnHeaders()
    {
        return new List<string> { "Baud Rate", "Packet Time",
            "Min Voltage", "Max Voltage", "Voltage Delta" };
    }

    public override List<string> GetFrameTypes()
    {
        return new List<string> { "Start", "Stop", "Address", "Data",
            "Error", "Unknown"};
    }

    public override bool ShouldBeExcluded(string frameType)
    {
        // An exact match on the frame type string. Names come from GetFrameTypes.
        if (__FilterFields.Contains(frameType))
            return true;

        return false;
    }

    public override IBindingList GetPacketDefinitions(string protocol)
    {
        // Null or empty returns before the switch. "I2C" and "I2C Data" each get a new, empty list
        // on every call.
        if (string.IsNullOrEmpty(protocol))
            return null;

        switch (protocol)
        {
            case "I2C Data":
            case "I2C":
                return new FilterableBindingList<PacketI2CBaseDefinition>();
            default:
                return null;
        }
    }

    public override float FindClosestBaudRate(float detectedBaudRate)
    {
        // The detected rate comes back unchanged when there are no rates or no settings. For
        // example, 99.5 returns 99.5.
        if (__AvailableDataRates.Count <= 0 || DecodingDependant == null)
            return detectedBaudRate;

        return DecodingDependant.GetSuitableBaudRateForDataRate(detectedBaudRate, __AvailableDataRates);
    }

    /// <summary>
    /// Gets the column display format that is to be used for the current column
    /// </summary>
    /// <param name="columnDataPropertyName">The column data property name</param>
    public override string GetDisplayFormat(string columnDataPropertyName)
    {
        if (ColumnProperties == null || ColumnProperties.Count <= 0)
            return "Hex";

        // The key must exist in the dictionary. Otherwise Dictionary's indexer throws
        // KeyNotFoundException.
        return ColumnProperties[columnDataPropertyName].GetDisplayFormat();
    }

    /// <summary>
    /// In some cases, the name of the protocol may be differ to that being sent by a differing software module. 
    /// </summary>
    /// <param name="protocolName">The protocol name</param>
    public override string ParseProtocolName(string protocolName)
    {
        // The short name "I2C" is changed to "I2C Data", the name listed by GetProtocolNames.
        if (protocolName == "I2C")
            return "I2C Data";

        return protocolName;
    }

    /// <summary>
    /// Clean up method
    /// </summary>
    public override void Dispose()
    {
        // References are dropped before base.Dispose runs. The lookups and scans read these
        // fields, so they cannot run after this.
        __FilterFields = null;
        __AvailableDataRates = null;
        __ColumnProperties = null;
        __CachedSamples = null;
        DecodingDependant = null;
        base.Dispose();
    }
    #endregion

    #region Data member functions

    /// <summary>
    /// The single name here is the one ParseProtocolName maps "I2C" to.
    /// </summary>
    public static List<string> GetProtocolNames()
    {
        return new List<string>
        {
            "I2C Data"
        };
    }

    /// <summary>
    /// This is the same one-shot crossing logic as the CAN decoder, and it is based only on the
    /// high threshold.
    /// </summary>
    SignalEdge DetermineIntersect(float _lastSample)
    {
        // With __HysteresisAbove at 1.5, a sample of 2.0 while __CanGoHigh is set returns Rising
        // and clears the flag, and the next 2.0 returns None. A sample exactly at 1.5 matches
        // neither branch and returns None.
        SignalEdge dataDirection = SignalEdge.None;

        if (_lastSample > __HysteresisAbove)
        {
            if (__CanGoHigh)
            {
                dataDirection = SignalEdge.Rising;
                __CanGoHigh = false;
            }
        }
        else if (_lastSample < __HysteresisAbove)
        {
            if (__CanGoLow)
            {
                dataDirection = SignalEdge.Falling;
                __CanGoLow = false;
            }
        }

        return dataDirection;
    }

    /// <summary>
    /// This returns the first sample after start that is below the high threshold, or -1. Cached
    /// samples are used ahead of bufferData, which holds samples offset by loopRange.
    /// </summary>
    private int FindFirstDataInPacket(int start, int loopRange, IList<float> bufferData, int inputSize)
    {
        // The scan starts after start. A negative index reads no sample and ends the scan, so
        // start -5 returns -1 on its first step.
        for (int i = start + 1; i < inputSize; i++)
        {
            // Cancellation returns -1, the same value as not found.
            if (BlockingUpdate.DoWork())
                return -1;

            float dataPoint = float.MaxValue;

            if (i >= 0)
            {
                // A cached sample takes priority over bufferData for the same index. With
                // loopRange 1000, index 1005 reads bufferData[5].
                if (__CachedSamples.ContainsKey(i))
                    dataPoint = __CachedSamples[i].GetValue();
                else if (i - loopRange >= 0 && i - loopRange < bufferData.Count)
                    dataPoint = bufferData[i - loopRange];
            }

            // float.MaxValue marks an index with no sample, so the scan stops there.
            if (dataPoint == float.MaxValue)
                break;

            // Strictly below. A sample equal to the threshold keeps the scan going.
            if (dataPoint < __HysteresisAbove)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// This returns the first sample back above the high threshold after the signal has gone below
    /// it, meaning the rise after a low period, despite the name.
    /// </summary>
    private int FindFirstSCLFalling(int start, int loopRange, IList<float> bufferData, int inputSize)
    {
        // Once set, this latch stays set, so any later sample above the threshold ends the scan.
        bool sclFalling = false;

        for (int i = start + 1; i < inputSize; i++)
        {
            if (BlockingUpdate.DoWork())
                return -1;

            float dataPointSCL = float.MaxValue;

            if (i >= 0)
            {
                if (__CachedSamples.ContainsKey(i))
                    dataPointSCL = __CachedSamples[i].GetValue();
                else if (i - loopRange >= 0 && i - loopRange < bufferData.Count)
                    dataPointSCL = bufferData[i - loopRange];
            }

            if (dataPointSCL == float.MaxValue)
                break;

            if (dataPointSCL < __HysteresisAbove)
                sclFalling = true;

            // With threshold 1.5 and samples 2, 0.5, 0.4, 2 after start, the latch sets at 0.5 and
            // the index of the final 2 is returned.
            if (sclFalling && dataPointSCL > __HysteresisAbove)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Unlike the scans above, this reads only bufferData and uses the low threshold. It needs a
    /// sample above the threshold before a falling crossing counts.
    /// </summary>
    private int FindFallingEdge(int start, int inputSize, int loopRange, IList<float> bufferData)
    {
        // With threshold 1.0 and samples 0.2, 1.4, 0.3, the leading 0.2 is ignored, 1.4 sets
        // wasHigh, and the index of 0.3 is returned.
        bool wasHigh = false;

        for (int i = start + 1; i < inputSize; i++)
        {
            if (BlockingUpdate.DoWork())
                return -1;

            float dataPoint = float.MaxValue;

            // Cached samples are not read here. Any index outside bufferData ends the scan.
            if (i >= 0 && i - loopRange >= 0 && i - loopRange < bufferData.Count)
                dataPoint = bufferData[i - loopRange];

            if (dataPoint == float.MaxValue)
                break;

            if (dataPoint > __HysteresisBelow)
                wasHigh = true;

            if (wasHigh && dataPoint < __HysteresisBelow)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// This needs a low sample first, so a signal that is already high does not count as rising.
    /// </summary>
    private int FindRisingEdge(int start, int inputSize, int loopRange, IList<float> bufferData)
    {
        // With threshold 1.0 and samples 1.4, 0.3, 1.2, the leading 1.4 is ignored and the index
        // of 1.2 is returned. A sample equal to the threshold neither arms nor triggers.
        bool wasLow = false;

        for (int i = start + 1; i < inputSize; i++)
        {
            if (BlockingUpdate.DoWork())
                return -1;

            float dataPoint = float.MaxValue;

            if (i >= 0 && i - loopRange >= 0 && i - loopRange < bufferData.Count)
                dataPoint = bufferData[i - loopRange];

            if (dataPoint == float.MaxValue)
                break;

            if (dataPoint < __HysteresisBelow)
                wasLow = true;

            if (wasLow && dataPoint > __HysteresisBelow)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// FindNextRisingEdge and FindNextFallingEdge have the same logic as FindRisingEdge and
    /// FindFallingEdge.
    /// </summary>
    private int FindNextRisingEdge(int start, int inputSize, int loopRange, IList<float> bufferData)
    {
        // Mirrors FindRisingEdge step for step, so any change to one must be made to both.
        bool wasLow = false;

        for (int i = start + 1; i < inputSize; i++)
        {
            if (BlockingUpdate.DoWork())
                return -1;

            float dataPoint = float.MaxValue;

            if (i >= 0 && i - loopRange >= 0 && i - loopRange < bufferData.Count)
                dataPoint = bufferData[i - loopRange];

            if (dataPoint == float.MaxValue)
                break;

            if (dataPoint < __HysteresisBelow)
                wasLow = true;

            if (wasLow && dataPoint > __HysteresisBelow)
                return i;
        }

        return -1;
    }

    private int FindNextFallingEdge(int start, int inputSize, int loopRange, IList<float> bufferData)
    {
        // Mirrors FindFallingEdge step for step.
        bool wasHigh = false;

        for (int i = start + 1; i < inputSize; i++)
        {
            if (BlockingUpdate.DoWork())
                return -1;

            float dataPoint = float.MaxValue;

            if (i >= 0 && i - loopRange >= 0 && i - loopRange < bufferData.Count)
                dataPoint = bufferData[i - loopRange];

            if (dataPoint == float.MaxValue)
                break;

            if (dataPoint > __HysteresisBelow)
                wasHigh = true;

            if (wasHigh && dataPoint < __HysteresisBelow)
                return i;
        }

        return -1;
    }

    private bool FindAvailableDecodeChannels()
    {
        // I2C needs a second channel from the settings. Without one, Initialize fails.
        if (RequiresMultipleChannel && DecodingDependant.GetChannel() == null)
            return false;

        return true;
    }
    #endregion
}
