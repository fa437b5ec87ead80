/// <summary>
/// Value store for scaling ranges used while changing probes.
/// </summary>
class ProbeRangeMapping
{
  /// <summary>
  /// Guid.Empty stands for no old probe, which HasOldProbe checks.
  /// </summary>
  private readonly System.Guid _oldProbe;
  private readonly System.Guid _newProbe;
  /// <summary>
  /// Null stands for no old range, which HasOldRange checks.
  /// </summary>
  private readonly ChannelConfig _oldRange;
  private readonly ChannelConfig _newRange;

  /// <summary>
  /// Stores the four values as given, without validation, and the readonly fields cannot be
  /// reassigned afterwards.
  /// </summary>
  public ProbeRangeMapping(System.Guid oldProbe, System.Guid newProbe, ChannelConfig oldRange, ChannelConfig newRange)
  {
    _oldProbe = oldProbe;
    _newProbe = newProbe;
    _oldRange = oldRange;
    _newRange = newRange;
  }

  public System.Guid OldProbe
  {
    get { return _oldProbe; }
  }

  public System.Guid NewProbe
  {
    get { return _newProbe; }
  }

  public ChannelConfig OldRange
  {
    get { return _oldRange; }
  }

  public ChannelConfig NewRange
  {
    get { return _newRange; }
  }

  public bool HasOldProbe
  {
    get { return _oldProbe != System.Guid.Empty; }
  }

  public bool HasOldRange
  {
    get { return _oldRange != null; }
  }
}
