using System.Windows.Forms;

/// <summary>
/// A grid column of toggle buttons; its cells tell it when the current one is switched.
/// </summary>
public class CheckBoxColumn : DataGridViewColumn
{
    public event ChangeHandler2<bool> CheckChanged;

    public CheckBoxColumn() : base(new ToggleButtonCell())
    {
    }

    internal void a(bool isChecked)
    {
        if (CheckChanged != null)
            CheckChanged(isChecked);
    }
}
