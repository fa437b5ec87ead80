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

  /// <summary>
  /// The units of the probe's readings typed on the wizard's units page; null for standard units.
  /// </summary>
  public string CustomUnit { get; set; }

  /// <summary>
  /// The time units typed beside them; null for standard units.
  /// </summary>
  public string CustomTimeUnit { get; set; }
}
