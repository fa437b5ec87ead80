/*
 * Builds the logic trigger panel: a check box, a read-only grid with a channel column and four
 * tick columns (1, 0, R, F) each tied to its own click handler, a Bin/Hex format list and a level
 * entry box. SetupTriggerDatagrid uses these controls, so InitializeComponent must run first.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

internal partial class LogicTriggerPanel
{
    private DataGridView mixedSignalTriggerDatagrid;
    private DecoratedTextBox txtDigitalLevels;
    private CustomListBox txtTriggerText;

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        chkMrkDigChannels = new VisualCheckBox { Location = new Point(4, 4), AutoSize = true };
        mixedSignalTriggerDatagrid = new DataGridView
        {
            Location = new Point(4, 30), Size = new Size(240, 220), ReadOnly = true, AllowUserToAddRows = false,
            AllowUserToDeleteRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.CellSelect
        };
        Probe = new DataGridViewTextBoxColumn { HeaderText = "", Width = 48 };
        mixedSignalTriggerDatagrid.Columns.Add(Probe);
        AddTickColumn("1", TriggerDGV_CellClick);
        AddTickColumn("0", TriggeredDGV_CellClick_1);
        AddTickColumn("R", TriggersDGV_CellClick_2);
        AddTickColumn("F", TriggersDGV_CellClick_3);
        txtTriggerText = new CustomListBox { Location = new Point(250, 30), Size = new Size(60, 36) };
        txtTriggerText.GetItems().AddRange(new object[] { "Bin", "Hex" });
        txtDigitalLevels = new DecoratedTextBox { Location = new Point(250, 72), Size = new Size(120, 20) };
        Controls.Add(chkMrkDigChannels);
        Controls.Add(mixedSignalTriggerDatagrid);
        Controls.Add(txtTriggerText);
        Controls.Add(txtDigitalLevels);
        Size = new Size(380, 256);
    }

    private void AddTickColumn(string header, System.Action<bool, TriggerCell> handler)
    {
        DataGridViewColumn column = new DataGridViewColumn(new TriggerCell { Clicked = handler }) { HeaderText = header, Width = 40 };
        mixedSignalTriggerDatagrid.Columns.Add(column);
    }

    /// <summary>
    /// One row per logic channel, in the presenter's (reversed) order, ticked from the saved
    /// pattern; the format list picks binary (0) or hex (1) entry.
    /// </summary>
    private void SetupTriggerDatagrid(List<int> channels, IDeviceModelProvider provider, string state, int mode)
    {
        foreach (int channel in channels)
        {
            channelNumbers.Add(channel);
            digitalModeLabels.Add("D" + channel);
            mixedSignalTriggerDatagrid.Rows.Add("D" + channel);
        }
        // Mode 1 selects Hex, and any other value selects Bin.
        txtTriggerText.SetSelectedIndex(mode == 1 ? 1 : 0);
        // The rows were added just above, so the saved state has cells to tick.
        UpdateSelectedChannelsCheckboxes(state);
        UpdateTextBox(state);
        int logicSource = provider.DeviceModelAdapters.a().TriggerConfig.GetLogicAnalyserSourceIndex();
        LogicTriggerAdapter adapter = provider.DeviceModelAdapters.GetTriggerController().GetTriggerAdapter().SimpleLogicAdapter;
        // Stays unchecked when the controller has no simple logic adapter.
        chkMrkDigChannels.Checked = adapter != null && adapter.GetState(logicSource);
        txtDigitalLevels.KeyPress += txtTriggerText_KeyPress;
        txtTriggerText.ValueChanged(delegate
        {
            UpdateTextBox(LogicState());
            UpdateCheckboxOption(chkMrkDigChannels.Checked);
        });
    }
}
