internal partial class ScrollSynchronizer
{
  private static double GetHorizontalZoom(GraphView graph)
  {
    return graph.GetXTransform().Zoom();
  }

  private double GetHorizontalOffset()
  {
    return m_target.GetXTransform().Offset();
  }

  private void SetHorizontalOffset(double offset)
  {
    m_target.GetXTransform().SetOffset(offset);
    // The target is refreshed after the offset changes so the view is redrawn at the new position.
    m_target.Refresh();
  }
}
