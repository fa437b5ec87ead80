using Velbebex.Common.Dal;

/// <summary>
/// Which unit a handle stands for: its series, model and serial number.
/// </summary>
public class DeviceIdentity
{
    private readonly DeviceSeries series;
    private readonly DeviceVariant variant;
    private readonly string serialNumber;

    public DeviceIdentity(DeviceSeries series, DeviceVariant variant, string serialNumber)
    {
        this.series = series;
        this.variant = variant;
        this.serialNumber = serialNumber;
    }

    public DeviceSeries Series
    {
        get { return series; }
    }

    public DeviceVariant Variant
    {
        get { return variant; }
    }

    public int ModelId
    {
        get { return (int)variant; }
    }

    public string SerialNumber
    {
        get { return serialNumber; }
    }

    /// <summary>
    /// True for the demo unit, which has no digital inputs of its own to edit.
    /// </summary>
    public bool a()
    {
        return Series == DeviceSeries.Demo;
    }

    /// <summary>
    /// True when the two identities name different units; a null never equals a unit.
    /// </summary>
    public static bool IsDifferentDevice(DeviceIdentity first, DeviceIdentity second)
    {
        if (ReferenceEquals(first, null) || ReferenceEquals(second, null))
        {
            return !ReferenceEquals(first, second);
        }
        return first.series != second.series || first.variant != second.variant || first.serialNumber != second.serialNumber;
    }

    public override string ToString()
    {
        return variant + " " + serialNumber;
    }
}
