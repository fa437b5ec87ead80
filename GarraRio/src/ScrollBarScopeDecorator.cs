/*
 * A UserControl that frames a scope control with a right-docked vertical scroll bar and a
 * bottom-docked horizontal one, exposing each through an IScrollable adapter. It does no sizing of
 * its own: every layout pass hands the client size to the ScrollSynchronizer, which sizes the
 * child through SetScopeSize. SetScopeCoordinator must come before the first layout.
 * SetScopeControl must come before the child's layout and size calls. The adapter getters return
 * null until InitializeScrollBars has run.
 */
using System.Drawing;
using System.Windows.Forms;

internal partial class ScrollBarScopeDecorator : UserControl
{
  private readonly System.ComponentModel.Container components;

  private ScrollSynchronizer m_scopeDecoratorController;
  private Control m_child;
  private readonly VScrollBar Vscroll = new VScrollBar { Dock = DockStyle.Right };
  private readonly HScrollBar Hscroll = new HScrollBar { Dock = DockStyle.Bottom };
  private ScrollBarAdapter m_hScrollAdapter;
  private ScrollBarAdapter m_vScrollAdapter;
  
  public void InitializeScrollBars()
  {
    SuspendLayout();
    Controls.Add(Vscroll);
    Controls.Add(Hscroll);

    m_hScrollAdapter = new ScrollBarAdapter(Hscroll);
    m_vScrollAdapter = new ScrollBarAdapter(Vscroll);
    ResumeLayout();
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      if (components != null)
      {
        components.Dispose();
      }
    }

    base.Dispose(disposing);
  }

  #region Component Designer generated code
  private void InitializeComponent()
  {
    Name = "ScrollBarScopeDecorator";
  }
  #endregion

  public void SetScopeControl(Control scopeControl)
  {
    m_child = scopeControl;
    m_child.Location = new System.Drawing.Point(0, 0);
    Controls.Add(m_child);
  }

  public void SuspendScopeLayout()
  {
    m_child.SuspendLayout();
  }

  public void ResumeScopeLayout()
  {
    m_child.ResumeLayout();
  }

  public IScrollable GetVerticalScrollBar()
  {
    return m_vScrollAdapter;
  }

  public IScrollable GetHorizontalScrollBar()
  {
    return m_hScrollAdapter;
  }

  public int GetVerticalScrollWidth()
  {
    return Vscroll.Width;
  }

  public int GetHorizontalScrollHeight()
  {
    return Hscroll.Height;
  }

  public void SetScopeSize(Size size)
  {
    if (m_child.Size != size)
      m_child.Size = size;
  }

  public void SetHorizontalBarVisible(bool visible)
  {
    if (Hscroll.Visible != visible)
    {
      Hscroll.Visible = visible;
      // Toggling the horizontal bar recomputes the vertical bar's height to leave room for it: a
      // client height of 300 with a 17-pixel bar gives 283, or the full 300 when the bar is
      // hidden.
      Vscroll.Height = ClientSize.Height - (visible ? Hscroll.Height : 0);
    }
  }

  public void SetVerticalBarVisible(bool visible)
  {
    if (Vscroll.Visible != visible)
    {
      Vscroll.Visible = visible;
      Hscroll.Width = ClientSize.Width - (visible ? Vscroll.Width : 0);
    }
  }

  public void SetScopeCoordinator(ScrollSynchronizer controller)
  {
    m_scopeDecoratorController = controller;
  }

  protected override void OnLayout(LayoutEventArgs levent)
  {
    base.OnLayout(levent);
    // Each layout pass sends the client size to the coordinator, which must already be set.
    m_scopeDecoratorController.ApplyClientSize(ClientSize);
  }
}
