using System;
using System.Collections.Generic;
using System.ComponentModel;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// Implements the service functions for the UART protocol type
/// </summary>
internal partial class UartPacketDecoder : PacketDecoderBase
{
  #region Fields

  /// <summary>
  /// The collection of frame types we don't want to display in the UART decoder UI 
  /// </summary>
  private List<string> _noDisplayFrames;

  /// <summary>
  /// The dictionary containing column properties of this smart view.
  /// </summary>
  private Dictionary<string, GridColumn> _columnProperties;

  /// <summary>
  /// Packet definition queue which will hold the definition of the packet to be decoded.
  /// </summary>
  private Queue<Range<uint>> _packetQueue;

  /// <summary>
  /// The level used to tell rising from falling edges.
  /// </summary>
  private float _avAmp;

  /// <summary>
  /// Set while a rising edge may still be reported.
  /// </summary>
  private bool _risingEdge;

  /// <summary>
  /// Set while a falling edge may still be reported.
  /// </summary>
  private bool _fallingEdge;
  #endregion

  #region Properties
  /// <summary>
  /// Gets the flag depending upon whether this service uses multiple channels or not. It does not.
  /// </summary>
  public override bool RequiresMultipleChannel
  {
    get { return false; }
  }

  /// <summary>
  /// Gets a dictionary containing the column properties relevant to this service.
  /// </summary>
  public override Dictionary<string, GridColumn> ColumnProperties
  {
    get { return this._columnProperties; }
  }

  /// <summary>
  /// Gets whether the decode result is ready.
  /// </summary>
  public bool IsDecoderReady
  {
    // Ready only when a decode result exists and reports itself valid.
    get { return BlockingUpdate != null && BlockingUpdate.IsValid(); }
  }

  #endregion

  #region Methods

  /// <summary>
  /// Creates a UART Packet definition object based upon the protocol type
  /// </summary>
  public PacketUARTBase CreateUartPacket(string selectedProtocol, SerialUARTParityDefinition parityDef, SerialBitOrdering bitOrd, SerialUARTIdleState idleState)
  {
    // Only "RS232/UART" is supported. Any other protocol returns null, which CollectPackets treats
    // as nothing to decode.
    switch (selectedProtocol)
    {
      case "RS232/UART":
        return new PacketUARTBase(this, SampleRate, parityDef, bitOrd, idleState);

      default:
        break;
    }

    return null;
  }

  /// <summary>
  /// Initializes the service
  /// </summary>
  /// <param name="circularBufferId">The circular buffer id to be associated with this decoding service.</param>
  /// <param name="doChunking">Chunking parameter.</param>
  /// <returns></returns>
  public override bool Initialize(uint circularBufferId, bool doChunking)
  {
    // The base is initialised even when the check below fails.
    base.Initialize(circularBufferId, doChunking);

    // AreSettingsValid always returns true, so only a null settings object makes this fail.
    if (_settings == null || !this.AreSettingsValid())
    {
      return false;
    }

    this.SubscribeToSettings();

    return true;
  }

  /// <summary>
  /// Returns the name of the packet type.
  /// </summary>
  /// <returns></returns>
  public override string GetPacketTypeName()
  {
    return Velbebex.GarraRio.Properties.Resources.SmartViewSerialByte;
  }

  /// <summary>
  /// Allows the packet service to see updates to Smart View settings
  /// </summary>
  /// <param name="settings">A reference to a UartDecoderSettings object which contains the packet definition</param>
  public override void UpdateSettings(DecoderSettingsBase settings)
  {
    UartDecoderSettings newSettings = settings as UartDecoderSettings;
    // Settings of any other type are ignored, and the previous UART settings are kept.
    if (newSettings != null)
    {
      _settings = newSettings;
    }
  }

