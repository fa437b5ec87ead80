using System;
using System.Windows.Forms;

/// <summary>
/// A list box in a user control. SelectedIndexChanged handlers hear every change of selection;
/// ValueChanged handlers hear a value the user picked with a click or Enter.
/// </summary>
public class CustomListBox : UserControl
{
    private readonly ListBox listBox;
    private ChangeHandler2<CustomListBox> valueChanged;
    private ChangeHandler2<CustomListBox> selectedIndexChanged;
    private bool hotTracking;

    public CustomListBox()
    {
        listBox = new ListBox();
        listBox.Dock = DockStyle.Fill;
        listBox.BorderStyle = BorderStyle.None;
        listBox.IntegralHeight = false;
        listBox.SelectedIndexChanged += (s, e) => { if (selectedIndexChanged != null) selectedIndexChanged(this); };
        listBox.MouseClick += (s, e) => RaiseValueChanged();
        listBox.MouseMove += OnListMouseMove;
        listBox.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) RaiseValueChanged(); OnKeyDown(e); };
        listBox.KeyUp += (s, e) => OnKeyUp(e);
        listBox.KeyPress += (s, e) => OnKeyPress(e);
        Controls.Add(listBox);
    }

    /// <summary>
    /// Room that derived classes draw left of each item's text.
    /// </summary>
    protected virtual int ExtraItemWidth => 0;

    public void ValueChanged(ChangeHandler2<CustomListBox> handler)
    {
        valueChanged += handler;
    }

    public void SelectedIndexChanged(ChangeHandler2<CustomListBox> handler)
    {
        selectedIndexChanged += handler;
    }

    public int GetSelectedIndex()
    {
        return listBox.SelectedIndex;
    }

    public void SetSelectedIndex(int index)
    {
        listBox.SelectedIndex = index;
    }

    public ListBox.ObjectCollection GetItems()
    {
        return listBox.Items;
    }

    public object GetValue()
    {
        return listBox.SelectedItem;
    }

    public void SetDrawMode(DrawMode mode)
    {
        listBox.DrawMode = mode;
    }

    public void AddDrawItem(DrawItemEventHandler handler)
    {
        listBox.DrawItem += handler;
    }

    /// <summary>
    /// With hot tracking the selection follows the pointer, as in a drop-down list.
    /// </summary>
    public void b(bool value)
    {
        hotTracking = value;
    }

    private void OnListMouseMove(object sender, MouseEventArgs e)
    {
        if (!hotTracking)
            return;
        int index = listBox.IndexFromPoint(e.Location);
        if (index != ListBox.NoMatches && index != listBox.SelectedIndex)
            listBox.SelectedIndex = index;
    }

    private void RaiseValueChanged()
    {
        if (valueChanged != null)
            valueChanged(this);
    }
}
