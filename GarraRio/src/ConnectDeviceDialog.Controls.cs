/*
 * Lets the user pick a device unit by serial number from the units the shared device finder
 * reports. The constructor subscribes to the finder's enumeration and device-list events, and
 * OnFormClosed unsubscribes them so the long-lived finder keeps no handlers of a closed dialog.
 * EnableControls rebuilds the serial list and keeps the earlier choice when it is still listed.
 * IsSupported checks the chosen unit's series. After the dialog closes with OK, ApplySelection
 * hands the recorded unit's identity to the finder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.Common.Dal;

internal partial class ConnectDeviceDialog
{
    private IContainer components;
    private ComboBox velbebexComboBoxSerialNumber;
    private CheckBox checkBoxDontConnectOnStart;
    private Button velbebexButtonConnect;
    private ErrorProvider errorProvider;
    private readonly DeviceSelectionRecord userRecord;
    /// <summary>
    /// Maps each serial number to the first device reported with it, and is rebuilt on every
    /// EnableControls call.
    /// </summary>
    private readonly Dictionary<string, DeviceHandle2> devicesBySerialNumber = new Dictionary<string, DeviceHandle2>();

    /// <summary>
    /// Lists the units the device search finds by serial number; Connect searches again and OK
    /// records the chosen unit.
    /// </summary>
    public ConnectDeviceDialog(DeviceSelectionRecord userRecord)
    {
        this.userRecord = userRecord;
        InitializeComponent();
        SeriesManager finder = DeviceManager.Instance.Finder;
        finder.EnumeratingChanged += OnEnumeratingDevice;
        finder.DevicesChanged += OnDeviceListChanged;
        velbebexButtonConnect.Click += delegate { DetectDevices(); };
        GetOkButton().Click += delegate { OkButtonClick(); };
        // A change of selection passes true to OnEnumeratingDeviceFinished, the same value
        // EnableControls passes when units are found.
        velbebexComboBoxSerialNumber.SelectedIndexChanged += delegate { OnEnumeratingDeviceFinished(true); };
        // Fills the list once from the units the finder already holds, before any finder event
        // arrives.
        EnableControls();
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        SeriesManager finder = DeviceManager.Instance.Finder;
        finder.EnumeratingChanged -= OnEnumeratingDevice;
        finder.DevicesChanged -= OnDeviceListChanged;
        base.OnFormClosed(e);
    }

    /// <summary>
    /// Fills the list with the serial numbers of the units found, keeping the current choice.
    /// </summary>
    private void EnableControls()
    {
        // Read before DataSource is replaced, because assigning a new data source resets the
        // selection.
        object selected = velbebexComboBoxSerialNumber.SelectedValue;
        devicesBySerialNumber.Clear();
        List<string> serials = new List<string>();
        foreach (DeviceHandle2 device in DeviceManager.Instance.Finder.Devices)
        {
            string serial = device.Identity.SerialNumber;
            // A serial that appears twice is listed once, and the first device with it is the one
            // kept.
            if (!devicesBySerialNumber.ContainsKey(serial))
            {
                devicesBySerialNumber.Add(serial, device);
                serials.Add(serial);
            }
        }
        velbebexComboBoxSerialNumber.DataSource = serials;
        if (selected != null && serials.Contains((string)selected))
        {
            velbebexComboBoxSerialNumber.SelectedItem = selected;
        }
        // An empty list passes false, so OnEnumeratingDeviceFinished is told that no unit is
        // available.
        OnEnumeratingDeviceFinished(serials.Count > 0);
    }

    /// <summary>
    /// A unit of a series this program supports, the demo among them.
    /// </summary>
    private bool IsSupported()
    {
        string serial = velbebexComboBoxSerialNumber.SelectedValue as string;
        if (serial == null || !devicesBySerialNumber.ContainsKey(serial))
        {
            return false;
        }
        DeviceSeries series = devicesBySerialNumber[serial].Identity.Series;
        // The demo series counts as supported even when GetSupportedSeries does not list it.
        return series == DeviceSeries.Demo || Array.IndexOf(DeviceManager.GetSupportedSeries(), series) >= 0;
    }

    /// <summary>
    /// After OK, the unit picked becomes the search's current unit, the one that SelectDevice opens.
    /// </summary>
    public DialogResult ApplySelection(SeriesManager finder)
    {
        // Any other result leaves the finder's current unit unchanged, and the result is returned
        // either way.
        if (DialogResult == DialogResult.OK)
        {
            finder.Apply(userRecord.GetSelectedDevice().Identity);
        }
        return DialogResult;
    }

    private void CheckBoxDontConnectOnStart_CheckedChanged(object sender, EventArgs e)
    {
        userRecord.SetShowSerialNumberPromptEnabled(checkBoxDontConnectOnStart.Checked);
    }

    private void InitializeComponent()
    {
        components = new Container();
        velbebexComboBoxSerialNumber = new ComboBox();
        checkBoxDontConnectOnStart = new CheckBox();
        velbebexButtonConnect = new Button();
        errorProvider = new ErrorProvider(components);
        SuspendLayout();
        velbebexComboBoxSerialNumber.DropDownStyle = ComboBoxStyle.DropDownList;
        velbebexComboBoxSerialNumber.Location = new Point(8, 8);
        velbebexComboBoxSerialNumber.Name = "velbebexComboBoxSerialNumber";
        velbebexComboBoxSerialNumber.Size = new Size(188, 21);
        checkBoxDontConnectOnStart.Location = new Point(8, 72);
        checkBoxDontConnectOnStart.Name = "checkBoxDontConnectOnStart";
        checkBoxDontConnectOnStart.Size = new Size(188, 20);
        velbebexButtonConnect.Location = new Point(8, 40);
        velbebexButtonConnect.Name = "velbebexButtonConnect";
        velbebexButtonConnect.Size = new Size(72, 24);
        velbebexButtonConnect.Text = "Connect";
        checkBoxDontConnectOnStart.Text = "Don't connect on start";
        mainPanel.Controls.Add(velbebexComboBoxSerialNumber);
        mainPanel.Controls.Add(velbebexButtonConnect);
        mainPanel.Controls.Add(checkBoxDontConnectOnStart);
        Name = "ConnectDeviceDialog";
        Text = "Connect Device";
        ResumeLayout(false);
    }
}
