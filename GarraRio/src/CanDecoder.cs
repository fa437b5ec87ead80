/*
 * Decodes a sampled CAN signal into displayable packets for the protocol names "CAN High" and "CAN
 * Low", and describes the grid columns those packets fill. UpdateSettings supplies
 * DecodingDependant, which Initialize, CollectPackets and FindClosestBaudRate all check for;
 * CreateColumnProperties fills the column table that ColumnProperties and GetDisplayFormat read.
 * CollectPackets walks PacketData with one packet object used only to classify positions, creates
 * a fresh packet for each frame it records and hands it to BlockingUpdate, going back over the
 * previous packet when it is flagged as a possible error. Header text, data property keys,
 * statistic headers and frame type names are plain strings that must agree across the methods that
 * use them.
 */
using Velbebex.Common;
using Velbebex.GarraRio.Properties;
using Velbebex.GarraRio.SerialDecoding;
using System;
using System.Collections.Generic;
using System.ComponentModel;

partial class CanDecoder : PacketDecoderBase
{
    /// <summary>
    /// Frame type names that ShouldBeExcluded matches against; it starts null and Dispose sets it
    /// back to null, so it must be assigned before ShouldBeExcluded is called.
    /// </summary>
    private List<string> __FilterFields = null;
    /// <summary>
    /// Column table keyed by data property name (such as "CRCSeq"), not by header text; null until
    /// CreateColumnProperties runs and again after Dispose.
    /// </summary>
    private Dictionary<string, GridColumn> __ColumnProperties = null;
    private Queue<Range<uint>> __UsedPlotIndexBuffer = null;
    private int __NumberOfTimesSampledLow = 0;
    private float __HysteresisAbove = 0; // high threshold
    private float __HysteresisBelow = 0; // low threshold
    private float __SignalMax = 0;
    private float __SignalMin = 0;
    /// <summary>
    /// Edge latches for DetermineIntersect: each is cleared once its direction is reported, so a
    /// rising or falling edge is reported only once until the flag is set true again.
    /// </summary>
    private bool __CanGoHigh = true;
    private bool __CanGoLow = true;
    private int __BitsInFrame = 0;
    private float __CurrentBit = 0;
    private int __NumberOfBitsStuffed = 0;
    private int __NumberOfBitsStuffedPosition = 0;
    private bool __UpdatingPreambleIndex = false;
    private SignalEdge __CurrentEdge = SignalEdge.None;
    private List<float> __ListDataPointsForMinMax = null;
    private float __BitTimeMax = 0;
    private bool __FindFirstDominantEdge = false;
    private int __EdgeCount = 0;
    private bool __DataPointIsClassicallyConsistent = false;
    private float __VoltageMax = 0;
    private float __VoltageMin = 0;
    private float __HighLevel = 0;
    private float __LowLevel = 0;

    #region Overrides

    /// <summary>
    /// Always false here, so callers see this decoder as needing only one channel.
    /// </summary>
    public override bool RequiresMultipleChannel
    {
        get { return false; }
    }

    public override Dictionary<string, GridColumn> ColumnProperties
    {
        get { return __ColumnProperties; }
    }

    /// <summary>
    /// Read each time CreatePacket builds a packet and passed into its constructor; with no
    /// BlockingUpdate it is false.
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
    /// Only the two names from GetProtocolNames give a packet. Any other protocol name gives null,
    /// and CollectPackets then stops early.
    /// </summary>
    public PacketCANBase CreatePacket(string decoderName)
    {
        switch (decoderName)
        {
            // Matching is exact and case-sensitive, so "CAN high" or a name with extra spaces
            // falls to the default and yields null.
            case "CAN High":
                return new PacketCANH(this, SwitchState);
            case "CAN Low":
                return new PacketCANL(this, SwitchState);
            default:
                return null;
        }
    }

    /// <summary>
    /// Runs the base initialisation first, then fails only when no settings have been supplied,
    /// because FindAvailableDecodeChannels returns true; FindDataRates runs only once that check
    /// passes.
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

    public override string GetPacketTypeName()
    {
        return Resources.Identifier;
    }