  /// <summary>
  /// Creates the collection containing the column properties supported by this service.
  /// Column properties need to match table column naming requirements to support misc other features
  /// (i.e. see GetDataPropertyName to see the naming requirements).
  /// </summary>
  /// <returns>A dictionary of all the column properties supported by this service.</returns>
  public override Dictionary<string, GridColumn> CreateColumnProperties()
  {
    // Each header text here must match a case in GetDataPropertyName, and each key must be the
    // name returned there. Indexes run 0 to 12 in insertion order.
    _columnProperties = new Dictionary<string, GridColumn>();

    int colIndex = 0;

    GridColumn column = new GridColumn("No", "Frame Number", true,
                                       50, colIndex, string.Empty, true, false, "Hex");
    _columnProperties.Add("PacketNumber", column);
    colIndex++;
    column = new GridColumn("Packet", "Packet Type", true,
                            75, colIndex, string.Empty, true, false, "Hex");
    _columnProperties.Add("Frame", column);
    colIndex++;
    column = new GridColumn("Start Bit", "Start bit of the packet", true,
                            75, colIndex, string.Empty, false, false, "Hex");
    _columnProperties.Add("StartBit", column);
    colIndex++;
    column = new GridColumn("Data bytes", "Variable length data bits: 5 to 8 bits (MSB-LSB)", true,
                            400, colIndex, string.Empty, false, false, "Hex");
    _columnProperties.Add("DATA", column);
    colIndex++;
    column = new GridColumn("Parity Bit", "Parity bit of the packet", true,
                            75, colIndex, string.Empty, false, false, "Hex");
    _columnProperties.Add("ParityBit", column);
    colIndex++;
    column = new GridColumn("Stop Bit", "Stop bit(s) of the packet : 1 or 2 bits", true,
                            75, colIndex, string.Empty, false, false, "Hex");
    _columnProperties.Add("StopBits", column);
    colIndex++;
    column = new GridColumn("Error", "Error Frame type", true,
                            100, colIndex, string.Empty, true, false, "Hex");
    _columnProperties.Add("Error", column);
    colIndex++;
    column = new GridColumn("Start Time", "Frame Start time", true,
                            75, colIndex, string.Empty, true, false, "Hex");
    _columnProperties.Add("CalculatedTimeStart", column);
    colIndex++;
    column = new GridColumn("End Time", "Frame End time", true,
                            75, colIndex, string.Empty, true, false, "Hex");
    _columnProperties.Add("CalculatedTimeEnd", column);
    colIndex++;
    // This column and the three voltage columns are the ones named in GetStatisticColumnHeaders.
    column = new GridColumn("Packet Time", "Packet length in time", false,
                            75, colIndex, string.Empty, true, false, "Hex");
    _columnProperties.Add("CalculatedTimeDiff", column);
    colIndex++;
    column = new GridColumn("Min Voltage", "Minimum Voltage in the packet", false,
                            75, colIndex, string.Empty, true, false, "Hex");
    _columnProperties.Add("CalculatedVoltMin", column);
    colIndex++;
    column = new GridColumn("Max Voltage", "Maximum Voltage in the packet", false,
                            75, colIndex, string.Empty, true, false, "Hex");
    _columnProperties.Add("CalculatedVoltMax", column);
    colIndex++;
    column = new GridColumn("Voltage Delta", "Delta between Min and Max Voltages in the packet", false,
                            75, colIndex, string.Empty, true, false, "Hex");
    _columnProperties.Add("CalculatedVoltDiff", column);
    return _columnProperties;
  }

