/// <summary>
/// A custom probe's choices made in the probe wizard.
/// </summary>
public partial class ProbeSetting
{
  /// <summary>
  /// The probe's ranges follow the device's input ranges instead of a list entered by hand.
  /// </summary>
  public bool AutoManageRanges { get; set; }

  /// <summary>
  /// The probe lets the channel auto-range between its ranges.
  /// </summary>
  public bool AutoRanging { get; set; }
}
