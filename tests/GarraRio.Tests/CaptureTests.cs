using System.Reflection;
using Velbebex.Common.Dal;
using Xunit;

public class CaptureTests
{
    [Fact]
    public void ConnectDialogListsTheDemoUnitAndRecordsThePickBySerial()
    {
        DeviceSelectionRecord record = new DeviceSelectionRecord();
        using (ConnectDeviceDialog dialog = new ConnectDeviceDialog(record))
        {
            ((System.Windows.Forms.CheckBox)Field(dialog, "checkBoxDontConnectOnStart")).Checked = true;
            Invoke(dialog, "DetectDevices");
            System.Windows.Forms.ComboBox serials = (System.Windows.Forms.ComboBox)Field(dialog, "velbebexComboBoxSerialNumber");
            DeviceHandle2 demo = null;
            foreach (DeviceHandle2 device in DeviceManager.Instance.Finder.Devices)
            {
                if (device.Identity.Series == DeviceSeries.Demo)
                {
                    demo = device;
                }
            }
            Assert.NotNull(demo);
            serials.SelectedItem = demo.Identity.SerialNumber;
            Invoke(dialog, "OkButtonClick");
            Assert.Same(demo, record.GetSelectedDevice());
        }
    }

    private static object Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }

    private static void Invoke(object target, string method)
    {
        target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, null);
    }
}