  /// <summary>
  /// Collects decoded packets. All found packets are added to the decode result object.
  /// </summary>
  public override void CollectPackets()
  {
    try
    {
      if (PacketData == null || PacketData.Count <= 0)
      {
        // Every early exit both completes the decode result and raises the completion
        // notification.
        BlockingUpdate.SetProcessCompleted();
        ProcessCompleted();
        return;
      }

      if (_settings == null)
      {
        BlockingUpdate.SetProcessCompleted();
        ProcessCompleted();
        return;
      }

      // create the packet
      SerialPacket packet = CreateUartPacket(_settings.Protocol, _settings.Parity, _settings.BitOrder, _settings.IdleState);

      if (packet == null)
      {
        BlockingUpdate.SetProcessCompleted();
        ProcessCompleted();
        return;
      }

      // While packetNumberIndex is 1, no word has been decoded, and the search starts at the first
      // level change.
      int packetNumberIndex = 1;
      int startIndex = 0;
      int endIndex = 0;

      // The bit count is start + data + parity + stop, for example 1 + 8 + 1 + 1 = 11 with parity,
      // or 10 without.
      int idleStateStopBitCount = _settings.StopBits + 1;
      if (_settings.Parity != SerialUARTParityDefinition.None)
      {
        idleStateStopBitCount++;
      }
      idleStateStopBitCount += _settings.DataBits;

      // This counts the same bits as idleStateStopBitCount. For 8 data bits, 1 stop bit and no
      // parity it gives 1 + 8 + 1 = 10.
      int totalPacketLength = 1 + _settings.DataBits + _settings.StopBits;
      if (_settings.Parity != SerialUARTParityDefinition.None)
      {
        totalPacketLength++;
      }

      for (int i = 0; i < PacketData.Count; i++)
      {
        // This returns at once, so the completion notification after the loop is not raised on
        // this path.
        if (BlockingUpdate.DoWork())
          return;

        // A new packet object is made on each pass because a processed one is kept in the decode
        // result.
        PacketUARTBase packetToProcess = CreateUartPacket(_settings.Protocol, _settings.Parity, _settings.BitOrder, _settings.IdleState);

        // does the start of our signal indicate a start bit?
        if (packetNumberIndex == 1)
        {
          int firstEdge = packet.GetFirstChangeInLevel(i);
          startIndex = firstEdge;

          //seek to next suggested edge if start bit is valid
          if (packetToProcess.IsValidPacketStartAndEnd(startIndex, totalPacketLength, _settings.StopBits))
          {
            // On success, i is set to the word's last sample, and the loop increment moves past
            // it.
            packetToProcess.ProcessWordPacket(packetNumberIndex, startIndex, out endIndex, _settings.Parity, _settings.StopBits, idleStateStopBitCount);
            BlockingUpdate.AddPacket(packetToProcess);
            packetNumberIndex++;
            //If the packet was valid, go to the end of the packet
            //the for loop will move it to the next i after that
            i = endIndex;
          }
        }
        else
        {
          // After the first word, each sample index is a candidate start unless time spacing is
          // found from it.
          startIndex = i;

          // For non-Start index values, we should look to ensure this iteration is not within the middle of an existing packet. We do not want
          // it this packet at all in that case.
          if (!packetToProcess.IsTimeSpacingFound(startIndex, out endIndex, idleStateStopBitCount))
          {
            if (packetToProcess.IsValidPacketStartAndEnd(startIndex, totalPacketLength, _settings.StopBits))
            {
              // The inclusive span must hold a whole word. For example, start 100 and end 109 give
              // 10 samples, which is enough for 10 bits.
              if (startIndex != endIndex && endIndex - startIndex + 1 >= totalPacketLength)
              {
                packetToProcess.ProcessWordPacket(packetNumberIndex, startIndex, out endIndex, _settings.Parity, _settings.StopBits, idleStateStopBitCount);
                BlockingUpdate.AddPacket(packetToProcess);
                packetNumberIndex++;

                //If the packet was valid, then skip to the end
                //of the packet for future processing
                i = endIndex;
              }
            }
          }
          else
          {
            // Jump to the next state where we think the next packet could be, at the next Level change. 
            // -1 is because the calling for-loop will add 1 back into the i value and will step in the proper direction.
            int nextLevelChange = packet.GetFirstChangeInLevel(startIndex);
            // The -1 offsets the loop increment, so the next pass starts at the level change
            // itself.
            i = nextLevelChange - 1;
          }
        }
      }

      // Finit
      ProcessCompleted();
    }
    catch (Exception)
    {
      // Finit
      ProcessCompleted();
      // Any exception ends the decode after raising completion. Words already added stay in the
      // result.
      return;
    }
  }

  /// <summary>
  /// From the supplied header (table column header text) we return what the field name to be
  /// used by the UART decoder to update misc tables and other data.
  /// </summary>
  /// <param name="columnHeaderText">Table column header string.</param>
  /// <returns>Returns the name to be used to update tables.</returns>
  public override string GetDataPropertyName(string columnHeaderText)
  {
    // Header texts must match the first GridColumn argument in CreateColumnProperties. An unknown
    // header returns null.
    switch (columnHeaderText)
    {
      case "No":
        return "PacketNumber";
      case "Packet":
        return "Frame";
      case "Start Bit":
        return "StartBit";
      case "Data bytes":
        return "DATA";
      case "Parity Bit":
        return "ParityBit";
      case "Stop Bit":
        return "StopBits";
      case "Error":
        return "Error";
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
    }
    return null;
  }

  /// <summary>
  /// Provides the name of the property which will be used to index the starting time value for this decode packet.
  /// </summary>
  /// <returns>Returns the name of the property to index the start time of the packet.</returns>
  public override string GetPacketStartTime()
  {
    // The lookup goes through the header text, so it keeps the key in step with the column table.
    return GetDataPropertyName("Start Time");
  }

  /// <summary>
  /// Provides the name of the property which will be used to index the ending time of this decoded packet.
  /// </summary>
  public override string GetPacketEndTime()
  {
    return GetDataPropertyName("End Time");
  }

  /// <summary>
  /// Provides all the properties that this smart view exports as statistics
  /// </summary>
  public override List<string> GetStatisticColumnHeaders()
  {
    // These header texts must match those of the columns created hidden in CreateColumnProperties.
    return new List<string> { "Packet Time", "Min Voltage", "Max Voltage", "Voltage Delta" };
  }

  /// <summary>
  /// Gets a collection of all the different frame types that this service can produce.
  /// </summary>
  /// <returns>A collection containing all the supported different frame types.</returns>
  public override List<string> GetFrameTypes()
  {
    return new List<string> { "Data", "Error", "Unknown" };
  }

