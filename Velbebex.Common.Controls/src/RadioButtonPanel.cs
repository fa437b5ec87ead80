/*
 * Table layout panel that tracks the radio buttons added to it, checks the first one, and exposes
 * the checked one as SelectedIndex, raising SelectionChanged when it changes. Each add, removal or
 * resize reruns _CalcSizes. It stacks the buttons in a column when the panel is tall and places
 * them side by side when it is short, and it sets the centring padding. Padding and margin are
 * locked to values the panel chooses. Mouse-wheel turns and arrow keys move the selection but stop
 * at the ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Velbebex.Common;

[ToolboxBitmap(typeof(PanelToolboxIcon))]
public class RadioButtonPanel : TableLayoutPanel
{
    private ChangeHandler2<RadioButtonPanel> _stateChanged;
    public event ChangeHandler2<RadioButtonPanel> SelectionChanged
    {
        add { _stateChanged = (ChangeHandler2<RadioButtonPanel>)Delegate.Combine(_stateChanged, value); }
        remove { _stateChanged = (ChangeHandler2<RadioButtonPanel>)Delegate.Remove(_stateChanged, value); }
    }

    #region Private Fields

    List<System.Windows.Forms.RadioButton> _radios;
    Pen _borderPen;

    #endregion

    public RadioButtonPanel()
    {
        SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        _radios = new List<System.Windows.Forms.RadioButton>();
        _borderPen = new Pen(Theme.Border);
        BackColor = Color.White;
        BorderStyle = BorderStyle.None;
        CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
        // _defaultPadding is assigned before Padding, so OnPaddingChanged already sees the two
        // equal.
        Padding = _defaultPadding = new Padding(2, 0, 2, 0);
        Margin = _defaultMargin = new Padding(0);
    }

    Padding _defaultPadding;
    protected override Padding DefaultPadding
    {
        get
        {
            return _defaultPadding;
        }
    }

    Padding _defaultMargin;
    protected override Padding DefaultMargin
    {
        get
        {
            return _defaultMargin;
        }
    }

    protected override void OnPaddingChanged(EventArgs e)
    {
        // Any other padding is put back at once. Padding therefore changes only through
        // _CalcSizes, which updates _defaultPadding first.
        if (Padding != DefaultPadding)
            Padding = DefaultPadding;
        base.OnPaddingChanged(e);
    }

    protected override void OnMarginChanged(EventArgs e)
    {
        if (Margin != DefaultMargin)
            Margin = DefaultMargin;
        base.OnMarginChanged(e);
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        // The panel ignores BorderStyle and BackColor and draws a white fill with a one-pixel
        // theme border. The border is sized Width-1 by Height-1 so its right and bottom edges stay
        // inside.
        BorderStyle = BorderStyle.None;
        e.Graphics.FillRectangle(Brushes.White, 0, 0, Width, Height);

        e.Graphics.DrawRectangle(_borderPen, 0, 0, Width - 1, Height - 1);
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
        base.OnMouseWheel(e);
        // Wheel turns become Down or Up keystrokes sent to the focused control, so scrolling down
        // acts like the Down arrow. Nothing happens when no button is selected.
        if (e.Delta == 0 || SelectedIndex == -1)
            return;
        if (e.Delta < 0)
            SendKeys.Send("{Down}");
        if (e.Delta > 0)
            SendKeys.Send("{Up}");
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Down and Right at the last button, and Up and Left at the first, are reported handled
        // and go no further.
        if ((((keyData == Keys.Down || keyData == Keys.Right) && SelectedIndex == _radios.Count - 1)) ||
            (((keyData == Keys.Up || keyData == Keys.Left) && SelectedIndex == 0)))
            return true;
        return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnControlAdded(ControlEventArgs e)
    {
        System.Windows.Forms.RadioButton radio = e.Control as System.Windows.Forms.RadioButton;
        if (radio != null)
        {
            _radios.Add(radio);
            radio.CheckedChanged += _HandleRadioCheck;
            // Checking the first button added runs _HandleRadioCheck, which makes SelectedIndex 0.
            if (_radios.Count == 1)
                radio.Checked = true;
        }

        base.OnControlAdded(e);

        _CalcSizes();
    }

    protected override void OnControlRemoved(ControlEventArgs e)
    {
        System.Windows.Forms.RadioButton radio = e.Control as System.Windows.Forms.RadioButton;
        if (radio != null)
        {
            // This runs before the button leaves _radios, so the SelectedIndex setter can still
            // uncheck it. Removing a button ahead of the selection shifts the index down: with
            // index 2 selected, removing index 0 leaves 1.
            int index = _radios.IndexOf(radio);
            if (radio.Checked)
                SelectedIndex = -1;
            else if (index != -1 && index < _selectedIndex)
                _selectedIndex--;
            _radios.Remove(radio);
            radio.CheckedChanged -= _HandleRadioCheck;
        }
        base.OnControlRemoved(e);

        _CalcSizes();
    }

    private void _HandleRadioCheck(object sender, EventArgs e)
    {
        // All checked/unchecked pairs happen twice, once for the check, and once for the uncheck,
        // but we only respond to the check
        if (!((System.Windows.Forms.RadioButton)sender).Checked)
            return;
         SelectedIndex = _radios.IndexOf((System.Windows.Forms.RadioButton)sender);
    }

    protected override void OnResize(EventArgs eventargs)
    {
        base.OnResize(eventargs);
        _CalcSizes();
    }

    private void _CalcSizes()
    {
        if (_radios.Count == 0)
            return;
        SuspendLayout();
        // A panel at least 40 pixels high gets one column with each row as tall as its button. A
        // lower panel gets one row of equal-percentage columns, 33.33% each for three buttons.
        if (Height >= 40)
        {
            GrowStyle = TableLayoutPanelGrowStyle.AddRows;
            ColumnCount = 1;
            RowCount = _radios.Count;
            RowStyles.Clear();
            int totalRadioHeight = 0;
            for (int i = 0; i < RowCount; i++)
            {
                int h = _radios[i].Height;
                totalRadioHeight += h;
                RowStyles.Add(new RowStyle(SizeType.Absolute, h));
            }
            // The top padding centres the stack, less 4: a 60-pixel panel with three 15-pixel
            // buttons gets (60-45)/2-4 = 3.
            Padding = _defaultPadding = new Padding(4, (Height - totalRadioHeight) / 2 - 4, 0, 0);
        }
        else
        {
            GrowStyle = TableLayoutPanelGrowStyle.AddColumns;
            ColumnCount = _radios.Count;
            RowCount = 1;
            ColumnStyles.Clear();
            for (int i = 0; i < ColumnCount; i++)
                ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100.0f / ColumnCount));
            // The top padding assumes a 20-pixel row: a 30-pixel panel gets (30-20)/2-1 = 4.
            Padding = _defaultPadding = new Padding(8, (Height - 20) / 2-1, 2, 0);
        }
        ResumeLayout(true);
    }

    #region Public Accesssors

    /// <summary>
    /// Selected index of the panel, or -1 when no radio button is selected.
    /// </summary>
    private int _selectedIndex = -1;
    [Browsable(false)]
    public int SelectedIndex
    {
        get { return _selectedIndex; }
        set
        {
            if (value == _selectedIndex)
                return;
            // Indexes past the last button are ignored.
            if (value >= _radios.Count)
                return;
            // For -1 only the current button is unchecked; any other index checks that button.
            if (value == -1 && _selectedIndex != -1)
                _radios[_selectedIndex].Checked = false;
            else
                _radios[value].Checked = true;
            // SelectionChanged is raised after the index is stored, so handlers read the new
            // value.
            _selectedIndex = value;
            if (_stateChanged != null)
                _stateChanged(this);
        }
    }

    #endregion
}
