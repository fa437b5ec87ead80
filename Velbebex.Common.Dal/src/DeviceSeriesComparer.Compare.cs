using System.Collections;
using Velbebex.Common.Dal;

partial class DeviceSeriesComparer {

    /// <summary>
    /// Orders series by their number.
    /// </summary>
    public int Compare( object x, object y ) {
        return ( (int)(DeviceSeries)x ).CompareTo ( (int)(DeviceSeries)y );
    }
}
