using System;
using System.Windows.Forms;

/// <summary>
/// ToolbarItemsHost's other half: the zoom tool buttons on their strip, each click handed to the
/// zoom controller of the selected view.
/// </summary>
internal partial class ToolbarItemsHost
{
  private readonly ToolItemGroup fcd;
  private readonly ToolStrip fce = new ToolStrip();

  public ToolbarItemsHost(IZoomController zoomController)
  {
    this.zoomController = zoomController;
    this.fcd = new ToolItemGroup(new EventHandler(this.OnToolButtonClick));
    this.fce.Items.AddRange(this.fcd.Items);
    this.fce.Items.Add(this.fcd.g);
  }

  public ToolStrip Strip
  {
    get { return this.fce; }
  }

  internal partial struct ToolItemGroup
  {
    public readonly ToolStripButton fcm, b, c, d, e, f, g;
    public readonly ToolStripSeparator fcn, fco;
    private readonly ToolStripItem _separatorBefore, _firstItem, _secondItem, _thirdItem, _separatorAfter, _fourthItem, _fifthItem, _sixthItem;

    public ToolItemGroup(EventHandler click)
    {
      this.fcm = Button("Select", click);
      this.b = Button("Drag", click);
      this.c = Button("Zoom in", click);
      this.d = Button("Zoom out", click);
      this.e = Button("Marquee zoom", click);
      this.f = Button("Undo zoom", click);
      this.g = Button("100%", click);
      this.fcn = new ToolStripSeparator();
      this.fco = new ToolStripSeparator();
      this._separatorBefore = this.fcn;
      this._firstItem = this.fcm;
      this._secondItem = this.b;
      this._thirdItem = this.c;
      this._separatorAfter = this.fco;
      this._fourthItem = this.d;
      this._fifthItem = this.f;
      this._sixthItem = this.e;
    }

    private static ToolStripButton Button(string text, EventHandler click)
    {
      ToolStripButton button = new ToolStripButton(text);
      button.Enabled = false;
      button.Click += click;
      return button;
    }
  }

  private partial class ZoomState
  {
    /// <summary> Puts the owner back on the selection tool when this state is the active one </summary>
    public void a()
    {
      if (this.isActive)
      {
        this.owner.a();
      }
    }
  }
}
