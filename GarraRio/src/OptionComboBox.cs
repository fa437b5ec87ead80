using System;
using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// A drop-down list of the serial settings dialogs: filled from a list, selecting by item or, when
/// empty, showing a value as text.
/// </summary>
internal class OptionComboBox : ComboBox
{
    public OptionComboBox()
    {
        DropDownStyle = ComboBoxStyle.DropDownList;
    }

    public new object SelectedValue
    {
        get { return SelectedItem ?? Text; }
    }

    public void SetItems<T>(List<T> items)
    {
        BeginUpdate();
        Items.Clear();
        foreach (T item in items)
            Items.Add(item);
        EndUpdate();
    }

    public bool HasItems()
    {
        return Items.Count > 0;
    }

    public void SelectItem(object item)
    {
        SelectedItem = item;
    }

    public void SelectText(string text)
    {
        DropDownStyle = ComboBoxStyle.DropDown;
        Text = text;
    }

    public object GetSelectedItem()
    {
        return SelectedValue;
    }

    public void AddValueChangedHandler(EventHandler handler)
    {
        SelectedIndexChanged += handler;
    }

    public void RemoveValueChangedHandler(EventHandler handler)
    {
        SelectedIndexChanged -= handler;
    }
}