    public override void UpdateSettings(DecoderSettingsBase settings)
    {
        // A direct cast: settings of another type throw InvalidCastException, while null passes
        // through and is ignored, so any earlier settings stay in place.
        SimpleSerialDecoderSettings tempSettings = (SimpleSerialDecoderSettings)settings;
        if (tempSettings != null)
            DecodingDependant = tempSettings;
    }

    /// <summary>
    /// Rebuilds the table on every call, discarding any earlier one. Each entry gets counter as its
    /// position, giving 23 columns numbered 0 to 22 in the order added; the keys must match what
    /// GetDataPropertyName returns for each header.
    /// </summary>
    public override Dictionary<string, GridColumn> CreateColumnProperties()
    {
        __ColumnProperties = new Dictionary<string, GridColumn>();

        int counter = 0;

        GridColumn templateColumnProp = new GridColumn("No", "Frame Number", true, 30, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("PacketNumber", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("ID", "Arbitration ID of the frame. (11 bit for Standard format or 29 bit for Extended format)", true, 40, counter, string.Empty, false, false, "Hex");
        __ColumnProperties.Add("ID", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Frame", "CAN Frame type", true, 50, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("Frame", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("RTR", "RTR bit", true, 30, counter, string.Empty, false, false, "Hex");
        __ColumnProperties.Add("RTR", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("SRR", "SRR bit", true, 33, counter, string.Empty, false, false, "Hex");
        __ColumnProperties.Add("SRR", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("IDE", "IDE bit", true, 30, counter, string.Empty, false, false, "Hex");
        __ColumnProperties.Add("IDE", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("R0", "Reserved(R0) bit", true, 23, counter, string.Empty, false, false, "Hex");
        __ColumnProperties.Add("R0", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("R1", "Reserved(R1) bit", true, 23, counter, string.Empty, false, false, "Hex");
        __ColumnProperties.Add("R1", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("DLC", "4 bit Data Length : DLC3- DLC0", true, 30, counter, string.Empty, false, false, "Hex");
        __ColumnProperties.Add("DLC", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Data bytes", "Variable length data bytes(0 to 8 bytes) : Dn - D0 (MSB - LSB)", true, 120, counter, string.Empty, false, false, "Hex");
        __ColumnProperties.Add("DATA", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("CRC Sequence", "15 bit CRC Sequence", true, 50, counter, string.Empty, false, false, "Hex");
        __ColumnProperties.Add("CRCSeq", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("CRC Delimiter", "CRC Delimiter bit", true, 45, counter, string.Empty, false, false, "Hex");
        __ColumnProperties.Add("CRCDelim", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("ACK Slot", "ACK Slot bit", true, 48, counter, string.Empty, false, false, "Hex");
        __ColumnProperties.Add("ACKSlot", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("ACK Delimiter", "ACK Delimiter bit", true, 45, counter, string.Empty, false, false, "Hex");
        __ColumnProperties.Add("ACKDelim", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Error", "Error Frame type", true, 71, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("Error", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Stuffed Bits", "Number of Stuff Bits in the frame", false, 50, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("CalculatedStuffedBits", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Baud Rate", "Calculated Maximum Baud Rate in the frame", false, 50, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("CalculatedBaudRate", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Start Time", "Frame Start time", true, 50, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("CalculatedTimeStart", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("End Time", "Frame End time", true, 50, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("CalculatedTimeEnd", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Frame Time", "Frame length in time", false, 50, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("CalculatedTimeDiff", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Min Voltage", "Minimum Voltage in the frame", false, 50, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("CalculatedVoltMin", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Max Voltage", "Maximum Voltage in the frame", false, 50, counter, string.Empty, true, false, "Hex");
        __ColumnProperties.Add("CalculatedVoltMax", templateColumnProp);
        counter++;

        templateColumnProp = new GridColumn("Voltage Delta", "Delta between Min and Max Voltages in the frame", false, 50, counter, string.Empty, true, false, "Hex");
        // Last column, so the counter is not advanced again.
        __ColumnProperties.Add("CalculatedVoltDiff", templateColumnProp);

        return __ColumnProperties;
    }

    public override void CollectPackets()
    {
        try
        {
            // Each early exit here calls both BlockingUpdate.SetProcessCompleted and
            // ProcessCompleted; the normal and exception paths at the end call only
            // ProcessCompleted.
            if (PacketData == null || PacketData.Count <= 0)
            {
                BlockingUpdate.SetProcessCompleted();
                ProcessCompleted();
                return;
            }

            if (DecodingDependant == null)
            {
                BlockingUpdate.SetProcessCompleted();
                ProcessCompleted();
                return;
            }

            // Used only for classification (GetFirstChangeInLevel, GetPacketType, IsBitDominant);
            // it is never added to BlockingUpdate, and each recorded frame gets its own new
            // packet.
            PacketCANBase packetCANBase = CreatePacket(((DecoderSettingsBase)DecodingDependant).Protocol);
            if (packetCANBase == null)
            {
                BlockingUpdate.SetProcessCompleted();
                ProcessCompleted();
                return;
            }

            // indexCounter is the number given to the next packet added, starting at 1 and raised
            // after each add; currentPosition remembers where the last initial or Data packet
            // began and is reused after the loop.
            int indexCounter = 1;
            int currentPosition = 0, packetEnd = 0;
            int currentCANStatus = 0;
            int endError = 0;

            SerialPacket errorPacket = null;
            string packetType = "Unknown";

            bool isEndError = false;
            bool endOfErrorFrameCheck = false;
            bool foundInitialFrame = false;

            // Branches move index to packetEnd, so the loop's own increment resumes one past the
            // end of the frame just handled.
            for (int index = 0; index < PacketData.Count; index++)
            {
                // When DoWork returns true the method returns at once, without ProcessCompleted or
                // the trailing-packet step below.
                if (BlockingUpdate.DoWork())
                    return;

                // Runs at most once per call: displaying the packet raises indexCounter to 2, and
                // not displaying it sets foundInitialFrame, either of which sends later positions
                // to the else branch.
                if (indexCounter == 1 && !foundInitialFrame)
                {
                    currentPosition = index;
                    PacketCANBase packetCANInitial = CreatePacket(((DecoderSettingsBase)DecodingDependant).Protocol);

                    packetCANInitial.ProcessUnknownPacket(indexCounter, currentPosition, out packetEnd, true);

                    index = packetEnd;

                    if (packetCANInitial.ShouldDisplay)
                    {
                        BlockingUpdate.AddPacket(packetCANInitial);
                        indexCounter++;
                    }
                    else
                    {
                        foundInitialFrame = true;
                    }
                }
                else
                {
                    // errorPacket becomes the most recently added packet whenever any exist; it is
                    // the candidate re-examined below and the source of error type and position
                    // for an Error frame.
                    if (BlockingUpdate.GetPacketCount() > 0)
                        errorPacket = BlockingUpdate.GetLastPacket();

                    isEndError = false;

                    if (errorPacket != null)
                    {
                        // endError keeps the current position so that a re-examined packet that
                        // proves not to end in an error returns scanning to where it was.
                        endError = index;

                        // For a possible error, classification restarts on the position after
                        // ErrorIndex. An Error result trims the packet to StartIndex..ErrorIndex
                        // and sets isEndError, so the classification just made is kept and the
                        // error frame begins after ErrorIndex; Overload or anything else restores
                        // index and keeps the packet's full extent as non-error.
                        if (errorPacket.Validity == SerialPacketValidity.PossibleError)
                        {
                            // Movement to determine error packet
                            index = errorPacket.ErrorIndex + 1;
                            currentCANStatus = packetCANBase.GetFirstChangeInLevel(index);
                            packetType = packetCANBase.GetPacketType(index, currentCANStatus - 1, errorPacket, out packetEnd, out endOfErrorFrameCheck);

                            if (packetType == "Error")
                            {
                                isEndError = true;

                                // Have an error packet to be stored in the appropriate packet
                                errorPacket.MarkAsErrorPacket(errorPacket.StartIndex, errorPacket.ErrorIndex);
                            }
                            else if (packetType == "Overload")
                            {
                                index = endError;
                                errorPacket.MarkAsNonErrorPacket(errorPacket.StartIndex, errorPacket.EndIndex);
                            }
                            else
                            {
                                index = endError;
                                errorPacket.MarkAsNonErrorPacket(errorPacket.StartIndex, errorPacket.EndIndex);
                            }
                        }
                    }

                    // Skipped only when the re-examination above already classified from the error
                    // position.
                    if (!isEndError)
                    {
                        currentCANStatus = packetCANBase.GetFirstChangeInLevel(index);
                        packetType = packetCANBase.GetPacketType(index, currentCANStatus - 1, errorPacket, out packetEnd, out endOfErrorFrameCheck);
                    }

                    // When GetPacketType reports this, the last added packet's end is pulled back
                    // by one position; for example StartIndex 10 and EndIndex 60 become 10 to 59.
                    if (endOfErrorFrameCheck)
                    {
                        PacketCANBase packetToTrim = BlockingUpdate.GetLastAddedPacket() as PacketCANBase;
                        if(packetToTrim != null)
                            packetToTrim.TrimPacket(packetToTrim.StartIndex, packetToTrim.EndIndex - 1);
                    }

                    if (packetType == "Interframe")
                    {
                        // packetEnd - index + 1 is the frame length in positions: index 40 with
                        // packetEnd 52 gives 13 and a packet is added, while a packetEnd below
                        // index adds nothing but still moves index.
                        if (packetEnd - index + 1 > 0)
                        {
                            PacketCANBase packetCANIntermission = CreatePacket(((DecoderSettingsBase)DecodingDependant).Protocol);
                            packetCANIntermission.ProcessSpecialPacket(indexCounter, index, packetEnd, packetType, false);
                            BlockingUpdate.AddPacket(packetCANIntermission);
                            indexCounter++;
                        }

                        index = packetEnd;
                    }
                    else if (packetType == "Error")
                    {
                        if (packetEnd - index + 1 > 0)
                        {
                            // With a previous packet available, the error frame takes its
                            // ErrorType and ErrorIndex; with none, it is recorded as a plain
                            // special packet with the final flag true.
                            PacketCANBase packetCANError = CreatePacket(((DecoderSettingsBase)DecodingDependant).Protocol);
                            // Retrieve error type from errorType
                            if (errorPacket != null)
                                packetCANError.ProcessErrorPacket(indexCounter, index, packetEnd, packetType, errorPacket.ErrorType, errorPacket.ErrorIndex);
                            else
                                packetCANError.ProcessSpecialPacket(indexCounter, index, packetEnd, packetType, true);

                            BlockingUpdate.AddPacket(packetCANError);
                            indexCounter++;
                        }

                        index = packetEnd;
                    }
                    else if (packetType == "Overload")
                    {
                        if (packetEnd - index + 1 > 0)
                        {
                            PacketCANBase packetCANOverload = CreatePacket(((DecoderSettingsBase)DecodingDependant).Protocol);
                            packetCANOverload.ProcessSpecialPacket(indexCounter, index, packetEnd, packetType, false);
                            BlockingUpdate.AddPacket(packetCANOverload);
                            indexCounter++;
                        }

                        index = packetEnd;
                    }
                    else if (packetType == "Data")
                    {
                        currentPosition = index;

                        PacketCANBase packetCANData = CreatePacket(((DecoderSettingsBase)DecodingDependant).Protocol);

                        // Checks the gap from the classified position to the next level change
                        // against the packet's NumberOfBitsStuffed; with a level change 8
                        // positions later and a limit of 5, the gap of 8 exceeds it, so a
                        // two-position Unknown packet is recorded instead of decoding a data frame
                        // and scanning resumes two positions on.
                        int firstEdgePosition = packetCANData.GetFirstChangeInLevel(currentCANStatus);

                        if ((firstEdgePosition - currentCANStatus) > packetCANData.NumberOfBitsStuffed)
                        {
                            packetEnd = currentPosition + 1;
                            packetCANData.ProcessSpecialPacket(indexCounter, currentPosition, packetEnd, "Unknown", true);
                        }
                        else
                        {
                            packetCANData.ProcessDataPacket(indexCounter, currentPosition, out packetEnd);
                        }

                        BlockingUpdate.AddPacket(packetCANData);
                        indexCounter++;

                        index = packetEnd;
                    }
                    else
                    {
                        // Any other type is only recorded when nothing has been numbered yet and
                        // the sample at this position is dominant; the packet then starts at
                        // position 0. Otherwise this position is passed over and the loop moves to
                        // the next.
                        if (packetCANBase.IsBitDominant(PacketData[index].Index) && indexCounter == 1)
                        {
                            PacketCANBase packetCANErrorFrame = CreatePacket(((DecoderSettingsBase)DecodingDependant).Protocol);
                            packetCANErrorFrame.ProcessUnknownPacket(indexCounter, 0, out packetEnd, true);
                            BlockingUpdate.AddPacket(packetCANErrorFrame);
                            indexCounter++;
                            index = packetEnd;
                        }
                    }

                }
            }

            // A trailing packet left as UnknownCAN, Error or PossibleError is replaced by an
            // unknown packet with the same number, started at currentPosition and built with the
            // final flag false.
            if (BlockingUpdate.GetPacketCount() > 0)
            {
                PacketCANBase lastPacket = BlockingUpdate.GetLastPacket() as PacketCANBase;

                if (lastPacket != null)
                {
                    if (lastPacket.Validity == SerialPacketValidity.UnknownCAN || lastPacket.Validity == SerialPacketValidity.Error || lastPacket.Validity == SerialPacketValidity.PossibleError)
                    {
                        int packetNumber = lastPacket.PacketNumber;
                        BlockingUpdate.DeletePacket(lastPacket);

                        lastPacket = CreatePacket(((DecoderSettingsBase)DecodingDependant).Protocol);
                        lastPacket.ProcessUnknownPacket(packetNumber, currentPosition, out packetEnd, false);

                        BlockingUpdate.AddPacket(lastPacket);
                    }
                }

            }
            ProcessCompleted();
        }
        catch (Exception)
        {
            // Any exception ends decoding quietly; ProcessCompleted still runs.
            ProcessCompleted();
        }
    }

    /// <summary>
    /// Maps header text to the data property key used in the column table, so "Data bytes" gives
    /// "DATA" and "Stuffed Bits" gives "CalculatedStuffedBits"; unknown text gives null. Must stay
    /// in step with CreateColumnProperties.
    /// </summary>
    public override string GetDataPropertyName(string columnHeaderText)
    {
        switch (columnHeaderText)
        {
            case "No":
                return "PacketNumber";
            case "ID":
                return "ID";
            case "Frame":
                return "Frame";
            case "RTR":
                return "RTR";
            case "SRR":
                return "SRR";
            case "IDE":
                return "IDE";
            case "R0":
                return "R0";
            case "R1":
                return "R1";
            case "DLC":
                return "DLC";
            case "Data bytes":
                return "DATA";
            case "CRC Sequence":
                return "CRCSeq";
            case "CRC Delimiter":
                return "CRCDelim";
            case "ACK Slot":
                return "ACKSlot";
            case "ACK Delimiter":
                return "ACKDelim";
            case "Error":
                return "Error";
            case "Stuffed Bits":
                return "CalculatedStuffedBits";
            case "Baud Rate":
                return "CalculatedBaudRate";
            case "Start Time":
                return "CalculatedTimeStart";
            case "End Time":
                return "CalculatedTimeEnd";
            case "Frame Time":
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

    public override string GetPacketStartTime()
    {
        // Returns the property name "CalculatedTimeStart", not a time value.
        return GetDataPropertyName("Start Time");
    }

    public override string GetPacketEndTime()
    {
        // Likewise returns "CalculatedTimeEnd".
        return GetDataPropertyName("End Time");
    }

    /// <summary>
    /// Each header must appear in GetDataPropertyName's switch; all six map to keys starting with
    /// "Calculated".
    /// </summary>
    public override List<string> GetStatisticColumnHeaders()
    {
        // Note : Update if adding more Statistics
        return new List<string> { "Stuffed Bits", "Baud Rate", "Frame Time",
            "Min Voltage", "Max Voltage", "Voltage Delta" };
    }

    /// <summary>
    /// Interframe, Error, Overload and Data are the strings CollectPackets compares packetType
    /// with, and Unknown is the type it passes for a rejected data frame.
    /// </summary>
    public override List<string> GetFrameTypes()
    {
        // Note : Update if adding more Frame Types
        return new List<string> { "Interframe", "Data", "Remote", "Error",
            "Overload", "Unknown"};
    }

    /// <summary>
    /// Exact, case-sensitive match against __FilterFields.
    /// </summary>
    public override bool ShouldBeExcluded(string frameType)
    {
        if (__FilterFields.Contains(frameType))
            return true;

        return false;
    }

    /// <summary>
    /// Empty or null names return null; both CAN names share one definition type and get a new
    /// empty list on each call.
    /// </summary>
    public override IBindingList GetPacketDefinitions(string protocol)
    {
        if (string.IsNullOrEmpty(protocol))
            return null;

        switch (protocol)
        {
            case "CAN High":
            case "CAN Low":
                return new FilterableBindingList<PacketCANBaseDefinition>();
            default:
                return null;
        }
    }

    public override float FindClosestBaudRate(float detectedBaudRate)
    {
        // With no known data rates or no settings the detected value comes back unchanged, so
        // 499000 stays 499000.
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
        // Falls back to "Hex" before CreateColumnProperties has run. The argument is a data
        // property key such as "CRCSeq", not header text; a key not in the table throws
        // KeyNotFoundException.
        if (ColumnProperties == null || ColumnProperties.Count <= 0)
            return "Hex";

        return ColumnProperties[columnDataPropertyName].GetDisplayFormat();
    }

    /// <summary>
    /// In some cases, the name of the protocol may be differ to that being sent by a differing software module. 
    /// </summary>
    /// <param name="protocolName">The protocol name</param>
    public override string ParseProtocolName(string protocolName)
    {
        // Returns the name unchanged, so it must already match "CAN High" or "CAN Low" for
        // CreatePacket.
        return protocolName;
    }

    /// <summary>
    /// Clean up method
    /// </summary>
    public override void Dispose()
    {
        // After this, ColumnProperties returns null and GetDisplayFormat falls back to "Hex"; the
        // decoder needs new settings before Initialize can succeed again.
        __FilterFields = null;
        __AvailableDataRates = null;
        __ColumnProperties = null;
        __CachedSamples = null;
        __ListDataPointsForMinMax = null;
        DecodingDependant = null;
        base.Dispose();
    }
    #endregion

    #region Data member functions

    /// <summary>
    /// A new list on each call; the names must match the cases in CreatePacket and
    /// GetPacketDefinitions.
    /// </summary>
    public static List<string> GetProtocolNames()
    {
        return new List<string>
        {
            "CAN High",
            "CAN Low"
        };
    }

    /// <summary>
    /// Sorts the caller's list in place, so its order changes. After an ascending sort the first
    /// element is the smallest and the last the largest, so [3, 1, 2] becomes [1, 2, 3] and gives 3
    /// for findMax and 1 otherwise; an empty list throws ArgumentOutOfRangeException.
    /// </summary>
    private static float GetExtremeValue(List<float> values, bool findMax)
    {
        values.Sort();

        if (findMax)
        {
            if (values[0] > values[values.Count - 1])
                return values[0];

            return values[values.Count - 1];
        }

        if (values[0] < values[values.Count - 1])
            return values[0];

        return values[values.Count - 1];
    }

    /// <summary>
    /// Compares the sample with __HysteresisAbove only: above it gives Rising while __CanGoHigh is
    /// set, below it gives Falling while __CanGoLow is set, and equal gives None. With 2.5 as the
    /// threshold, 2.7 gives Rising once and then None on later calls.
    /// </summary>
    SignalEdge DetermineIntersect(float _lastSample)
    {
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
    /// Returns true, so this step of Initialize never fails.
    /// </summary>
    private bool FindAvailableDecodeChannels()
    {
        return true;
    }

    #endregion
}
