/*
 * Builds the alarms dialog's layout and wiring. The constructor copies each source's actions into
 * its own working list, lists the sources with their on/off checks, and selects the first source.
 * Selecting a source runs BindDevice, which binds the action list to that source's working list.
 * Edits change only these copies until OnButtonClicked writes them back to the devices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.Common.Dal;
using Velbebex.Common.Dal.Settings;
using Velbebex.GarraRio.Alarms;

/// <summary>
/// AlarmsDialog's controls: the alarm sources with their on/off check, the actions of the picked
/// source (checked when enabled) and the add/modify/delete/move buttons.
/// </summary>
internal partial class AlarmsDialog
{
    private readonly IDeviceModel _deviceSettings;
    /// <summary>
    /// These are working copies: AlarmDevice.Actions returns a new list, so edits here reach a
    /// device only when OnButtonClicked passes them to PopulateAlarms.
    /// </summary>
    private readonly Dictionary<AlarmDevice, List<AlarmSettings.ActionItem>> _actions = new Dictionary<AlarmDevice, List<AlarmSettings.ActionItem>>();
    /// <summary>
    /// Filled in the same loop as _tabChecks, so an index into _tabChecks picks the matching device
    /// here.
    /// </summary>
    private readonly List<AlarmDevice> _devices = new List<AlarmDevice>();
    private BindingList<AlarmSettings.ActionItem> _alarms = new BindingList<AlarmSettings.ActionItem>();
    private readonly CheckedListBox _tabChecks = new CheckedListBox { Dock = DockStyle.Top, Height = 60, CheckOnClick = true };
    private readonly CheckedListBox _actionList = new CheckedListBox { Dock = DockStyle.Fill, FormattingEnabled = true };
    private readonly Button _addButton = new Button { Text = "Add" };
    private readonly Button _modifyButton = new Button { Text = "Edit" };
    private readonly Button _deleteButton = new Button { Text = "Delete" };
    private readonly Button _upButton = new Button { Text = "Up" };
    private readonly Button _downButton = new Button { Text = "Down" };

    public AlarmsDialog(IDictionary<AlarmSourceType, AlarmDevice> devices, IDeviceModel deviceSettings)
    {
        _deviceSettings = deviceSettings;
        foreach (KeyValuePair<AlarmSourceType, AlarmDevice> pair in devices)
        {
            _devices.Add(pair.Value);
            _actions[pair.Value] = pair.Value.Actions;
            // The item's check mark starts at the device's current Enabled value.
            _tabChecks.Items.Add(pair.Key, pair.Value.Enabled);
        }

        FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.TopDown, Width = 90 };
        buttons.Controls.AddRange(new Control[] { _addButton, _modifyButton, _deleteButton, _upButton, _downButton });
        mainPanel.Controls.AddRange(new Control[] { _actionList, buttons, _tabChecks });
        ClientSize = new Size(380, 300);

        _actionList.Format += OnActionDescribe;
        _actionList.ItemCheck += OnItemCheck;
        _actionList.SelectedIndexChanged += delegate { UpdateButtonState(false); };
        _tabChecks.SelectedIndexChanged += delegate { BindDevice(); };
        // Toggling any source's check enables Apply. The new state is read from _tabChecks only
        // when Apply, OK or Cancel runs.
        _tabChecks.ItemCheck += delegate { OnControlEnabledChanged(this, EventArgs.Empty); };
        _addButton.Click += AddAction;
        _modifyButton.Click += AddAction;
        _deleteButton.Click += DeleteAction;
        _upButton.Click += MoveActionUp;
        _downButton.Click += MoveActionDown;
        ApplyDialogButton.Click += OnButtonClicked;
        // OK writes the pages back as Apply does, then closes.
        GetOkButton().Click += OnButtonClicked;
        CancelDialogButton.Click += OnButtonClicked;
        // Apply stays disabled until something changes.
        ApplyDialogButton.Enabled = false;
        if (_devices.Count > 0)
        {
            // Setting the index raises SelectedIndexChanged, which runs BindDevice to show the
            // first source's actions. The guard skips this when there are no devices, because
            // BindDevice indexes _devices.
            _tabChecks.SelectedIndex = 0;
        }
    }

    private Control ApplyDialogButton
    {
        get { return GetApplyButton(); }
    }

    private Control CancelDialogButton
    {
        get { return GetCancelButton(); }
    }

    /// <summary>
    /// Shows the actions of the picked source; the list edited is the one written back on Apply.
    /// </summary>
    private void BindDevice()
    {
        // Unhooks the previous page's list so its later changes no longer reset the check marks.
        _alarms.ListChanged -= OnListChanged;
        // The BindingList wraps the page's working list, so adds, removes and moves through
        // _alarms change that list in _actions directly.
        _alarms = new BindingList<AlarmSettings.ActionItem>(_actions[_devices[_tabChecks.SelectedIndex]]);
        _actionList.DataSource = _alarms;
        // After the binding's own handler, so the list box has the items when the checks are set.
        _alarms.ListChanged += OnListChanged;
        // A reset is raised by hand because rebinding does not run OnListChanged. It sets the
        // checks from each item's Enabled flag.
        OnListChanged(_alarms, new ListChangedEventArgs(ListChangedType.Reset, -1));
        UpdateButtonState(false);
    }
}
