/*
 * A comparer class implementing the non-generic IComparer, with an empty constructor.
 */
using System.Collections.Generic;
using System.Collections;

partial class DeviceSeriesComparer : IComparer {

    public DeviceSeriesComparer() {
    }

}
