/*
 * Mouse tool whose hit-test result reflects a modifier state: 9 while it is active, 2 otherwise.
 * Load always routes actions to HandleAction, whatever objects are passed.
 */
using System.Collections.Generic;

internal partial class ModifierTool : MouseToolBase
{
  private SelectionDrawer drawer;
  private bool modifierActive;

  public ModifierTool()
  {
    this.actionHandler = new MouseToolBase.ActionHandler(ModifierTool.IgnoreAction);
    this.resultIndex = 2;
    this.modifierActive = false;
  }

  private void UpdateResultIndex()
  {
    this.resultIndex = this.modifierActive ? 9 : 2;
  }

  internal override void Load(IEnumerable<object> objects)
  {
    this.actionHandler = new MouseToolBase.ActionHandler(this.HandleAction);
  }

  private static void IgnoreAction(MouseToolBase.MouseAction action)
  {
  }

  private static SelectionDrawer Drawer
  {
    get
    {
      return ChartContext.GetInstance().GetActiveWindow().GetActiveView().CreateDrawer();
    }
  }

  /// <summary>
  /// Ignored while a drawer exists. The XOR is true only when the value changes, so the index is
  /// recomputed only then; for example false to true gives 9.
  /// </summary>
  public void SetModifierState(bool value)
  {
    if (this.drawer != null)
      return;

    bool flag = this.modifierActive ^ value;
    this.modifierActive = value;

    if (!flag)
      return;

    this.UpdateResultIndex();
  }
}
