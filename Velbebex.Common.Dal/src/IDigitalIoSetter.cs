/*
 * Internal write side for a digital I/O pin's direction, output value and duty cycle.
 */
using Velbebex.Common.Dal.Settings;

internal interface IDigitalIoSetter
{
    bool SetDirection(DigitalIoDirection newValue);

    bool SetOutputValue(int newValue);

    bool SetDutyCycle(int newValue);
}
