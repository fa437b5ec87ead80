/// <summary>
/// Holds the offset, scale and multiplier values that a graph transform saves into and restores
/// from.
/// </summary>
internal class TransformSnapshot {
  public double offset;
  public double scale;
  public double multiplier;
}
