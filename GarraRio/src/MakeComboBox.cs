/*
 * A drop-down list filled once, at construction, with the vehicle library's Makes. GetSelectedItem
 * gives null when nothing is selected.
 */
using System.Windows.Forms;
using static Velbebex.Common.VehicleLibrary;

/// <summary>
/// Chooses a make of the vehicle library.
/// </summary>
internal class MakeComboBox : ComboBox
{
    public MakeComboBox()
    {
        DropDownStyle = ComboBoxStyle.DropDownList;
        foreach (Make make in Makes)
        {
            Items.Add(make);
        }
    }

    public Make GetSelectedItem()
    {
        return SelectedItem as Make;
    }

    public void SetSelectedItem(Make make)
    {
        SelectedItem = make;
    }
}
