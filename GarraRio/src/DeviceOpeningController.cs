/*
 * Part of a controller that takes the logger's selected device when it is built and builds the
 * prompt text shown while a device is opened. It closes the device picker only on success, and
 * then on the UI thread. It also exposes the device that was opened.
 */
using System.Text;
using System.Windows.Forms;

internal partial class DeviceOpeningController
{
    private void CloseDevicePicker(bool success)
    {
        MethodInvoker doClose = null;
        // On failure nothing happens and the picker stays open.
        if (success)
        {
            // Off the UI thread the close is handed to UiInvoker, because a form should be closed
            // on its own thread; on the UI thread it closes directly.
            if (UiInvoker.IsInvokeRequired())
            {
                if (doClose == null)
                {
                    doClose = delegate 
                    {
                        picker.Close();
                    };
                }
                UiInvoker.BeginOnUiThread(doClose, null);
            }
            else
            {
                picker.Close();
            }
        }
    }

    public DeviceOpeningController()
    {
        device = AppLogger.Instance.SelectedDevice();
    }

    private string DisplayText()
    {
        StringBuilder sb = new StringBuilder();
        // An openable device gives its serial number on one line; otherwise two lines ask to plug
        // in a device or pick a demo. The two AppendLine calls below end the serial line and add a
        // blank line, or add two blank lines, before the demo prompt.
        if (device.CanOpen())
        {
            sb.Append(InterfaceManager.DeviceSerialNumber(device.Id()));
        }
        else
        {
            sb.AppendLine(AppConfig.GetString("DeviceOpenning.NoSuitableDevice"));
            sb.AppendLine(AppConfig.GetString("DeviceOpenning.PlugInOrSelectDemo"));
        }
        sb.AppendLine();
        sb.AppendLine();
        sb.AppendLine(AppConfig.GetString("DeviceOpenning.SelectDemoDevice"));
        return sb.ToString();
    }

    public DeviceEntry OpenedDevice
    {
        get
        {
            return openedDevice;
        }
    }
}
