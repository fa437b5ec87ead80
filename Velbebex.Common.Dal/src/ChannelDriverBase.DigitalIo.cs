/*
 * Sets up and sends the logger's digital lines and LED. RegisterDigitalIoFeatures creates one
 * DigitalIoController per line, up to limits.PwmLimit, each starting as an output. It also
 * registers each line's direction, level and duty features. ConfigureDigitalIo later sends the
 * model's choices through the handle, and DigitalIoController(int) hands out the per-line
 * controllers.
 */
using System.Collections.Generic;
using Velbebex.Common.Dal.Settings;

abstract partial class ChannelDriverBase {

    DigitalIoController[] digitalIo;

    /// <summary>
    /// The digital I/O lines (direction, output level 0 or 1, PWM duty in percent) and, on DrDaq,
    /// the RGB LED (enabled, colour).
    /// </summary>
    void RegisterDigitalIoFeatures() {
        // Must run before DigitalIoController(int) is called, since that reads this array's
        // length.
        digitalIo = new DigitalIoController[limits.PwmLimit];
        for ( int line = 0; line < digitalIo.Length; line++ ) {
            digitalIo[line] = new DigitalIoController { Direction = DigitalIoDirection.Out };
            featureRegistry.Register<DigitalIoDirection> ( 71, line, GetDigitalIoDirections, new DefaultValueRule<DigitalIoDirection> ( new DigitalDirectionFeature (), DigitalIoDirection.Out ) );
            featureRegistry.Register<int> ( 72, line, delegate { return new ValueRange<int> ( 0, 1 ); }, new ComparableValueRule<int> ( new DigitalOutputValueFeature () ) );
            featureRegistry.Register<int> ( 73, line, delegate { return new ValueRange<int> ( 0, 100 ); }, new ComparableValueRule<int> ( new DigitalPwmDutyFeature () ) );
        }
        if ( IsDrDaq ) {
            featureRegistry.Register<bool> ( LedConfig.EnabledFeature, 0, delegate { return new List<bool> { false, true }; }, new DefaultValueRule<bool> ( new LedEnabledFeature () ) );
            // Accepts any uint as a colour.
            featureRegistry.Register<uint> ( LedConfig.ColourFeature, 0, delegate { return new ValueRange<uint> ( 0, uint.MaxValue ); }, new ComparableValueRule<uint> ( new LedColourFeature () ) );
        }
    }

    public override DigitalIoController DigitalIoController( int channel ) {
        // A line outside the array gives null instead of throwing.
        return channel >= 0 && channel < digitalIo.Length ? digitalIo[channel] : null;
    }

    /// <summary>
    /// Sends each line's state: an output its level, a PWM line its duty cycle; then the LED.
    /// </summary>
    void ConfigureDigitalIo( IDeviceModel deviceModel ) {
        foreach ( IDigitalIo line in deviceModel.DigitalIoConfigs ) {
            // Sends nothing for lines in any other direction.
            if ( line.Direction == DigitalIoDirection.Pwm ) {
                handle.SetPwm ( (short)line.Index, line.PwmDutyCycle );
            } else if ( line.Direction == DigitalIoDirection.Out ) {
                // Any non-zero OutputValue turns the output on.
                handle.SetDigitalOutput ( (short)line.Index, line.OutputValue != 0 );
            }
        }
        ILedConfig led = deviceModel.LedConfig;
        // Sends the LED only when the model has one.
        if ( led != null ) {
            handle.SetLed ( led.Enabled, led.Colour );
        }
    }
}
