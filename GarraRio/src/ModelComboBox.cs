using System.Windows.Forms;
using static Velbebex.Common.VehicleLibrary;

/// <summary>
/// Chooses a model among those of one make.
/// </summary>
internal class ModelComboBox : ComboBox
{
    public ModelComboBox()
    {
        DropDownStyle = ComboBoxStyle.DropDownList;
    }

    public Model GetSelectedItem()
    {
        return SelectedItem as Model;
    }

    /// <summary>
    /// Lists the make's models; null lists none.
    /// </summary>
    public void SetSelectedItem(Make make)
    {
        Items.Clear();
        if (make != null)
        {
            Items.AddRange(make.Models.ToArray());
        }
    }

    public void SetSelectedItem(Model model)
    {
        SelectedItem = model;
    }
}
