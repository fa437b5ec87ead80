/*
 * Enumerations for connection types, device models, device series and internal device state
 * actions.
 */
namespace Velbebex.Common.Dal
{
    using System;
    using Velbebex.Common.Dal.Settings;

    [Flags]
    public enum ConnectionTypes
    {
        None = 0x0,
        Usb = 0x01,
        Parallel = 0x02,
        /// <summary>
        /// Combines both bits into 0x03, so a flag test for Usb or Parallel on its own also matches
        /// UsbAdapter.
        /// </summary>
        UsbAdapter = Usb | Parallel
    };

    public enum DeviceModel
    {
        None = -1,
        /// <summary>
        /// Members are numbered from 0 without explicit values, so Demo is 10 here while
        /// DeviceSeries.Demo is 0; converting between the two enums by number does not keep the
        /// names.
        /// </summary>
        Adc200,
        Adc212,
        PS2000,
        PS3000,
        PS5000,
        PS4000,
        UsbAdc11,
        PS6000,
        DrDaq,
        PS3000A,
        Demo,
        PS2000A,
    }

    public enum DeviceSeries
    {
        Demo = 0,
        Adc2xx = 1,
        PS2000 = 2,
        PS3000 = 3,
        PS5000 = 4,
        PS4000 = 5,
        Adc11 = 6,
        PS6000 = 7,
        DrDaq = 8,
        PS3000A = 9,
        PS2000A = 10,
        PS3000A_USB30 = 11,

        None = -1
    }
    internal enum DeviceStateAction
    {
        Capture,
        Stop,
        Close,
        Ping,
    }
}
