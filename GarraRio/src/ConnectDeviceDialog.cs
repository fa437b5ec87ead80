using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Velbebex.Common.Dal;

/// <summary>
/// Lets the user choose which of the connected devices to use.
/// </summary>
internal partial class ConnectDeviceDialog : DialogBase
{
    private MouseButtons clickedButton = MouseButtons.None;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
        base.OnHelpRequested(hevent);
        hevent.Handled = true;
        HelpService.ShowHelp(HelpNavigator.Topic, "connectdevicedialog.htm");
    }

    /// <summary>
    /// Initiates device arrival process.
    /// </summary>
    private void DetectDevices()
    {
        DeviceSeries[] supportedDevices = DeviceManager.GetSupportedSeries();
        // The series argument is all bits set by an unchecked cast from -1.
        DeviceManager.Instance.EnumerateSupportedDevices(
            unchecked((DeviceSeries)(-1)), null, supportedDevices, checkBoxDontConnectOnStart.Checked);
        EnableControls();
    }


    /// <summary>
    /// Handles click event for the OK button. Get's what device was
    /// selected and saves that.
    /// </summary>
    private void OkButtonClick()
    {
        string selectedSerialNumber = (String)velbebexComboBoxSerialNumber.SelectedValue;
        // The indexer throws if no device is selected or the serial is not in the dictionary.
        userRecord.SetSelectedDevice(devicesBySerialNumber[selectedSerialNumber]);
        
        DialogResult = DialogResult.OK;
        Close();
    }


    /// <summary>
    /// Enables the ok button as appropariate.
    /// </summary>
    /// <param name="enabled"></param>
    private void OnEnumeratingDeviceFinished(bool enabled)
    {
        // OK stays disabled for an unsupported device even after enumeration ends.
        base.GetOkButton().Enabled = enabled && IsSupported();
        errorProvider.SetError(
                base.GetOkButton(), 
                velbebexComboBoxSerialNumber.SelectedIndex < 0 || IsSupported() ? 
                null : 
                string.Format("The selected device is not supported by this version of {0}", AppInfo2.GetApplicationBrandName())
            );
    }

    /// <summary>
    /// Sets the current form's state based on the incomming parameter.
    /// </summary>
    /// <param name="enumerating"></param>
    private void OnEnumeratingDevice(bool enumerating)
    {
        if (UiInvoker.IsInvokeRequired())
        {
            // BeginInvoke returns at once, so the UI state changes later on the UI thread.
            UiInvoker.BeginOnUiThread(new MethodInvoker(() => OnEnumeratingDevice(enumerating)), null);
            return;
        }

        Cursor = (enumerating ? Cursors.WaitCursor : Cursors.Default);
        OnEnumeratingDeviceFinished( !enumerating );

        velbebexComboBoxSerialNumber.Enabled = !enumerating;
        velbebexButtonConnect.Enabled = !enumerating;
        checkBoxDontConnectOnStart.Enabled = !enumerating;
    }


    /// <summary>
    /// Updates the controls once the list of devices has changed.
    /// </summary>
    private void OnDeviceListChanged()
    {
        if (UiInvoker.IsInvokeRequired())
        {
            // Invoke waits for the UI thread, unlike the enumeration callbacks.
            UiInvoker.InvokeOnUiThread(new MethodInvoker(OnDeviceListChanged), null);
            return;
        }
        EnableControls();
    }


    /// <summary>
    /// Shows the start-up prompt option where device selection is possible.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        if (DeviceManager.Instance.CanShowDeviceSelectionDialog())
        {
            checkBoxDontConnectOnStart.Checked = userRecord.GetShowSerialNumberPromptEnabled();
            // The handler is attached after the initial value is set, so loading does not fire it.
            checkBoxDontConnectOnStart.CheckedChanged += CheckBoxDontConnectOnStart_CheckedChanged;
        }
        else
        {
            checkBoxDontConnectOnStart.Visible = false;
        }

        base.OnLoad(e);
    }


    /// <summary>
    /// Updates the controls once the devices have been enumerated.
    /// </summary>
    /// <param name="devices">List of available devices.</param>
    private void OnEnumeratedDevice(IEnumerable<DeviceHandle2> devices)
    {
        if (UiInvoker.IsInvokeRequired())
        {
            UiInvoker.BeginOnUiThread(new MethodInvoker(() => OnEnumeratedDevice(devices)), null);
            return;
        }
        EnableControls();
    }


    /// <summary>
    /// Remembers which mouse button was pressed.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void contextMenuStrip_Opening(object sender, MouseEventArgs e)
    {
        clickedButton = e.Button;
    }


    /// <summary>
    /// Clicks the connect button after a short delay.
    /// </summary>
    /// <param name="state"></param>
    private void ClickConnectButton(object state)
    {
        // The pause lets the dialog settle before the click; the click only happens when called
        // off the UI thread.
        Thread.Sleep(100);
        if (InvokeRequired)
        {
            BeginInvoke(new MethodInvoker(velbebexButtonConnect.PerformClick));
        }
    }
}
