using System.Collections.Generic;
using Velbebex.Common.Dal;

public partial class DeviceSelectionManager
{
    /// <summary>
    /// The enabled series other than the demo, in the manager's series order.
    /// </summary>
    List<DeviceSeries> ReorderDeviceList() {
        List<DeviceSeries> list = new List<DeviceSeries> ( DeviceRegistry.GetFactory ().EnabledSeries );
        list.Remove ( DeviceSeries.Demo );
        list.Sort ( seriesComparer );
        return list;
    }
}