  /// <summary>
  /// Sees if the supplied packet type is one that should be excluded from display.
  /// </summary>
  /// <param name="frameType">The packet type to look up.</param>
  /// <returns>True if the packet type is one not to be displayed.</returns>
  public override bool ShouldBeExcluded(string frameType)
  {
    if (_noDisplayFrames.Contains(frameType))
    {
      return true;
    }

    return false;
  }

  /// <summary>
  /// Gets the packet definitions for the specified protocol
  /// </summary>
  /// <param name="protocol">The protocol to get the packet definitions from</param>
  public override IBindingList GetPacketDefinitions(string protocol)
  {
    if (string.IsNullOrEmpty(protocol))
    {
      return null;
    }
    // A new empty list is returned on each call. Any protocol other than "RS232/UART" gives null.
    switch (protocol)
    {
      case "RS232/UART":
        return new FilterableBindingList<PacketUARTBaseDefinition>();

      default:
        break;
    }

    return null;
  }

  /// <summary>
  /// Finds the closest baud rate from the suggested baud rate list to the passed value
  /// </summary>
  /// <param name="detectedBaudRate">The value to find the closest match to</param>
  public override float FindClosestBaudRate(float detectedBaudRate)
  {
    // With no suggested rates or no settings, the detected rate is returned unchanged.
    if (__AvailableDataRates.Count <= 0 || _settings == null)
    {
      return detectedBaudRate;
    }

    return _settings.GetSuitableBaudRateForDataRate(detectedBaudRate, __AvailableDataRates);
  }

  /// <summary>
  /// Gets the display format for the specified column name
  /// </summary>
  public override string GetDisplayFormat(string columnDataPropertyName)
  {
    // With no columns built, "Hex" is returned, which every column uses. A name missing from a
    // built table throws KeyNotFoundException.
    if (_columnProperties == null || _columnProperties.Count <= 0)
    {
      return "Hex";
    }
    return _columnProperties[columnDataPropertyName].GetDisplayFormat();
  }

  /// <summary>
  /// This method allows the decode service to modify the string passed in as a name of
  /// the protocol.
  /// </summary>
  /// <param name="protocolName"></param>
  /// <returns></returns>
  public override string ParseProtocolName(string protocolName)
  {
    return protocolName;
  }

  /// <summary>
  /// Cleans up service object by releasing all managed resources.
  /// </summary>
  public override void Dispose()
  {
    _noDisplayFrames = null;
    __AvailableDataRates = null;
    _columnProperties = null;

    _levelAnalysis = null;
    _settings = null;

    base.Dispose();
  }

  /// <summary>
  /// Gets the protocols handled by this service.
  /// </summary>
  public static List<string> GetSupportedProtocols()
  {
    return new List<string> { "RS232/UART" };
  }

  /// <summary>
  /// Sorts the values and returns the largest or the smallest of them.
  /// </summary>
  /// <param name="values">The values to look through.</param>
  /// <param name="largest">True to return the largest value.</param>
  private static float GetExtremeValue(List<float> values, bool largest)
  {
    // This sorts the caller's list in place. An empty list throws ArgumentOutOfRangeException on
    // the index access.
    values.Sort();
    if (largest)
    {
      if (values[0] > values[values.Count - 1])
      {
        return values[0];
      }
      return values[values.Count - 1];
    }
    if (values[0] < values[values.Count - 1])
    {
      return values[0];
    }
    return values[values.Count - 1];
  }

  /// <summary>
  /// Determines which points are falling or rising edges and returns a SignalEdge value based off that information.
  /// </summary>
  /// <param name="value">The input point to determine the signal edge.</param>
  /// <returns>Returns the value associated with the type of edge detected.</returns>
  private SignalEdge GetSignalEdge(float value)
  {
    // Each flag lets one edge through and is then cleared here. With _avAmp 1.5, the first 2.0
    // gives Rising and later ones give None. A value equal to _avAmp never reports an edge.
    SignalEdge signalEdge = SignalEdge.None;

    //rising edge detection
    if (value > _avAmp)
    {
      if (_risingEdge == true)
      {
        signalEdge = SignalEdge.Rising;
        _risingEdge = false;
      }
    }
    //falling edge detection
    else if (value < _avAmp && _fallingEdge == true)
    {
      signalEdge = SignalEdge.Falling;
      _fallingEdge = false;
    }
    return signalEdge;
  }

  /// <summary>
  /// Verifies whether or not the settings for this decoding service are valid.
  /// </summary>
  /// <returns>Returns true if the settings are valid.</returns>
  private bool AreSettingsValid()
  {
    // This always returns true, so Initialize only checks that settings exist.
    return true;
  }
  #endregion
}
