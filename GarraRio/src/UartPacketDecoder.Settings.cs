using System.Collections.Generic;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// The UART decoder's settings and the baud rates it suggests.
/// </summary>
internal partial class UartPacketDecoder
{
  private LevelAnalyzer _levelAnalysis;

  /// <summary>The standard baud rates, offered by the settings dialog and suggested to the settings.</summary>
  internal static readonly int[] StandardBaudRates = { 300, 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200, 230400, 460800, 921600 };

  private UartDecoderSettings _settings
  {
    get { return (UartDecoderSettings)DecodingDependant; }
    set { DecodingDependant = value; }
  }

  public UartPacketDecoder()
  {
    _noDisplayFrames = new List<string>();
  }

  /// <summary>
  /// Takes the standard baud rates as the suggestions for the settings' rate.
  /// </summary>
  private void SubscribeToSettings()
  {
    __AvailableDataRates = new List<float>();
    foreach (int rate in StandardBaudRates)
      __AvailableDataRates.Add(rate);
  }
}
