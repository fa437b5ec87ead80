/*
 * Settings of one digital I/O pin: a direction chosen from AvailableDirections, an output value
 * and a PWM duty cycle that each have an allowed range, and a Notify event; Clone binds a copy to
 * another model.
 */
using System;
using System.Collections.Generic;
using Velbebex.Common.Dal.Settings;

public interface IDigitalIo
{
    bool Available { get; }

    DigitalIoDirection Direction
    {
        get; set;
    }

    IEnumerable<DigitalIoDirection> AvailableDirections { get; }

    int OutputValue
    {
        get; set;
    }

    ValueRange<int> OutputRange
    {
        get;
    }

    int PwmDutyCycle
    {
        get; set;
    }

    ValueRange<int> PwmDutyCycleRange { get; }

    int Index
    {
        get;
    }

    event EventHandler Notify;

    IDigitalIo Clone(IDeviceModel newParent);

    void NotifyDeviceChanged();
}
