/*
 * Passes every IScrollable property and the scroll handler registration straight through to the
 * wrapped scroll bar. It holds no state of its own, so range and value rules are the scroll bar's.
 */
using System.Windows.Forms;

/// <summary>
/// Lets a Windows Forms scroll bar serve as the IScrollable a LargeRangeScrollController drives.
/// </summary>
internal class ScrollBarAdapter : IScrollable
{
  private readonly ScrollBar m_scrollBar;

  public ScrollBarAdapter(ScrollBar scrollBar)
  {
    m_scrollBar = scrollBar;
  }

  public int Maximum
  {
    get { return m_scrollBar.Maximum; }
    set { m_scrollBar.Maximum = value; }
  }

  public int LargeChange
  {
    get { return m_scrollBar.LargeChange; }
    set { m_scrollBar.LargeChange = value; }
  }

  public int SmallChange
  {
    get { return m_scrollBar.SmallChange; }
    set { m_scrollBar.SmallChange = value; }
  }

  public int Value
  {
    get { return m_scrollBar.Value; }
    // The ScrollBar setter throws when the value lies outside Minimum to Maximum.
    set { m_scrollBar.Value = value; }
  }

  public void AddScrollEventHandler(ScrollEventHandler eventHandler)
  {
    m_scrollBar.Scroll += eventHandler;
  }

  public void RemoveScrollEventHandler(ScrollEventHandler eventHandler)
  {
    m_scrollBar.Scroll -= eventHandler;
  }
}
