/*
 * Adds a form-designer baseline snap line three pixels above the bottom of the spinner's text box;
 * Initialize stores the designed spinner, so it must run before SnapLines is read.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms.Design.Behavior;

public abstract partial class SpinnerBase<T> {
  protected abstract class SpinnerDesigner : System.Windows.Forms.Design.ControlDesigner {
    private SpinnerBase<T> upDown;

    public override IList SnapLines {
      get {
        IList snapLines = base.SnapLines;
        snapLines.Add(
          new SnapLine(SnapLineType.Baseline, upDown.editControl.Bottom - 3)
        );
        return snapLines;
      }
    }
    public override void Initialize(IComponent component) {
      base.Initialize(component);
      upDown = Control as SpinnerBase<T>;
    }
  }
}
