/*
 * Groups the enums and the data-ready delegate that the series drivers and NativeScopeHandle
 * share; the static class serves only as a container.
 */
using System;

namespace Velbebex.Common.DalDefinitions
{
    /// <summary>
    /// The driver-level value types the series drivers pass to the scope driver.
    /// </summary>
    public static class IFeatureValue
    {
        public enum InputRange
        {
            Range10mV, Range20mV, Range50mV, Range100mV, Range200mV, Range500mV,
            Range1V, Range2V, Range5V, Range10V, Range20V, Range50V
        }

        public enum DownSampleRatioMode
        {
            None, Aggregate, Average, Decimate
        }

        public enum TimeUnits
        {
            /// <summary>
            /// NativeScopeHandle.RunStreaming converts intervals as 1000 raised to (ordinal minus
            /// the ordinal of S). These members must therefore stay in ascending steps of a
            /// thousand, with S last.
            /// </summary>
            Fs, Ps, Ns, Us, Ms, S
        }

        public enum SiggenSweepType
        {
            Up, Down, UpDown, DownUp
        }

        public delegate void DataReadyCallback(short handle, int noOfSamples, short overflow, IntPtr parameter);
    }
}
