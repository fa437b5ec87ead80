/*
 * Lets the user edit the ordered alarm actions of each alarm device and switch actions and devices
 * on or off. The action list shows _alarms: OnActionDescribe formats each item's text,
 * OnListChanged copies the Enabled flags into the check boxes, and OnItemCheck copies clicks back.
 * The add, modify, delete and move handlers edit _alarms and enable Apply, and OnButtonClicked
 * writes every list in _actions into its device.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Velbebex.Common.Dal.Settings;

/// <summary>
/// Dialog for editing the alarm actions of each device.
/// </summary>
internal partial class AlarmsDialog : DialogBase
{
    /// <summary>
    /// Formats one list item's text. A digital output shows its line, or PWM when the port offers
    /// no BinaryOut direction, plus its level. Example: a high output on a port whose configurable
    /// line is 5 reads as the type's text followed by " [5 High]".
    /// </summary>
    private void OnActionDescribe(object sender, ListControlConvertEventArgs e)
    {
        AlarmSettings.ActionItem action = e.ListItem as AlarmSettings.ActionItem;
        if (action == null) return;

        TypeConverter converter = TypeDescriptor.GetConverter(typeof(AlarmRegistry.AlarmAction));

        switch (action.ActionType)
        {
            case AlarmRegistry.AlarmAction.DigitalOut:
                // A port outside the device's I/O configs leaves e.Value as the list passed it,
                // which keeps the indexer below in range.
                if (action.DigitalOutPort < 0 || action.DigitalOutPort >= _deviceSettings.DigitalIoConfigs.Count) return;
                string dir = "PWM";
                if (new List<DigitalIoDirection>(_deviceSettings.DigitalIoConfigs[action.DigitalOutPort].AvailableDirections).Contains(DigitalIoDirection.BinaryOut))
                {
                    int line = DigitalIoLines.GetAlarmConfigurableLine(_deviceSettings, action.DigitalOutPort);
                    dir = line.ToString();
                }
                string state = action.DigitalOutValue ? "High" : "Low";
                e.Value = converter.ConvertTo((object)action.ActionType, typeof(string)) + " [" + dir + " " + state + "]";
                break;

            default:
                if (String.IsNullOrEmpty(action.Argument))
                {
                    e.Value = converter.ConvertTo((object)action.ActionType, typeof(string));
                }
                else
                {
                    // Keeps only the first token, either a double-quoted string or a run of
                    // non-spaces. For example, C:\Tools\alert.exe -q shows as " [alert.exe]".
                    Regex re = new Regex(@"^\s*(?<file>""[^""]+""|\S+)\s*(?<arg>.*)");
                    Match m = re.Match(action.Argument);
                    string shortFile = " [" + System.IO.Path.GetFileName(m.Groups["file"].Value) + "]";

                    e.Value = converter.ConvertTo((object)action.ActionType, typeof(string)) + shortFile;
                }
                break;
        }
    }

    private void OnListChanged(object sender, ListChangedEventArgs e)
    {
        // Matches check boxes to _alarms by index. This runs after each reset that ResetBindings
        // raises.
        for (int i = 0; i < _alarms.Count; i++)
        {
            _actionList.SetItemChecked(i, _alarms[i].Enabled);
        }
    }

    private void OnItemCheck(object sender, ItemCheckEventArgs e)
    {
        // ItemCheck fires before the box changes, so the new state is read from NewValue.
        _alarms[e.Index].Enabled = e.NewValue == CheckState.Checked;
    }

    private void OnControlEnabledChanged(object sender, EventArgs e)
    {
        ApplyDialogButton.Enabled = true;
    }

    /// <summary>
    /// Help request event handler
    /// </summary>
    /// <param name="hevent">HelpEventArgs</param>
    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
        HelpService.ShowHelp(HelpNavigator.Topic, "alarmsdialog.htm");
        hevent.Handled = true;
        base.OnHelpRequested(hevent);
    }

    private void OnButtonClicked(object sender, EventArgs e)
    {
        int tabIndex = 0;
        // Pairs each device with the tab check box at the same position, so the enumeration order
        // of _actions must match the order of _tabChecks.
        foreach (KeyValuePair<AlarmDevice, List<AlarmSettings.ActionItem>> pair in _actions)
        {
            pair.Key.PopulateAlarms(pair.Value);
            pair.Key.Enabled = _tabChecks.GetItemCheckState(tabIndex++) == CheckState.Checked;
        }

        // The commit loop above runs for every sender. Afterwards cancel closes the dialog, and
        // any other sender disables Apply until the next edit.
        if (sender == CancelDialogButton)
        {
            Close();
        }
        else
        {
            ApplyDialogButton.Enabled = false;
        }
    }

    /// <summary>
    /// Enables or disables the delete/modify/move buttons according to the current
    /// selected item
    /// </summary>
    private void UpdateButtonState(bool triggerChanged)
    {
        bool hasItem = _actionList.SelectedValue != null;
        bool canTransfer = _alarms.Count > 1;

        // Delete needs at least two actions, so the list is never emptied. Example: with three
        // actions and index 2 selected, up is enabled and down is not.
        _deleteButton.Enabled = hasItem && canTransfer;
        _modifyButton.Enabled = hasItem;
        _downButton.Enabled = canTransfer && hasItem && _actionList.SelectedIndex < _alarms.Count - 1;
        _upButton.Enabled = canTransfer && hasItem && _actionList.SelectedIndex > 0;
    }

    /// <summary>
    /// Adds a new action or modifies the current action
    /// </summary>
    /// <param name="sender">Source of the event</param>
    /// <param name="e">Event data</param>
    private void AddAction(object sender, EventArgs e)
    {

        // Get the current selected action settings
        AlarmSettings.ActionItem action = (AlarmSettings.ActionItem)_actionList.SelectedValue;
        // A new action starts as a low Beep on port 0. Only the modify path reads action, and that
        // button is enabled only while an item is selected.
        AlarmRegistry.AlarmAction type = AlarmRegistry.AlarmAction.Beep;
        int port = 0;
        bool isHigh = false;
        string argument = null;

        if (sender == _modifyButton)
        {
            type = action.ActionType;
            argument = action.Argument;
            port = action.DigitalOutPort;
            isHigh = action.DigitalOutValue;
        }

        AlarmActionDialog dialog = new AlarmActionDialog(type, argument, port, isHigh, _deviceSettings);
        try
        {
            DialogResult result = dialog.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                int selected = _actionList.SelectedIndex;

                if (sender == _modifyButton)
                {
                    // Update the existing action
                    action.ActionType = dialog.Action;
                    action.Argument = dialog.FilePath;
                    action.DigitalOutPort = dialog.DigitalOutPort;
                    action.DigitalOutValue = dialog.ReplaceExisting;
                    // Raises a reset so the edited item is re-formatted and the check boxes
                    // re-synced.
                    _alarms.ResetBindings();
                }
                else
                {
                    // Insert new action into the list
                    _alarms.Insert(selected + 1, new AlarmSettings.ActionItem(dialog.Action, dialog.FilePath, dialog.DigitalOutPort, dialog.ReplaceExisting));
                    // With nothing selected, SelectedIndex is -1, so the new action goes to index
                    // 0 and becomes the selection.
                    _actionList.SelectedIndex = selected + 1;
                }
                UpdateButtonState(false);

                ApplyDialogButton.Enabled = true;
            }
        }
        finally
        {
            // Disposes the action dialog on every outcome, including an exception from ShowDialog.
            if (dialog != null)
            {
                dialog.Dispose();
            }
        }
    }

    /// <summary>
    /// Removes the current selected action
    /// </summary>
    /// <param name="sender">Source of the event</param>
    /// <param name="e">Event data</param>
    private void DeleteAction(object sender, EventArgs e)
    {
        if (_actionList.SelectedValue == null) return;
        _alarms.Remove((AlarmSettings.ActionItem)_actionList.SelectedValue);
        ApplyDialogButton.Enabled = true;

        UpdateButtonState(false);
    }

    /// <summary>
    /// Moves the current selected action up one
    /// </summary>
    /// <param name="sender">Source of the event</param>
    /// <param name="e">Event data</param>
    private void MoveActionUp(object sender, EventArgs e)
    {
        // List events stay off during the remove and insert, so the list never sees the shortened
        // list. The one reset afterwards redraws it. An item above index 0 must be selected, which
        // the up button enforces. Example: index 2 is reinserted at 1 and selected.
        _alarms.RaiseListChangedEvents = false;
        
        AlarmSettings.ActionItem action = (AlarmSettings.ActionItem)_actionList.SelectedValue;
        int selected = _actionList.SelectedIndex;

        _alarms.Remove(action);
        _alarms.Insert(selected - 1, action);
      
        _alarms.RaiseListChangedEvents = true;
        _actionList.SelectedIndex = selected - 1;

        _alarms.ResetBindings();
        ApplyDialogButton.Enabled = true;
    }

    /// <summary>
    /// Moves the current selected action down one
    /// </summary>
    /// <param name="sender">Source of the event</param>
    /// <param name="e">Event data</param>
    private void MoveActionDown(object sender, EventArgs e)
    {
        // Mirrors MoveActionUp. The selection must be above the last index, which the down button
        // enforces.
        _alarms.RaiseListChangedEvents = false;

        AlarmSettings.ActionItem action = (AlarmSettings.ActionItem)_actionList.SelectedValue;
        int selected = _actionList.SelectedIndex;

        _alarms.Remove(action);
        _alarms.Insert(selected + 1, action);

        _alarms.RaiseListChangedEvents = true;
        _actionList.SelectedIndex = selected + 1;

        _alarms.ResetBindings();
        ApplyDialogButton.Enabled = true;
    }
};
