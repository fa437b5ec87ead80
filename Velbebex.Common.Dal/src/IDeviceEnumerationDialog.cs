/*
 * Shows a device-selection dialog for a SeriesManager and returns the user's DialogResult.
 */
using Velbebex.Common;
using System.Windows.Forms;

public interface IDeviceEnumerationDialog
{
    DialogResult ShowDeviceEnumerationDialog(SeriesManager enumControl);
}
