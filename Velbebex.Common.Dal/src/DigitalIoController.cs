using Velbebex.Common.Dal.Settings;

/// <summary>
/// The state of one digital I/O line as the device holds it.
/// </summary>
public class DigitalIoController
{
    public DigitalIoDirection Direction { get; set; }

    public int OutputValue { get; set; }

    public int PwmDutyCycle { get; set; }

    public int PwmPeriod { get; set; }
}
