/*
 * Keeps a GraphView's zoom and pan in step with the scroll bars of a ScrollBarScopeDecorator that
 * it builds around the scope. View changes push viewport ratio and position into the
 * LargeRangeScrollControllers. Bar movements write the view's minimum Y or horizontal offset. Two
 * flags stop each direction from echoing into the other. It also sets bar visibility and shrinks
 * the scope by the bar thickness.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal partial class ScrollSynchronizer
{
  private readonly ScrollBarScopeDecorator m_view;
  private readonly GraphView m_target;
  private bool m_applyingModelValues;
  private bool m_applyingViewValues;
  private readonly LargeRangeScrollController m_vscroll;
  private readonly LargeRangeScrollController m_hscroll;

  public static Control GetScrollBarControl(ScrollSynchronizer thisPtr)
  {
    return thisPtr.m_view;
  }

  internal ScrollSynchronizer(GraphView target, ScopeControl scope)
  {
    m_view = new ScrollBarScopeDecorator();
    m_target = target;
    m_target.AddViewChanged(new EventHandler(TargetDataChanged));
    m_vscroll = new LargeRangeScrollController();
    m_hscroll = new LargeRangeScrollController();

    #region Component Initialisation

    // OnLayout dereferences the coordinator, so it is set before any control is added. The bars
    // are created before ObserveScrollBars attaches to their adapters.
    m_view.SetScopeCoordinator(this);
    m_view.SetScopeControl(scope);
    m_view.InitializeScrollBars();
    ObserveScrollBars();
    m_view.SetVerticalBarVisible(IsHorizontallyZoomed());
    m_view.SetHorizontalBarVisible(IsVerticallyZoomed());

    #endregion
  }

  private void ObserveScrollBars()
  {
    // Observe vertical scrolling in view
    m_vscroll.AttachScrollBar(m_view.GetVerticalScrollBar());
    m_vscroll.AddValueChanged(new EventHandler(VScrollScroll));

    m_hscroll.AttachScrollBar(m_view.GetHorizontalScrollBar());
    m_hscroll.AddValueChanged(new EventHandler(HScrollScroll));
  }

  private void TargetDataChanged(object sender, EventArgs e)
  {
    m_view.SuspendLayout();

    // Set the horizontal scrollbar, if we need to 
    UpdateHorizontalScrollBar();
    // Set the vertical scrollbar, if we need to 
    UpdateVerticalScrollBar();

    // Layout resumes without running, then a single PerformLayout applies the new bar visibility
    // to the scope size through ApplyClientSize.
    m_view.ResumeLayout(false);
    m_view.PerformLayout();
  }

  private void UpdateVerticalScrollBar()
  {
    if (m_applyingViewValues)
      return;

    try
    {
      // While this flag is set, VScrollScroll ignores the ValueChanged raised by SetValue, so the
      // view is not written back with its own value.
      m_applyingViewValues = true;

      m_vscroll.SetViewportRatio(m_target.GetYTransform().Zoom());
      m_vscroll.SetValue(MapMinMaxInverse(m_target.GetYTransform().Zoom(), m_vscroll.GetMaximumValue(), -m_target.GetViewBottom()));

      m_view.SetHorizontalBarVisible(IsVerticallyZoomed());
    }
    finally
    {
      m_applyingViewValues = false;
    }
  }

  private void UpdateHorizontalScrollBar()
  {
    try
    {
      m_applyingModelValues = true;

      m_hscroll.SetViewportRatio(GetHorizontalZoom(m_target));
      // The horizontal position is mirrored against the maximum. It is set under
      // m_applyingModelValues, so HScrollScroll does not echo it.
      m_hscroll.SetValue(m_hscroll.GetMaximumValue() - MapMinMaxInverse(GetHorizontalZoom(m_target), m_hscroll.GetMaximumValue(), GetHorizontalOffset()));

      m_view.SetVerticalBarVisible(IsHorizontallyZoomed());
    }
    finally
    {
      m_applyingModelValues = false;
    }
  }

  public void ApplyClientSize(Size size)
  {
    try
    {
      m_view.SuspendScopeLayout();
      Size adjustedSize = new Size(size.Width, size.Height);

      // Example: a 400 by 300 client with a 17-pixel vertical bar becomes 383 by 300 when the
      // graph, or its sibling, is horizontally zoomed.
      if (IsHorizontallyZoomed() || IsReferenceHorizontallyZoomed())
        adjustedSize.Width -= m_view.GetVerticalScrollWidth();

      if (IsVerticallyZoomed())
        adjustedSize.Height -= m_view.GetHorizontalScrollHeight();

      m_view.SetScopeSize(adjustedSize);
    }
    finally
    {
      m_view.ResumeScopeLayout();
    }
  }

  private bool IsHorizontallyZoomed()
  {
    return GetHorizontalZoom(m_target) > 1.0D;
  }

  private bool IsReferenceHorizontallyZoomed()
  {
    return m_target.GetOwner() != null && m_target.GetOwner().GetSiblingGraph() != null && GetHorizontalZoom(m_target.GetOwner().GetSiblingGraph().GetData()) > 1.0D;
  }

  private bool IsVerticallyZoomed()
  {
    // A digital graph whose sibling shows analog data never counts as vertically zoomed.
    if (m_target.IsDigital() && m_target.GetOwner() != null && m_target.GetOwner().GetSiblingGraph() != null && m_target.GetOwner().GetSiblingGraph().IsAnalogVisible())
      return false;

    return m_target.GetYTransform().Zoom() > 1.0D;
  }

  private void VScrollScroll(object sender, EventArgs e)
  {
    if (m_applyingViewValues)
      return;

    double step = MapMinMax(m_target.GetYTransform().Zoom(), m_vscroll.GetMaximumValue(), m_vscroll.GetValue());
    m_target.SetViewMinY(-step);
  }

  private void HScrollScroll(object sender, EventArgs e)
  {
    if (m_applyingModelValues)
      return;

    SetHorizontalOffset(-MapMinMax(GetHorizontalZoom(m_target), m_hscroll.GetMaximumValue(), m_hscroll.GetValue()));
  }

  private static double MapMinMax(double viewportSize, ulong dataSize, ulong value)
  {
    // Maps a bar value in 0..dataSize onto an offset range of width 100 - 100/zoom centred on
    // zero. Example: zoom 4 and dataSize 1000 give a range of 75 and a start of -37.5, so values
    // 0, 500 and 1000 map to -37.5, 0 and 37.5. At zoom 1 every value maps to 0.
    double visibleDataRange = 100d - (100d / viewportSize);
    double start = -visibleDataRange / 2.0d;
    double scale = visibleDataRange / dataSize;
    return (value * scale) + start;
  }

  private static ulong MapMinMaxInverse(double viewportSize, ulong dataSize, double value)
  {
    double visibleDataRange = 100d - (100d / viewportSize);
    double scale = visibleDataRange / dataSize;
    double start = -visibleDataRange / 2.0d;
    // Inverse of MapMinMax: with zoom 4 and dataSize 1000, offset 0 gives (0 + 37.5) / 0.075 =
    // 500. A positive offset that converts to 0 becomes dataSize, and an offset below start
    // becomes 0.
    ulong ret = (ulong)((value - start) / scale);

    if (value > 0 && ret == 0)
      ret = dataSize;
    else if (start > value)
      ret = 0;

    return ret;
  }
}
