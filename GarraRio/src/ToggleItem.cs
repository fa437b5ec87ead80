/// <summary>
/// A chart item that a click switches on or off.
/// </summary>
internal class ToggleItem
{
    private bool isChecked;

    public bool IsChecked()
    {
        return isChecked;
    }

    public void SetChecked(bool value)
    {
        isChecked = value;
    }
}
